namespace SwissAddonFramework.UI.EventHandling.ItemEvents
{
    /// <summary>
    /// A data event of a form (the client's form data event): its record is loaded, added, updated or
    /// deleted. ExecuteSAPAction = false in a before handler stops the client's action.
    /// </summary>
    public class FormData
    {
        public FormData(SwissAddonFramework.UI.Components.Form form, SAPbouiCOM.BusinessObjectInfo innerEvent)
        {
            Form = form;
            InnerEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        public SAPbouiCOM.BusinessObjectInfo InnerEvent { get; private set; }
        public string FormUID { get { return InnerEvent.FormUID; } }
        public string FormTypeEx { get { return InnerEvent.FormTypeEx; } }
        public string ObjectKey { get { return InnerEvent.ObjectKey; } }
        public bool BeforeAction { get { return InnerEvent.BeforeAction; } }
        public bool ActionSuccess { get { return InnerEvent.ActionSuccess; } }
        public SwissAddonFramework.UI.Components.Form.FormDataType FormDataEventType { get { return (SwissAddonFramework.UI.Components.Form.FormDataType)InnerEvent.EventType; } }
        public bool ExecuteSAPAction { get; set; }
    }
}
