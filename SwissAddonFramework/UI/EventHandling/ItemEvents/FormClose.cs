namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// The closing of a framework form; ExecuteSAPAction = false in a before handler keeps it open.
    /// </summary>
    public class FormClose : ItemEvent
    {
        public FormClose(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent) : base(form, innerEvent)
        {
        }
    }
}
