/*
 * Runs the import dialog for customize files. It builds the form from an XML layout and reads
 * rules, UDT handlers, UDTs and grid settings from a chosen file into lists. It shows one grid row
 * per item with Import and Overwrite checkboxes, then on confirmation saves each kind in turn. One
 * instance is kept in a static field, so a second call shows the open form again; closing the form
 * clears that field. A separate delete form, opened from the same dialog, marks chosen kinds of
 * stored rules deleted or empties the global code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using JalteTix.Data;
using JalteTix.Logic;
using JalteTix.Logic.ImportExport;
using JalteTix.Logic.RowFunction;
using SwissAddonFramework;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using BrilaNix.Logic.ImportExport;
using BrilaNix.View;
using JalteTix.Rules;
using JalteTix.Logic.GridHandler;
using JalteTix.Logic.EasyFunction;

namespace JalteTix.View
{
    partial class ImportForm
    {
        /// <summary>
        /// The import form and the most recently opened delete form; deleteForm is replaced each
        /// time the delete button is pressed.
        /// </summary>
        Form importForm = null;
        Form deleteForm = null;
        TextEdit tePath = null;
        Grid grid = null;
        /// <summary>
        /// Contents of the last file read, one list per kind of item. FillGrid writes their rows in
        /// this order, and the save calls receive them together with the grid. dtoList starts as
        /// null, so the grid must be filled by the show or samples buttons before importing.
        /// </summary>
        List<DTOUserTable> dtoList = null;
        List<EasyFunctionRule> easyFunctionRules = new List<EasyFunctionRule>();
        List<RowFunctionRule> rowFunctionRules = new List<RowFunctionRule>();
        List<BrilaNix.Logic.ImportExport.Config> udtHandlers = new List<BrilaNix.Logic.ImportExport.Config>();
        List<UDT> udts = new List<UDT>();
        List<GridConfig> gridConfigs = new List<GridConfig>();

        /// <summary>
        /// The live instance, or null when no form is open; GetImportForm and FormCloseAfter keep
        /// it in step with the form.
        /// </summary>
        private static ImportForm imForm;
        /// <summary>
        /// Only paths ending in this text, compared case-sensitively, are accepted by
        /// ButtonShowPressed, and the browse dialog filters on it.
        /// </summary>
        private string fileEnding = ".cocu";

        /// <summary>
        /// Creates a new instance when none is open, since the constructor both shows the form and
        /// stores itself in imForm. Otherwise it makes the existing form visible again and returns
        /// that instance.
        /// </summary>
        public static ImportForm GetImportForm()
        {
            if (imForm == null)
            {
                return new ImportForm();
            }
            else
            {
                imForm.importForm.Visible = true;
            }
            return imForm;
        }

        /// <summary>
        /// imForm is set before ShowForm runs. It is reset to null if the form could not be built
        /// or an exception occurs, so the next GetImportForm call tries again. Handlers are only
        /// registered once the form exists.
        /// </summary>
        private ImportForm()
        {
            try 
            {
                imForm = this;
                if(!ShowForm())
                {
                    imForm = null;
                    return;
                }
                RegisterHandler();
            }
            catch (Exception e)
            {
                imForm = null;
                ModuleUtils.Log(e);
            }
        }

        /// <summary>
        /// Returns false on any error so the constructor can abandon the instance. The form stays
        /// frozen while it is built and is unfrozen in the finally block. The unique suffix on the
        /// form ID lets a new form be created even if an earlier one with the same prefix existed.
        /// </summary>
        private bool ShowForm()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // The layout is translated and the $IMGPATH placeholder replaced with the image
                // folder before the form is created from the XML text.
                doc.Load(Constants.XMLPATH + "Import.xml");
                LanguageManager.TranslateXml("EVVILIX", doc);
                doc.InnerXml = doc.InnerXml.Replace("$IMGPATH", Constants.IMGPATH);
                importForm = Form.GetFormFromXML(doc.OuterXml, "COR_CUSTOM_IM" + SwissAddonFramework.Utils.UniqueStringGenerator.Next());
                importForm.Freeze(true);
                importForm.Mode = ModeComponent.FormModes.OK;
                SetGrid();
                // Loads the UDT cache as part of showing the form, so it is filled before any
                // import starts.
                JalteTix.Logic.ImportExport.UDTCache.Instance.Load();
                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                return false;
            }
            finally
            {
                importForm.Freeze(false);
            }
        }

        /// <summary>
        /// Must run after ShowForm, because it needs importForm and the grid built by SetGrid.
        /// </summary>
        private void RegisterHandler()
        {
            tePath = TextEdit.GetFromUID(importForm, "T_PATH");
            Button.GetFromUID(importForm, "B_BROWSE").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonBrowsePressed);
            Button.GetFromUID(importForm, "B_SHOW").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonShowPressed);
            Button.GetFromUID(importForm, "B_SAMPLES").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonSamplesPressed);
            Button.GetFromUID(importForm, "B_DELETE").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonDeletePressed);
            // The checks before the import (missing tables, copies of existing handlers) may stop it.
            Button.GetFromUID(importForm, "1").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonImportPressedBefore, ButtonImportPressed);
            // Items "1" and "2" are the form's standard OK and Cancel buttons; only the OK button
            // has a before-handler that can stop the import.
            Button.GetFromUID(importForm, "2").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonCancelPressed);
            // Clicking these column headers toggles the whole column; see ImportClicked and
            // OverwriteClicked.
            grid.Columns["Import"].AddHandler_ItemPressed(ModeComponent.FormModes.All, ImportClicked);
            grid.Columns["Overwrite"].AddHandler_ItemPressed(ModeComponent.FormModes.All, OverwriteClicked);
            importForm.AddHandler_Close(ModeComponent.FormModes.All, null, FormCloseAfter);
            importForm.AddHandler_Resize(ModeComponent.FormModes.All, null, FormResizeAfter);
        }

        /// <summary>
        /// Defines the five columns that FillGrid and the import check read by name. Code is
        /// hidden, Type and Name are read-only, and Import and Overwrite are checkboxes holding "Y"
        /// or "N". CollapseLevel 1 groups rows by the first column.
        /// </summary>
        private void SetGrid()
        {
            grid = ((Grid)importForm.Items["G_RULES"]);
            grid.DataTable.Clear();

            grid.DataTable.Columns.Add("Type", DataColumn.DataColumnTypes.db_Alpha);
            grid.DataTable.Columns.Add("Name", DataColumn.DataColumnTypes.db_Alpha);
            grid.DataTable.Columns.Add("Code", DataColumn.DataColumnTypes.db_Alpha);
            grid.DataTable.Columns.Add("Import", DataColumn.DataColumnTypes.db_Alpha);
            grid.DataTable.Columns.Add("Overwrite", DataColumn.DataColumnTypes.db_Alpha);

            SetColumnTitle("Type");
            SetColumnTitle("Name");
            SetColumnTitle("Code");
            SetColumnTitle("Import");
            SetColumnTitle("Overwrite");


            grid.Columns["Code"].Visible = false;
            grid.Columns["Type"].Editable = false;
            grid.Columns["Name"].Editable = false;
            grid.CollapseLevel = 1;

            grid.Columns["Import"].Type = GridColumn.Types.CheckBox;
            grid.Columns["Overwrite"].Type = GridColumn.Types.CheckBox;

            grid.Columns["Type"].Width = 100;
            grid.Columns["Name"].Width = 200;
            grid.Columns["Import"].Width = 50;
            grid.Columns["Overwrite"].Width = 50;

            grid.AutoResizeColumns();
        }

        private void SetColumnTitle(string name)
        {
            // Column titles are looked up as translation keys equal to the column names.
            grid.Columns[name].Value = LanguageManager.TranslateKey("EVVILIX", name);
        }

        private void ButtonBrowsePressed(ItemPressed eventVal)
        {
            DirectoryOpener d = new DirectoryOpener();
            // Stores the chosen path in the data source bound to the path field. A non-empty
            // choice loads the file at once through ButtonShowPressed.
            importForm.UserDataSources[tePath.DataBind.Alias].Value = d.OpenFile("zenterel customize files|*" + fileEnding);
            if (!String.IsNullOrEmpty(importForm.UserDataSources[tePath.DataBind.Alias].Value))
                ButtonShowPressed(eventVal);
        }

        /// <summary>
        /// Reads every section of the file into the lists and then rebuilds the grid. On a bad path
        /// it shows a message and returns. The finally block still unfreezes the form.
        /// </summary>
        private void ButtonShowPressed(ItemPressed eventVal)
        {
            try
            {
                string path = importForm.UserDataSources[tePath.DataBind.Alias].Value;
                importForm.Freeze(true);
                // An empty path, or one not ending exactly in ".cocu" (for example "rules.COCU"),
                // is rejected before any file is read.
                if (String.IsNullOrEmpty(path) || !path.EndsWith(fileEnding))
                {
                    MessageBox.Show(LanguageManager.T("EVVILIX", "Please choose a customize file (*.cocu)"), "OK");
                    return;
                }                
                // All six reads use the same file. If one throws, the lists read before it have
                // already been replaced, and the grid keeps its old rows.
                dtoList = JalteTix.Logic.ImportExport.Import.Read(path);
                easyFunctionRules = JalteTix.Logic.ImportExport.Import.ReadEasyFunctionRules(path);
                rowFunctionRules = JalteTix.Logic.ImportExport.Import.ReadRowFunctionRules(path);
                udtHandlers = JalteTix.Logic.ImportExport.Import.ReadUDTHandlers(path);
                udts = JalteTix.Logic.ImportExport.Import.ReadUDTs(path);
                gridConfigs = JalteTix.Logic.ImportExport.Import.ReadGridConfigs(path);
                FillGrid();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error loading the import file") + ": " + e.Message);
            }
            finally
            {
                importForm.Freeze(false);
            }
        }

        /// <summary>
        /// Runs before ButtonImportPressed and can stop it by setting ExecuteSAPAction to false. It
        /// looks only at grid rows marked for import whose Type is the translated "UDT Handler"
        /// text, so that text must match what FillGrid writes. For each such row it finds the
        /// handler read from the file by NameId, stopping at the first match.
        /// </summary>
        private void ButtonImportPressedBefore(ItemPressed eventVal)
        {
            List<BrilaNix.Logic.ImportExport.Config> missingConfigs = new List<BrilaNix.Logic.ImportExport.Config>();
            List<BrilaNix.Logic.ImportExport.Config> existingConfigs = new List<BrilaNix.Logic.ImportExport.Config>();
            string handlerText = LanguageManager.T("EVVILIX", "UDT Handler");
            int index;
            for (index = 0; index < grid.DataTable.Rows.Count; index++)
            {
                if (grid.DataTable.GetValue("Import", index) == "Y" && grid.DataTable.GetValue("Type", index) == handlerText)
                {
                    string nameId = grid.DataTable.GetValue("Name", index);
                    foreach (BrilaNix.Logic.ImportExport.Config cfg in udtHandlers)
                    {
                        if (nameId == cfg.NameId)
                        {
                            missingConfigs.Add(cfg);
                            // A handler is also listed as existing when Overwrite is not "Y" and a
                            // handler with the same NameId is already stored; these are the ones
                            // the user is asked about below.
                            if (grid.DataTable.GetValue("Overwrite", index) != "Y" && BrilaNix.Logic.ImportExport.Config.GetByNameId(nameId) != null)
                            {
                                existingConfigs.Add(cfg);
                            }
                            break;
                        }
                    }
                }
            }
            // Missing schema entries whose table name equals a selected handler's own TableName,
            // ignoring case, are dropped. Only other missing tables stop the import. If two
            // handlers share a table the entry is added twice, and the second Remove simply finds
            // nothing.
            List<SchemaInfo> missingInfo = SchemaInfo.GetMissingSchemaInfo(missingConfigs);
            List<SchemaInfo> sInfoRm = new List<SchemaInfo>();
            if (missingInfo != null && missingInfo.Count > 0)
            {
                foreach (SchemaInfo si in missingInfo)
                {
                    foreach (BrilaNix.Logic.ImportExport.Config cfg in missingConfigs)
                    {
                        if (cfg.TableName.ToUpper() == si.TableName.ToUpper())
                        {
                            sInfoRm.Add(si);
                        }
                    }
                }
                foreach (SchemaInfo si in sInfoRm)
                {
                    missingInfo.Remove(si);
                }
            }
            // Missing tables take priority: the error form lists them and the import is cancelled
            // without asking about existing handlers.
            if (missingInfo != null && missingInfo.Count > 0)
            {
                ImportErrorForm form = new ImportErrorForm(missingInfo);
                form.Load();
                eventVal.ExecuteSAPAction = false;
            }
            else
            {
                if (existingConfigs.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("The followings UDT Handlers are existing in the system and you decided to import them without overwriting. A copy will be created.");
                    foreach (BrilaNix.Logic.ImportExport.Config cfg in existingConfigs)
                    {
                        sb.AppendLine(cfg.NameId);
                    }
                    sb.AppendLine("Do you want to continue?");
                    // Only the first button ("Yes") lets the import go on; any other answer
                    // cancels it.
                    MessageBox.Buttons res = MessageBox.Show(sb.ToString(), "Yes", "No", MessageBox.Buttons.Button1);
                    if (res != MessageBox.Buttons.Button1)
                    {
                        eventVal.ExecuteSAPAction = false;
                    }
                }
            }
        }

        /// <summary>
        /// Saves each kind in a fixed order: rules, EasyFunction rules, RowFunction rules, UDTs,
        /// UDT handlers, then grid settings. Each call gets the grid holding the user's Import and
        /// Overwrite choices. A result of -1 from any call ends the import at that point, leaving
        /// kinds already saved in place and the form open. Metadata auto-refresh is off during the
        /// saves and restored in the finally block whether the import succeeds, stops or throws.
        /// </summary>
        private void ButtonImportPressed(ItemPressed eventVal)
        {
            try
            {
                B1Connector.GetB1Connector().Application.MetadataAutoRefresh = false;
                int savedRules =0, deletedRules=0;

                if (JalteTix.Logic.ImportExport.Import.SaveNewRules(dtoList, grid, out savedRules, out deletedRules) == -1)
                    return;

                int savedEasyFunctionRules = 0, deletedEasyFunctionRules = 0;
                if (JalteTix.Logic.ImportExport.Import.SaveNewEasyFunctionRules(easyFunctionRules, grid, out savedEasyFunctionRules, out deletedEasyFunctionRules) == -1)
                    return;

                int savedRowFunctionRules = 0, deletedRowFunctionRules = 0;
                if (JalteTix.Logic.ImportExport.Import.SaveNewRowFunctionRules(rowFunctionRules, grid, out savedRowFunctionRules, out deletedRowFunctionRules) == -1)
                    return;


                int savedUDTs = 0, deletedUDTs = 0;
                if (JalteTix.Logic.ImportExport.Import.SaveNewUDTs(udts, grid, out savedUDTs, out deletedUDTs) == -1)
                    return;


                int savedUDTHandlers = 0, deletedUDTHandlers = 0;
                if (JalteTix.Logic.ImportExport.Import.SaveNewUDTHandlers(udtHandlers, grid, out savedUDTHandlers, out deletedUDTHandlers) == -1)
                    return;

                int savedGridConfigs = 0, deletedGridConfigs = 0;
                if (JalteTix.Logic.ImportExport.Import.SaveNewGridConfigs(gridConfigs, grid, out savedGridConfigs, out deletedGridConfigs) == -1)
                    return;


                string s = "";
                // Counts from all six kinds are summed into one message. For example, 3 saved
                // rules and 2 saved UDTs give "5 rules imported". Deletions are added on a second
                // line only when there were any, and no message appears if both totals are zero.
                if (savedRules + savedEasyFunctionRules + savedRowFunctionRules + savedUDTHandlers + savedUDTs + savedGridConfigs > 0)
                    s += (savedRules + savedEasyFunctionRules + savedRowFunctionRules + savedUDTHandlers + savedUDTs + savedGridConfigs).ToString() + " " + LanguageManager.T("EVVILIX", "rules imported");
                if (deletedRules + deletedEasyFunctionRules + deletedRowFunctionRules + deletedUDTHandlers + deletedUDTs + deletedGridConfigs > 0)
                    s += "\n" + (deletedRules + deletedEasyFunctionRules + deletedRowFunctionRules + deletedUDTHandlers + deletedUDTs + deletedGridConfigs).ToString() + " " + LanguageManager.T("EVVILIX", "rules deleted");

                if (!String.IsNullOrWhiteSpace(s))
                    MessageBox.Show(s, "OK");

                // The read rules are cleared and the form closed only after every save step
                // succeeded.
                dtoList.Clear();
                importForm.Close();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                B1Connector.GetB1Connector().Application.MetadataAutoRefresh = true;
            }
        }

        private void ButtonCancelPressed(ItemPressed eventVal)
        {
        }

        /// <summary>
        /// Opens a fresh delete form on each press, with a unique ID, and wires its delete button
        /// and its header label. The field keeps only the latest one, which is why the final delete
        /// handler uses the event's form.
        /// </summary>
        private void ButtonDeletePressed(ItemPressed eventVal)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Constants.XMLPATH + "DeleteRules.xml");
                LanguageManager.TranslateXml("EVVILIX", doc);
                deleteForm = Form.GetFormFromXML(doc.OuterXml, "COR_CUSTOM_DL" + SwissAddonFramework.Utils.UniqueStringGenerator.Next());
                deleteForm.Freeze(true);
                deleteForm.Mode = ModeComponent.FormModes.OK;

                Button.GetFromUID(deleteForm, "B_DEL").AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonDeleteFinalPressed);
                Label.GetFromUID(deleteForm, "L_HEADER").AddHandler_ItemPressed(ModeComponent.FormModes.All, LabelPressed);
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                deleteForm.Freeze(false);
            }
        }

        /// <summary>
        /// Asks for confirmation with "No" as the default and stops on "No". For each ticked
        /// checkbox it marks every stored entry of that kind deleted and saves it. Global code
        /// entries are not deleted: their script and usings are logged at debug level and then
        /// emptied. i counts every entry touched; for example, 3 field optimizer rules and 2
        /// placements report "5 entries deleted!".
        /// </summary>
        private void ButtonDeleteFinalPressed(ItemPressed eventVal)
        {
            // The form whose button was pressed, not the delete form opened last.
            Form deleteForm = eventVal.Form;
            if (MessageBox.Show(LanguageManager.T("EVVILIX", "Are you sure you want to delete all of the selected rules?"), LanguageManager.T("EVVILIX", "Yes"), LanguageManager.T("EVVILIX", "No"), MessageBox.Buttons.Button2) == MessageBox.Buttons.Button2)
                return;

            int i = 0;
            if (((CheckBox)deleteForm.Items["CHB_FO"]).Checked)
            {
                foreach (JalteTix.Logic.UtilityDTO u in JalteTix.Logic.UtilityDTO.GetUtilities().Values)
                {
                    u.Deleted = true;
                    u.Save();
                    i++;
                }
            }

            if (((CheckBox)deleteForm.Items["CHB_IP"]).Checked)
            {
                foreach (JalteTix.Logic.PlacementDTO u in JalteTix.Logic.PlacementDTO.GetPlacements().Values)
                {
                    u.Deleted = true;
                    u.Save();
                    i++;
                }
            }

            if (((CheckBox)deleteForm.Items["CHB_FB"]).Checked)
            {
                foreach (JalteTix.Logic.FunctionButtonDTO u in JalteTix.Logic.FunctionButtonDTO.GetFunctionButtons().Values)
                {
                    u.Deleted = true;
                    u.Save();
                    i++;
                }
            }

            if (((CheckBox)deleteForm.Items["CHB_NI"]).Checked)
            {
                foreach (JalteTix.Logic.NewItemDTO u in JalteTix.Logic.NewItemDTO.GetAllDTOs().Values)
                {
                    u.Deleted = true;
                    u.Save();
                    i++;
                }
            }

            if (((CheckBox)deleteForm.Items["CHB_NM"]).Checked)
            {
                foreach (JalteTix.Logic.NewMenuDTO u in JalteTix.Logic.NewMenuDTO.GetDTOs().Values)
                {
                    u.Deleted = true;
                    u.Save();
                    i++;
                }
            }

            if (((CheckBox)deleteForm.Items["CHB_EC"]).Checked)
            {                
                foreach (JalteTix.Logic.GlobalScriptDTO u in JalteTix.Logic.GlobalScriptDTO.GetDTOs().Values)
                {
                    Debug.WriteMessage("zenterel customize Global Code gelöscht: " + u.Script, Debug.DebugLevel.DEBUG);
                    Debug.WriteMessage("zenterel customize Usings gelöscht: " + u.Usings, Debug.DebugLevel.DEBUG);
                    u.Script = "";
                    u.Usings = "";
                    u.Save();
                    i++;
                }
            }

            if (i == 0)
                MessageBox.Show(LanguageManager.T("EVVILIX", "No entries deleted!"), "OK");
            else
                MessageBox.Show(i.ToString() + LanguageManager.T("EVVILIX", " entries deleted!"), "OK");

            deleteForm.Close();
        }

        /// <summary>
        /// Clicking the header label sets all six checkboxes to the opposite of the CHB_FO box. If
        /// CHB_FO is unticked, all six become ticked, whatever their current state.
        /// </summary>
        private void LabelPressed(ItemPressed eventVal)
        {
            try
            {
                eventVal.Form.Freeze(true);
                bool bool2check = !CheckBox.GetFromUID(eventVal.Form, "CHB_FO").Checked;
                CheckBox.GetFromUID(eventVal.Form, "CHB_FO").Checked = bool2check;
                CheckBox.GetFromUID(eventVal.Form, "CHB_IP").Checked = bool2check;
                CheckBox.GetFromUID(eventVal.Form, "CHB_FB").Checked = bool2check;
                CheckBox.GetFromUID(eventVal.Form, "CHB_NI").Checked = bool2check;
                CheckBox.GetFromUID(eventVal.Form, "CHB_EC").Checked = bool2check;
                CheckBox.GetFromUID(eventVal.Form, "CHB_NM").Checked = bool2check;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                eventVal.Form.Freeze(false);
            }
        }

        /// <summary>
        /// Replaces only dtoList with the DTOs of built-in rules matching the company's
        /// localization. The other lists keep whatever the last file read left in them, so FillGrid
        /// lists those items too.
        /// </summary>
        private void ButtonSamplesPressed(ItemPressed eventVal)
        {
            try
            {
                importForm.Freeze(true);
                string localisation = B1Connector.GetB1Connector().Application.Company.Localization;
                dtoList = new List<DTOUserTable>();
                foreach (Rule r in RuleManager.GetInstance().GetRules(Rule.MatchLocalisation(localisation)))
                {
                    dtoList.Add(r.DTO);
                }
                FillGrid();
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                importForm.Freeze(false);
            }
        }

        /// <summary>
        /// eventVal.Row is -1 only for a click on the column header; clicks on single cells are
        /// left to the checkbox itself.
        /// </summary>
        private void OverwriteClicked(ItemPressed eventVal)
        {
            try
            {
                if (eventVal.Row != -1)
                    return;
                importForm.Freeze(true);
                ToggleValuesOnGrid("Overwrite");
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                importForm.Freeze(false);
            }
        }

        private void ImportClicked(ItemPressed eventVal)
        {
            try
            {
                if (eventVal.Row != -1)
                    return;
                importForm.Freeze(true);
                ToggleValuesOnGrid("Import");
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
            }
            finally
            {
                importForm.Freeze(false);
            }
        }

        /// <summary>
        /// The new value is the opposite of the value in row 1. For example, if row 1 holds "Y",
        /// every row from index 1 to the last is set to "N". Rows that throw on SetValue are
        /// skipped without notice.
        /// </summary>
        private void ToggleValuesOnGrid(string columnName)
        {
            string value = (grid.GetValue(columnName, 1) == "Y") ? "N" : "Y";
            for (int i = 1; i < grid.Rows.Count; i++)
            {
                try
                {
                    grid.SetValue(columnName, i, value);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Drops all handlers and clears the static instance, so the next GetImportForm call builds
        /// a new form.
        /// </summary>
        private void FormCloseAfter(FormClose ev)
        {
            importForm.RemoveAllHandlers();
            imForm = null;
        }

        private void FormResizeAfter(FormResize eventVal)
        {
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Asks how to set activity, then rebuilds the grid with one row per item: rules first,
        /// then EasyFunction rules, RowFunction rules, UDT handlers, UDTs and grid settings. A
        /// single counter i is shared by all loops as the row index and the progress step. Every
        /// row starts with Import "Y" and Overwrite "N".
        /// </summary>
        private void FillGrid()
        {
            bool act = false;
            bool presetting = false;
            // "All active" sets act, "All inactive" leaves both flags false, and "Presettings"
            // (the default button) keeps the values from the file. Any other result behaves like
            // "All inactive".
            MessageBox.Buttons res = MessageBox.Show(LanguageManager.T("EVVILIX", "All rules read. Please choose the rules"), LanguageManager.T("EVVILIX", "All active"), LanguageManager.T("EVVILIX","All inactive"), LanguageManager.T("EVVILIX", "Presettings"),MessageBox.Buttons.Button3);
            if (res == MessageBox.Buttons.Button1)
            {
                act = true;
                presetting = false;
            }
            else if (res == MessageBox.Buttons.Button2)
            {
                act = false;
                presetting = false;
            }
            else if (res == MessageBox.Buttons.Button3)
            {                
                act = false;
                presetting = true;                
            }
            int i = 0;
            grid.DataTable.Rows.Clear();
            grid.CollapseLevel = 1;
            // The progress total is the sum of all six list sizes, matching the number of rows
            // added below.
            StatusBar.StatusProgressInfo spi = new StatusBar.StatusProgressInfo("Reading rules from file: ", StatusBar.StatusRotatorInfo.StatusTypes.ProgressBar, (dtoList.Count + easyFunctionRules.Count + rowFunctionRules.Count + udtHandlers.Count + udts.Count + gridConfigs.Count));
            spi.Start();
            foreach (DTOUserTable dto in dtoList)
            {
                spi.Message = LanguageManager.T("EVVILIX", "Reading rules from file...");
                if (dto is JalteTix.Data.UtilityDTO)
                {

                    JalteTix.Data.UtilityDTO u = (JalteTix.Data.UtilityDTO)dto;
                    // The activity choice is written into the read DTO itself, so it is what gets
                    // saved on import. Global code DTOs have no activity and are never changed.
                    if (!presetting)
                        u.Active = act ? "Y" : "N";
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "Field Optimizer"));
                    grid.DataTable.SetValue("Name", i, u.RuleName);
                    
                }
                else  if (dto is JalteTix.Data.PlacementDTO)
                {
                    JalteTix.Data.PlacementDTO u = (JalteTix.Data.PlacementDTO)dto;
                    if (!presetting)
                        u.Active = act ? "Y" : "N";
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "Item Placement"));
                    grid.DataTable.SetValue("Name", i, u.RuleName);
                    
                }                
                else  if (dto is JalteTix.Data.FunctionButtonDTO)
                {
                    JalteTix.Data.FunctionButtonDTO u = (JalteTix.Data.FunctionButtonDTO)dto;
                    if (!presetting)
                        u.Active = act ? "Y" : "N";
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "Function Button"));
                    grid.DataTable.SetValue("Name", i, u.Description);
                    
                }
                else if (dto is JalteTix.Data.NewItemsDTO)
                {
                    JalteTix.Data.NewItemsDTO u = (JalteTix.Data.NewItemsDTO)dto;
                    if (!presetting)
                        u.Active = act ? "Y" : "N";
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "New Item"));
                    grid.DataTable.SetValue("Name", i, u.RuleName);

                }
                else if (dto is JalteTix.Data.NewMenuDTO)
                {
                    JalteTix.Data.NewMenuDTO u = (JalteTix.Data.NewMenuDTO)dto;
                    if (!presetting)
                        u.Active = act ? "Y" : "N";
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "New Menu"));
                    grid.DataTable.SetValue("Name", i, u.Description);

                }                
                else if (dto is JalteTix.Data.GlobalScriptDTO)
                {
                    // The name shows "CSHARP: " when CodeType is "0" and "VB: " for any other
                    // value.
                    JalteTix.Data.GlobalScriptDTO u = (JalteTix.Data.GlobalScriptDTO)dto;
                    grid.DataTable.Rows.Add();
                    grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "Extended Code"));
                    grid.DataTable.SetValue("Name", i, (u.CodeType == "0" ? "CSHARP: " : "VB: ") + "Global Code");
                }
                
                // These two values are set for every DTO row. A DTO of a type not matched above
                // adds no row but still writes to index i, the index of the row it never added.
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }
            foreach (EasyFunctionRule ef in easyFunctionRules)
            {
                grid.DataTable.Rows.Add();
                grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "EasyFunctions"));
                grid.DataTable.SetValue("Name", i, ef.RuleName);
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }
            foreach (RowFunctionRule ef in rowFunctionRules)
            {
                grid.DataTable.Rows.Add();
                grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "RowFunctions"));
                grid.DataTable.SetValue("Name", i, ef.RuleName);
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }

            foreach (BrilaNix.Logic.ImportExport.Config cfg in udtHandlers)
            {
                // Handlers store inactivity rather than activity, so "All active" sets InActive to
                // false. EasyFunction rules, RowFunction rules, UDTs and grid settings never have
                // their activity changed.
                if (!presetting)
                    cfg.InActive = act ? false : true;                
                grid.DataTable.Rows.Add();
                grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "UDT Handler"));
                grid.DataTable.SetValue("Name", i, cfg.NameId);
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }
            foreach (UDT t in udts)
            {
                grid.DataTable.Rows.Add();
                grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "UDT"));
                grid.DataTable.SetValue("Name", i, t.TableName);
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }
            foreach (GridConfig cfg in gridConfigs)
            {
                grid.DataTable.Rows.Add();
                grid.DataTable.SetValue("Type", i, LanguageManager.T("EVVILIX", "Grid"));
                grid.DataTable.SetValue("Name", i, cfg.NameId);
                grid.DataTable.SetValue("Import", i, "Y");
                grid.DataTable.SetValue("Overwrite", i, "N");
                i++;
                spi.SetStep(i);
            }
            // The final step is one past the row count before the progress bar is stopped.
            spi.SetStep(i + 1);
            spi.Stop();
        }
    }
}
