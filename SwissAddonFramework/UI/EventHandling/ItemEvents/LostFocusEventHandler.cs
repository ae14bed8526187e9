namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void LostFocusEventHandler(LostFocus e);
}
