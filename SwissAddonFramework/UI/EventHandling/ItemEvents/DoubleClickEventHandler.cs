namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void DoubleClickEventHandler(DoubleClick e);
}
