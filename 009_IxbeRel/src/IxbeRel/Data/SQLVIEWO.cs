/*
 * Describes SQL views by name, view version and an inclusive B1 version range, and installs or
 * checks them. SetSQLViewList fills Global.viewList, which CreateSQLViews and CheckSQLViews then
 * walk, so it must run first. CreateView skips views outside the running B1 version range. It
 * leaves a view alone when its stored version is current or the view is marked user-defined, and
 * otherwise drops it and recreates it from an embedded SQL script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;

namespace IxbeRel.Data
{
    internal class SQLVIEWO
    {
        /// <summary>
        /// Holds one view entry. The caller passes these fields back into CreateView as arguments;
        /// CreateView does not read the fields itself.
        /// </summary>
        public class ISQLVIEWO
        {
            public string viewName;
            public int viewVersion;
            public int b1VersionFrom;
            public int b1VersionTo;

            public ISQLVIEWO(string viewName, int viewVersion, int b1VersionFrom, int b1VersionTo)
            {
                this.viewName = viewName;
                this.viewVersion = viewVersion;
                this.b1VersionFrom = b1VersionFrom;
                this.b1VersionTo = b1VersionTo;
            }


            /// <summary>
            /// Looks the name up in INFORMATION_SCHEMA.VIEWS, with quotes doubled and null treated
            /// as empty. Any query error is logged and reported as false, which callers treat the
            /// same as a missing view.
            /// </summary>
            public bool ViewExists(string viewName)
            {
                try
                {
                    string query = Hana.ConvertSqlQuery2HanaQuery("SELECT [TABLE_NAME] FROM [INFORMATION_SCHEMA].[VIEWS] WHERE [TABLE_NAME] = '" + (viewName ?? "").Replace("'", "''") + "'");
                    using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                    {
                        if (dbReader.HasRows)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteMessage("zenterel accounting & reports: Error checking if view " + viewName + " exists: " + e.Message, Debug.DebugLevel.DEBUG);
                    return false;
                }
            }

            public bool CreateView(string viewName, int viewVersion, int b1VersionFrom, int b1VersionTo)
            {
                try
                {
                    bool viewCreationNeeded = false;
                    bool viewCreationAllowed = true;

                    var b1Version = B1Connector.GetB1Connector().Company.Version;
                    // The range is inclusive at both ends. For example, with 680000 to 880999,
                    // version 880999 passes, while 881000 returns false without touching the
                    // database.
                    if (b1Version < b1VersionFrom || b1Version > b1VersionTo)
                        return false;

                    if (ViewExists(viewName))
                    {
                        // Check version
                        viewCreationNeeded = true;
                        viewCreationAllowed = true;
                        try
                        {
                            // The view exposes its own Version and IsUserDefined columns on a row
                            // flagged Dummy = 'Y'. The (int) unboxing cast throws unless Version
                            // comes back as an int, which lands in the catch below and forces a
                            // rebuild.
                            string query = Hana.ConvertSqlQuery2HanaQuery("SELECT TOP 1 [Version], [IsUserDefined] FROM  [" + viewName + "] WHERE [Dummy] = 'Y'");
                            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                            {
                                if (dbReader.Read())
                                {
                                    int version = (int)dbReader["Version"];
                                    var IsUserDefined = dbReader["IsUserDefined"].ToString();
                                    // Rebuilds only when the view is not user-defined and older.
                                    // For example, a stored 340000 against viewVersion 360000 is
                                    // rebuilt, while an equal or newer version, or an
                                    // IsUserDefined other than N, leaves the view untouched and
                                    // the method still returns true.
                                    if (IsUserDefined == "N" && version < viewVersion)
                                    {
                                        viewCreationNeeded = true;
                                        viewCreationAllowed = true;
                                    }
                                    else
                                    {
                                        viewCreationNeeded = false;
                                        viewCreationAllowed = false;
                                    }
                                }
                                else
                                {
                                    // An existing view without the marker row is treated as
                                    // outdated and replaced.
                                    viewCreationNeeded = true;
                                    viewCreationAllowed = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Error checking version --> create view
                            viewCreationNeeded = true;
                            viewCreationAllowed = true;
                        }
                    }
                    else
                    {
                        // A missing view needs no drop, only creation.
                        viewCreationNeeded = false;
                        viewCreationAllowed = true;
                    }

                    if (viewCreationNeeded)
                    {
                        Debug.WriteMessage("zenterel accounting & reports: Drop view " + viewName + "...", Debug.DebugLevel.DEBUG);
                        var query = Hana.ConvertSqlQuery2HanaQuery("DROP VIEW [" + viewName + "]");
                        using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                        {
                        }
                    }

                    if (viewCreationAllowed)
                    {
                        Debug.WriteMessage("zenterel accounting & reports: Creating view " + viewName + "...", Debug.DebugLevel.DEBUG);
                        SwissAddonFramework.Messaging.StatusBar.Write("Create View " + viewName + " ...");

                        // On HANA no script runs here, yet the method still returns true.
                        if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                        {
                            // load from sql file
                            string viewnameversioned = viewName + "_" + b1VersionFrom;
                            // The resource name is the view name plus the lower B1 bound, for
                            // example COR_VIEW_PUR_PURCHASE_881000, so each range entry loads its
                            // own script.
                            var query = Helper.GetRessource("IxbeRel.Data.Queries.VIEW", viewnameversioned);
                            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
                            {
                            }

                        }

                        return true;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the drop or the script is logged and reported as false.
                    Debug.WriteMessage("zenterel accounting & reports: Error creating view " + viewName + ": " + e.Message, Debug.DebugLevel.DEBUG);
                    return false;
                }
            }
        }



        public static void SetSQLViewList()
        {
            Global.viewList = new List<SQLVIEWO.ISQLVIEWO>();

            // only if db = SQLServer
            if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
            {
                // Views are registered only on a non-HANA database. On HANA the list stays empty,
                // so creation and checking have nothing to do.
                Global.viewList.Add(new ISQLVIEWO("COR_VIEW_FIN_FINANCE", 340000, 680000, 999999));
                Global.viewList.Add(new ISQLVIEWO("COR_VIEW_SAR_SALES", 360000, 680000, 999999));
                Global.viewList.Add(new ISQLVIEWO("COR_VIEW_SRV_SERVICE", 282000, 680000, 999999));
                // Two entries share COR_VIEW_PUR_PURCHASE, with adjacent ranges split at 880999
                // and 881000, so for any B1 version at most one of them passes the range check.
                Global.viewList.Add(new ISQLVIEWO("COR_VIEW_PUR_PURCHASE", 350000, 680000, 880999));
                Global.viewList.Add(new ISQLVIEWO("COR_VIEW_PUR_PURCHASE", 350000, 881000, 999999));
            }
        }

        /// <summary>
        /// Errors are caught per view, so one failure does not stop the rest. Results are logged
        /// only when additionalDebugInfo is set.
        /// </summary>
        public static void CreateSQLViews()
        {
            foreach (ISQLVIEWO SqlView in Global.viewList)
            {
                string viewName = SqlView.viewName;
                int viewVersion = SqlView.viewVersion;
                int b1VersionFrom = SqlView.b1VersionFrom;
                int b1VersionTo = SqlView.b1VersionTo;
                var strMessage = "";
                try
                {
                    strMessage = "zenterel accounting & reports: Create view " + viewName + " ...";
                    if (Global.additionalDebugInfo)
                        Debug.WriteMessage(strMessage, Debug.DebugLevel.DEBUG);

                    if (SqlView.CreateView(viewName, viewVersion, b1VersionFrom, b1VersionTo))
                    {
                        strMessage = "zenterel accounting & reports: View " + viewName + " Version " + viewVersion + " created successfully or already existed.";
                        if (Global.additionalDebugInfo)
                            Debug.WriteMessage(strMessage, Debug.DebugLevel.DEBUG);
                    }
                    else
                    {
                        strMessage = "zenterel accounting & reports: View " + viewName + " Version " + viewVersion + " was not created.";
                        if (Global.additionalDebugInfo)
                            Debug.WriteMessage(strMessage, Debug.DebugLevel.DEBUG);
                    }
                }
                catch (Exception e)
                {
                    strMessage = "zenterel accounting & reports: Create View " + e.Message;
                    Debug.WriteMessage(strMessage, Debug.DebugLevel.DEBUG);
                }
            }
        }

        /// <summary>
        /// Checks existence only, not version or B1 range, and stops at the first missing view.
        /// Returns true for an empty list.
        /// </summary>
        public static bool CheckSQLViews()
        {

            bool allViewsCreated = true;
            foreach (ISQLVIEWO SqlView in Global.viewList)
            {
                string viewName = SqlView.viewName;

                if (SqlView.ViewExists(viewName) == false)
                {
                    Debug.WriteMessage("zenterel accounting & reports: SQL View " + viewName + " is missing. Restart zenterel", Debug.DebugLevel.DEBUG);
                    allViewsCreated = false;
                    break;
                }
            }

            return allViewsCreated;

        }
    }
}
