// Stand-in for the ERP client's UI API (SAPbouiCOM): the event objects the client hands to add-ons and the
// delegates of the Application's events. Every property is settable so the stand-in can fill them.
namespace SAPbouiCOM
{
    public class ItemEvent
    {
        public string FormUID { get; set; }
        public string FormTypeEx { get; set; }
        public int FormType { get; set; }
        public int FormMode { get; set; }
        public string ItemUID { get; set; }
        public string ColUID { get; set; }
        public int Row { get; set; }
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        /// <summary>The client's older name of BeforeAction.</summary>
        public bool Before_Action { get { return BeforeAction; } }
        public bool ActionSuccess { get; set; }
        public bool InnerEvent { get; set; }
        public bool ItemChanged { get; set; }
        public int PopUpIndicator { get; set; }
        public int CharPressed { get; set; }
        public int Modifiers { get; set; }
    }

    public class MenuEvent
    {
        public string MenuUID { get; set; }
        public bool BeforeAction { get; set; }
        public bool InnerEvent { get; set; }
    }

    public class BusinessObjectInfo
    {
        public string FormUID { get; set; }
        public string FormTypeEx { get; set; }
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool ActionSuccess { get; set; }
        public string ObjectKey { get; set; }
        public string Type { get; set; }
    }

    public class ContextMenuInfo
    {
        public string FormUID { get; set; }
        public string ItemUID { get; set; }
        public string ColUID { get; set; }
        public int Row { get; set; }
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool ActionSuccess { get; set; }
        public bool InnerEvent { get; set; }
    }

    public delegate void _IApplicationEvents_ItemEventEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_MenuEventEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_FormDataEventEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_RightClickEventEventHandler(ref ContextMenuInfo eventInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_AppEventEventHandler(BoAppEventTypes EventType);
}
