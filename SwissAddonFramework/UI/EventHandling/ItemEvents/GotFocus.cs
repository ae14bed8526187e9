namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// An item getting the focus (et_GOT_FOCUS).
    /// </summary>
    public class GotFocus : ItemEvent
    {
        public GotFocus(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
