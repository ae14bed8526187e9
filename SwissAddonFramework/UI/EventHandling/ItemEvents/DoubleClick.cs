namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A double click on an item or a cell (et_DOUBLE_CLICK).
    /// </summary>
    public class DoubleClick : ItemEvent
    {
        public DoubleClick(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
