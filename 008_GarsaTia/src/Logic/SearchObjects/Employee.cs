/*
 * Represents an employee as a search result and loads employees from the OHEM table in three ways:
 * by ID from an autocomplete selection, by free text against user-configured columns, or by update
 * date as history. GenerateField2SearchQuery has to run before the free-text search, because it
 * builds the shared queryWhere filter from the [@COR_SEARCH_USERFS] setup table. Every query goes
 * through FillObject, which checks activation and permission and then turns each row into a new
 * Employee. Context menu entries open the employee form or show the employee on a map.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Windows.Controls;
using GarsaTia.Logic.AutoCompleteObjects;

namespace GarsaTia.Logic.SearchObjects
{
    class Employee : SearchObject
    {
        /// <summary>
        /// The key is the employee ID text, so setting Key also changes EmpId.
        /// </summary>
        public override string Key { get { return EmpId; } set { EmpId = value; } }
        /// <summary>
        /// The result is the last name, a space, and then the first name. The setter throws away
        /// any value it is given, so the description always comes from the two name properties.
        /// </summary>
        public override string Description { get { return LastName + " " + FirstName; } set { } }
        public override DateTime UpdateDate { get; set; }

        public string EmpId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Holds the OR-joined column conditions that GenerateField2SearchQuery builds. An empty
        /// string means that no fields are configured or that generation failed.
        /// </summary>
        private string queryWhere;

        /// <summary>
        /// Finds one employee by ID. An Employee autocomplete object supplies its Key and a B1User
        /// supplies its EmpId. Any other type returns an empty list without running a query.
        /// </summary>
        public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = @"SELECT T0.[empID], ISNULL(T0.[lastName],'') AS 'lastName', ISNULL(T0.[firstName],'') AS 'firstName', T0.[userId], T0.[UpdateDate]  
                                    FROM  [OHEM] T0  
                                    WHERE T0.[empID] = @prm    
                                    ORDER BY T0.[lastName], T0.[firstName]";

                // In SAP 8.8 several tables have new update date
                if (B1Connector.GetB1Connector().Company.Version < 880000)
                {
                    // The UpdateDate column is swapped for a NULL column also named UpdateDate.
                    // This keeps the column positions the same, and FillObject then sets a default
                    // DateTime.
                    cmd.CommandText = cmd.CommandText.Replace("T0.[UpdateDate]", "UpdateDate=NULL");
                }

                if (auObject is AutoCompleteObjects.Employee)
                {
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is B1User)
                {
                    B1User b1UserObject = ((B1User)auObject);
                    cmd.Parameters.AddWithValue("@prm", b1UserObject.EmpId);
                }
                else
                    return new List<SearchObject>();
                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = @"SELECT OHEM.[empID], ISNULL(OHEM.[lastName],'') AS 'lastName', ISNULL(OHEM.[firstName],'') AS 'firstName', OHEM.[userId], OHEM.[UpdateDate] 
                                    FROM  OHEM  
                                    WHERE ( " + (queryWhere == "" ? "OHEM.[empID] IS NULL" : queryWhere) + @" )    
                                    ORDER BY OHEM.[lastName], OHEM.[firstName]";

                // In SAP 8.8 several tables have new update date
                if (B1Connector.GetB1Connector().Company.Version < 880000)
                {
                    cmd.CommandText = cmd.CommandText.Replace("OHEM.[UpdateDate]", "UpdateDate=NULL");
                }

                cmd.Parameters.AddWithValue("@prm", txt);
                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<SearchObject>();
            }
        }

        /// <summary>
        /// This category has no count-limited history, so the result is always empty.
        /// </summary>
        public override List<SearchObject> GetHistory(Int32 maxResult)
        {
            return new List<SearchObject>();
        }

        /// <summary>
        /// Older company versions have no UpdateDate column, so they return nothing. Otherwise the
        /// result is the employees updated on or after fromDate, newest first. This method has no
        /// catch, so query errors go back to the caller.
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            if (B1Connector.GetB1Connector().Company.Version < 880000)
            {
                return new List<SearchObject>();
            }


            SqlCommand cmd = new SqlCommand();
            cmd.CommandText = @"SELECT DISTINCT T0.[empID], ISNULL(T0.[lastName],'') AS 'lastName', ISNULL(T0.[firstName],'') AS 'firstName', T0.[userId], T0.[UpdateDate]   
                                FROM  [OHEM] T0 WHERE UpdateDate>=@prm ORDER BY UpdateDate DESC ";


            cmd.Parameters.AddWithValue("@prm", fromDate);
            return FillObject(cmd);
        }

        /// <summary>
        /// Builds queryWhere from the configured table and field pairs for category 'HEM'. For the
        /// mobile, officeExt and officeTel columns, the stored value has spaces, '/', '-', '.' and
        /// "(0)" removed before the LIKE. Search text has to be written without those characters to
        /// match.
        /// </summary>
        public override void GenerateField2SearchQuery()
        {
            try
            {
                string query = @"SELECT U_Table, U_Field 
                            FROM [@COR_SEARCH_USERFS]
                            WHERE U_Category='HEM' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Resets the filter to null so that the += below starts from nothing. A null value
                // after the loop then shows that no rows were read.
                queryWhere = null;

                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(query))
                {
                    while (reader.Read())
                    {
                        if (reader.GetString(1) == "mobile" || reader.GetString(1) == "officeExt" || reader.GetString(1) == "officeTel")
                            queryWhere += " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE (" + reader.GetString(0) + "." + reader.GetString(1) + ", ' ', ''),'/',''), '-', ''), '.',''), '(0)', '') LIKE @prm OR ";
                        else
                        {
                            queryWhere += reader.GetString(0) + "." + reader.GetString(1) + " LIKE @prm OR ";
                        }
                    }
                }
                // Cuts the trailing "OR " and keeps one space. With rows OHEM.lastName and
                // OHEM.firstName, the result is "OHEM.lastName LIKE @prm OR OHEM.firstName LIKE
                // @prm ". With no rows the result is "".
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3);
            }
            catch (Exception ex)
            {
                queryWhere = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>
        /// Does not query at all when SearchActivated or the permission set by
        /// SetSearchAllowed("443") is false. A row that fails conversion is logged and skipped, and
        /// the remaining rows are still read.
        /// </summary>
        protected List<SearchObject> FillObject(SqlCommand cmd)
        {
            List<SearchObject> searchObjects = new List<SearchObject>();

            SetSearchAllowed("443");
            if (!SearchActivated || !SearchAllowed)
                return searchObjects;

            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (reader.Read())
                {
                    try
                    {
                        // empID and userId are read as integers and stored as text. A NULL userId
                        // becomes "" and a NULL UpdateDate becomes the default DateTime.
                        searchObjects.Add(new Employee
                        {
                            EmpId = Convert.ToString(reader.GetInt32(0)),
                            LastName = reader.GetString(1),
                            FirstName = reader.GetString(2),
                            UserId = reader.IsDBNull(3) ? "" : Convert.ToString(reader.GetInt32(3)),
                            UpdateDate = !reader.IsDBNull(4) ? reader.GetDateTime(4) : new DateTime()
                        });
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                    }
                }
            }
            return searchObjects;
        }

        public override void ObjectOpenAction()
        {
            try
            {
                // Opens form "171" for this employee's Key. Failures are logged and not rethrown.
                Form.OpenFormByKey("171", Key);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
            }
        }

        /// <summary>
        /// Always has the employee-info entry. The map entry is added only when Global.MapIsActive
        /// is set. The list goes through RegisterExternalMenuEvents before it is returned, and any
        /// exception returns an empty menu.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                List<MenuItem> menu = new List<MenuItem>();

                MenuItem miOpenEmployee = new MenuItem();
                miOpenEmployee.Header = LanguageManager.T(Global.AddOn, "View Employee Info.");
                miOpenEmployee.Click += new System.Windows.RoutedEventHandler(this.miOpenEmployee_Click);
                menu.Add(miOpenEmployee);

                if (Global.MapIsActive)
                {
                    MenuItem miShowEMPOnMap = new MenuItem();
                    miShowEMPOnMap.Header = LanguageManager.T(Global.AddOn, "Show on Map");
                    miShowEMPOnMap.Click += new System.Windows.RoutedEventHandler(this.miShowEMPOnMap_Click);
                    menu.Add(miShowEMPOnMap);
                }

                RegisterExternalMenuEvents(menu);

                return menu;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.FUNCTIONALITY_NOT_WORKING);
                return new List<MenuItem>();
            }
        }

        void miOpenEmployee_Click(object sender, RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        void miShowEMPOnMap_Click(object sender, RoutedEventArgs e)
        {
            // The map lookup uses the first and last names, not the employee ID.
            Global.ShowEMPOnMap(FirstName, LastName);
        }

        public override RemoteAPI.CATEGORY Category { get { return RemoteAPI.CATEGORY.Employee; } }
    }
}
