/*
 * Builds the add-on's menu entries by queuing BatchMenuItem descriptions in a static list and then
 * sending them to the client application in one XML batch. Add queues a top-level popup with a
 * mapping entry, adds a tree of report popups only when the country is FR or BE, and then calls
 * LoadBatchMenuItems with ADD. LoadBatchMenuItems turns every queued item into a Menu element
 * under a single action element, passes the XML to LoadBatchActions and empties the list. Items
 * therefore have to be queued before each call, and they do not carry over to the next one.
 */
using System;
using System.Collections.Generic;
using System.Xml;                     //needed to write the batch actions

using TALLANIX.SemanticLayer;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;

using SwissAddonFramework.UI.Components;

internal class Menus
{
    /// <summary>
    /// Shared queue that Add fills and each successful LoadBatchMenuItems call empties; items are
    /// written out in the order they were added.
    /// </summary>
    protected static List<BatchMenuItem> batchMenuItems = new List<BatchMenuItem>();
    /// <summary>
    /// The lower-cased enum name becomes the action type attribute; for example, ADD gives
    /// type="add".
    /// </summary>
    public enum LoadBatchActionTypes
    {
        ADD = 0x0,
        UPDATE,
        REMOVE
    };
    /// <summary>
    /// Both fields are set during type initialization, no later than the first static member
    /// access, so the connector has to be ready by then.
    /// </summary>
    public static SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
    public static SAPbouiCOM.Application application = B1Connector.GetB1Connector().Application;

    //Define an item of the BatchMenu
    public class BatchMenuItem
    {
        protected string uniqueId = "";
        protected string parentUniqueId = "43520"; //On default set to come first in Modules menu
        protected string value = "";
        /// <summary>
        /// The defaults describe an enabled, unchecked string entry without an image. Only the
        /// four-argument constructor changes the type.
        /// </summary>
        protected SwissAddonFramework.UI.Components.MenuItem.MenuType type = SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_STRING;
        protected string picture = "";
        protected bool enabled = true;
        protected bool isChecked = false;

        public BatchMenuItem()
        {
        }

        public BatchMenuItem(string uniqueId, string parentUniqueId, string value) : this()
        {
            this.uniqueId = uniqueId;
            this.parentUniqueId = parentUniqueId;
            this.value = value;
        }

        public BatchMenuItem(string uniqueId, string parentUniqueId, string value, SwissAddonFramework.UI.Components.MenuItem.MenuType type)
            : this(uniqueId, parentUniqueId, value)
        {
            this.type = type;
        }

