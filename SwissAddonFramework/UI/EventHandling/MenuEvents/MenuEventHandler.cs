namespace SwissAddonFramework.UI.EventHandling.MenuEvents
{
    public delegate void MenuEventHandler(MenuClick e);
}
