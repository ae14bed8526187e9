/*
 * Shows which UDT Handlers were disabled and why, in a read-only text box on its own form. The
 * constructor builds the form hidden, with a text box and a button, and keeps the handler list.
 * Load must be called afterwards: it writes one block per handler into the text box and then makes
 * the form visible.
 */
using BrilaNix.Logic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using System.Collections.Generic;
using System.Text;

namespace BrilaNix.View
{
    /// <summary>
    /// Form showing when some of the UDT Handlers point to non-existing tables or UDFs and they got disabled.
    /// </summary>
    internal class InconsistentUDTHandlersForm
    {
        /// <summary>
        /// The list reference is kept as given and read only when Load runs, so changes made to it
        /// between construction and Load appear in the message.
        /// </summary>
        private List<InconsistentUDTHandlers.UDTHandler> udtHandlers;
        private Form form;
        private ExtendedTextEdit txtMsg;

        public InconsistentUDTHandlersForm(List<InconsistentUDTHandlers.UDTHandler> udtHandlers)
        {
            this.udtHandlers = udtHandlers;

            form = Form.CreateNewForm("COR_UDT_INCON", UniqueStringGenerator.Next());
            form.Width = 400;
            form.Height = 300;
            form.Left = 160;
            form.Top = 260;
            // The form stays hidden until Load has filled the text box, so it never appears empty.
            form.Visible = false;
            form.BorderStyle = Form.FormBorderStyle.Sizable;
            form.Value = "UDT Handler";

            txtMsg = ExtendedTextEdit.CreateNew("MSG");
            txtMsg.SetPosition(5, 5);
            txtMsg.SetSize(380, 200);
            txtMsg.AffectsFormMode = false;
            // Disabled so the user can read the report but not edit it.
            txtMsg.Enabled = false;
            form.AddItem(txtMsg);

            Button btn = Button.CreateNew("1");
            btn.SetPosition(5, 240);
            form.AddItem(btn);

            form.Load();
        }

        public void Load()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("The following UDT Handlers have been disabled because they refer to non-existing tables or non-existing UDFs:");
            sb.Append("\n\n");

            foreach (InconsistentUDTHandlers.UDTHandler udtH in udtHandlers)
            {
                sb.AppendLine("\n-------------------------------------------------------------------------------");
                sb.AppendLine(string.Format("NameId: {0}, Code: {1}", udtH.NameId, udtH.Code));
                // A missing table takes precedence. A handler with a missing table and missing
                // UDFs reports only the table, and a handler with neither flag gets just its
                // separator and NameId/Code line.
                if (udtH.TableMissing)
                {
                    sb.AppendLine(string.Format("Missing table: {0}", udtH.TableName));
                }
                else if (udtH.HasMissingFields)
                {
                    foreach (InconsistentUDTHandlers.Field f in udtH.Fields)
                    {
                        // Only fields flagged as missing are listed; present fields of the same
                        // handler are skipped.
                        if (f.FieldMissing)
                        {
                            sb.AppendLine(string.Format("Missing UDF: {0}", f.FieldName));
                        }
                    }
                }
            }

            txtMsg.Value = sb.ToString();
            form.Visible = true;
        }
    }
}
