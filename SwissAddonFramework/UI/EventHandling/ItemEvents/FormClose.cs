namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// The closing of a framework form.
    /// </summary>
    public class FormClose
    {
        public FormClose(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.ItemEvent innerEvent)
        {
            Form = form;
            InnerEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        public SAPbouiCOM.ItemEvent InnerEvent { get; private set; }
        public bool BeforeAction { get { return InnerEvent.BeforeAction; } }

        /// <summary>Set to false in a before handler to keep the form open.</summary>
        public bool ExecuteSAPAction { get; set; }
    }
}
