namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A key pressed on a form (et_FORM_KEY_DOWN).
    /// </summary>
    public class FormKeyDown : ItemEvent
    {
        public FormKeyDown(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
