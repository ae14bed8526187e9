namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A press on the link arrow of a cell or linked button (et_MATRIX_LINK_PRESSED).
    /// </summary>
    public class LinkPressed : ItemEvent
    {
        public LinkPressed(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
