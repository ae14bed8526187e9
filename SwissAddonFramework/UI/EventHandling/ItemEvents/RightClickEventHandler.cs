namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void RightClickEventHandler(RightClick e);
}
