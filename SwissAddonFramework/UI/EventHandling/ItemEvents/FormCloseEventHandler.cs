namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormCloseEventHandler(FormClose e);
}
