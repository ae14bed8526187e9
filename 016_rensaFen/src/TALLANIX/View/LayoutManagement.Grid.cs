/*
 * Part of the LayoutManagement form: it fills the management grid with print definitions, their
 * form types, categories and assigned layouts, and lets the user queue export, reinstall, activate
 * and deactivate actions for them in the actions grid. FilterPressed builds the shared filterWhere
 * clause, and RefreshGrid appends it to a HANA or SQL Server query before loading the grid. Clicks
 * on the management grid call GetObjectRow, which copies one row into the shared sel* fields.
 * SelectionState then rebuilds actionKey (type plus code) and sets which buttons are enabled.
 * Every queued action becomes a row in grdActions and an entry under that key in one of four keyed
 * collections. DeleteRowClicked removes both again, so the grid's Type, Code and Action text must
 * stay in step with those collections.
 */
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using rensaFen;
using GridColumn = SwissAddonFramework.UI.Components.GridColumn;
using LayoutHelper;
using System.Data.Common;


namespace TALLANIX.View
{
    public partial class LayoutManagement
    {

        /// <summary>
        /// Runs one query through grdManagement.ExecuteQuery and then formats the columns it
        /// returns. The query is a UNION of two branches. The first starts from every print
        /// definition (T1), joins its layout assignments (T0), form type (T2) and layout (T10). The
        /// second lists layouts that have a category but no assignment row (T3.U_LayoutId IS NULL),
        /// with '_None' as form type and print definition. filterWhere is appended to both
        /// branches, so it can only use the aliases T1, T2 and T10. In the second branch T1 is the
        /// category set, so a name filter on T1 there matches the category name.
        /// </summary>
        private void RefreshGrid()
        {

            string f = string.Empty;
            // The HANA branch uses quoted identifiers, IFNULL, || and LPAD. The other branch
            // writes the same query in SQL Server syntax, with ISNULL, + and a #cat temp table.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                // CatNr is a category's 1-based rank by Code, counted as the number of smaller
                // codes plus one and left-padded to two digits. For example, codes A, B and C
                // become '01', '02' and '03'. Category is CatNr + ' : ' + the layout's category,
                // falling back to the form type's category, then to '99' and 'None'. A status of 1
                // adds '(Inactive)' and a status of 9 adds '(Reinstall)' to the names. LineId is
                // cast to nvarchar because the second branch returns '' in that column.
                f = @"
                        SELECT DISTINCT  
	                        IFNULL(T4.""CatNr"",IFNULL(T5.""CatNr"",'99')) || ' : ' || IFNULL(T10.""U_Category"",IFNULL(T2.""U_Category"",'None')) AS ""Category""
	                        ,CASE 
		                        WHEN T2.""U_FormType"" IS NULL THEN '_None' 
		                        ELSE T2.""U_FormType"" || ' : ' || T2.""Name"" 
	                        END AS ""Formtype""
	                        ,IFNULL(T1.""Name"" || '(' || T1.""Code"" || ')','_None') || 
		                        CASE 
			                        WHEN IFNULL(T1.""U_Status"",0) = 1 THEN '(Inactive)' 
			                        ELSE 
				                        CASE 
					                        WHEN IFNULL(T1.""U_Status"",0) = 9 THEN '(Reinstall)' 
					                        ELSE '' 		
		                    END	  
	                    END AS ""Printdefinition"" 
	                ,T10.""Name"" || '(' || T10.""Code"" || ')' || 
		            CASE 
			            WHEN IFNULL(T10.""U_Status"",0) = 1 THEN '(Inactive)' 
			            ELSE '' 
		            END || 
		            CASE 
			            WHEN IFNULL(T10.""U_Status"",0) = 9 THEN '(Reinstall)' 
			            ELSE '' 
	                END AS ""Layout""
	                ,T10.""U_Version"" As ""Version""
	                ,T10.""U_IsTemplate"" As ""Sys""
	                ,T0.""Code""
	                ,CAST(T0.""LineId"" AS nvarchar) AS ""LineId""
	                ,T10.""Code"" AS ""LayoutCode""
	                ,T1.""Code"" AS ""PrintdefCode""
	                ,T1.""U_NameId"" As ""PrintdefId""
	                ,T1.""U_Status"" AS ""ObjectStatus""
	                ,T10.""U_Status"" AS ""LObjectStatus""
	                ,IFNULL(T4.""CatNr"",99) AS ""CatNr""
                FROM ""@TALLANIX_PRNDEF"" T1 
                LEFT OUTER JOIN ""@TALLANIX_PRNDEFORD"" T0 ON T1.""Code"" = T0.""Code"" 
                LEFT OUTER JOIN ""@TALLANIX_FORMTYPE"" T2 ON T1.""U_FormType""=T2.""Code"" 
                LEFT OUTER JOIN ""@TALLANIX_LAYOUT"" T10 ON T0.""U_LayoutId"" = T10.""Code"" 
                LEFT OUTER JOIN (SELECT LPAD(CAST((SELECT Count(*) FROM ""@TALLANIX_CATEGORIES"" AS X WHERE X.""Code"" < Y.""Code"")+1 AS nvarchar),2,'0') AS ""CatNr"",""Code"",""Name"" FROM ""@TALLANIX_CATEGORIES"" Y) T4 ON T10.""U_Category"" = T4.""Code"" 
                LEFT OUTER JOIN (SELECT LPAD(CAST((SELECT Count(*) FROM ""@TALLANIX_CATEGORIES"" AS X WHERE X.""Code"" < Y.""Code"")+1 AS nvarchar),2,'0') AS ""CatNr"",""Code"",""Name"" FROM ""@TALLANIX_CATEGORIES"" Y) T5 ON T2.""U_Category"" = T5.""Code"" 
                WHERE 1=1 " + this.filterWhere + @" UNION
                SELECT DISTINCT 
	                IFNULL(T1.""CatNr"",'99') || ' : ' || IFNULL(T10.""U_Category"",'None') AS ""Category""
	                ,'_None' AS ""Formtype""
	                ,'_None' AS ""Printdefinition""
	                ,T10.""Name"" || '(' || T10.""Code"" || ')' || 
		                CASE 
			                WHEN IFNULL(T10.""U_Status"",0) = 1 THEN '(Inactive)' 
			                ELSE '' END || 
			                CASE 
				                WHEN IFNULL(T10.""U_Status"",0) = 9 THEN '(Reinstall)' 
				                ELSE '' 
			                END AS ""Layout""
	                ,T10.""U_Version"" As ""Version""
	                ,T10.""U_IsTemplate"" As ""Sys""
	                ,'' AS ""Code""
	                ,'' AS ""LineId""
	                ,T10.""Code"" AS ""LayoutCode""
	                ,'' AS ""PrintdefCode""
	                ,'' AS ""PrintdefId""
	                ,T10.""U_Status"" AS ""ObjectStatus""
	                ,T10.""U_Status"" AS ""LObjectStatus""
	                ,IFNULL(T1.""CatNr"",99) AS ""CatNr""
                FROM (SELECT LPAD(CAST((SELECT Count(*) FROM ""@TALLANIX_CATEGORIES"" AS X WHERE X.""Code"" < Y.""Code"")+1 AS nvarchar),2,'0') AS ""CatNr"",""Code"",""Name"" FROM ""@TALLANIX_CATEGORIES"" Y) T1 
                INNER JOIN ""@TALLANIX_LAYOUT"" T10 ON T1.""Code"" = T10.""U_Category""
                LEFT OUTER JOIN ""@TALLANIX_PRNDEFORD"" T3 ON T10.""Code"" = T3.""U_LayoutId""
                LEFT OUTER JOIN ""@TALLANIX_FORMTYPE"" T2 ON T10.""U_FormType""=T2.""Code"" 
                WHERE T3.""U_LayoutId"" IS NULL " + this.filterWhere;
            }
            else
            {
                // #cat is filled first in the same batch, and both branches then join it. The rank
                // is divided by 100.0, formatted by STR with two decimals, and RIGHT keeps the
                // last two characters: rank 3 gives 0.03 and then '03'. A rank of 100 gives 1.00
                // and then '00'.
                f = @"SELECT RIGHT(STR(((Select Count (*) FROM [@TALLANIX_CATEGORIES] AS X WHERE [X].[Code] < [@TALLANIX_CATEGORIES].[Code])+1) / 100.0,8,2),2) AS CatNr,Code,Name  INTO #cat FROM [@TALLANIX_CATEGORIES]
                        SELECT  DISTINCT  ISNULL(T4.CatNr,ISNULL(T5.CatNr,'99')) + ' : ' + ISNULL(T10.U_Category,ISNULL(T2.U_Category,'None')) AS Category,CASE WHEN T2.U_FormType IS NULL THEN '_None' ELSE T2.U_FormType + ' : ' + T2.Name END AS Formtype
	                    ,ISNULL(T1.Name + '(' + T1.Code + ')','_None') + CASE WHEN ISNULL(T1.U_Status,0) = 1 THEN '(Inactive)' ELSE CASE WHEN ISNULL(T1.U_Status,0) = 9 THEN '(Reinstall)' ELSE '' END  END AS Printdefinition, 
	                    T10.Name + '(' + T10.Code + ')' +  CASE WHEN ISNULL(T10.U_Status,0) = 1 THEN '(Inactive)' ELSE '' END + CASE WHEN ISNULL(T10.U_Status,0) = 9 THEN '(Reinstall)' ELSE '' END AS Layout,T10.U_Version As Version, T10.U_IsTemplate As Sys,
	                    T0.Code, T0.LineId, T10.Code AS LayoutCode, T1.Code AS PrintdefCode,T1.U_NameId As PrintdefId,T1.U_Status  AS ObjectStatus,T10.U_Status  AS LObjectStatus, ISNULL(T4.CatNr,99) AS CatNr
	                    FROM [@TALLANIX_PRNDEF] T1 LEFT 
	                    OUTER JOIN [@TALLANIX_PRNDEFORD] T0 ON T1.Code = T0.Code 
	                    LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T2 ON T1.U_FormType=T2.Code 
                        LEFT OUTER JOIN [@TALLANIX_LAYOUT] T10 ON T0.U_LayoutId = T10.Code 
	                    LEFT OUTER JOIN #cat T4 ON T10.U_Category = T4.Code 
                        LEFT OUTER JOIN #cat T5 ON T2.U_Category = T5.Code 
                        WHERE 1=1 " + this.filterWhere + @"
                    UNION SELECT DISTINCT ISNULL(T1.CatNr,'99') + ' : ' + ISNULL(T10.U_Category,'None') AS Category,'_None' AS Formtype,'_None' AS Printdefinition, T10.Name + '(' + T10.Code + ')' +  CASE WHEN ISNULL(T10.U_Status,0) = 1 THEN '(Inactive)' ELSE '' END + CASE WHEN ISNULL(T10.U_Status,0) = 9 THEN '(Reinstall)' ELSE '' END AS Layout,T10.U_Version As Version, T10.U_IsTemplate As Sys,
	                    '' AS Code, '' AS LineId, T10.Code AS LayoutCode,'' AS PrintdefCode , '' AS PrintdefId,T10.U_Status AS ObjectStatus,T10.U_Status AS LObjectStatus,ISNULL(T1.CatNr,99) AS CatNr
	                    FROM #cat T1 INNER JOIN [@TALLANIX_LAYOUT] T10 ON T1.Code = T10.U_Category
                        LEFT OUTER JOIN [@TALLANIX_PRNDEFORD] T3 ON T10.Code = T3.U_LayoutId
                        LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T2 ON T10.U_FormType=T2.Code 
                        WHERE T3.U_LayoutId IS NULL " + this.filterWhere + @"
	                    /* ORDER BY ISNULL(CatNr,99), Formtype */
                    ";
            }

