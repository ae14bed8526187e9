/*
 * Wraps the different SAP Business One event sources (item, context menu, menu, business object
 * and report events) into one object that optimizer rules receive as their single argument. Each
 * constructor copies what its source event carries and fills the rest with fixed defaults: -1 for
 * row and character where none applies, null form and item for menu events, and an empty column
 * UID. Forms are resolved from the event's form UID through Form.GetFormFromUID, and items through
 * that form's Items collection, so the form must still be open when the event is wrapped. Every
 * property is read-only except RuleInfo, which the executing rule type sets just before it hands
 * the event to rule code.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using SAPbouiCOM;
using LayoutHelper.ReportEvent;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;

namespace JalteTix.Logic
{
    /// <summary>
    /// Information Container for customize functions.
    /// This Object does not hold dbDatasource, Matrix, ComboBox or Datasource information. 
    /// The Rule can get this informations from the Form via the given parameters.
    /// This class is preffered used when non databasefacing performance is important.
    /// </summary>
    public class CustomizeEvent
    {
        /// <summary>
        /// Assigned by the executing rule type (CSCode stores its Settings here) so rule code can
        /// see which rule is running; it stays null until then.
        /// </summary>
        public IRuleMetadata RuleInfo { get; internal set; }

        #region private variables
        private bool actionSuccess;
        private int charPressed;
        private Form form;
        private Item item;
        private int row;
        private string colUID;
        private bool innerEvent;
        private BoEventTypes eventType;
        private string formUID;
        private bool valueChanged;
        /// <summary>
        /// These three key strings start empty in every constructor, and only the business object
        /// constructor gives them other values; all other events leave them empty.
        /// </summary>
        private string businessObjectKey = "";
        private string type = "";
        private string businessObjectKeyString = "";
        private int popUpIndicator;
        private object eventObject;
        private ReportEvent reportEvent;
        #endregion

        #region public variables


        public bool ActionSuccess { get { return actionSuccess; } }
        public int CharPressed { get { return charPressed; } }
        public string ColUID { get { return colUID; } }
        public Form Form { get { return form; } }
        public Item Item { get { return item; } }
        public int Row { get { return row; } }
        public bool InnerEvent {get {return innerEvent ;}}
        public bool ValueChanged { get { return valueChanged; } }
        public BoEventTypes EventType { get {return eventType ;}}
        public string FormUID { get { return formUID; } }
        public string BusinessObjectKey { get { return businessObjectKey; } }
        public string Type { get { return type; } }
        /// <summary>
        /// Returns the key read from the business object XML. When that is empty and a form is
        /// attached, it falls back to the trimmed GetValue(0, 0) of the first system datasource,
        /// because the loop breaks after one entry. A failure is logged and the getter returns the
        /// empty string instead of throwing.
        /// </summary>
        public string BusinessObjectKeyString { 
            get {
                string result = this.businessObjectKeyString;
                if (String.IsNullOrEmpty(this.businessObjectKeyString) && form != null)
                {
                    if (form.SystemDataSources != null && form.SystemDataSources.Count > 0) {
                        try {
                            foreach (SystemDatasource ds in form.SystemDataSources.Values) {
                                result = ds.GetValue(0, 0).Trim();
                                break;
                            }
                        } catch (Exception e) {
                            string debug = String.Format("Error while trying to get the Business Object key from the form datasource. FormType: {0}\n{1}", form.Type, e.ToString());
                            Debug.WriteMessage(debug, Debug.DebugLevel.ERROR);
                        }
                    }
                }
                return result; 
            }
        }
        public int PopUpIndicator { get { return popUpIndicator; } }
        public object EventObject { get { return eventObject; } }
        public ReportEvent ReportEvent { get { return reportEvent; } }

        #endregion

        /// <summary>
        /// Leaves every field at its default: form and item null, row and character 0, the key
        /// strings empty.
        /// </summary>
        public CustomizeEvent() { }

        #region UI Constructer
        /// <summary>
        /// Overloads for events raised from code. The form must not be null, because its UniqueID
        /// is read at once. actionSuccess stays false unless the last overload is used, and this
        /// overload sets valueChanged to false.
        /// </summary>
        public CustomizeEvent(Form form, Item item, int row, string colUID, bool innerEvent, BoEventTypes eventType) {
            this.charPressed = 0;
            this.form = form;
            this.formUID = form.UniqueID;
            this.item = item;
            this.row = row;
            this.colUID = colUID;
            this.innerEvent = innerEvent;
            this.eventType = eventType;
            this.valueChanged = false;
        }

        public CustomizeEvent(Form form, Item item, int row, string colUID, bool innerEvent, bool valueChanged, BoEventTypes eventType) {
            this.charPressed = 0;
            this.form = form;
            this.formUID = form.UniqueID;
            this.item = item;
            this.row = row;
            this.colUID = colUID;
            this.innerEvent = innerEvent;
            this.eventType = eventType;
            this.valueChanged = valueChanged;
        }

        public CustomizeEvent(int charPressed, Form form, Item item, int row, string colUID, bool innerEvent, bool valueChanged, BoEventTypes eventType) {
            this.charPressed = charPressed;
            this.form = form;
            this.formUID = form.UniqueID;
            this.item = item;
            this.row = row;
            this.colUID = colUID;
            this.innerEvent = innerEvent;
            this.eventType = eventType;
            this.valueChanged = valueChanged;
        }

        public CustomizeEvent(bool actionSuccess, int charPressed, Form form, Item item, int row, string colUID, bool innerEvent, bool valueChanged, BoEventTypes eventType) {
            this.actionSuccess = actionSuccess;
            this.charPressed = charPressed;
            this.form = form;
            this.formUID = form.UniqueID;
            this.item = item;
            this.row = row;
            this.colUID = colUID;
            this.innerEvent = innerEvent;
            this.eventType = eventType;
            this.valueChanged = valueChanged;
        }

        #endregion

        #region Menu Constructer
        /// <summary>
        /// Framework menu clicks have no form or item, so FormUID holds the event's UniqueId and
        /// row is -1. The event type is set to et_MENU_CLICK regardless of what the source reports.
        /// </summary>
        public CustomizeEvent(SwissAddonFramework.UI.EventHandling.MenuEvents.MenuClick eventVal) {
            this.charPressed = -1;
            this.formUID = eventVal.UniqueId;
            this.form = null;
            this.item = null;
            this.row = -1;
            this.colUID = "";
            this.innerEvent = eventVal.InnerEvent;
            this.valueChanged = false;
            this.eventType = BoEventTypes.et_MENU_CLICK;
        }
        #endregion

        #region Event Constructer
        /// <summary>
        /// InnerEvent is false for every context menu event. The item is looked up only when the
        /// event names one, so a form-level context menu gets a null Item.
        /// </summary>
        public CustomizeEvent(ContextMenuInfo pVal) {
            actionSuccess = pVal.ActionSuccess;
            this.charPressed = -1;

            this.formUID = pVal.FormUID;
            this.form = Form.GetFormFromUID(pVal.FormUID);

            if (!string.IsNullOrEmpty(pVal.ItemUID)) {
                this.item = this.form.Items[pVal.ItemUID];
            } else {
                this.item = null;
            }
            this.row = pVal.Row;
            this.colUID = pVal.ColUID;
            this.innerEvent = false;
            this.valueChanged = false;
            this.eventType = pVal.EventType;
            this.eventObject = pVal;
        }

        /// <summary>
        /// Copies every per-event field, including the pressed character, the item-changed flag and
        /// the pop-up indicator, and keeps the raw event in EventObject for rules that need more.
        /// </summary>
        public CustomizeEvent(ItemEvent pVal) {
            actionSuccess = pVal.ActionSuccess;
            this.charPressed = pVal.CharPressed;

            this.formUID = pVal.FormUID;
            this.form = Form.GetFormFromUID(pVal.FormUID);

            if (!string.IsNullOrEmpty(pVal.ItemUID)) {
                this.item = this.form.Items[pVal.ItemUID];
            } else {
                this.item = null;
            }
            this.row = pVal.Row;
            this.colUID = pVal.ColUID;
            this.innerEvent = pVal.InnerEvent;
            this.valueChanged = pVal.ItemChanged;
            this.eventType = pVal.EventType;
            this.popUpIndicator = pVal.PopUpIndicator;
            this.eventObject = pVal;
        }

        /// <summary>
        /// FormUID receives the menu UID, not a form UID, so a rule comparing FormUID has to check
        /// EventType first.
        /// </summary>
        public CustomizeEvent(MenuEvent pVal) {
            this.charPressed = -1;
            this.formUID = pVal.MenuUID;
            this.form = null;
            this.item = null;
            this.row = -1;
            this.colUID = "";
            this.innerEvent = pVal.InnerEvent;
            this.valueChanged = false;
            this.eventType = BoEventTypes.et_MENU_CLICK;
            this.eventObject = pVal;
        }
        #endregion

        #region Business Event Constructer
        /// <summary>
        /// BusinessObjectKey keeps the raw XML ObjectKey, and BusinessObjectKeyString gets the text
        /// parsed out of it below.
        /// </summary>
        public CustomizeEvent(BusinessObjectInfo businessObjectInfo) {
            this.actionSuccess = businessObjectInfo.ActionSuccess;
            this.charPressed = -1;

            this.formUID = businessObjectInfo.FormUID;
            this.form = Form.GetFormFromUID(businessObjectInfo.FormUID);

            this.item = null;
            this.row = -1;
            this.colUID = "";
            this.innerEvent = false;
            this.valueChanged = false;
            this.eventType = businessObjectInfo.EventType;
            this.businessObjectKey = businessObjectInfo.ObjectKey;
            this.type = businessObjectInfo.Type;

            // ObjectKey is parsed as XML, and the InnerText of its last top-level node becomes the
            // key; for example <Key><DocEntry>42</DocEntry></Key> yields "42". Malformed or empty
            // XML is logged and leaves the key string empty, which lets the getter fall back to
            // the form datasource.
            try {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(businessObjectInfo.ObjectKey);
                businessObjectKeyString = xmlDoc.LastChild.InnerText;

            } catch (Exception e) {
                SwissAddonFramework.Messaging.Debug.WriteMessage("Error happend while trying to read the business object key from the given xml: "
                    + businessObjectInfo.ObjectKey
                    + Environment.NewLine + e.ToString(), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }

            this.eventObject = businessObjectInfo;
        }

        #endregion

        #region Report Event Constructer
        /// <summary>
        /// Only the report is stored. Form, item and UIDs keep their defaults, so rules handling
        /// reports must read ReportEvent.
        /// </summary>
        public CustomizeEvent(ReportEvent r) {
            this.reportEvent = r;
        }
        #endregion
    }
}
