namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormDataEventHandler(FormData e);
}
