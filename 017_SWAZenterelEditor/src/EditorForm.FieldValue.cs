using System;
using System.Text.RegularExpressions;
using System.Web;
using SwissAddonFramework.UI.Components;

namespace SWA_ZenterelEditor
{
    /// <summary>
    /// Loading the client field into the editor and writing it back (the editor's other half is
    /// EditorForm.cs).
    /// </summary>
    public partial class EditorForm
    {
        private string text = "";

        /// <summary>
        /// Opens the editor on a client field: an edit text (TextEdit), a matrix cell (EditText) or a grid
        /// cell (GridContainer). isHtml edits HTML (zenterel Editor), else plain text (Textfield).
        /// </summary>
        public EditorForm(int fieldSize, object currentControl, SAPbouiCOM.Form form, bool isHtml, string initialText, string langCode)
            : base(true, "SWA_ZenterelEditor", SwissAddonFramework.Utils.UniqueStringGenerator.Next())
        {
            this.fieldSize = fieldSize;
            this.currentControl = currentControl;
            this.form = form;
            this.isHtml = isHtml;
            this.initialText = initialText;
            this.langCode = langCode;
            // Line breaks and spaces the editor leaves at the start or end of its body.
            this.B1TrimChars = new string[] { "\r\n", "\r", "\n", "<BR>", "<br>", "&nbsp;", " " };

            this.cflSQL = SwissAddonFramework.Utils.Hana.ConvertSqlQuery2HanaQuery("SELECT [AbsEntry],[TextCode],CAST(ISNULL(MLT1.[Trans],OPDT.[Text]) AS NVARCHAR(100)) AS [Text] FROM [OPDT] "
                + "LEFT OUTER JOIN [OMLT] ON CAST(OPDT.[AbsEntry] AS NVARCHAR) = "
                + "OMLT.[PK] AND OMLT.[FieldAlias] = 'Text' LEFT OUTER JOIN [MLT1] "
                + "ON OMLT.[TranEntry] = MLT1.[TranEntry] AND MLT1.[LangCode] = '@@LangCode' ");
            this.cfl = new SwissAddonFramework.UI.Dialogs.ChooseFromList(new SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery(cflSQL), "AbsEntry", true, false);
            this.cfl.ChooseFromListEvent += new SwissAddonFramework.UI.Dialogs.ChooseFromList.ChooseFromListHandler(cfl_ChooseFromListEvent);
        }

        /// <summary>
        /// The field's value, or initialText when one is given.
        /// </summary>
        private string ReadControlValue()
        {
            if (!string.IsNullOrEmpty(initialText))
                return initialText;
            if (currentControl is TextEdit)
            {
                EditorEnabled = ((TextEdit)currentControl).Enabled;
                return ((TextEdit)currentControl).Value;
            }
            if (currentControl is SAPbouiCOM.EditText)
            {
                EditorEnabled = true;
                return ((SAPbouiCOM.EditText)currentControl).Value;
            }
            if (currentControl is GridContainer)
            {
                GridContainer gc = (GridContainer)currentControl;
                EditorEnabled = gc.Enabled;
                return Convert.ToString(gc.Grid.DataTable.GetValue(gc.Column, gc.Row));
            }
            return "";
        }

        private void WriteControlValue(string value)
        {
            if (currentControl is TextEdit)
                ((TextEdit)currentControl).Value = value;
            else if (currentControl is SAPbouiCOM.EditText)
                ((SAPbouiCOM.EditText)currentControl).Value = value;
            else if (currentControl is GridContainer)
            {
                GridContainer gc = (GridContainer)currentControl;
                gc.Grid.DataTable.SetValue(gc.Column, gc.Row, value);
            }
        }

        /// <summary>
        /// Loads the field into the editor: HTML as it is, plain text with its line breaks as breaks.
        /// </summary>
        private void SetHTMLValue()
        {
            EditorEnabled = true;
            string value = ReadControlValue() ?? "";
            if (isHtml)
                sapHtmlEditor1.LoadDocument(ReplaceWithHTMLTags(value));
            else
                sapHtmlEditor1.LoadDocument(HttpUtility.HtmlEncode(value).Replace("\r\n", "\r").Replace("\r", "<BR>"));
            button1.Enabled = EditorEnabled;
        }

        /// <summary>
        /// Writes the editor's text back into the field (HTML for the editor, plain text for the
        /// textfield), without the breaks and spaces around it. A text longer than the field throws.
        /// </summary>
        private void GetHTMLValue()
        {
            if (!EditorEnabled)
                return;
            string value = sapHtmlEditor1.GetDocumentBodySource() ?? "";
            string trim;
            while ((trim = GetLeadingInvalidB1(value)) != "")
                value = value.Substring(trim.Length);
            while ((trim = GetEndingInvalidB1(value)) != "")
                value = value.Substring(0, value.Length - trim.Length);
            if (!isHtml)
                value = HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(value, "<BR>|<br>|<br />|</P>|</p>", "\r"), "<[^>]*>", ""));

            if (value.Length > fieldSize)
                throw new Exception(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Text too long") + " (" + value.Length + " > " + fieldSize + ")");

            WriteControlValue(value);
            if (GetEditorText != null)
                GetEditorText(value);
        }
    }
}
