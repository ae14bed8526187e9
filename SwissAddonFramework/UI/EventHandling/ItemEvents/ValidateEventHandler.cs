namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void ValidateEventHandler(Validate e);
}
