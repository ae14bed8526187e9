namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// The opening of a form (et_FORM_LOAD).
    /// </summary>
    public class FormLoad : ItemEvent
    {
        public FormLoad(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
