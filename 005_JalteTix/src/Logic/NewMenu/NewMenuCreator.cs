/*
 * Queues menu definitions and registers them with the SAP Business One client in one batch.
 * Callers get the shared instance through GetInstance, queue BatchMenuItem objects with Add, then
 * call LoadBatchMenuItems. That call turns the queue into an add-action XML document, hands it to
 * the application's LoadBatchActions and empties the queue. A list of unique IDs already sent
 * survives between batches, so an ID queued again later, or twice in one batch, is written only
 * once. A Position of "999" marks an item whose Position attribute is left out.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;

namespace JalteTix.Logic.NewMenu
{
    internal class NewMenuCreator
    {
        /// <summary>
        /// Data holder for one menu entry; each property becomes one attribute of the Menu element
        /// built in LoadBatchMenuItems.
        /// </summary>
        public class BatchMenuItem
        {
            protected bool isChecked = false;
            protected string uniqueId = "";
            /// <summary>
            /// The default "-1" is not the "999" marker, so an item that never sets Position is
            /// still sent with Position="-1".
            /// </summary>
            protected string position = "-1";
            /// <summary>
            /// Parent menu UID used when none is given; only the parameterless constructor keeps
            /// this default.
            /// </summary>
            protected string parentUniqueId = "43520";
            protected string value = "";
            protected MenuItem.MenuType type = MenuItem.MenuType.mt_STRING;
            protected string picture = "";
            protected bool enabled = true;

            public BatchMenuItem()
            {
            }

            /// <summary>
            /// Both parameterised constructors store position directly rather than through the
            /// Position setter, so a non-numeric string passed here is kept and written as is.
            /// </summary>
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value,
                string position, MenuItem.MenuType type, string picturePath)
            {
                this.uniqueId = uniqueId;
                this.parentUniqueId = parentUniqueId;
                this.value = value;
                this.position = position;
                this.type = type;
                picture = picturePath;
            }

            /// <summary>
            /// Same as the constructor above but also sets Enabled, which otherwise defaults to
            /// true.
            /// </summary>
            public BatchMenuItem(string uniqueId, string parentUniqueId, string value,
                string position, MenuItem.MenuType type, string picturePath, bool enabled)
            {
                this.uniqueId = uniqueId;
                this.parentUniqueId = parentUniqueId;
                this.value = value;
                this.position = position;
                this.type = type;
                picture = picturePath;
                this.enabled = enabled;
            }

            public string UniqueId
            {
                get { return uniqueId; }
                set { uniqueId = value; }
            }

            public string Position
            {
                get { return position; }
                // Keeps only strings int.TryParse can read, so "5" and "-1" stay unchanged; null,
                // empty or text such as "top" becomes "999", which LoadBatchMenuItems treats as no
                // position.
                set
                {
                    int itmp = 0;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out itmp))
                    {
                        position = value;
                        return;
                    }

                    position = "999";
                }
            }

            public string ParentUniqueId
            {
                get { return parentUniqueId; }
                set { parentUniqueId = value; }
            }

            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }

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
        /// Single shared instance, created on the first GetInstance call.
        /// </summary>
        private static NewMenuCreator menuCreator;

        public static NewMenuCreator GetInstance()
        {
            if (menuCreator == null)
            {
                menuCreator = new NewMenuCreator();
            }
            return menuCreator;
        }
        /// <summary>
        /// Items waiting for the next LoadBatchMenuItems call; cleared after each batch is sent.
        /// </summary>
        private List<BatchMenuItem> batchMenuItems = new List<BatchMenuItem>();
        /// <summary>
        /// UIDs already put into a batch; never cleared, so duplicates are filtered across every
        /// batch for the life of the instance.
        /// </summary>
        private List<string> addedMenuUIDList = new List<string>();
        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private NewMenuCreator()
        {
        }

        public void LoadBatchMenuItems()
        {
            // Stop if no batchmenus have been given
            if (batchMenuItems.Count == 0)
            {
                return;
            }

            // Builds Application > Menus > action type="add" as the container that receives one
            // Menu element per new item.
            XmlDocument batchXMLResult = new XmlDocument();
            batchXMLResult.AppendChild(batchXMLResult.CreateXmlDeclaration("1.0", "UTF-16", null));

            XmlNode root = batchXMLResult.CreateElement("Application");
            batchXMLResult.AppendChild(root);

            XmlNode menusNode = batchXMLResult.CreateElement("Menus");
            root.AppendChild(menusNode);

            XmlNode actionNode = batchXMLResult.CreateElement("action");
            menusNode.AppendChild(actionNode);

            XmlAttribute actionAttribute = batchXMLResult.CreateAttribute("type");
            actionAttribute.Value = "add";
            actionNode.Attributes.Append(actionAttribute);

            foreach (BatchMenuItem item in batchMenuItems)
            {
                // If the menu-item has been added already, continue with next item
                if (addedMenuUIDList.Contains(item.UniqueId)) { continue; }

                // The ID is checked and recorded per item inside this loop, so a second item with
                // the same UniqueId in one batch is skipped as well.
                XmlNode node = batchXMLResult.CreateElement("Menu");
                XmlAttribute attr = batchXMLResult.CreateAttribute("UniqueID");
                attr.Value = item.UniqueId;
                node.Attributes.Append(attr);

                attr = batchXMLResult.CreateAttribute("FatherUID");
                attr.Value = item.ParentUniqueId;
                node.Attributes.Append(attr);

                // "999" stands for an unset or unparseable position, so no Position attribute is
                // written for it.
                if (item.Position != "999")
                { 
                    attr = batchXMLResult.CreateAttribute("Position");
                    attr.Value = item.Position;
                    node.Attributes.Append(attr);
                }

                attr = batchXMLResult.CreateAttribute("String");
                attr.Value = item.Value;
                node.Attributes.Append(attr);

                attr = batchXMLResult.CreateAttribute("Type");
                // The enum is written as its underlying integer, not its name.
                attr.Value = ((int)item.Type).ToString();
                node.Attributes.Append(attr);

                // Image is written only for a non-empty path.
                if (!string.IsNullOrEmpty(item.Picture))
                {
                    attr = batchXMLResult.CreateAttribute("Image");
                    attr.Value = item.Picture;
                    node.Attributes.Append(attr);
                }

                attr = batchXMLResult.CreateAttribute("Enabled");
                // Booleans are serialised as "1" or "0" for both Enabled and Checked.
                attr.Value = item.Enabled ? "1" : "0";
                node.Attributes.Append(attr);

                attr = batchXMLResult.CreateAttribute("Checked");
                attr.Value = item.Checked ? "1" : "0";
                node.Attributes.Append(attr);

                actionNode.AppendChild(node);

                // Add node to list of successfully added menu-items
                addedMenuUIDList.Add(item.UniqueId);
            }

            // If every queued item was skipped as already added, the action element is empty but
            // the batch is still sent.
            string Result = batchXMLResult.OuterXml;
            // LoadBatchActions takes the string by ref, hence the local variable.
            B1Connector.GetB1Connector().Application.LoadBatchActions(ref Result);

            // The queue is emptied only after LoadBatchActions returns.
            batchMenuItems.Clear();
        }

        /// <summary>
        /// Only queues the item, with no duplicate check; nothing reaches the menus until
        /// LoadBatchMenuItems runs.
        /// </summary>
        public void Add(BatchMenuItem item)
        {
            batchMenuItems.Add(item);
        }
    }
}
