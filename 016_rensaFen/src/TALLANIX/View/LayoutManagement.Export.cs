using System;
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SaveFileDialog = SwissAddonFramework.Utils.Windows.SaveFileDialog;
using OpenFileDialog = SwissAddonFramework.Utils.Windows.OpenFileDialog;
using QueryUtils = LayoutHelper.QueryUtils;
using Globals = rensaFen.Globals;
using Menus = rensaFen.Menus;
using PackageHandler2 = rensaFen.PackageHandler2;

namespace TALLANIX.View
{
    /// <summary>
    /// The export half of the layout management: the completion pane, the actions (export,
    /// reinstall, activate, deactivate), the export file (the same /Export format Import reads),
    /// the code replacements inside layouts and the message pane (PaneLevel 3).
    /// </summary>
    public partial class LayoutManagement
    {
        private StringBuilder msgLog = new StringBuilder();

        #region Messages
        /// <summary>
        /// Starts a new message log; with a form it shows the message pane.
        /// </summary>
        private void StartMsg()
        {
            msgLog = new StringBuilder();
            if (frm != null)
            {
                frm.PaneLevel = 3;
                tMsg.Value = "";
            }
        }

        /// <summary>
        /// Adds a line to the message log; show also puts it on the status bar.
        /// </summary>
        private void SetMsg(string msg, bool show)
        {
            msgLog.Append(msg).Append("\r\n");
            if (frm != null)
            {
                tMsg.Value = msgLog.ToString();
            }
            if (show)
            {
                StatusBar.WriteWarning(msg, StatusBar.MessageTime.Short);
            }
        }

        /// <summary>
        /// Ends the message log: the form shows it and OK closes the window; without a form it
        /// goes to the debug log.
        /// </summary>
        private void EndMsg()
        {
            if (frm != null)
            {
                tMsg.Value = msgLog.ToString();
                bExecute.Enabled = true;
                bCancel.Visible = false;
            }
            else
            {
                Debug.WriteMessage("zenterel designer : " + msgLog.ToString(), Debug.DebugLevel.INFO);
            }
        }
        #endregion

        #region Panes and buttons
        /// <summary>
        /// PaneLevel 2: every queued export with its dependent texts, each with an optional new code.
        /// </summary>
        private void ExportCompletionPane()
        {
            frm.Freeze(true);
            try
            {
                for (int i = grdExport.DataTable.Rows.Count - 1; i >= 0; i--)
                    grdExport.DataTable.Rows.Remove(i);
                sortedTexts = new SortedList();
                sortedParams = new SortedList();
                AutoLookupTextAndParams(exportActions);
                foreach (ActionContainer action in exportActions.Values)
                    AddExportRow(action.ObjectType, action.ObjectCode, action.ObjectDescription);
                foreach (string textCode in sortedTexts.Keys)
                {
                    using (DbDataReader r = Read("SELECT [U_Text] FROM [@TALLANIX_TEXT] WHERE [Code] = @p0", textCode))
                        AddExportRow("Text", textCode, r.Read() ? r[0].ToString() : "");
                }
                frm.PaneLevel = 2;
            }
            finally
            {
                frm.Freeze(false);
            }
        }

        private void AddExportRow(string type, string code, string description)
        {
            grdExport.DataTable.Rows.Add();
            int r = grdExport.DataTable.Rows.Count - 1;
            grdExport.DataTable.SetValue("Type", r, type);
            grdExport.DataTable.SetValue("Code", r, code);
            grdExport.DataTable.SetValue("Description", r, description);
        }

        /// <summary>
        /// Leaves the export or import pane for the list (PaneLevel 1); on the list or the message
        /// pane it closes the window.
        /// </summary>
        private void CancelPressed(ItemPressed e)
        {
            if (frm.PaneLevel == 2 || frm.PaneLevel == 4)
            {
                for (int i = grdImpL.DataTable.Rows.Count - 1; i >= 0; i--)
                    grdImpL.DataTable.Rows.Remove(i);
                for (int i = grdImpP.DataTable.Rows.Count - 1; i >= 0; i--)
                    grdImpP.DataTable.Rows.Remove(i);
                impLayoutsActions.Clear();
                impPrintdefsActions.Clear();
                bImport.Visible = true;
                bCancel.Value = LanguageManager.T("TALLANIX", "Cancel");
                bExecute.Enabled = grdActions.DataTable.Rows.Count > 0;
                frm.PaneLevel = 1;
            }
            else
            {
                frm.Close();
            }
        }

