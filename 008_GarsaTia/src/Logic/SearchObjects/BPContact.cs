/*
 * Searches business partner contact persons (OCPR joined with OCRD and the group table OCRG) and
 * wraps each row as a BPContact that offers context menu actions. GenerateField2SearchQuery must
 * run before GetObjects(string): it builds an OR-joined LIKE condition from the user's field
 * settings for category BPC and keeps it in queryWhere, which the text search embeds. The lookup
 * by selected object, the two history queries and the text search all end in FillObject, which
 * checks the search switch and permission, reads the eleven shared columns by position and skips
 * rows that fail to convert. The context menu combines built-in items for calling, mailing and
 * opening the contact or its partner with items registered by external add-ons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SAPbobsCOM;
using System.Windows.Controls;
using System.Windows;
using GarsaTia.Logic.AutoCompleteObjects;

namespace GarsaTia.Logic.SearchObjects
{
    internal class BPContact : SearchObject
    {
        /// <summary>
        /// optimized query for this search object
        /// </summary>
        private string queryWhere;

        /// <summary>
        /// key
        /// </summary>
        public override string Key
        {
            get;
            set;
        }

        /// <summary>
        /// contact name
        /// </summary>
        public override string Description
        {
            get;
            set;
        }

        /// <summary>
        /// update date
        /// </summary>
        public override DateTime UpdateDate
        {
            get;
            set;
        }

        /// <summary>
        /// contact name
        /// </summary>
        public string ContactName
        {
            get;
            set;
        }

        /// <summary>
        /// BP code
        /// </summary>
        public string CardCode
        {
            get;
            set;
        }

        /// <summary>
        /// BP name
        /// </summary>
        public string CardName
        {
            get;
            set;
        }

        /// <summary>
        /// BP type
        /// </summary>
        public string CardType
        {
            get;
            set;
        }

        /// <summary>
        /// group code
        /// </summary>
        public int GroupCode
        {
            get;
            set;
        }

        /// <summary>
        /// group name
        /// </summary>
        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// phone number
        /// </summary>
        public string Phone
        {
            get;
            set;
        }

        /// <summary>
        /// mobile number
        /// </summary>
        public string Mobile
        {
            get;
            set;
        }

        /// <summary>
        /// email address
        /// </summary>
        public string EMail
        {
            get;
            set;
        }

        /// <summary>
        /// get all objects where something of the BP contact has been changed concerning the given autocompletebaseobject
        /// </summary>
        /// <param name="auObject"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmdV = new SqlCommand();
                String whereCondition = "";

                // A selected partner lists all of its contacts, a selected contact lists just
                // itself, and any other autocomplete type gives an empty list without querying.
                if (auObject is AutoCompleteObjects.BP)
                {
                    whereCondition = "WHERE OCPR.CardCode = @prm";
                    cmdV.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    whereCondition = "WHERE OCPR.CntctCode = @prm";
                    cmdV.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                    return new System.Collections.Generic.List<SearchObject>();

                // Only the WHERE clause differs between the two cases; the INNER JOIN drops
                // contacts whose CardCode has no row in OCRD, and the column order matches what
                // FillObject reads.
                cmdV.CommandText = @"SELECT OCPR.CntctCode, ISNULL(OCPR.Name,'') AS CntctName, OCPR.CardCode, ISNULL(OCRD.CardName, ''), ISNULL(OCRD.CardType,''), ISNULL(OCRD.GroupCode,''), ISNULL(OCRG.GroupName,''), ISNULL(OCPR.Tel1,''), ISNULL(OCPR.Cellolar,''), ISNULL(OCPR.E_MailL,''), OCPR.UpdateDate FROM OCPR
                                INNER JOIN OCRD ON OCRD.CardCode=OCPR.CardCode
                                LEFT OUTER JOIN OCRG ON OCRD.CardType=OCRG.GroupType AND OCRD.GroupCode=OCRG.GroupCode
                                " + whereCondition + @"
                                ORDER BY CntctName";
                return FillObject(cmdV);
            }
            catch (Exception e)
            {
                // Errors are logged and turned into an empty list so the caller always gets a list
                // back.
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return new System.Collections.Generic.List<SearchObject>();
            }
        }

        /// <summary>
        /// find BP using the given search string
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<SearchObject> GetObjects(string txt)
        {
            try
            {
                // get version of B1 to find out which sql should be used
                int version = SwissAddonFramework.B1Connector.GetB1Connector().Company.Version;

                //note: OCPR.Active is not supported in B1 2007
                SqlCommand cmdV = new SqlCommand();
                // The text search embeds queryWhere, so GenerateField2SearchQuery must have set it
                // first. With no configured fields (empty queryWhere) the condition becomes
                // 'OCPR.CntctCode IS NULL'; the Active = 'Y' filter is added only when fields
                // exist and the version number exceeds 880000, per the note above.
                cmdV.CommandText = @"SELECT DISTINCT OCPR.CntctCode, ISNULL(OCPR.Name,'') AS CntctName, OCPR.CardCode, ISNULL(OCRD.CardName, ''), ISNULL(OCRD.CardType,''), ISNULL(OCRD.GroupCode,''), ISNULL(OCRG.GroupName,''), ISNULL(OCPR.Tel1,''), ISNULL(OCPR.Cellolar,''), ISNULL(OCPR.E_MailL,''), OCPR.UpdateDate FROM OCPR
                                INNER JOIN OCRD ON OCRD.CardCode = OCPR.CardCode
                                LEFT OUTER JOIN OCRG ON OCRD.CardType=OCRG.GroupType AND OCRD.GroupCode=OCRG.GroupCode
                                WHERE ( " + (this.queryWhere == "" ? "OCPR.CntctCode IS NULL" : this.queryWhere) + " ) " +
                                ((this.queryWhere != "" && version > 880000) ? " AND Active = 'Y' " : "") +
                                " ORDER BY CntctName";
                // The one @prm value is compared with every configured field; no wildcards are
                // added here, so the caller's text is used as the LIKE pattern as given.
                cmdV.Parameters.AddWithValue("@prm", txt);
                return FillObject(cmdV);
            }
            catch (Exception e)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return new System.Collections.Generic.List<SearchObject>();
            }

        }

        /// <summary>
        /// get the history of this search objects
        /// </summary>
        /// <param name="maxResult">maximum results</param>
        /// <returns>return list of this search objects</returns>
        public override System.Collections.Generic.List<SearchObject> GetHistory(int maxResult)
        {
            // Reads the contact log ACPR and keeps, per contact, only the row with the highest
            // LogInstanc, then returns the maxResult most recently updated contacts; e.g.
            // maxResult 10 gives at most 10 rows and 0 gives none. Unlike GetObjects, this method
            // has no try/catch, so query errors reach the caller.
            SqlCommand cmdV = new SqlCommand();
            // The LEFT JOINs keep logged contacts even when their partner row is gone, with empty
            // partner fields; the twelfth column, updateTime, only serves the ordering and is not
            // read by FillObject.
            cmdV.CommandText = @"SELECT TOP (@prm) T0.CntctCode, ISNULL(T0.Name,'') AS CntctName, T0.CardCode, ISNULL(T1.CardName, '') AS CName, ISNULL(T1.CardType,'') AS CType, 
                                        ISNULL(T1.GroupCode,'') AS GCode, ISNULL(T2.GroupName,'') AS GName, ISNULL(T0.Tel1,''), ISNULL(T0.Cellolar,''), ISNULL(T0.E_MailL,'') AS EMail, T0.updateDate, T0.updateTime
                                FROM ACPR T0
                                LEFT JOIN OCRD T1 ON T0.CardCode = T1.CardCode 
                                LEFT JOIN OCRG T2 ON T1.GroupCode = T2.GroupCode
                                WHERE T0.LogInstanc = (SELECT MAX(LogInstanc) FROM ACPR T3 WHERE T0.CntctCode = T3.CntctCode)
                                ORDER BY T0.updateDate DESC, T0.updateTime DESC";
            cmdV.Parameters.AddWithValue("@prm", maxResult);
            return FillObject(cmdV);
        }

        /// <summary>
        /// get all search objects changed from given date
        /// </summary>
        /// <param name="fromDate"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<SearchObject> GetHistory(DateTime fromDate)
        {
            SqlCommand cmdV = new SqlCommand();
            // Uses current OCPR rows updated on or after fromDate, newest first by date and time;
            // like the other history query, errors here are not caught.
            cmdV.CommandText = @"SELECT  DISTINCT T0.CntctCode, ISNULL(T0.Name,'') AS CntctName, T0.CardCode, ISNULL(T1.CardName, '') AS CName, ISNULL(T1.CardType,'') AS CType, 
                                        ISNULL(T1.GroupCode,'') AS GCode, ISNULL(T2.GroupName,'') AS GName, ISNULL(T0.Tel1,''), ISNULL(T0.Cellolar,''), ISNULL(T0.E_MailL,'') AS EMail, T0.updateDate, T0.updateTime
                                FROM OCPR T0
                                LEFT JOIN OCRD T1 ON T0.CardCode = T1.CardCode 
                                LEFT JOIN OCRG T2 ON T1.GroupCode = T2.GroupCode
                                WHERE T0.UpdateDate>=@prm 
                                ORDER BY T0.updateDate DESC, T0.updateTime DESC";
            cmdV.Parameters.AddWithValue("@prm", fromDate);
            return FillObject(cmdV);
        }

        /// <summary>
        /// initialize this table and fields 
        /// </summary>
        public override void GenerateField2SearchQuery()
        {
            try
            {
                // get searchwhere conditions from search settings
                string select = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='BPC' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Starting from null lets the end of the method tell 'no settings rows' apart from
                // a built condition.
                this.queryWhere = null;

                using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(select))
                {
                    while (reader.Read())
                    {
                        // Phone and fax columns are compared after removing spaces, '/', '-', '.'
                        // and '(0)', in that order; e.g. a stored '+41 (0)44 123 45 67' is
                        // compared as '+41441234567'.
                        if (reader.GetString(1) == "Fax" || reader.GetString(1) == "Tel1" || reader.GetString(1) == "Tel2")
                            this.queryWhere += @" REPLACE(REPLACE(REPLACE(REPLACE(REPLACE (" + QuoteName(reader.GetString(0)) + "." + QuoteName(reader.GetString(1)) + ", ' ', ''),'/',''), '-', ''), '.',''), '(0)', '') LIKE @prm OR ";
                        else
                            this.queryWhere += QuoteName(reader.GetString(0)) + "." + QuoteName(reader.GetString(1)) + " LIKE @prm OR ";
                    }
                }
                // Each clause ends in ' OR ', and removing the last three characters leaves one
                // trailing space, e.g. '[OCPR].[Name] LIKE @prm OR [OCRD].[CardName] LIKE @prm ';
                // with no rows the condition is empty.
                this.queryWhere = this.queryWhere == null ? "" : this.queryWhere.Remove(this.queryWhere.Length - 3, 3);
            }
            catch (Exception e)
            {
                // On any failure the condition is reset to empty, which GetObjects(string) treats
                // as no configured fields.
                this.queryWhere = "";
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// quote a table or field name for use in sql
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteName(string name)
        {
            // Wraps the name in brackets and doubles any ']', so the whole name stays one
            // identifier; e.g. 'a]b' becomes '[a]]b]'.
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// get the list of Business contact from database
        /// </summary>
        /// <param name="cmd">sql command</param> 
        /// <returns>return list of Search object</returns>
        protected System.Collections.Generic.List<SearchObject> FillObject(SqlCommand cmd)
        {
            // declaration
            System.Collections.Generic.List<SearchObject> resultLst = new System.Collections.Generic.List<SearchObject>();

            // validate
            SetSearchAllowed("70");
            // Permission key "70" is passed to SetSearchAllowed before the check; if
            // SearchActivated or SearchAllowed is then false, the query is not run and the list
            // stays empty.
            if (!SearchActivated || !SearchAllowed)
                return resultLst;

            // sql data reader
            using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (reader.Read())
                {
                    // The try covers one row at a time, so a row that fails to convert, e.g. a
                    // group code not readable as Int16, is logged and skipped while the other rows
                    // are still returned.
                    try
                    {
                        // Columns are read by position: 0 contact code, 1 name (used for both
                        // ContactName and Description), 2 to 6 partner code, name, type, group
                        // code and group name, 7 to 9 phone, mobile and e-mail, 10 update date,
                        // where NULL becomes the default DateTime.
                        resultLst.Add(new BPContact()
                        {
                            Key = reader.GetInt32(0).ToString(),
                            ContactName = reader.GetString(1),
                            Description = reader.GetString(1),
                            CardCode = reader.GetString(2),
                            CardName = reader.GetString(3),
                            CardType = reader.GetString(4),
                            GroupCode = reader.GetInt16(5),
                            GroupName = reader.GetString(6),
                            Phone = reader.GetString(7),
                            Mobile = reader.GetString(8),
                            EMail = reader.GetString(9),
                            UpdateDate = reader.IsDBNull(10) ? new DateTime() : reader.GetDateTime(10)
                        });
                    }
                    catch (Exception e)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    }
                }
            }
            
            // return
            return resultLst;
        }

        /// <summary>
        /// overloaded function to do some special things when the user has selected this object in the ui
        /// </summary>
        public override void ObjectSelectedAction()
        {
            
        }

        /// <summary>
        /// create its own context menu
        /// </summary>
        /// <returns>returns a list of created menuitems</returns>
        public override System.Collections.Generic.List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                // declarations
                System.Collections.Generic.List<MenuItem> menuLst = new System.Collections.Generic.List<MenuItem>();

                // create menu item 'call phone'
                if (RemoteAPI.CallPhoneMenuActivated && !string.IsNullOrEmpty(this.Phone))
                {
                    // The call items appear only when the call feature is on and the number is not
                    // empty; the number rides in Tag so the phone and mobile items can share
                    // miCall_Click.
                    MenuItem mi = new MenuItem();
                    mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Call phone");
                    mi.Click += new RoutedEventHandler(miCall_Click);
                    mi.Tag = this.Phone;
                    menuLst.Add(mi);
                }

                // create menu item 'call mobile'
                if (RemoteAPI.CallPhoneMenuActivated && !string.IsNullOrEmpty(this.Mobile))
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Call mobile");
                    mi.Click += new RoutedEventHandler(miCall_Click);
                    mi.Tag = this.Mobile;
                    menuLst.Add(mi);
                }

                // create menu item 'send email'
                if (!string.IsNullOrEmpty(this.EMail))
                {
                    // The e-mail item carries no Tag because its handler reads EMail from this
                    // object.
                    MenuItem mi = new MenuItem();
                    mi.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Send e-mail");
                    mi.Click += new RoutedEventHandler(miSendEMail_Click);
                    menuLst.Add(mi);
                }
                
                // create menu item 'open BP contact'
                MenuItem miOpenBPContact = new MenuItem();
                // Opening the contact and opening its partner are offered every time, whatever the
                // other fields hold.
                miOpenBPContact.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Open Contact");
                miOpenBPContact.Click += new RoutedEventHandler(miOpenContact_Click);
                menuLst.Add(miOpenBPContact);

                // create menu item 'open bp'
                MenuItem miOpenBP = new MenuItem();
                miOpenBP.Header = SwissAddonFramework.Language.LanguageManager.T(Global.AddOn, "Open Business Partner");
                miOpenBP.Click += new RoutedEventHandler(miOpenBP_Click);
                menuLst.Add(miOpenBP);

                // Items from external add-ons are appended after the built-in ones.
                this.RegisterExternalMenuEvents(menuLst);

                // return
                return menuLst;
            }
            catch (Exception e)
            {
                // If building any item fails, the whole menu is replaced by an empty list.
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return new System.Collections.Generic.List<MenuItem>();
            }
        }

        /// <summary>
        /// Register external addons for this category
        /// </summary>
        /// <param name="lst"></param>
        private void RegisterExternalMenuEvents(System.Collections.Generic.List<MenuItem> lst)
        {
            // add menu items for external addons
            var eaMenu = RemoteAPI.RegisterCreateMenu(this.GetAsXML(), RemoteAPI.CATEGORY.BPContact);
            // RegisterCreateMenu receives this contact as XML from GetAsXML together with the
            // BPContact category; each returned IMenu supplies its own caption and click handler.
            foreach (RemoteAPI.IMenu mID in eaMenu)
            {
                MenuItem eaMenuItem = new MenuItem();
                eaMenuItem.Header = mID.GetMenuDescription();
                eaMenuItem.Click += new RoutedEventHandler(mID.mi_Click);
                lst.Add(eaMenuItem);
            }
        }

        /// <summary>
        /// open send e-mail link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void miSendEMail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A mailto: URI hands the address to the system's default mail handler; any
                // exception, e.g. no handler installed, is swallowed and nothing is shown.
                System.Diagnostics.Process.Start("mailto:" + EMail);
            }
            catch
            {

            }
        }

        /// <summary>
        /// start phone call via ui api
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void miCall_Click(object sender, RoutedEventArgs e)
        {
            // The number is read back from the clicked item's Tag, set in CreateOwnContextMenu, so
            // one handler serves both phone and mobile.
            RemoteAPI.RaiseCallPhone((string)((MenuItem)sender).Tag);
        }

        /// <summary>
        /// open contact
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void miOpenContact_Click(object sender, RoutedEventArgs e)
        {
            // Opening the contact uses the shared ObjectOpenAction rather than a form call of its
            // own.
            ObjectOpenAction();
        }

        /// <summary>
        /// open bp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void miOpenBP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens form type "2" with the partner's CardCode as key; errors are logged, not
                // shown to the user.
                SwissAddonFramework.UI.Components.Form.OpenFormByKey("2", this.CardCode);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// category
        /// </summary>
        public override RemoteAPI.CATEGORY Category
        {
            // Category reported for this object, matching the category passed to
            // RegisterCreateMenu.
            get { return RemoteAPI.CATEGORY.BPContact; }
        }
    }
}
