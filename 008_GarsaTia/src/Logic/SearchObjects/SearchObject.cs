using SwissAddonFramework.Messaging;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Text;

namespace GarsaTia.Logic.SearchObjects
{
    /// <summary>
    /// Abstract class for a search object
    /// </summary>
    public abstract class SearchObject
    {
        #region Variables
        #region Protected

        /// <summary>
        /// null means the permission has not been looked up yet; SetSearchAllowed fills it at most
        /// once per instance.
        /// </summary>
        protected bool? searchAllowed = null; 
        #endregion
        #endregion

        #region Properties
        public bool IncludeClosed { get; set; }
        public bool IncludeDocumentLines { get; set; }
        public bool OnlyMyDocuments { get; set; }
        public bool IncludeCanceled { get; set; }
        public bool SearchActivated { get; set; }
        /// <summary>
        /// Both "not yet checked" (null) and "denied" read as false.
        /// </summary>
        public bool SearchAllowed
        {
            get
            {
                return searchAllowed == true;
            }
        }
        
        #endregion

        public abstract string Key { get; set; }
        public abstract string Description { get; set; }
        public abstract DateTime UpdateDate { get; set; }



        /// <summary>
        /// Returns a list of all results.
        /// </summary>
        /// <param name="auObject">The autocompleted object.</param>
        /// <returns>A list of all results.</returns>
        public abstract List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject);


        /// <summary>
        /// Returns a list of all results.
        /// </summary>
        /// <param name="txt">The query</param>
        /// <returns>A list of all results.</returns>
        public abstract List<SearchObject> GetObjects(string txt);


        public abstract List<SearchObject> GetHistory(int maxResult);

        public abstract List<SearchObject> GetHistory(DateTime fromDate);



        /// <summary>
        /// Generates the starting statement for sql query. 
        /// </summary>
        public abstract void GenerateField2SearchQuery();

        /// <summary>
        /// Performes an extra action when selected an object.
        /// </summary>
        public virtual void ObjectSelectedAction()
        {

        }

        /// <summary>
        /// Performes an extra action when hit enter and tree item is selected
        /// </summary>
        public virtual void ObjectExecuteAction()
        {
            // By default, pressing enter on a result does the same as opening it.
            ObjectOpenAction();
        }

        /// <summary>
        /// Performes an extra action when open an way.
        /// </summary>
        public virtual void ObjectOpenAction()
        {

        }

        /// <summary>
        /// Returns a list of menu items for the own category.
        /// </summary>
        /// <returns>A list of menu items for the own category.</returns>
        public virtual List<MenuItem> CreateOwnContextMenu()
        {
            return new List<MenuItem>();
        }

        /// <summary>
        /// Returns a list of menu items for the external category.
        /// </summary>
        /// <param name="externalObject">The external search object</param>
        /// <returns>A list of menu items for the external category.</returns>
        public virtual List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
        {
            return new List<MenuItem>();
        }

        /// <summary>
        /// Returns a list of results for the given query.
        /// </summary>
        /// <param name="query">The query</param>
        /// <returns>A list of results.</returns>
        public virtual List<SearchObject> GetObjectsByQuery(string query)
        {
            return new List<SearchObject>();
        }

        /// <summary>
        /// Check if object permission is allowed for current user
        /// </summary>
        /// <param name="permissionKey"></param>
        protected virtual void SetSearchAllowed(string permissionKey)
        {
            // Only if not done already, will prevent multiple access of table
            if (!searchAllowed.HasValue)
            {
                try
                {
                    // The permission is read through the SBObob bridge for the user logged into
                    // the company.
                    SAPbobsCOM.SBObob oBob = (SAPbobsCOM.SBObob)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoBridge);
                    SAPbobsCOM.Recordset rs = oBob.GetSystemPermission(SwissAddonFramework.B1Connector.GetB1Connector().Company.UserName, permissionKey);

                    //Check if the current user can use this object
                    if (!rs.EoF && rs.RecordCount > 0)
                    {
                        rs.MoveFirst();
                        string permissionState = rs.Fields.Item(0).Value.ToString();

                        // Only the states "1" and "2" grant search; any other value, or no row,
                        // denies it.
                        if (permissionState == "1" || permissionState == "2") searchAllowed = true;
                        else searchAllowed = false;
                    }
                    else
                        searchAllowed = false;

                }
                catch (Exception ex)
                {
                    // On failure searchAllowed stays null, so the lookup is retried on the next
                    // call and SearchAllowed reads false meanwhile.
                    Debug.WriteMessage("Set object permission failed / " + permissionKey + ": " + ex, Debug.DebugLevel.ERROR);
                }
            }
        }
        
        /// <summary>
        /// Registers all other addons which implements this interface.
        /// </summary>
        protected virtual void RegisterExternalMenuEvents(List<MenuItem> lst)
        {
            // External add-ons receive this object's XML and category; only those answering with
            // the same category get a menu entry.
            List<RemoteAPI.IMenu> addons = RemoteAPI.RegisterCreateMenu(GetAsXML(), Category);
            foreach (RemoteAPI.IMenu addon in addons)
            {
                if (addon.GetCategory() == Category)
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = addon.GetMenuDescription();
                    // The click handler belongs to the external add-on; entries are appended after
                    // the ones already in lst.
                    mi.Click += new System.Windows.RoutedEventHandler(addon.mi_Click);
                    lst.Add(mi);
                }
            }
        }

        public abstract RemoteAPI.CATEGORY Category { get; }


        /// <summary>
        /// Returns the search object as xml.
        /// </summary>
        /// <returns>The search object as xml.</returns>
        public virtual string GetAsXML()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = UTF8Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;
            
            // Writing to a StringBuilder, the XML declaration reports utf-16 regardless of
            // settings.Encoding.
            using (XmlWriter writer = XmlWriter.Create(sb,settings))
            {
                // Result shape: MenuObject version="1.0" holding category, objKey and
                // objDescription elements.
                writer.WriteStartDocument();
                writer.WriteStartElement("MenuObject");
                writer.WriteAttributeString("version", "1.0");

                writer.WriteElementString("category", Category.ToString());
                writer.WriteElementString("objKey", Key);
                writer.WriteElementString("objDescription", Description);

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return sb.ToString();
        }

        #region Classes

        /// <summary>
        /// Equality is by Key only, so objects of different categories with the same key count as
        /// duplicates; a null Key throws in GetHashCode.
        /// </summary>
        public class SearchObjectListComparer : IEqualityComparer<SearchObject>
        {
            public bool Equals(SearchObject so1, SearchObject so2)
            {

                return so1.Key == so2.Key;
            }

            public int GetHashCode(SearchObject obj)
            {
                return obj.Key.GetHashCode();
            }


        }

        #endregion
    }
}