        /// <summary>
        /// An optional new code must not be taken by another object of its type.
        /// </summary>
        private void NewCodeValidate(Validate e)
        {
            if (e.BeforeAction == false || e.Row < 0)
                return;
            string newCode = grdExport.DataTable.GetValue("Optional new Code", e.Row);
            string type = grdExport.DataTable.GetValue("Type", e.Row);
            if (newCode == "" || newCode == grdExport.DataTable.GetValue("Code", e.Row))
                return;
            if (ObjectExist("Code", newCode, "", "", "", "", "", "", TableOfType(type)))
            {
                StatusBar.WriteError("Code " + newCode + " for Type " + type + " already exists!", StatusBar.MessageTime.Medium);
                e.ExecuteSAPAction = false;
            }
        }

        /// <summary>
        /// The namespace written into the export file; it may not be empty.
        /// </summary>
        private void NameSpaceValidate(Validate e)
        {
            if (e.BeforeAction == false)
                return;
            string value = tNameSpc.Value.Trim();
            if (value == "")
            {
                StatusBar.WriteError("Namespace is required!", StatusBar.MessageTime.Medium);
                e.ExecuteSAPAction = false;
                return;
            }
            nameSpace = value;
        }

        private static string TableOfType(string type)
        {
            switch (type)
            {
                case "Layout":
                    return "LAYOUT";
                case "Printdef":
                    return "PRNDEF";
                default:
                    return "TEXT";
            }
        }

        /// <summary>
        /// The file the user picks (open, or save for the export); "@@NOTSET" when none was picked.
        /// </summary>
        private string GetFile()
        {
            return GetFile(false);
        }