            // ExecuteQuery replaces the grid's DataTable. The column names used below are the
            // query's aliases, so renaming an alias in either SQL branch needs the matching change
            // here and in the readers further down.
            this.grdManagement.ExecuteQuery(f);
            this.grdManagement.Columns["RowsHeader"].Width = 20;
            // Sys holds U_IsTemplate. The other methods read it back and compare it with "Y" to
            // tell templates apart.
            this.grdManagement.Columns["Sys"].Type = GridColumn.Types.CheckBox;
            this.grdManagement.Columns["Sys"].Width = 25;
            this.grdManagement.Columns["Sys"].Editable = false;
            this.grdManagement.Columns["Category"].Editable = false;
            this.grdManagement.Columns["Category"].Width = 67;
            this.grdManagement.Columns["Formtype"].Width = 160;
            this.grdManagement.Columns["Formtype"].Editable = false;
            this.grdManagement.Columns["Printdefinition"].Width = 220;
            this.grdManagement.Columns["Printdefinition"].Editable = false;
            this.grdManagement.Columns["Layout"].Width = 220;
            this.grdManagement.Columns["Layout"].Editable = false;
            this.grdManagement.Columns["Version"].RightJustified = true;
            this.grdManagement.Columns["Version"].Editable = false;
            this.grdManagement.Columns["Version"].Width = 50;
            // These hidden columns carry the codes, ids and statuses that GetObjectRow,
            // ExportFPressed and ReinstFPressed read for each row.
            this.grdManagement.Columns["Code"].Visible = false;
            this.grdManagement.Columns["LineId"].Visible = false;
            this.grdManagement.Columns["PrintdefId"].Visible = false;
            this.grdManagement.Columns["LayoutCode"].Visible = false;
            this.grdManagement.Columns["PrintdefCode"].Visible = false;
            this.grdManagement.Columns["ObjectStatus"].Visible = false;
            this.grdManagement.Columns["LObjectStatus"].Visible = false;
            this.grdManagement.Columns["CatNr"].Visible = false;
            this.grdManagement.CollapseLevel = 3; //Collapsed everything
            // Runs after CollapseLevel is set, so every refresh starts with all groups closed.
            this.grdManagement.Rows.CollapseAll();
        }

