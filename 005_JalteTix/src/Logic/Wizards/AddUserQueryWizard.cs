/*
 * Shows a form listing every saved user query, sorted by category and name, and turns the one the
 * user picks into a new menu rule. The constructor lays out the hidden form. Show loads it,
 * attaches the OK handlers and fills the grid, whose checkbox handler stores the picked category
 * and name in queryCategory and queryName. Pressing OK runs ValidateUI before the action and
 * CreateRule after it. CreateRule saves a NewMenuDTO under ParentMenuUID whose C# code, built from
 * a template, looks the query up in the main menu XML and activates it.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using System.Data;
using System.Text;
using JalteTix.Data;

namespace JalteTix.Logic.Wizards
{
    class AddUserQueryWizard
    {
        /// <summary>
        /// Menu UID stored as the new rule's parent. It is read only in CreateRule.
        /// </summary>
        public String ParentMenuUID
        {
            get;
            set;
        }

        private Form form;
        private Grid grdQuery;
        private Button btnOK;
        private TextEdit txtDesc;
        /// <summary>
        /// Set by the grid's checkbox handler. An empty queryName means nothing is selected, which
        /// ValidateUI rejects.
        /// </summary>
        private string queryCategory = String.Empty;
        private string queryName = String.Empty;

        public AddUserQueryWizard()
        {
            form = Form.CreateNewForm("COR_WIZ_AUQ", UniqueStringGenerator.Next());
            // Kept hidden until Show has loaded it and attached the OK handlers.
            form.Visible = false;
            form.Value = LanguageManager.T("EVVILIX", "Add user query");
            form.Left = 200;
            form.Top = 200;
            form.Width = 500;
            form.Height = 430;
            form.BorderStyle = Form.FormBorderStyle.Fixed;
            form.AutoManaged = false;
            form.SupportedModes = Form.AutoFormMode.All;

            Label oLbl1 = Label.CreateNew("L_DESC");
            oLbl1.SetPosition(5, 10);
            oLbl1.Width = 80;
            oLbl1.Value = string.Format("{0}:", LanguageManager.T("EVVILIX", "Description"));
            form.AddItem(oLbl1);

            txtDesc = TextEdit.CreateNew("T_DESC");
            txtDesc.SetPosition(120, 10);
            txtDesc.SetSize(355, 16);
            form.AddItem(txtDesc);

            Label lblQry = Label.CreateNew("L_QRY");
            lblQry.SetPosition(5, 40);
            lblQry.Width = 80;
            lblQry.Value = string.Format("{0}:", LanguageManager.T("EVVILIX", "Select a query"));
            form.AddItem(lblQry);

            grdQuery = Grid.CreateNew("G_QRY");
            grdQuery.SetPosition(5, 60);
            // The grid spans x 5 to 475 and y 60 to 360. The buttons sit below it at y 370 (430 -
            // 60), with Cancel 75 pixels right of OK.
            grdQuery.SetSize(form.Width - 30, 300);
            form.AddItem(grdQuery);

            btnOK = Button.CreateNew("1");
            btnOK.SetPosition(5, form.Height - 60);
            form.AddItem(btnOK);

            Button btnCancel = Button.CreateNew("2");
            btnCancel.SetPosition(btnOK.Left + 75, btnOK.Top);
            form.AddItem(btnCancel);
        }

        public void Show()
        {
            form.Load();

            // The before handler runs ValidateUI and can stop the press. The after handler creates
            // the rule and closes the form.
            btnOK.AddHandler_ItemPressed(Form.FormModes.All, OKPressedBefore, OKPressedAfter);

            form.Mode = Form.FormModes.OK;
            form.Visible = true;

            try
            {
                // Freezing holds redraws while the grid fills. The finally block unfreezes even
                // when PopulateGrid throws, and the exception still reaches the caller.
                form.Freeze(true);

                PopulateGrid();
            }
            catch
            {
                throw;
            }
            finally
            {
                form.Freeze(false);
            }
        }

        private void PopulateGrid()
        {
            // 'N' AS Selected gives every row an unchecked value for the checkbox column.
            // IntrnalKey is fetched but hidden.
            string sql = QueryUtils.FormatQuery(@"
                SELECT                     
	                [T1].[CatName]
                    ,'N' AS [Selected]
	                ,[T0].[IntrnalKey]
	                ,[T0].[QName]	
                FROM [OUQR] AS [T0]
                JOIN [OQCN] AS [T1] ON [T1].[CategoryId] = [T0].[QCategory]
                ORDER BY [T1].[CatName], [T0].[QName]");

            grdQuery.ExecuteQuery(sql);
            grdQuery.Columns["CatName"].Value = "Category";
            grdQuery.Columns["CatName"].Editable = false;
            grdQuery.Columns["QName"].Value = "Query";
            grdQuery.Columns["QName"].Editable = false;
            grdQuery.Columns["IntrnalKey"].Visible = false;
            grdQuery.Columns["Selected"].Type = GridColumn.Types.CheckBox;
            grdQuery.Columns["Selected"].Value = string.Empty;
            grdQuery.CollapseLevel = 1;
            grdQuery.AutoResizeColumns();

            // Gives single-choice behaviour: a click unchecks every other row and records the
            // clicked row's category and name. It also copies the name into the description field,
            // overwriting anything typed there.
            grdQuery.Columns["Selected"].AddHandler_Click(Form.FormModes.All, new ClickEventHandler(delegate(Click e)
            {
                form.Freeze(true);

                try
                {
                    // Cleared first, so if reading the row fails they stay empty and OK is
                    // refused.
                    queryCategory = string.Empty;
                    queryName = string.Empty;

                    //Only radio buttons, therefore select ony one checkbox
                    for (int cnt = 0; cnt < grdQuery.DataTable.Rows.Count; cnt++)
                    {
                        if (cnt != e.Row)
                            grdQuery.DataTable.SetValue("Selected", cnt, "N");
                    }

                    queryCategory = grdQuery.GetValue("CatName", e.Row);
                    queryName = grdQuery.GetValue("QName", e.Row);
                    txtDesc.Value = queryName;
                }
                catch (Exception oEx)
                {
                    ModuleUtils.Log(oEx);
                }
                finally
                {
                    form.Freeze(false);
                }
            }));
        }

        void OKPressedBefore(ItemPressed e)
        {
            try
            {
                // If ValidateUI throws, the error is logged and the press is not blocked.
                if (!ValidateUI())
                    e.ExecuteSAPAction = false;
            }
            catch (Exception eEntry)
            {
                ModuleUtils.Log(eEntry);
                StatusBar.WriteError(eEntry.Message);
            }
        }

        void OKPressedAfter(ItemPressed e)
        {
            try
            {
                // The form closes only when the rule is saved. On an error it stays open, with the
                // message in the status bar.
                CreateRule();

                form.Close();
            }
            catch (Exception eEntry)
            {
                ModuleUtils.Log(eEntry);
                StatusBar.WriteError(eEntry.Message);
            }
        }

        private bool ValidateUI()
        {
            if (String.IsNullOrEmpty(queryName))
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Please select a query"));
                return false;
            }

            return true;
        }

        private void CreateRule()
        {
            string desc = "WIZARD: Open user query: " + queryCategory + "/" + queryName;
            // The description is capped at 254 characters; e.g. a 300-character text keeps its
            // first 254.
            desc = (desc.Length > 254) ? desc.Substring(0, 254) : desc;

            // A blank or whitespace-only description falls back to the query name. Otherwise the
            // trimmed text becomes the menu name.
            string menuName = String.IsNullOrEmpty(txtDesc.Value.Trim()) ? queryName : txtDesc.Value.Trim();

            NewMenuDTO oDTO = new NewMenuDTO();
            oDTO.IsActive = true;

            oDTO.Description = desc;
            oDTO.MenuName = menuName;
            oDTO.MenuUID = SwissAddonFramework.Utils.UniqueStringGenerator.Next();
            oDTO.Parent = ParentMenuUID;
            oDTO.Position = "";
            oDTO.PicturePath = string.Empty;
            oDTO.MenuType = SwissAddonFramework.UI.Components.MenuItem.MenuType.mt_STRING;
            oDTO.Function = GenerateExpression();
            oDTO.Permission = String.Empty;
            // Function holds C# source, marked CSCODE, produced by GenerateExpression.
            oDTO.FunctionType = FunctionButton.FunctionType.CSCODE;

            oDTO.Save();

            // Reloads every saved rule, the new one included, into the NewMenuForm list.
            View.NewMenuForm.RefreshUserRules(NewMenuDTO.GetDTOs());
            StatusBar.WriteSucess(LanguageManager.TranslateKey("EVVILIX", "New Menu rule successfully created"));
        }

        private string GenerateExpression()
        {
            // Template for the rule's code. It cuts the query name to 50 characters to match the
            // menu XML and walks a fixed UniqueID path to the user-query menu. It then picks the
            // category and query entries by their displayed text and activates that entry. A
            // missing node is written to the debug log and the status bar as an error.
            StringBuilder sb = new StringBuilder(@"
// Display a User Query
// * Generated by Wizard *

const string CategoryName = ""%%CATEGORYNAME%%"";
const string QueryName = ""%%QUERYNAME%%"";

try
{
	System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

	string menuXml = Menu.MainMenu.GetAsXml();
	xml.LoadXml(menuXml);

    // SAP inconsistency: QueryName db length==100, but is cut off to 50 chars in the xml
    string shortQueryName = (QueryName.Length > 50) ? QueryName.Substring(0, 50) : QueryName;

	string xpath = string.Format(""/Application/Menus/action/Menu[@UniqueID=4864]/Menus/action/Menu[@UniqueID=43573]/Menus/action/Menu[@UniqueID=53248]/Menus/action/Menu[@String='{0}']/Menus/action/Menu[@String='{1}']"", CategoryName, shortQueryName);
	System.Xml.XmlNode node = xml.SelectSingleNode(xpath);
	if (node == null)
		throw new Exception(string.Format(""User menu not found: {0}/{1}"", CategoryName, QueryName));

	string menuUID = node.Attributes[""UniqueID""].Value.Trim();
	MenuItem.GetFromUID(menuUID).Activate();
}
catch (Exception ex)
{
    SwissAddonFramework.Messaging.Debug.WriteMessage(ex, SwissAddonFramework.Messaging.Debug.DebugLevel.Exception);
    SwissAddonFramework.Messaging.StatusBar.WriteError(""Error in New Menu Rule "" + pVal.RuleInfo.RuleName + "": "" + ex.Message);
}
");
            // Names are escaped before insertion, so quotes, backslashes or line breaks in them
            // stay inside the generated string literals.
            sb.Replace("%%CATEGORYNAME%%", EscapeStringLiteral(queryCategory));
            sb.Replace("%%QUERYNAME%%", EscapeStringLiteral(queryName));

            return sb.ToString();
        }

        private static string EscapeStringLiteral(string value)
        {
            if (value == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (char.IsControl(c) || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
