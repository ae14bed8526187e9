/*
 * Collects menu entries in a static queue and turns them into one batch XML document for the SAP
 * Business One UI API. Callers add BatchMenuItem objects through BatchMenuItems and then call
 * LoadBatchMenuItems with an action type. That method writes one Menu element per item under a
 * single action element, passes the XML to Application.LoadBatchActions and clears the queue in a
 * finally block. BatchMenuItem holds the attributes of one entry, with defaults for anything not
 * set. Because the queue is static and shared, one batch must be filled and loaded before the next
 * is started.
 */
using System;
using System.Collections.Generic;

using System.Data.Common;
using System.Xml;

using SAPbobsCOM;
using TALLANIX.SemanticLayer;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;

namespace rensaFen
{
    public partial class Menus
    {
        /// <summary>
        /// This list is shared by every caller and is emptied only by LoadBatchMenuItems.
        /// </summary>
        protected static List<BatchMenuItem> batchMenuItems = new List<BatchMenuItem>();

        /// <summary>
        /// Both fields are read from the connector once, when the class is first used.
        /// </summary>
        public static SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
        public static SAPbouiCOM.Application application = B1Connector.GetB1Connector().Application;

        /// <summary>
        /// Returns the batch menu items.
        /// </summary>
        public static List<BatchMenuItem> BatchMenuItems
        {
            get { return batchMenuItems; }
        }

        /// <summary>
        /// Sends the queued items as one batch of the given action type and empties the queue.
        /// </summary>
        public static void LoadBatchMenuItems(LoadBatchActionTypes batchActionType)
        {
            // An empty queue returns at once, so nothing is sent and nothing is cleared.
            if (BatchMenuItems.Count < 1)
            {
                return;
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-16", null));
                XmlNode xmlAppNode = xmlDoc.CreateElement("Application");
                xmlDoc.AppendChild(xmlAppNode);

                var menuNode = xmlDoc.CreateElement("Menus");
                xmlAppNode.AppendChild(menuNode);

                var actionNode = xmlDoc.CreateElement("action");
                menuNode.AppendChild(actionNode);

                XmlAttribute actionTypeAttribute = xmlDoc.CreateAttribute("type");
                // The enum name, lowercased, becomes the action type; for example, REMOVE gives
                // remove.
                actionTypeAttribute.Value = batchActionType.ToString().ToLower();
                actionNode.Attributes.Append(actionTypeAttribute);

                foreach (BatchMenuItem item in batchMenuItems)
                {
                    var menuSubNode = xmlDoc.CreateElement("Menu");

                    XmlAttribute uniqueItemAtrribute = xmlDoc.CreateAttribute("UniqueID");
                    uniqueItemAtrribute.Value = item.UniqueId;
                    menuSubNode.Attributes.Append(uniqueItemAtrribute);

                    XmlAttribute parentItemAtrribute = xmlDoc.CreateAttribute("FatherUID");
                    parentItemAtrribute.Value = item.ParentUniqueId;
                    menuSubNode.Attributes.Append(parentItemAtrribute);

                    // 999 marks an unset position, so such items get no Position attribute; an
                    // item explicitly given 999 is treated the same way.
                    if (item.Position != "999")
                    {
                    XmlAttribute positionAttribute = xmlDoc.CreateAttribute("Position");
                    positionAttribute.Value = item.Position;
                    menuSubNode.Attributes.Append(positionAttribute);
                    }

                    XmlAttribute menuStringAttribute = xmlDoc.CreateAttribute("String");
                    menuStringAttribute.Value = item.Value;
                    menuSubNode.Attributes.Append(menuStringAttribute);

                    XmlAttribute menuTypeAttribute = xmlDoc.CreateAttribute("Type");
                    // Type is written as the numeric value of the enum, not as its name.
                    menuTypeAttribute.Value = ((int)item.Type).ToString();
                    menuSubNode.Attributes.Append(menuTypeAttribute);

                    // Image is written only when a picture path is set.
                    if (!string.IsNullOrEmpty(item.Picture))
                    {
                        XmlAttribute menuImageAttribute = xmlDoc.CreateAttribute("Image");
                        menuImageAttribute.Value = item.Picture;
                        menuSubNode.Attributes.Append(menuImageAttribute);
                    }
                    XmlAttribute menuEnabledAttribute = xmlDoc.CreateAttribute("Enabled");
                    menuEnabledAttribute.Value = item.Enabled ? "1" : "0";
                    menuSubNode.Attributes.Append(menuEnabledAttribute);
                    XmlAttribute menuCheckedAttribute = xmlDoc.CreateAttribute("Checked");
                    menuCheckedAttribute.Value = item.Checked ? "1" : "0";
                    menuSubNode.Attributes.Append(menuCheckedAttribute);

                    actionNode.AppendChild(menuSubNode);
                }
                
                
                // LoadBatchActions takes the XML by ref; errors from it or from building the
                // document are logged at ERROR level.
                string xmlString = xmlDoc.OuterXml;
                B1Connector.GetB1Connector().Application.LoadBatchActions(ref xmlString);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex.Message, Debug.DebugLevel.ERROR);
            }
            finally
            {
                // Clearing in finally drops the items even after a failed load, so a failed batch
                // is not resent with the next one.
                batchMenuItems.Clear();
            }
        }

