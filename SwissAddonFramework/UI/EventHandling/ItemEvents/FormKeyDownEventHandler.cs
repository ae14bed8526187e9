namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormKeyDownEventHandler(FormKeyDown e);
}