        /// <summary>
        /// Rebuilds the cImpQ combo. "Auto assign" is added first, then the distinct category names
        /// from OQCN with a positive CategoryId, leaving out the three listed names. "Auto assign"
        /// ends up selected.
        /// </summary>
        private void InitCatCombo()
        {
            // Always removing index 0 empties the list without skipping entries as later items
            // move down.
            while (cImpQ.ValidValues.Values.Count > 0)
                cImpQ.ValidValues.Remove(0);

            cImpQ.DisplayDesc = false;

            cImpQ.ValidValues.Add("Auto assign", "");
            // LEFT(...,25) cuts names to 25 characters, and DISTINCT then merges names that share
            // those first 25 characters. The text goes through QueryUtils.FormatQuery before it
            // runs, like filterWhere.
            string categoriesQuery = QueryUtils.FormatQuery("SELECT DISTINCT LEFT([CatName],25) FROM [OQCN] WHERE [CategoryId] > 0 AND [CatName] NOT IN('TALLANIX_Copy','TALLANIX_Language','TALLANIX_Document')");
            // The using block disposes the reader once the loop has read every row.
            using(DbDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(categoriesQuery))
                while (reader.Read())
                {
                    // Each category is added with an empty description. DisplayDesc is false, so
                    // the value itself is what the combo shows.
                    cImpQ.ValidValues.Add(reader[0].ToString(), "");
                }
            cImpQ.Select("Auto assign");
        }
        #region Event Handlers

