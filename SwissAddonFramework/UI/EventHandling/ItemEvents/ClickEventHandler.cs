namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void ClickEventHandler(Click e);
}
