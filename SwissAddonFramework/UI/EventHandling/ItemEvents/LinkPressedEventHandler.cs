namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void LinkPressedEventHandler(LinkPressed e);
}
