namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// An item losing the focus (et_LOST_FOCUS).
    /// </summary>
    public class LostFocus : ItemEvent
    {
        public LostFocus(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
