namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A change of a form's size (et_FORM_RESIZE).
    /// </summary>
    public class FormResize : ItemEvent
    {
        public FormResize(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