        /// <summary>
        /// Holds one menu entry. Any field a constructor or setter does not change keeps its
        /// default: position 999, parent 43520, string type, enabled and unchecked.
        /// </summary>
        public class BatchMenuItem
        {
            protected bool isChecked;
            protected string uniqueId = "";
            protected string position = "999";
            protected string parentUniqueId = "43520";
            protected string value = "";
            protected MenuItem.MenuType type = MenuItem.MenuType.mt_STRING;
            protected string picture = "";
            protected bool enabled = true;

            public BatchMenuItem()
            { }
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value, string position)
            {
                this.uniqueId = uniqueId;
                this.parentUniqueId = parentUniqueId;
                this.value = value;
                // The position goes through the property setter, so constructors apply the same
                // numeric check as later assignments.
                Position = position;
            }
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value, string position, MenuItem.MenuType type) :
                this(uniqueId, parentUniqueId, value, position)
            {
                this.type = type;
            }
            /// <summary>
            /// Gets or sets the Unique Identifier.
            /// </summary>
            /// <value>The Item.</value>
            public string UniqueId
            {
                get { return uniqueId; }
                set { uniqueId = value; }
            }

            /// <summary>
            /// Gets or sets the Position as string.
            /// If the input is not nummeric or if it is not proper set then 999 will be set instead
            /// </summary>
            /// <value>The Item.</value>
            public string Position
            {
                get { return position; }
                // Accepted input is stored as given, so "12" stays "12", while null, empty or text
                // such as "abc" becomes "999".
                set
                {
                    int num = 0;
                    if (!String.IsNullOrEmpty(value) && int.TryParse(value, out num))
                    {
                        position = value;
                        return;
                    }
                    position = "999";
                }
            }

            /// <summary>
            /// Gets ore sets the Parent Unique Identifier of the current item.
            /// </summary>
            /// <value>The Item.</value>
            public string ParentUniqueId
            {
                get { return parentUniqueId; }
                set { parentUniqueId = value; }
            }

            public string Value
            {
                get { return this.value; }
                set { this.value = value; }
            }
            /// <summary>
            /// Gets ore sets the Type of the current item.
            /// </summary>
            /// <value>The Item.</value>
            public MenuItem.MenuType Type
            {
                get { return type; }
                set { type = value; }
            }

            public string Picture
            {
                get { return picture; }
                set { picture = value; }
            }

            public bool Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }

            public bool Checked
            {
                get { return isChecked; }
                set { isChecked = value; }
            }
        }

        /// <summary>
        /// The member name, lowercased, is written as the type attribute of the action element.
        /// </summary>
        public enum LoadBatchActionTypes
        {
            ADD,
            UPDATE,
            REMOVE
        }

    }//class end
}