        /// <summary>
        /// Writes the current sel* fields into row r of grdActions and enables bExecute. Callers
        /// set the sel* fields and the Action cell themselves before or around this call.
        /// </summary>
        private void FillObjectData(int r)
        {
            this.grdActions.DataTable.SetValue("Type", r, selObjectType);
            this.grdActions.DataTable.SetValue("Code", r, selObjectCode);
            this.grdActions.DataTable.SetValue("Description", r, selObjectName);
            this.bExecute.Enabled = true;
        }

        /// <summary>
        /// Queues the current selection for export under actionKey, which SelectionState last set
        /// to type plus code. SelectionState keeps bExport disabled while that key is already in
        /// exportActions. Calling it again afterwards turns the button off for the object just
        /// queued.
        /// </summary>
        private void ExportPressed(ItemPressed e)
        {
            this.grdActions.DataTable.Rows.Add();
            // The row just added is the last one, so its index is Count - 1.
            int row = this.grdActions.DataTable.Rows.Count - 1;
            this.grdActions.DataTable.SetValue("Action", row, "Export");
            FillObjectData(row);
            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
            exportActions.Add(actionKey, validAction);
            SelectionState();
        }

        /// <summary>
        /// Walks every management row and queues each layout and print definition for export, so
        /// one row can add up to two actions. It overwrites the sel* fields and actionKey on every
        /// row with a code. After it finishes, they describe the last row read, not the clicked
        /// object. Any exception ends the loop, and the form is unfrozen in finally.
        /// </summary>
        private void ExportFPressed(ItemPressed e)
        {
            try
            {
                StatusBar.WriteWarning(LanguageManager.T("TALLANIX", "Export View"));

                // Freezing stops the form from redrawing while many action rows are added. The
                // finally block always releases it.
                frm.Freeze(true);

                for (int r = 0; r < this.grdManagement.DataTable.Rows.Count; r++)
                {
                    if (this.grdManagement.DataTable.GetValue("LayoutCode", r) != "")
                    {
                        selObjectType = "Layout";
                        selObjectCode = this.grdManagement.DataTable.GetValue("LayoutCode", r);
                        selObjectName = this.grdManagement.DataTable.GetValue("Layout", r);
                        selIsSys = (this.grdManagement.DataTable.GetValue("Sys", r) == "Y");
                        selObjectStatus = this.grdManagement.DataTable.GetValue("LObjectStatus", r);
                        actionKey = selObjectType + selObjectCode;
                        // Template layouts (Sys = "Y") are skipped unless controlWasPressed is
                        // set. The Contains check means a layout assigned to several print
                        // definitions, and so shown in several rows, is queued once.
                        if ((!selIsSys || controlWasPressed) && !exportActions.Contains(actionKey) && selObjectName != "_None")
                        {
                            this.grdActions.DataTable.Rows.Add();
                            int row = this.grdActions.DataTable.Rows.Count - 1;
                            this.grdActions.DataTable.SetValue("Action", row, "Export");
                            FillObjectData(row);
                            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
                            exportActions.Add(actionKey, validAction);
                        }
                    }
                    if (this.grdManagement.DataTable.GetValue("PrintdefCode", r) != "")
                    {
                        selObjectType = "Printdef";
                        selObjectCode = this.grdManagement.DataTable.GetValue("PrintdefCode", r);
                        selObjectName = this.grdManagement.DataTable.GetValue("Printdefinition", r);
                        selPrintdefId = this.grdManagement.DataTable.GetValue("PrintdefId", r);
                        selObjectStatus = this.grdManagement.DataTable.GetValue("ObjectStatus", r);
                        actionKey = selObjectType + selObjectCode;
                        // Print definitions have no template check. The same print definition
                        // appears once per assigned layout, and the key check queues it only once.
                        if ((!exportActions.Contains(actionKey) && selObjectName != "_None") == true)
                        {
                            this.grdActions.DataTable.Rows.Add();
                            int row = this.grdActions.DataTable.Rows.Count - 1;
                            this.grdActions.DataTable.SetValue("Action", row, "Export");
                            FillObjectData(row);
                            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
                            exportActions.Add(actionKey, validAction);
                        }

                    }
                }
                // FilterPressed turns this button back on after the next refresh.
                this.bExportF.Enabled = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                frm.Freeze(false);
            }
        }