        public string UniqueId
        {
             get { return uniqueId; }
             set { uniqueId = value; }
        }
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
        public SwissAddonFramework.UI.Components.MenuItem.MenuType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }
        public string Picture
        {
            get { return this.picture; }
            set { this.picture = value; }
        }
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }
        public bool Checked
        {
            get { return this.isChecked; }
            set {this.isChecked = value;}
        }
    }
    public static List<BatchMenuItem> BatchMenuItems
    {
        get { return batchMenuItems; }
    }
    public static void LoadBatchMenuItems(Menus.LoadBatchActionTypes batchActionType)
    {
        //AddUpdate/Remove of Batch Menu Structure
        XmlDocument oXmlDoc = new XmlDocument();
        XmlNode oXmlNode;

        //create root node
        XmlNode oXmlRootNode;
        // The finished document has the form <Application><Menus><action type="..."><Menu
        // .../>...</action></Menus></Application>.
        oXmlDoc.AppendChild(oXmlDoc.CreateXmlDeclaration("1.0", "UTF-16", null));
        oXmlRootNode = oXmlDoc.CreateElement("Application");
        oXmlDoc.AppendChild(oXmlRootNode);

        //Create menu node
        XmlNode oXmlNodeMenu;
        oXmlNodeMenu = oXmlDoc.CreateElement("Menus");
        oXmlRootNode.AppendChild(oXmlNodeMenu);

        //create nodes for batch operations
        XmlNode oXmlNode_batch;
        oXmlNode_batch = oXmlDoc.CreateElement("action");
        oXmlNodeMenu.AppendChild(oXmlNode_batch);

        //set the batch action type
        XmlAttribute oXmlAttr_batch;
        oXmlAttr_batch = oXmlDoc.CreateAttribute("type");
        oXmlAttr_batch.Value = batchActionType.ToString().ToLower();
        oXmlNode_batch.Attributes.Append(oXmlAttr_batch);

        foreach (BatchMenuItem menuItem in batchMenuItems)
        {
            oXmlNode = oXmlDoc.CreateElement("Menu");

            XmlAttribute oXmlAttrib = oXmlDoc.CreateAttribute("UniqueID");
            oXmlAttrib.Value = menuItem.UniqueId;
            oXmlNode.Attributes.Append(oXmlAttrib);
            oXmlAttrib = oXmlDoc.CreateAttribute("FatherUID");
            oXmlAttrib.Value = menuItem.ParentUniqueId;
            oXmlNode.Attributes.Append(oXmlAttrib);
            oXmlAttrib = oXmlDoc.CreateAttribute("String");
            oXmlAttrib.Value = menuItem.Value;
            oXmlNode.Attributes.Append(oXmlAttrib);
            oXmlAttrib = oXmlDoc.CreateAttribute("Type");
            // The menu type is written as the enum's integer value, not its name.
            oXmlAttrib.Value = ((int)menuItem.Type).ToString();
            oXmlNode.Attributes.Append(oXmlAttrib);

            // Image is left out for items without a picture, while Enabled and Checked are always
            // written, as 1 or 0.
            if (!String.IsNullOrEmpty(menuItem.Picture))
            {
                oXmlAttrib = oXmlDoc.CreateAttribute("Image");
                oXmlAttrib.Value = menuItem.Picture;
                oXmlNode.Attributes.Append(oXmlAttrib);

            }

            oXmlAttrib = oXmlDoc.CreateAttribute("Enabled");
            oXmlAttrib.Value = menuItem.Enabled ? "1" : "0";
            oXmlNode.Attributes.Append(oXmlAttrib);

            oXmlAttrib = oXmlDoc.CreateAttribute("Checked");
            oXmlAttrib.Value = menuItem.Checked ? "1" : "0";
            oXmlNode.Attributes.Append(oXmlAttrib);
            oXmlNode_batch.AppendChild(oXmlNode);
        }
        string strXML = oXmlDoc.OuterXml;
        // If LoadBatchActions throws, the Clear below is skipped and the queued items remain in
        // the list for the next call.
        B1Connector.GetB1Connector().Application.LoadBatchActions(ref strXML);
        batchMenuItems.Clear();
    }

    /// <summary>
    /// Add menus to addon
    /// </summary>
    public static void Add()
    {
        try
        {
            //Add module menu:
            BatchMenuItems.Add(new Menus.BatchMenuItem("CORFIN", "1536", "zenterel accounting", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

            // CORFINMAP is queued under the CORFIN popup that was added just before it.
            BatchMenuItems.Add(new Menus.BatchMenuItem("CORFINMAP", "CORFIN", "Mapping", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_STRING));
            // The report tree is added only for FR or BE; for any other country the batch holds
            // just CORFIN and CORFINMAP.
            if (IxbeRel.Global.Country == "FR" || IxbeRel.Global.Country == "BE")
            {
                // These popups attach to existing menu IDs given as numbers. The deeper levels
                // name the CORFR IDs queued above them; for example, CORFRECEJS sits under
                // CORFRECEJ, which sits under CORFRECE.
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRCBE", "10496", "Etats", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRCAE", "1792", "Etats", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRCAEG", "CORFRCAE", "Grands livres", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRCAEB", "CORFRCAE", "Balances", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECE", "13056", "Extension", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEJ", "CORFRECE", "Journaux", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEJS", "CORFRECEJ", "Sélection automatique", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEG", "CORFRECE", "Grands livres", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEGG", "CORFRECEG", "Général", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEGC", "CORFRECEG", "Clients", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEGF", "CORFRECEG", "Fournisseurs", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFRECEC", "CORFRECE", "Cumuls", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFREEE", "9728", "Extension", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFREEEB", "CORFREEE", "Balances", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));

                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFREEEBG", "CORFREEEB", "Générale", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFREEEBC", "CORFREEEB", "Clients", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new Menus.BatchMenuItem("CORFREEEBF", "CORFREEEB", "Fournisseurs", SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_POPUP));
            }

            // Sends everything queued above in one batch and empties the queue.
            LoadBatchMenuItems(Menus.LoadBatchActionTypes.ADD);
        }
        catch (Exception ex)
        {
            // Errors, including those from LoadBatchActions, are only logged, and Add returns
            // normally without the menus.
            Debug.WriteMessage("zenterel accounting & reports: Exception when adding Menus: " + ex, Debug.DebugLevel.ERROR);
            Debug.WriteMessage("zenterel accounting & reports: Exception when adding Menus: Is the zenterel designer activated and has the user a license?", Debug.DebugLevel.INFO);
        }
    }
}
