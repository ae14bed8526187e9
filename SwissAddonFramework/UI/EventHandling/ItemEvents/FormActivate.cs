namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A form becoming the active form (et_FORM_ACTIVATE).
    /// </summary>
    public class FormActivate : ItemEvent
    {
        public FormActivate(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
