namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void KeyDownEventHandler(KeyDown e);
}
