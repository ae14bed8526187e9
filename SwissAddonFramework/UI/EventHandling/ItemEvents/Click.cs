namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A click on an item or a cell (et_CLICK).
    /// </summary>
    public class Click : ItemEvent
    {
        public Click(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
