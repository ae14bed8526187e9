/*
 * Finds optional companion add-ons and, when they are present, adds search object metadata for
 * them to the caller's list and stores their assembly or window handle in Global.
 * LoadExternalAddOn is the entry point and branches on the namespace and add-on name pair. For the
 * COR/zenterel pair it first checks the B1 add-on registry through IsAddOnActive, then adds
 * project and subscription search objects only if the SWA_CT_PRJ user table exists and the SWA_CT
 * assembly is loaded, and separately looks for the map assembly when the user's widget_map setting
 * is on. For the Beas pair it looks for a top-level window whose title carries the B1 application
 * id. Each helper catches its own exceptions, logs them and returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Data.SqlClient;
using System.Reflection;
using GarsaTia.Logic.SearchObjects.Documents;
using GarsaTia.Logic.SearchObjects;
using static GarsaTia.Logic.ObjectSearchEngine;

namespace GarsaTia.Data
{
    class Utility
    {
        /// <summary>
        /// Win32 lookup of a top-level window by class and title; with a null class name only the
        /// title is compared, and the result is 0 when no window matches.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// load external addon for searching in its tables. current taken documents can be added here
        /// </summary>
        /// <param name="nameSpace"></param>
        /// <param name="addOnName"></param>
        /// <param name="soLst"></param>
        /// <param name="InternalCategoryList"></param>
        public static void LoadExternalAddOn(string nameSpace, string addOnName, List<SearchObjectMetaInformation> soLst, SearchObjectMetaInformation.GetCategoryNameHandler InternalCategoryList)
        {
            // time project tables and map widget
            if (nameSpace == "COR" && addOnName == "zenterel")
            {
                // Nothing is added for this add-on unless its registry row reports the status 'Y'.
                if (IsAddOnActive(nameSpace, addOnName))
                {
                    // Because of the short-circuit &&, LoadTime runs only when the table exists;
                    // LoadTime also stores the SWA_CT assembly in Global.oAssemblyCT, and both
                    // search objects are added together or not at all.
                    if (UDTExists("SWA_CT_PRJ") && LoadTime())
                    {
                        soLst.Add(new SearchObjectMetaInformation(new SWA_CT_Project(), "SWA_CT_PRJ", InternalCategoryList));
                        soLst.Add(new SearchObjectMetaInformation(new SWA_CT_Subscription(), "SWA_CT_SUB", InternalCategoryList));
                    }

                    // IsActivated creates a new, active settings row for unknown names, but
                    // widget_map is the one name that defaults to off, so the map stays off until
                    // Activate turns it on.
                    if (UserSettingsDTO.IsActivated("widget_map"))
                    {
                        // MapIsActive is overwritten with LoadMap's result, so a missing map
                        // assembly leaves it false even if it was true before.
                        Global.MapIsActive = LoadMap();
                        if (Global.MapIsActive)
                        {
                            SwissAddonFramework.Messaging.StatusBar.WriteSucess("enterprise search is now connected with the map widget");
                            return;
                        }
                    }
                }
            }

            else if (nameSpace == "Beas Software" && addOnName == "BeasGUI" && IsAddOnActive(nameSpace, addOnName))
            {
                //get Handle for Beas
                int AppId = SwissAddonFramework.B1Connector.GetB1Connector().Application.AppId;
                // The title includes the B1 application id, e.g. AppId 3 gives 'beaswindow:3', so
                // only a window tied to this B1 client is matched.
                string BeasAppName = "beaswindow:" + AppId;
                int ptrBeasWin = Utility.FindWindow(null, BeasAppName);
                // A positive handle means a matching window exists; the handle is kept in
                // Global.beasWinPtr and the work order search object is added only in that case.
                if (ptrBeasWin > 0)
                {
                    Global.beasWinPtr = ptrBeasWin; 
                    soLst.Add(new SearchObjectMetaInformation(new BEAS_WorkOrder(), "BEAS_WORK_ORD", InternalCategoryList));
                }
            }
        }

        /// <summary>
        /// returns if a nameSpace and addOnName is saved an active in B1Connector
        /// </summary>
        /// <param name="nameSpace"></param>
        /// <param name="addOnName"></param>
        /// <returns></returns>
        private static bool IsAddOnActive(string nameSpace, string addOnName)
        {
            try
            {
                SqlCommand cmdV = new SqlCommand();
                // Joins the company add-on table OARI with the registry table SARI in the
                // SBO-COMMON database; namespace and add-on name are passed as parameters rather
                // than joined into the text.
                string sqlV = @"SELECT T0.AddOnId, T0.NameSpace, T0.PName, T0.AName, T1.AStatus 
                                FROM OARI T1
                                LEFT JOIN [SBO-COMMON]..[SARI] T0
                                ON T1.AddOnID = T0.AddOnId
                                WHERE T0.NameSpace = @P1 AND T0.AName = @P2";
                cmdV.CommandText = sqlV;
                cmdV.Parameters.AddWithValue("@P1", nameSpace);
                cmdV.Parameters.AddWithValue("@P2", addOnName);

                bool isActive = false;
                using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmdV))
                {
                    while (reader.Read())
                    {
                        // Column 4 is AStatus; if several rows match, the last one read decides,
                        // and with no rows the result stays false.
                        isActive = reader.GetString(4) == "Y";
                    }
                }
                return isActive;
            }
            catch (Exception e)
            {
                // Any failure, e.g. a missing table or no access to SBO-COMMON, is logged and
                // reported as inactive.
                SwissAddonFramework.Messaging.Debug.WriteMessage("Utility.IsAddOnActive exception: " + e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return false;
            }
        }

        /// <summary>
        /// checks if the user defined table exists in the DB
        /// </summary>
        /// <param name="udtName"></param>
        /// <returns></returns>
        private static bool UDTExists(string udtName)
        {
            try
            {
                // change udtName: remove '@' from tablename
                if (udtName.StartsWith("@"))
                {
                    // A leading '@' is stripped, so '@SWA_CT_PRJ' and 'SWA_CT_PRJ' both look up
                    // 'SWA_CT_PRJ' in OUTB.
                    udtName = udtName.Substring(1, udtName.Length - 1);
                    SwissAddonFramework.Messaging.Debug.WriteMessage("UDTExists function renamed udt @" + udtName + " to " + udtName, SwissAddonFramework.Messaging.Debug.DebugLevel.DEBUG);
                }

                // The CASE turns the row count into 'Y' or 'N', so the query returns exactly one
                // row and a single Read() is enough.
                string sqlV = @"SELECT 
	                        CASE ( SELECT COUNT(*) 
			                        FROM OUTB
			                        WHERE TableName = @P1 ) 
			
		                        WHEN 0 THEN 'N'
		                        ELSE 'Y' 
	                        END AS 'TableExists'";
                SqlCommand cmdV = new SqlCommand();
                cmdV.CommandText = sqlV;
                cmdV.Parameters.AddWithValue("@P1", udtName);

                bool tableExists = false;
                using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmdV))
                {
                    reader.Read();
                    tableExists = reader.GetString(0) == "Y";
                }
                return tableExists;
            }
            catch (Exception e)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return false;
            }
        }

        /// <summary>
        /// find the loaded time tracker assembly
        /// </summary>
        /// <returns></returns>
        private static bool LoadTime()
        {
            // Scans only assemblies already loaded into the current AppDomain and loads nothing
            // itself. The prefix 'SWA_CT,' includes the comma that ends the simple name in a full
            // name, so 'SWA_CT, Version=...' matches but 'SWA_CT_Extra, ...' does not; the first
            // match is kept in Global.oAssemblyCT.
            bool _returnValue = false;
            try
            {
                Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < loadedAssemblies.Length; i++)
                {
                    if (loadedAssemblies[i].FullName.StartsWith("SWA_CT,"))
                    {
                        Global.oAssemblyCT = loadedAssemblies[i];
                        _returnValue = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("Error in LoadTime(): " + ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                _returnValue = false;
            }

            return _returnValue;
        }

        /// <summary>
        /// check if the map widget assembly is loaded
        /// </summary>
        /// <returns></returns>
        private static bool LoadMap()
        {
            // Same scan as LoadTime for the map widget: the 'RENROLOR_Widget_Map,' prefix matches
            // only that exact simple name, and the first match is kept in Global.oAssemblyMAP.
            bool _returnValue = false;
            try
            {
                Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < loadedAssemblies.Length; i++)
                {
                    if (loadedAssemblies[i].FullName.StartsWith("RENROLOR_Widget_Map,"))
                    {
                        Global.oAssemblyMAP = loadedAssemblies[i];
                        _returnValue = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("Error in LoadMap(): " + ex, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                _returnValue = false;
            }

            return _returnValue;
        }
    }
}