        /// <summary>
        /// Same walk as ExportFPressed, but it queues only reinstall candidates. Layouts are looked
        /// up by code in validReinstallLayouts, and print definitions by PrintdefId (U_NameId) in
        /// validReinstallPrintdefs. The queue key still uses the print definition's code.
        /// </summary>
        private void ReinstFPressed(ItemPressed e)
        {
            try
            {
                StatusBar.WriteWarning("Reinstall view...");

                frm.Freeze(true);

                for (int r = 0; r < this.grdManagement.DataTable.Rows.Count; r++)
                {
                    if (this.grdManagement.DataTable.GetValue("LayoutCode", r) != "")
                    {
                        selObjectType = "Layout";
                        selObjectCode = this.grdManagement.DataTable.GetValue("LayoutCode", r);
                        selObjectName = this.grdManagement.DataTable.GetValue("Layout", r);
                        selIsSys = (this.grdManagement.DataTable.GetValue("Sys", r) == "Y");
                        selVersion = this.grdManagement.DataTable.GetValue("Version", r);
                        actionKey = selObjectType + selObjectCode;
                        selObjectStatus = this.grdManagement.DataTable.GetValue("LObjectStatus", r);

                        // A layout is queued only if it has a real name, appears in
                        // validReinstallLayouts and is not already in reinstallActions.
                        if (selObjectName != "_None" && validReinstallLayouts.Contains(selObjectCode) && !reinstallActions.Contains(actionKey))
                        {
                            this.grdActions.DataTable.Rows.Add();
                            int row = this.grdActions.DataTable.Rows.Count - 1;
                            this.grdActions.DataTable.SetValue("Action", row, "Reinstall");
                            FillObjectData(row);
                            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
                            reinstallActions.Add(actionKey, validAction);
                        }
                    }
                    if (this.grdManagement.DataTable.GetValue("PrintdefCode", r) != "")
                    {
                        selObjectType = "Printdef";
                        selObjectCode = this.grdManagement.DataTable.GetValue("PrintdefCode", r);
                        selObjectName = this.grdManagement.DataTable.GetValue("Printdefinition", r);
                        selPrintdefId = this.grdManagement.DataTable.GetValue("PrintdefId", r);
                        selObjectStatus = this.grdManagement.DataTable.GetValue("ObjectStatus", r);
                        actionKey = selObjectType + selObjectCode;
                        if (selObjectName != "_None" && validReinstallPrintdefs.Contains(selPrintdefId) && !reinstallActions.Contains(actionKey))
                        {
                            this.grdActions.DataTable.Rows.Add();
                            int row = this.grdActions.DataTable.Rows.Count - 1;
                            this.grdActions.DataTable.SetValue("Action", row, "Reinstall");
                            FillObjectData(row);
                            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
                            reinstallActions.Add(actionKey, validAction);
                        }
                    }
                }
                // FilterPressed re-enables this button after the next refresh.
                this.bReinstF.Enabled = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                frm.Freeze(false);
            }
        }

        /// <summary>
        /// Queues the current selection for reinstall. It relies on SelectionState, which enables
        /// bReinstall only for a valid candidate that is not already queued.
        /// </summary>
        private void ReinstallPressed(ItemPressed e)
        {
            this.grdActions.DataTable.Rows.Add();
            int row = this.grdActions.DataTable.Rows.Count - 1;
            this.grdActions.DataTable.SetValue("Action", row, "Reinstall");
            FillObjectData(row);
            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
            reinstallActions.Add(actionKey, validAction);
            SelectionState();
        }

