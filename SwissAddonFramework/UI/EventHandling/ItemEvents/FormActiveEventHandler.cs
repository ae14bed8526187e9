namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormActiveEventHandler(FormActivate e);
}
