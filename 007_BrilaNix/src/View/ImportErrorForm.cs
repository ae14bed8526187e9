/*
 * Shows a read-only window listing each UDT handler that could not be imported because its table
 * or fields do not match, with the table and fields to create. The constructor builds and loads
 * the form hidden. Load fills the text from the SchemaInfo list given to the constructor and only
 * then makes the form visible.
 */
using System.Collections.Generic;
using System.Text;
using BrilaNix.Logic.ImportExport;
using BrilaNix.Logic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;

namespace BrilaNix.View {
    public class ImportErrorForm {

        List<SchemaInfo> schemaInfoList;

        /// <summary>
        /// Form
        /// </summary>
        Form form;

        /// <summary>
        /// Shows the error message.
        /// </summary>
        ExtendedTextEdit txtMsg;
        
        /// <summary>
        /// new instance
        /// </summary>
        /// <param name="schemaInfoList"></param>
        public ImportErrorForm(List<SchemaInfo> schemaInfoList) {

            this.schemaInfoList = schemaInfoList;

            // A fresh unique UID for each instance lets several error windows of this form type be
            // open at once.
            form = Form.CreateNewForm("RENROLOR_UDT_IMPERR", UniqueStringGenerator.Next());
            form.Width = 400;
            form.Height = 300;
            form.Left = 420;
            form.Top = 120;
            form.Visible = false;
            form.BorderStyle = Form.FormBorderStyle.Sizable;
            form.Value = "UDT Handler Import Error";

            txtMsg = ExtendedTextEdit.CreateNew("MSG");
            txtMsg.SetPosition(5, 5);
            txtMsg.SetSize(380, 200);
            // The box is disabled so it is read-only, and setting AffectsFormMode to false keeps
            // changes to its value from changing the form mode.
            txtMsg.AffectsFormMode = false;
            txtMsg.Enabled = false;
            form.AddItem(txtMsg);

            // UID 1 is the standard OK button UID of a SAP Business One form.
            Button btnOK = Button.CreateNew("1");
            btnOK.SetPosition(5, 240);
            form.AddItem(btnOK);

            form.Load();

        }

        public void Load() {

            StringBuilder strb = new StringBuilder();


            int cnt = 0;
            foreach (SchemaInfo schemaInfo in this.schemaInfoList) {

                strb.AppendLine(string.Format("The UDT Handler with id '{0}' cannot be imported because the table or the fields required are not matching.", schemaInfo.UDTHandlerNameId));
                strb.AppendLine(string.Format("Please create a UDT called '{0}'.", schemaInfo.TableName));
                if (schemaInfo.FieldNames.Count > 0) {
                    strb.AppendLine("Please include the following fields:");
                    foreach (string fieldName in schemaInfo.FieldNames) {
                        strb.AppendLine(fieldName);
                    }
                }
                // Separators go between entries only; with three entries, one is written after the
                // first and one after the second, but none after the third. An empty list leaves
                // the text blank yet still shows the form.
                if (cnt < schemaInfoList.Count - 1) {
                    strb.AppendLine("\n-------------------------------------------------------------------------------");
                }

                cnt++;
            }


            txtMsg.Value = strb.ToString();
            form.Visible = true;
        }


    }
}
