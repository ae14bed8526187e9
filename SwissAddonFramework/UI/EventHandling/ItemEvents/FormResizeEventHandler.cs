namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void FormResizeEventHandler(FormResize e);
}
