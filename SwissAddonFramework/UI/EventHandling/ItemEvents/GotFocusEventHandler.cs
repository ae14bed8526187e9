namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void GotFocusEventHandler(GotFocus e);
}
