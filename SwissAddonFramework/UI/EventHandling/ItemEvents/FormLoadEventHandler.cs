namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormLoadEventHandler(FormLoad e);
}