        private string GetFile(bool save)
        {
            selectedFile = "";
            if (save)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "xml - Files (*.xml)|*.xml";
                sfd.FileSetEvent += new SaveFileDialog.FileSetHandler(FileSet);
                sfd.FileNotSetEvent += new SaveFileDialog.FileNotSetHandler(FileNotSet);
                sfd.ShowDialog();
            }
            else
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "xml - Files (*.xml)|*.xml";
                ofd.CheckFileExists = true;
                ofd.FileSetEvent += new OpenFileDialog.FileSetHandler(FileSet);
                ofd.FileNotSetEvent += new OpenFileDialog.FileNotSetHandler(FileNotSet);
                ofd.ShowDialog();
            }
            while (selectedFile == "")
            {
                System.Threading.Thread.Sleep(200);
            }
            return selectedFile;
        }

        private void FileSet(string path)
        {
            selectedFile = path;
        }

        private void FileNotSet()
        {
            selectedFile = "@@NOTSET";
        }
        #endregion

        #region Actions
        /// <summary>
        /// Runs the queued actions: activations (status 0), deactivations (status 1), reinstalls
        /// (status 9, then the stored packages are installed again) and the export into a file
        /// the user picks. The messages go to the message pane.
        /// </summary>
        private void DoActions()
        {
            StartMsg();
            SetMsg("Start...", false);
            SetMsg("-".PadLeft(50, '-'), false);
            foreach (ActionContainer action in activateActions.Values)
            {
                SetMsg("Activate " + action.ObjectType + " : " + action.ObjectCode, false);
                SetObjectStatus(action, "0");
            }
            foreach (ActionContainer action in deactivateActions.Values)
            {
                SetMsg("Deactivate " + action.ObjectType + " : " + action.ObjectCode, false);
                SetObjectStatus(action, "1");
            }
            if (reinstallActions.Count > 0)
            {
                foreach (ActionContainer action in reinstallActions.Values)
                {
                    SetMsg("Reinstall " + action.ObjectType + " : " + action.ObjectCode, false);
                    SetObjectStatus(action, "9");
                }
                PackageHandler2.InstallPackages();
            }
            if (completedExportActions.Count > 0)
            {
                string file = GetFile(true);
                if (file == "@@NOTSET")
                {
                    SetMsg("Export cancelled.", true);
                }
                else
                {
                    SetMsg("Export to " + file, true);
                    Export(file, true);
                    SetMsg("Export finished!", true);
                }
            }
            activateActions.Clear();
            deactivateActions.Clear();
            reinstallActions.Clear();
            exportActions.Clear();
            completedExportActions.Clear();
            for (int i = grdActions.DataTable.Rows.Count - 1; i >= 0; i--)
                grdActions.DataTable.Rows.Remove(i);
            Globals.LayoutFormNeedsRefresh = true;
            Globals.PrintdefFormNeedsRefresh = true;
            Menus.AddUserQueriesMenus();
            RefreshGrid();
            EndMsg();
        }

        private void SetObjectStatus(ActionContainer action, string status)
        {
            DbCommand command = Command("UPDATE [@TALLANIX_" + TableOfType(action.ObjectType) + "] SET [U_Status] = @p0 WHERE [Code] = @p1", status, action.ObjectCode);
            SwissAddonFramework.B1Connector.GetB1Connector().ExecuteScalar(command);
        }
        #endregion

        #region Export
        /// <summary>
        /// Adds the texts a layout of the list uses ("LD.Txt.CODE" in its scripts, [@CODE] in its
        /// texts) to sortedTexts and the keys of its parameters to sortedParams.
        /// </summary>
        private void AutoLookupTextAndParams(SortedList actions)
        {
            Regex textUse = new Regex("&quot;LD\\.Txt\\.([^&]+)&quot;|\\[@([^\\]\\[@]+)\\]");
            foreach (ActionContainer action in actions.Values)
            {
                if (action.ObjectType != "Layout")
                    continue;
                string template = new rensaFen.Layout(action.ObjectCode).GetLayoutData(action.ObjectCode);
                foreach (Match m in textUse.Matches(template ?? ""))
                {
                    string code = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                    if (!sortedTexts.Contains(code) && ObjectExist("Code", code, "", "", "", "", "", "", "TEXT"))
                        sortedTexts.Add(code, "");
                }
                using (DbDataReader r = Read("SELECT T1.[U_Key] FROM [@TALLANIX_LAYOUTPARAM] T0 INNER JOIN [@TALLANIX_PARAM] T1 ON T0.[U_ParamId] = T1.[Code] WHERE T0.[Code] = @p0", action.ObjectCode))
                {
                    while (r.Read())
                    {
                        string key = r[0].ToString();
                        if (key != "" && !sortedParams.Contains(key))
                            sortedParams.Add(key, "");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the export file: form types, parameters, texts, layouts (with menus, queries,
        /// parameters and the template) and print definitions (with their documents), under the
        /// new codes of completedExportActions. withDependencies limits the form types to those the
        /// exported objects use; otherwise (full backup) all form types are written.
        /// </summary>
        private void Export(string fileName, bool withDependencies)
        {
            SortedList layouts = new SortedList();
            SortedList printdefs = new SortedList();
            foreach (ActionContainer action in completedExportActions.Values)
            {
                string newCode = action.ObjectNewCode == "" ? action.ObjectCode : action.ObjectNewCode;
                if (action.ObjectType == "Layout")
                {
                    layouts[action.ObjectCode] = newCode;
                    if (newCode != action.ObjectCode && !layoutReplacements.Contains(action.ObjectCode))
                        layoutReplacements.Add(action.ObjectCode, newCode);
                }
                else if (action.ObjectType == "Printdef")
                {
                    printdefs[action.ObjectCode] = newCode;
                    if (newCode != action.ObjectCode && !printDefReplacements.Contains(action.ObjectCode))
                        printDefReplacements.Add(action.ObjectCode, newCode);
                }
                else if (action.ObjectType == "Text" && !sortedTexts.Contains(action.ObjectCode))
                {
                    sortedTexts.Add(action.ObjectCode, "");
                }
            }

            SortedList formTypes = new SortedList();
            if (withDependencies)
            {
                ArrayList codes = new ArrayList(layouts.Keys);
                codes.AddRange(printdefs.Keys);
                foreach (string code in codes)
                    AddFormTypes(formTypes, Read("SELECT T1.[U_FormType] FROM [@TALLANIX_FORMTYPE] T1 WHERE T1.[Code] IN (SELECT [U_FormType] FROM [@TALLANIX_LAYOUT] WHERE [Code] = @p0 UNION SELECT [U_FormType] FROM [@TALLANIX_PRNDEF] WHERE [Code] = @p0)", code));
            }
            else
            {
                AddFormTypes(formTypes, Read("SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE]"));
            }

            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8);
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Export");
                writer.WriteAttributeString("Namespace", nameSpace);
                writer.WriteAttributeString("LDVersion", Globals.LDVersion);

                ExportParamAndFormTypes(writer, formTypes, sortedParams);
                ExportTexts(writer);

                writer.WriteStartElement("Layouts");
                foreach (string code in layouts.Keys)
                {
                    SetMsg("Export Layout : " + code, false);
                    ExportLayout(writer, code, (string)layouts[code]);
                }
                writer.WriteEndElement();

                writer.WriteStartElement("Printdefs");
                foreach (string code in printdefs.Keys)
                {
                    SetMsg("Export Printdef : " + code, false);
                    ExportPrintdef(writer, code, (string)printdefs[code]);
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            finally
            {
                writer.Close();
            }
        }

        private static void AddFormTypes(SortedList formTypes, DbDataReader r)
        {
            using (r)
            {
                while (r.Read())
                {
                    string ft = r[0].ToString();
                    if (ft != "" && !formTypes.Contains(ft))
                        formTypes.Add(ft, "");
                }
            }
        }

        /// <summary>
        /// Writes the form types (by their B1 form type) and the parameters (by key; a non-empty
        /// value of the list is the parameter type) with the form types each one belongs to, as
        /// ImportFormTypes and ImportParams read them.
        /// </summary>
        public void ExportParamAndFormTypes(XmlWriter writer, SortedList formTypes, SortedList pars)
        {
            writer.WriteStartElement("Formtypes");
            foreach (string formType in formTypes.Keys)
            {
                using (DbDataReader r = Read("SELECT * FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] = @p0", formType))
                {
                    while (r.Read())
                    {
                        writer.WriteStartElement("FormType");
                        WriteRow(writer, r);
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Parameters");
            foreach (string key in pars.Keys)
            {
                string type = pars[key] as string ?? "";
                ArrayList paramCodes = new ArrayList();
                using (DbDataReader r = Read("SELECT * FROM [@TALLANIX_PARAM] WHERE [U_Key] = @p0 AND (ISNULL([U_PType],'') = @p1 OR @p1 = '')", key, type))
                {
                    while (r.Read())
                    {
                        writer.WriteStartElement("Param");
                        WriteRow(writer, r);
                        using (DbDataReader f = Read("SELECT T1.[U_FormType] FROM [@TALLANIX_PARAMFTYPE] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] = @p0", r["Code"].ToString()))
                        {
                            while (f.Read())
                            {
                                writer.WriteStartElement("FormType");
                                writer.WriteAttributeString("Key", f[0].ToString());
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The texts of sortedTexts in every language (text.xml form, lang id = language short name).
        /// </summary>
        private void ExportTexts(XmlWriter writer)
        {
            string mainLang = "";
            int langCode;
            if (!int.TryParse(LayoutHelper.Settings.DefaultLangCode, out langCode))
                langCode = LayoutHelper.View.ProgressForm.ApplicationLanguage;
            using (DbDataReader r = Read("SELECT [ShortName] FROM [OLNG] WHERE [Code] = @p0", langCode))
            {
                if (r.Read())
                    mainLang = r[0].ToString();
            }
            writer.WriteStartElement("Text");
            foreach (string code in sortedTexts.Keys)
            {
                using (DbDataReader r = Read("SELECT [U_Text] FROM [@TALLANIX_TEXT] WHERE [Code] = @p0", code))
                {
                    if (!r.Read())
                        continue;
                    SetMsg("Export Text : " + code, false);
                    writer.WriteStartElement("textentry");
                    writer.WriteAttributeString("code", textReplacements.Contains(code) ? (string)textReplacements[code] : code);
                    writer.WriteStartElement("lang");
                    writer.WriteAttributeString("id", mainLang);
                    writer.WriteAttributeString("text", r[0].ToString());
                    writer.WriteEndElement();
                }
                using (DbDataReader t = Read("SELECT T2.[ShortName], T1.[Trans] FROM [OMLT] T0 INNER JOIN [MLT1] T1 ON T0.[TranEntry] = T1.[TranEntry] INNER JOIN [OLNG] T2 ON T1.[LangCode] = T2.[Code] WHERE T0.[TableName] = '@TALLANIX_TEXT' AND T0.[FieldAlias] = 'U_Text' AND T0.[PK] = @p0 AND T2.[ShortName] <> @p1 ORDER BY T1.[LangCode]", code, mainLang))
                {
                    while (t.Read())
                    {
                        writer.WriteStartElement("lang");
                        writer.WriteAttributeString("id", t[0].ToString());
                        writer.WriteAttributeString("text", t[1].ToString());
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void ExportLayout(XmlWriter writer, string code, string newCode)
        {
            using (DbDataReader r = Read("SELECT T0.*, T1.[U_FormType] AS [FormType] FROM [@TALLANIX_LAYOUT] T0 LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] = @p0", code))
            {
                if (!r.Read())
                    return;
                writer.WriteStartElement("Layout");
                writer.WriteAttributeString("Code", newCode);
                WriteRow(writer, r, "Code", "U_FormType");
                writer.WriteAttributeString("FormType", r["FormType"].ToString());
            }
            WriteChildRows(writer, "LayMenu", "SELECT * FROM [@TALLANIX_LAYOUTMENU] WHERE [Code] = @p0 ORDER BY [LineId]", code);
            WriteChildRows(writer, "LayMenuSys", "SELECT * FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] = @p0 ORDER BY [LineId]", code);
            using (DbDataReader r = Read("SELECT * FROM [@TALLANIX_LAYOUTSRC] WHERE [Code] = @p0 ORDER BY [LineId]", code))
            {
                while (r.Read())
                {
                    writer.WriteStartElement("Query");
                    WriteRow(writer, r, "Code", "U_QueryId", "U_QueryId2");
                    WriteQuery(writer, r["U_QueryId"].ToString(), "QueryName", "QueryCatName", "QueryString");
                    WriteQuery(writer, r["U_QueryId2"].ToString(), "QueryName2", "QueryCatName2", "QueryString2");
                    writer.WriteEndElement();
                }
            }
            using (DbDataReader r = Read("SELECT T0.*, T1.[U_Key] AS [ParamKey], T1.[U_PType] AS [ParamTyp] FROM [@TALLANIX_LAYOUTPARAM] T0 LEFT OUTER JOIN [@TALLANIX_PARAM] T1 ON T0.[U_ParamId] = T1.[Code] WHERE T0.[Code] = @p0 ORDER BY T0.[LineId]", code))
            {
                while (r.Read())
                {
                    writer.WriteStartElement("LayParam");
                    WriteRow(writer, r, "Code", "U_ParamId");
                    writer.WriteAttributeString("ParamKey", r["ParamKey"].ToString());
                    writer.WriteAttributeString("ParamTyp", r["ParamTyp"].ToString());
                    writer.WriteEndElement();
                }
            }
            // Import decodes the template and hands it to Layout.SaveLayout, which stores a
            // dashboard's data as it is: so the stored data is what gets encoded here.
            string template = ReplaceInLayout(new rensaFen.Layout(code).GetLayoutData(code));
            writer.WriteElementString("Template", Convert.ToBase64String(Encoding.UTF8.GetBytes(template)));
            writer.WriteEndElement();
        }

        private void ExportPrintdef(XmlWriter writer, string code, string newCode)
        {
            using (DbDataReader r = Read("SELECT T0.*, T1.[U_FormType] AS [FormType] FROM [@TALLANIX_PRNDEF] T0 LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] = @p0", code))
            {
                if (!r.Read())
                    return;
                writer.WriteStartElement("Printdef");
                writer.WriteAttributeString("Code", newCode);
                WriteRow(writer, r, "Code", "U_FormType", "U_LangCode");
                writer.WriteAttributeString("FormType", r["FormType"].ToString());
                WriteQuery(writer, r["U_LangCode"].ToString(), "LangQueryName", null, "LangQueryString");
            }
            using (DbDataReader r = Read("SELECT * FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = @p0 ORDER BY [LineId]", code))
            {
                while (r.Read())
                {
                    writer.WriteStartElement("Document");
                    WriteRow(writer, r, "Code", "U_LayoutId", "U_CountSQL", "U_CountMSQL", "U_LangCode");
                    string layoutId = r["U_LayoutId"].ToString();
                    writer.WriteAttributeString("U_LayoutId", layoutReplacements.Contains(layoutId) ? (string)layoutReplacements[layoutId] : layoutId);
                    WriteQuery(writer, r["U_CountSQL"].ToString(), "CopyQueryName", null, "CopyQueryString");
                    WriteQuery(writer, r["U_CountMSQL"].ToString(), "CopyQueryMName", null, "CopyQueryMString");
                    WriteQuery(writer, r["U_LangCode"].ToString(), "LangQueryName", null, "LangQueryString");
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private void WriteChildRows(XmlWriter writer, string element, string sql, string code)
        {
            using (DbDataReader r = Read(sql, code))
            {
                while (r.Read())
                {
                    writer.WriteStartElement(element);
                    WriteRow(writer, r, "Code");
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// The saved query (OUQR) of a query id as name, category and text attributes; nothing for
        /// no id.
        /// </summary>
        private void WriteQuery(XmlWriter writer, string queryId, string nameAttr, string catAttr, string stringAttr)
        {
            int id;
            if (!int.TryParse(queryId, out id) || id == 0)
                return;
            using (DbDataReader q = Read("SELECT T0.[QName], T0.[QString], T1.[CatName] FROM [OUQR] T0 LEFT OUTER JOIN [OQCN] T1 ON T0.[QCategory] = T1.[CategoryId] WHERE T0.[IntrnalKey] = @p0", id))
            {
                if (!q.Read())
                    return;
                writer.WriteAttributeString(nameAttr, q["QName"].ToString());
                if (catAttr != null)
                    writer.WriteAttributeString(catAttr, q["CatName"].ToString());
                writer.WriteAttributeString(stringAttr, q["QString"].ToString());
            }
        }

        /// <summary>
        /// The row's Code, Name and user fields (U_*) as attributes, except the skipped ones; empty
        /// fields are left out.
        /// </summary>
        private static void WriteRow(XmlWriter writer, DbDataReader r, params string[] skip)
        {
            for (int i = 0; i < r.FieldCount; i++)
            {
                string name = r.GetName(i);
                if (!(name == "Code" || name == "Name" || name.StartsWith("U_")) || Array.IndexOf(skip, name) >= 0 || r.IsDBNull(i))
                    continue;
                object value = r.GetValue(i);
                string text = value is DateTime ? ((DateTime)value).ToString("yyyyMMdd") : Convert.ToString(value, CultureInfo.InvariantCulture);
                writer.WriteAttributeString(name, text);
            }
        }

        /// <summary>
        /// Puts the new codes of the replaced texts, layouts and print definitions into a layout's
        /// report XML: text uses ("LD.Txt.CODE" and [@CODE]), OpenLayout and ExecutePrintDef calls.
        /// </summary>
        private string ReplaceInLayout(string template)
        {
            foreach (DictionaryEntry entry in textReplacements)
            {
                template = template.Replace(rstTextReplace.Replace("@@Code", (string)entry.Key), rstTextReplaceWith.Replace("@@NewCode", (string)entry.Value));
                template = template.Replace(textParamReplace.Replace("@@Code", (string)entry.Key), textParamReplaceWith.Replace("@@NewCode", (string)entry.Value));
            }
            if (layoutReplacements != null)
            {
                foreach (DictionaryEntry entry in layoutReplacements)
                    template = template.Replace(openLayoutReplace.Replace("@@Code", (string)entry.Key), openLayoutReplaceWith.Replace("@@NewCode", (string)entry.Value));
            }
            if (printDefReplacements != null)
            {
                foreach (DictionaryEntry entry in printDefReplacements)
                    template = template.Replace(executePrintdef.Replace("@@Code", (string)entry.Key), executePrintdefWith.Replace("@@NewCode", (string)entry.Value));
            }
            return template;
        }
        #endregion

        #region Codes and SQL
        /// <summary>
        /// A column in the brackets of the database (HANA: double quotes); an expression stays as it is.
        /// </summary>
        private static string Col(string field)
        {
            return field.IndexOfAny(new char[] { '(', '[', '"' }) >= 0 ? field : rensaFen.DI.Environment.StartBracket + field + rensaFen.DI.Environment.EndBracket;
        }

        /// <summary>
        /// A free code for a new row of the table ("U" and seven digits, counted on from the rows
        /// there), taken neither in the table nor in objectList; it is added to objectList.
        /// </summary>
        private string ObjectNewCode(string table, Hashtable objectList)
        {
            int nr = ObjectCount(table) + 1;
            string code;
            do
            {
                code = "U" + nr.ToString().PadLeft(7, '0');
                nr++;
            } while (objectList.Contains(code) || ObjectExist("Code", code, "", "", "", "", "", "", table));
            objectList.Add(code, "");
            return code;
        }

        /// <summary>
        /// A command from T-SQL with the values as parameters @p0, @p1, ...
        /// </summary>
        private static DbCommand Command(string sql, params object[] values)
        {
            DbCommand command = SwissAddonFramework.Utils.SQL.CreateCommand(QueryUtils.FormatQuery(sql));
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = command.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = values[i] ?? "";
                command.Parameters.Add(p);
            }
            return command;
        }

        private static DbDataReader Read(string sql, params object[] values)
        {
            return SwissAddonFramework.Utils.SQL.ExecuteReader(Command(sql, values));
        }
        #endregion
    }
}
