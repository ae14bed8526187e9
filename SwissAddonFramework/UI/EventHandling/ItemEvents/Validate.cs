namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// The check of an item's or cell's value as the user leaves it (et_VALIDATE); ItemChanged tells whether the user changed it.
    /// </summary>
    public class Validate : ItemEvent
    {
        public Validate(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
