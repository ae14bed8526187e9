namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormDeactivateEventHandler(FormDeactivate e);
}
