namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A form ceasing to be the active form (et_FORM_DEACTIVATE).
    /// </summary>
    public class FormDeactivate : ItemEvent
    {
        public FormDeactivate(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
