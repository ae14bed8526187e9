namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    public delegate void ComboSelectEventHandler(ComboSelected e);
}
