using System;
using System.Windows.Forms;
using SAPbouiCOM;
using SpineTests;
using SwissAddonFramework;
using SWA_ZenterelEditor;
using Xunit;

namespace LayoutHelperTests
{
    [Collection("company")]
    public class EditorTests
    {
        public EditorTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
        }

        private static T Find<T>(Control parent, string text) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && (text == null || c.Text == text)) return (T)c;
                T inner = Find<T>(c, text);
                if (inner != null) return inner;
            }
            return null;
        }

        [Fact]
        public void RightClickOnAnEditTextOffersTheTextfieldAndSavingWritesTheFieldBack()
        {
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            // The editor as the program starts it: the designer module's Run makes its one EditorFormControl
            // (a second one would open a second editor on each menu click).
            DesignerTests.LayoutManagementTests.Install();

            FormCreationParams cp = new FormCreationParams();
            cp.UniqueID = "F1_EDITOR";
            cp.FormType = "F1_EDITOR";
            SAPbouiCOM.Form form = app.Forms.AddEx(cp);
            form.DataSources.UserDataSources.Add("Remark", BoDataType.dt_LONG_TEXT);
            SAPbouiCOM.Item item = form.Items.Add("4", BoFormItemTypes.it_EDIT);
            ((EditText)item.Specific).DataBind.SetBound(true, "", "Remark");
            ((EditText)item.Specific).Value = "old text";

            app.RaiseRightClickEvent(new ContextMenuInfo { FormUID = "F1_EDITOR", ItemUID = "4", BeforeAction = true });
            Assert.True(app.Menus.Exists("SWAEDT02"));

            app.ActivateMenuItem("SWAEDT02");
            EditorForm editor = null;
            for (int i = 0; i < 100 && editor == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                    if (f is EditorForm) editor = (EditorForm)f;
            }
            Assert.NotNull(editor);
            editor.Invoke(new MethodInvoker(delegate
            {
                Find<SwissAddonFramework.UI.Components.Windows.SAPHtmlEditor>(editor, null).LoadDocument("new text");
                Find<System.Windows.Forms.Button>(editor, "Ok").PerformClick();
            }));
            Assert.Equal("new text", ((EditText)item.Specific).Value);
            // The designer's right-click handler took the form as the layouts' form; the user closes it.
            form.Close();
            LayoutHelper.LD.FormUID = "";
        }
    }
}
