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
            SapEvent = innerEvent;
            ExecuteSAPAction = true;
        }

        public SwissAddonFramework.UI.Components.Form Form { get; private set; }
        internal SAPbouiCOM.BusinessObjectInfo SapEvent { get; private set; }
        public string FormUID { get { return SapEvent.FormUID; } }
        public string ObjectKey { get { return SapEvent.ObjectKey; } }
        public SwissAddonFramework.UI.Components.Form.FormDataType FormDataEventType { get { return (SwissAddonFramework.UI.Components.Form.FormDataType)SapEvent.EventType; } }
        public bool ExecuteSAPAction { get; set; }
    }
}