        private void ActivatePressed(ItemPressed e)
        {
            this.grdActions.DataTable.Rows.Add();
            int row = this.grdActions.DataTable.Rows.Count - 1;
            // The Action cell gets "Activate" or "Deactivate", chosen the same way as the queue
            // below. DeleteRowClicked later matches this text against "Activate" and
            // "Deactivate" to find the queue to clear.
            this.grdActions.DataTable.SetValue("Action", row, bActivate.Value == LanguageManager.T("TALLANIX", "Activate") + " v" ? "Activate" : "Deactivate");
            FillObjectData(row);
            var validAction = new ActionContainer(selObjectType, selObjectCode, selObjectName);
            // The button's label, set by SelectionState to the translated "Activate" or
            // "Deactivate" plus " v", decides which queue receives the action.
            if (bActivate.Value == LanguageManager.T("TALLANIX", "Activate") + " v")
            {
                activateActions.Add(actionKey, validAction);
            }
            else
            {
                deactivateActions.Add(actionKey, validAction);
            }
            SelectionState();
        }

        private void OpenPressed(ItemPressed e)
        {
            OpenObject();
        }

        /// <summary>
        /// Opens the editor for the selected object: a print definition by code through Globals, or
        /// a layout through RensaFen. Any other selObjectType opens nothing.
        /// </summary>
        private void OpenObject()
        {
            switch (selObjectType)
            {
                case "Printdef":
                    Globals.OpenPrnDefForm(selObjectCode);
                    break;
                case "Layout":
                    RensaFen.OpenLayoutForm(selObjectCode);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds filterWhere. It starts with " AND 1=1 AND ", and every condition also ends in "
        /// AND ", so cutting the last four characters leaves a valid clause. With no filters the
        /// result is " AND 1=1 ". With name "ab" it ends "... LIKE '%ab%') ".
        /// </summary>
        private void FilterPressed(ItemPressed e)
        {
            filterWhere = " AND 1=1 AND ";

            string filterName = this.tFName.Value;
            if (filterName != "")
            {
                // Asterisks are removed, single quotes doubled and the text wrapped in %. The
                // lower-cased pattern is matched against the layout name, the T1 name and the form
                // type.
                filterName = filterName.Replace("*", "").Replace("'", "''");
                filterName = "%" + filterName + "%";
                this.filterWhere += "(LOWER(T10.[Name]) LIKE '" + filterName.ToLower() + "' OR LOWER(T1.[Name]) LIKE '" + filterName.ToLower() + "' OR LOWER(T2.[U_FormType]) LIKE '" + filterName.ToLower() + "') AND ";
            }
            if (this.cFMenu.Checked)
            {
                // Keeps only layouts that have a non-empty U_MenuId in either layout menu table.
                filterWhere += "((SELECT ISNULL(MAX([U_MenuId]),'') FROM [@TALLANIX_LAYOUTMENU] WHERE [Code] = T10.[Code]) <> '' OR (SELECT ISNULL(MAX([U_MenuId]),'') FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] = T10.[Code]) <> '')    AND ";
            }
            // If reading the combo selection throws, that condition is left out and the other
            // filters still apply. The same pattern is used for the status and category combos
            // below.
            try
            {
                if (this.cFTyp.Selected.Value != "")
                {
                    filterWhere += "LOWER(ISNULL(T10.[U_LayTypId],'')) = '" + this.cFTyp.Selected.Value.ToLower().Replace("'", "''") + "' AND ";
                }
            }
            catch (Exception) { }
            try
            {
                if (this.cLayStat.Selected.Value != "")
                {
                    // Status is compared as lower-cased text, and a missing status counts as '0'.
                    filterWhere += "LOWER(ISNULL(T10.[U_Status],'0')) = '" + this.cLayStat.Selected.Value.ToLower().Replace("'", "''") + "' AND ";
                }
            }
            catch (Exception) { }
            try
            {
                if (this.cLayCat.Selected.Value != "")
                {
                    filterWhere += "LOWER(ISNULL(T10.[U_Category],'')) = '" + this.cLayCat.Selected.Value.ToLower().Replace("'", "''") + "' AND ";
                }
            }
            catch (Exception) { }

            filterWhere = filterWhere.Substring(0, filterWhere.Length - 4);

            // The clause is formatted once here. RefreshGrid then appends it unchanged to both
            // query branches.
            filterWhere = QueryUtils.FormatQuery(filterWhere);

            e.Form.Freeze(true);

            // The old selection is cleared because the grid rows are replaced. The two bulk
            // buttons, disabled after their last run, become usable again.
            SelectionClear();
            RefreshGrid();
            this.bExportF.Enabled = true;
            this.bReinstF.Enabled = true;

            e.Form.Freeze(false);
        }

        #region Events

        /// <summary>
        /// Records grdExport as the last grid used, which DeleteRowClicked checks. Clicks on the
        /// header row (-1) do not reach the default handling.
        /// </summary>
        private void ExportGridClick(SwissAddonFramework.UI.EventHandling.ItemEvents.Click e)
        {
            LastActivatedGrid = grdExport;
            if (e.Row == -1)
            {
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// Adding the clicked row to SelectedRows is what DeleteRowClicked later reads through
        /// SelectedRows.RowIndex(0).
        /// </summary>
        private void ActionsClick(SwissAddonFramework.UI.EventHandling.ItemEvents.Click e)
        {
            LastActivatedGrid = grdActions;
            if (e.Row == -1)
            {
                e.ExecuteSAPAction = false;

            }
            else
            {
                this.grdActions.SelectedRows.Add(e.Row);
            }
           
        }

        /// <summary>
        /// A double click loads the row into the sel* fields first, because OpenObject acts only on
        /// those fields.
        /// </summary>
        private void ManagementDoubleClick(SwissAddonFramework.UI.EventHandling.ItemEvents.DoubleClick e)
        {
            if (e.Row == -1)
            {
                e.ExecuteSAPAction = false;
            }
            else
            {
                GetObjectRow(e.Row);
                OpenObject();
            }
        }

        /// <summary>
        /// Selecting a row records this grid as the last one used, loads that row's object and
        /// refreshes the button states.
        /// </summary>
        private void ManagementClick(SwissAddonFramework.UI.EventHandling.ItemEvents.Click e)
        {
            LastActivatedGrid = grdManagement;
            if (e.Row == -1)
            {
                e.ExecuteSAPAction = false;
            }
            else
            {
                this.grdManagement.SelectedRows.Add(e.Row);
                GetObjectRow(e.Row);
                SelectionState();
            }
        }

        /// <summary>
        /// Maps a grid row to its DataTable row. GetDataTableRowIndex returns -1 for rows without a
        /// data row, so the loop moves down until it finds one. If the first try returned -1, the
        /// row found is read as a print definition. For example, a click on grid row 5 whose data
        /// is at row 6 reads row 6 as a print definition. A direct hit is read as a layout.
        /// </summary>
        private void GetObjectRow(int row)
        {
            int r = -1;
            bool isPrintDef = false;
            while (r == -1)
            {
                r = grdManagement.GetDataTableRowIndex(row);
                if (r == -1)
                {
                    isPrintDef = true;
                }
                row++;
            }
            // The layout fields are read first. PrintdefId, both statuses, Version and Sys are
            // always taken from the row. Only the type, code and name switch for print
            // definitions.
            selObjectType = "Layout";
            selObjectCode = this.grdManagement.DataTable.GetValue("LayoutCode", r);
            selObjectName = this.grdManagement.DataTable.GetValue("Layout", r);
            selPrintdefId = this.grdManagement.DataTable.GetValue("PrintdefId", r);
            selObjectStatus = this.grdManagement.DataTable.GetValue("ObjectStatus", r);
            selLObjectStatus = this.grdManagement.DataTable.GetValue("LObjectStatus", r);
            selVersion = this.grdManagement.DataTable.GetValue("Version", r);
            selIsSys = (this.grdManagement.DataTable.GetValue("Sys", r) == "Y");

            if (isPrintDef)
            {
                selObjectType = "Printdef";
                selObjectCode = this.grdManagement.DataTable.GetValue("PrintdefCode", r);
                selObjectName = this.grdManagement.DataTable.GetValue("Printdefinition", r);
            }
        }

        /// <summary>
        /// Handles the delete-row menu command. On this form, deleting from the management or
        /// export grid shows an error and stops the default action. In grdActions, the selected
        /// row's key is removed from the queue named by its Action text, and the row is dropped.
        /// Any exception also stops the default action.
        /// </summary>
        private void DeleteRowClicked(MenuClick e)
        {

            if (LastActivatedGrid != null)
            {
                try
                {
                    if(SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID == frm.UniqueID)
                    { 
                        if (LastActivatedGrid == grdManagement || LastActivatedGrid == grdExport)
                        {
                            StatusBar.WriteError("Not supported...", StatusBar.MessageTime.Medium);
                            e.ExecuteSAPAction = false;
                            return;
                        }
                    }
                    if (LastActivatedGrid == grdActions)
                    {
                        int r = this.grdActions.SelectedRows.RowIndex(0);
                        if (r > -1)
                        {
                            string v = this.grdActions.GetValue("Action", r);
                            string t = this.grdActions.GetValue("Type", r);
                            string c = this.grdActions.GetValue("Code", r);
                            // Type + Code rebuilds the same key that SelectionState stored in
                            // actionKey when the action was queued.
                            string k = t + c;

                            switch (v)
                            {
                                case "Export":
                                    this.exportActions.Remove(k);
                                    break;
                                case "Reinstall":
                                    this.reinstallActions.Remove(k);
                                    break;
                                case "Activate":
                                    this.activateActions.Remove(k);
                                    break;
                                case "Deactivate":
                                    this.deactivateActions.Remove(k);
                                    break;
                            }

                            this.grdActions.DataTable.Rows.Remove(r);
                            // The row is already removed here, so the default delete action is
                            // stopped.
                            e.ExecuteSAPAction = false;
                            if (this.grdActions.DataTable.Rows.Count == 0)
                            {
                                this.bExecute.Enabled = false;
                            }
                            SelectionState();
                        }
                    }
                }
                catch (Exception)
                {
                    e.ExecuteSAPAction = false;
                }
            }
        }

        /// <summary>
        /// Recomputes actionKey and the button states from the sel* fields. An empty selObjectCode
        /// clears everything. A status that is neither "0" nor empty offers Activate; otherwise
        /// Deactivate is offered. For example, a layout with LObjectStatus "1" shows "Activate v".
        /// The button is disabled once that key is already in the matching queue.
        /// </summary>
        private void SelectionState()
        {
            if (selObjectCode != "")
            {
                lblSelectedObject.Value = selObjectType + " : " + selObjectName;
                actionKey = selObjectType + selObjectCode;
                if ((selObjectType == "Printdef" || selObjectType == "Layout") && selObjectName != "_None")
                {
                    bActivate.Enabled = true;
                    if ((selObjectType == "Printdef" && selObjectStatus != "0" && selObjectStatus != "") || (selObjectType == "Layout" && selLObjectStatus != "0" && selLObjectStatus != ""))
                    {
                        if (!activateActions.Contains(actionKey))
                        {
                            bActivate.Value = LanguageManager.T("TALLANIX", "Activate") + " v";

                        }
                        else
                        {
                            bActivate.Enabled = false;
                        }
                    }
                    else
                    {
                        if (!this.deactivateActions.Contains(actionKey))
                        {
                            bActivate.Value = LanguageManager.T("TALLANIX", "Deactivate") + " v";
                        }
                        else
                        {
                            bActivate.Enabled = false;
                        }
                    }
                }
                else
                {
                    bActivate.Enabled = false;

                    bActivate.Value = LanguageManager.T("TALLANIX", "Deactivate") + " v";
                }

                // Reinstall needs a known candidate: a print definition by PrintdefId, or a layout
                // by code. The object must also not be queued yet, must have a real name and must
                // not have selObjectStatus "9".
                this.bReinstall.Enabled = ((selObjectType == "Printdef" && validReinstallPrintdefs.Contains(selPrintdefId)) || (selObjectType == "Layout" && validReinstallLayouts.ContainsKey(selObjectCode))) && (!reinstallActions.Contains(actionKey) && selObjectName != "_None") && selObjectStatus != "9";
                // Export is allowed for print definitions, for non-template layouts, or for
                // templates while controlWasPressed is set. The object must also not be queued yet
                // and must have a real name.
                this.bExport.Enabled = (!selIsSys || selObjectType != "Layout" || controlWasPressed) && !exportActions.Contains(actionKey) && selObjectName != "_None";
                this.bOpen.Enabled = selObjectName != "_None";
            }
            else
            {
                SelectionClear();
            }
        }

        /// <summary>
        /// Resets the label to "None" and disables the four single-object buttons.
        /// </summary>
        private void SelectionClear()
        {
            this.lblSelectedObject.Value = "None";
            this.bOpen.Enabled = false;
            this.bReinstall.Enabled = false;
            this.bExport.Enabled = false;
            this.bActivate.Enabled = false;
        }

        /// <summary>
        /// Places bCancel 5 pixels to the right of bExecute, relabels it as translated "Previous"
        /// and aligns bExecute to the same top.
        /// </summary>
        private void SetButtonToBottom()
        {
            this.bCancel.Left = this.bExecute.Left + this.bExecute.Width + 5;
            this.bCancel.Value = LanguageManager.T("TALLANIX", "Previous");
            this.bExecute.Top = this.bCancel.Top;
        }
        #endregion
        #endregion

         
    }
}
