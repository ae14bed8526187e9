/*
 * Builds the add-on's menu trees and removes them again through the shared batch queue of Menus.
 * Add queues the fixed menu structure. AddUserQueriesMenus first removes the child entries, then
 * reads layout menu rows from the database and queues one entry per row the user may see. The two
 * remove methods queue ids for deletion. Each method ends with one LoadBatchMenuItems call that
 * sends the whole queue as a single batch and empties it, so all items must be queued before that
 * call, and failures are written to the debug log instead of being thrown.
 */
using System;
using System.Collections.Generic;

using System.Data.Common;
using System.Xml;

using SAPbobsCOM;
using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.Sql;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;

namespace rensaFen
{
    public partial class Menus
    {
        /// <summary>
        /// Queues the fixed menu tree, parents before children, and submits it as one ADD batch;
        /// any exception is logged.
        /// </summary>
        public static void Add()
        {
            try
            {
                // The same language string is passed to every ReplaceTextParam call below, so all
                // labels of the fixed tree resolve in one language.
                string app_language = LayoutHelper.View.ProgressForm.ApplicationLanguage.ToString();

                // Every later entry in this method hangs under this popup, under TALLANIX_PRI or
                // under TALLANIX_COR, and each parent is queued before its children within the
                // batch.
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX", "43523", "zenterel designer", "", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CFG", "TALLANIX", LanguageManager.T("TALLANIX", "Configuration"), ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_LAM", "TALLANIX", LanguageManager.T("TALLANIX", "Layoutmanagement"), ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_LAY", "TALLANIX", LanguageManager.T("TALLANIX", "Layoutdefinition"), ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_DEF", "TALLANIX", LanguageManager.T("TALLANIX", "Printdefinition"), ""));
                // The report wizard entry is created only when the database type is MSSQL, so
                // other database types never get this menu id.
                if (Global.DbType == Global.DATABASE.MSSQL)
                {
                    BatchMenuItems.Add(new BatchMenuItem("TALLANIX_WIZ", "TALLANIX", LanguageManager.T("TALLANIX", "Reportwizard"), ""));
                }
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_SUB", "TALLANIX", LanguageManager.T("TALLANIX", "Report Subscription"), ""));
               
                // An empty position string becomes 999 in the Position setter, so this popup and
                // its print entries are written without a Position attribute.
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_PRI", "4864", LanguageManager.T("TALLANIX", "&Print"), "", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_PRW", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Preview") + " &1", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_PRN", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Print") + " &2", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_EMA", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Email") + " &3", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_FAX", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Fax") + " &4", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_WOR", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Word") + " &5", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_EXC", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Excel") + " &6", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_PDF", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "PDF") + " &7", ""));                
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_DES", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Design") + " &9", ""));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CPR", "TALLANIX_PRI", LanguageManager.T("TALLANIX", "Cancel Actions") + " &0", ""));

                BatchMenuItem lTemp = new BatchMenuItem("TALLANIX_COR", "43520", LayoutHelper.LD.ReplaceTextParam("[@T0009000]", app_language), "", MenuItem.MenuType.mt_POPUP);
                // The icon path is built from the base directory, a tallanix folder, a folder
                // named after dataFileVersion with every dot removed (a.b.c gives abc) and an ico
                // subfolder.
                lTemp.Picture = Global.BaseDirectory + "\\tallanix\\" + Globals.dataFileVersion.Replace(".", "") + "\\ico\\zenterel_reports.bmp";
                BatchMenuItems.Add(lTemp);
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_FI", "TALLANIX_COR", LayoutHelper.LD.ReplaceTextParam("[@T0009001]", app_language), "", MenuItem.MenuType.mt_POPUP));
                // Categories under TALLANIX_FI get explicit positions 1 to 13. TALLANIX_BN has none
                // and is written without a Position.
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_PL",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009008]", app_language), "1", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_BA",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009009]", app_language), "2", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_JS",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009003]", app_language), "3", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_FI_B", "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009002]", app_language), "4", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CU",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009006]", app_language), "5", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_VE",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009007]", app_language), "6", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_LS",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009005]", app_language), "7", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_TA",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009012]", app_language), "8", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_AN",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009015]", app_language), "9", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_KP",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009013]", app_language), "10", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CA",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009011]", app_language), "11", MenuItem.MenuType.mt_POPUP));   
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CO",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009010]", app_language), "12", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_ST",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009004]", app_language), "13", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_BN",   "TALLANIX_FI", LayoutHelper.LD.ReplaceTextParam("[@T0009014]", app_language), "", MenuItem.MenuType.mt_POPUP));
                
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_SD",  "TALLANIX_COR", LayoutHelper.LD.ReplaceTextParam("[@T0009020]", app_language), "", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_CT",  "TALLANIX_COR", LayoutHelper.LD.ReplaceTextParam("[@T0009040]", app_language), "", MenuItem.MenuType.mt_POPUP));
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_SRV", "TALLANIX_COR", LayoutHelper.LD.ReplaceTextParam("[@T0009060]", app_language), "", MenuItem.MenuType.mt_POPUP));
                
                BatchMenuItems.Add(new BatchMenuItem("TALLANIX_QUE", "TALLANIX_COR", LayoutHelper.LD.ReplaceTextParam("[@T0009080]", app_language), "", MenuItem.MenuType.mt_POPUP));

                // One ADD batch carries the whole tree, and LoadBatchMenuItems clears the queue
                // afterwards even when loading fails.
                LoadBatchMenuItems(LoadBatchActionTypes.ADD);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("AddMenu: " + ex);
            }
        }

        /// <summary>
        /// Rebuilds the menu entries for user layouts. It resets cached Globals values, removes the
        /// existing child menus in their own REMOVE batch, then queues one entry per qualifying row
        /// and submits them as an ADD batch.
        /// </summary>
        public static void AddUserQueriesMenus()
        {
            try
            {
                // These three Globals values are set to null before the per-row checks below call
                // CheckUserRight, CheckLayoutPerm and CheckLayoutActive.
                Globals.LayoutActiv = null;
                Globals.LayoutPerms = null;
                Globals.UserRight = null;
                // RemoveLDChildMenus submits and clears its own batch, so the ADD batch at the end
                // holds only the rows read here.
                RemoveLDChildMenus();
                Dictionary<string, bool> oContains = new Dictionary<string, bool>();
                // Both branches of the UNION return the same columns: S rows take their id from
                // U_Id and U rows from LineId. A missing or zero U_Sort becomes 999, so such
                // entries sort last under their parent and later get no Position attribute. Rows
                // with an empty or null U_MenuId are left out.
                string query = "SELECT T1.[Code],T1.[U_MenuId],T1.[U_Id] AS [Id],T1.[U_MenuDesc], 'S' AS [Typ],CASE WHEN ISNULL(T1.[U_Sort],0) = 0 THEN 999 ELSE T1.[U_Sort] END AS [Position], T2.[U_Category], T2.[U_UseDataId] , T2.[Name] "
                        + "FROM [@TALLANIX_LAYOUTMENU_S] T1 INNER JOIN [@TALLANIX_LAYOUT] T2 ON T1.[Code] = T2.[Code] "
                        + "WHERE ISNULL(T1.[U_MenuId],'') <> ''  "
                        + "UNION SELECT T1.[Code],T1.[U_MenuId],T1.[LineId] AS [Id],T1.[U_MenuDesc], 'U' AS [Typ],CASE WHEN ISNULL(T1.[U_Sort],0) = 0 THEN 999 ELSE T1.[U_Sort] END,T2.[U_Category], T2.[U_UseDataId], T2.[Name] "
                        + "FROM [@TALLANIX_LAYOUTMENU] T1 INNER JOIN [@TALLANIX_LAYOUT] T2 ON T1.[Code] = T2.[Code] "
                        + "WHERE ISNULL(T1.[U_MenuId],'') <> '' "
                        + "ORDER BY T1.[U_MenuId], [Position]"; 
                using (DbDataReader r = LayoutHelper.QueryUtils.ExecuteQueries(query, true,0,true))
                {
                    // Each row is handled in its own try block, so a bad row is skipped without
                    // stopping the rest.
                    while (r.Read())
                    {
                        try
                        {
                            string code = r["Code"].ToString();
                            string name = r["Name"].ToString();
                            string category = r["U_Category"].ToString();
                            string dataId = r["U_UseDataId"].ToString();
                            string pos = r["Position"].ToString();
                            //Prüfrung der DataSource
                            if (!String.IsNullOrEmpty(category) && !String.IsNullOrEmpty(dataId) && dataId != "MasterData")
                            {
                                // The data source check runs only when both category and data id
                                // are set and the id is not MasterData; a row whose data source
                                // names a permission key the user lacks is skipped.
                                IDataSource db = SemanticManager.GetManager().GetDataSourceFromDataSrcId(category, dataId);
                                if (db.UserPermission != null && !Globals.CheckUserRight(db.UserPermission.Key))
                                {
                                    continue;
                                }
                            }
                            //TALLANIX_0035 - Define User Authorizations Per Layouts
                            if (Globals.CheckLayoutPerm(code) && Globals.CheckLayoutActive(code))
                            {
                                string menudesc = r["U_MenuDesc"].ToString();
                                // The id is padded to at least two digits, so 5 gives 05 and 123
                                // stays 123; a non-numeric id makes int.Parse throw, and the catch
                                // below drops the row.
                                string uuid = int.Parse(r["Id"].ToString()).ToString("00");
                                // An empty menu description falls back to the layout name.
                                if (menudesc == "")
                                {
                                    menudesc = name;
                                }
                                try
                                {
                                    // If the text parameter cannot be resolved, the untranslated
                                    // description is kept.
                                    menudesc = LayoutHelper.LD.ReplaceTextParam(menudesc, LayoutHelper.View.ProgressForm.ApplicationLanguage.ToString());
                                }
                                catch (Exception)
                                { }
                                string mid = r["U_MenuId"].ToString();
                                string type = r["Typ"].ToString();
                                // The entry is queued only when its parent id is in
                                // Globals.menuList. The unique id joins SWALD, the type letter,
                                // the padded id and the layout code, so type U, id 3 and code L1
                                // give SWALDU03L1; RemoveAllLDMenus matches on the SWALD prefix.
                                if (Globals.menuList.Contains(mid))
                                    BatchMenuItems.Add(new BatchMenuItem("SWALD" + type + uuid + code, mid, menudesc, pos));
                            }
                        }
                        catch (Exception)
                        { }
                    }
                }

                // If no row qualified, the queue is empty and LoadBatchMenuItems returns without
                // sending anything.
                LoadBatchMenuItems(LoadBatchActionTypes.ADD);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Add user query menus: " + ex);
            }
        }

        /// <summary>
        /// Removes, in one REMOVE batch, every key of menuChildList plus every menuList id starting
        /// with "TALLANIX" or "SWALD". The latter prefix covers the user entries built in
        /// AddUserQueriesMenus.
        /// </summary>
        public static void RemoveAllLDMenus()
        {
            try
            {
                // FillMenuList runs before both loops read menuChildList and menuList.
                Globals.FillMenuList();
                foreach (string key in Globals.menuChildList.Keys)
                {
                    // For removal only the UniqueId is set, and the other fields keep the
                    // BatchMenuItem defaults.
                    BatchMenuItem item = new BatchMenuItem();
                    item.UniqueId = key;
                    BatchMenuItems.Add(item);
                }

                foreach (string key in Globals.menuList.Keys)
                {
                    // This loop queues only ids with one of the two prefixes and leaves other
                    // menuList entries alone.
                    if (key.StartsWith("TALLANIX") || key.StartsWith("SWALD"))
                    {
                        BatchMenuItem item = new BatchMenuItem();
                        item.UniqueId = key;
                        BatchMenuItems.Add(item);
                    }
                }
                // All queued ids go out together in a single REMOVE batch, and errors are logged
                // at INFO level.
                LoadBatchMenuItems(LoadBatchActionTypes.REMOVE);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Remove menus: " + ex, Debug.DebugLevel.INFO);
            }
        }

        /// <summary>
        /// Removes every key of menuChildList in one REMOVE batch. Unlike RemoveAllLDMenus, it does
        /// not scan menuList.
        /// </summary>
        public static void RemoveLDChildMenus()
        {
            try
            {
                Globals.FillMenuList();
                foreach (string key in Globals.menuChildList.Keys)
                {
                    BatchMenuItem item = new BatchMenuItem();
                    item.UniqueId = key;
                    // The parent id is blanked, so each Menu element carries an empty FatherUID
                    // instead of the default parent.
                    item.ParentUniqueId = "";
                    BatchMenuItems.Add(item);
                }

                // This also empties the shared queue, which AddUserQueriesMenus relies on before
                // it queues new entries.
                LoadBatchMenuItems(LoadBatchActionTypes.REMOVE);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Remove menus: " + ex, Debug.DebugLevel.INFO);
            }
        }

    }//class end
}
