namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A right click on an item or a cell (the client's right-click event, et_RIGHT_CLICK).
    /// </summary>
    public class RightClick : ItemEvent
    {
        public RightClick(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
