using System;
using System.Text.RegularExpressions;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;

namespace JalteTix.View
{
    /// <summary>
    /// Editor for the regular expression of a REGEX optimizer rule. It opens on creation with the
    /// given expression; the user can try it on a test value. OK checks that the expression is valid,
    /// raises Save with it and closes the form; Cancel closes it unchanged.
    /// </summary>
    internal class RegExEditor
    {
        public delegate void SaveEventHandler(string expression);

        public event SaveEventHandler Save;

        private Form form;
        private TextEdit txtExpression;
        private TextEdit txtTest;
        private Label lblResult;

        public RegExEditor(string expression)
        {
            form = Form.CreateNewForm("RENROLOR_CUSTOM_REGEX", UniqueStringGenerator.Next());
            form.Value = LanguageManager.T("EVVILIX", "Regular Expression");
            form.BorderStyle = Form.FormBorderStyle.FixedDialog;
            form.Width = 430;
            form.Height = 170;
            form.Load();
            form.Freeze(true);
            try
            {
                AddLabel("L_EXPR", LanguageManager.T("EVVILIX", "Expression"), 10);
                txtExpression = AddTextEdit("T_EXPR", expression ?? "", 10);
                AddLabel("L_TEST", LanguageManager.T("EVVILIX", "Test value"), 30);
                txtTest = AddTextEdit("T_TEST", "", 30);
                lblResult = AddLabel("L_RESULT", "", 50);
                lblResult.Width = 400;

                Button test = AddButton("B_TEST", LanguageManager.T("EVVILIX", "Test"), 10);
                Button ok = AddButton("B_OK", "OK", 100);
                AddButton("2", LanguageManager.T("EVVILIX", "Cancel"), 190);
                form.DefButton = "B_OK";

                test.AddHandler_ItemPressed(Form.FormModes.All, TestPressed);
                ok.AddHandler_ItemPressed(Form.FormModes.All, OkPressed);
            }
            finally
            {
                form.Freeze(false);
            }
            form.Visible = true;
        }

        private Label AddLabel(string uid, string text, int top)
        {
            Label label = Label.CreateNew(uid);
            label.SetPosition(10, top);
            label.Width = 100;
            label.Value = text;
            form.AddItem(label);
            return label;
        }

        private TextEdit AddTextEdit(string uid, string value, int top)
        {
            TextEdit textEdit = TextEdit.CreateNew(uid);
            textEdit.SetPosition(115, top);
            textEdit.Width = 295;
            form.AddItem(textEdit);
            textEdit.Value = value;
            return textEdit;
        }

        private Button AddButton(string uid, string text, int left)
        {
            Button button = Button.CreateNew(uid);
            button.SetPosition(left, 110);
            button.Width = 80;
            button.Value = text;
            form.AddItem(button);
            return button;
        }

        /// <summary>
        /// Null for a valid expression, else the parser's message.
        /// </summary>
        private static string Check(string expression)
        {
            try
            {
                new Regex(expression);
                return null;
            }
            catch (ArgumentException ex)
            {
                return ex.Message;
            }
        }

        private void TestPressed(ItemPressed e)
        {
            string error = Check(txtExpression.Value);
            if (error != null)
            {
                lblResult.Value = LanguageManager.T("EVVILIX", "Invalid expression") + ": " + error;
            }
            else if (Regex.IsMatch(txtTest.Value, txtExpression.Value))
            {
                lblResult.Value = LanguageManager.T("EVVILIX", "The test value matches.");
            }
            else
            {
                lblResult.Value = LanguageManager.T("EVVILIX", "The test value does not match.");
            }
        }

        private void OkPressed(ItemPressed e)
        {
            string expression = txtExpression.Value;
            string error = Check(expression);
            if (error != null)
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Invalid expression") + ": " + error);
                return;
            }
            if (Save != null)
            {
                Save(expression);
            }
            form.Close();
        }
    }
}
