/*
 * Shows a small dialog that asks for a description and a file, then saves a menu rule that opens
 * that file through the shell. The constructor builds the hidden form and its items, and Show
 * loads it, wires the browse and OK handlers and makes it visible. Pressing OK first runs
 * ValidateUI in the before handler, which can cancel the press. It then runs CreateRule in the
 * after handler, which saves a NewMenuDTO and closes the form. ParentMenuUID has to be set before
 * OK is pressed, because it becomes the new entry's parent.
 */
using System;

using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Language;

using JalteTix.Data;
using JalteTix.Logic;
using JalteTix.View;

namespace JalteTix.Logic.Wizards
{
    class NewMenuWizard
    {
        #region Fields
        Form form;
        TextEdit txtDesc;
        TextEdit txtFilePath;
        Button btnBrowse;
        Button btnOK;
        #endregion

        #region Properties
        /// <summary>
        /// If this is not set, the rule is saved with a null parent.
        /// </summary>
        public string ParentMenuUID { get; set; }
        /// <summary>
        /// Both inputs are trimmed, so a value of only spaces counts as empty in ValidateUI.
        /// </summary>
        private string Description
        {
            get { return txtDesc.Value.Trim(); }
        }

        private string FilePath
        {
            get { return txtFilePath.Value.Trim(); }
        }
        #endregion

        #region Constructors
        public NewMenuWizard()
        {
            // Each wizard gets a freshly generated form UID, so each instance builds its own form.
            form = Form.CreateNewForm("RENROLOR_WIZ_NMU", UniqueStringGenerator.Next());
            form.Visible = false;
            form.Value = LanguageManager.T("EVVILIX", "Add menu entry");
            form.Left = 200;
            form.Top = 200;
            form.Width = 400;
            form.Height = 140;
            form.BorderStyle = Form.FormBorderStyle.Fixed;
            form.AutoManaged = false;
            form.SupportedModes = Form.AutoFormMode.All;

            txtDesc = TextEdit.CreateNew("T_DESC");
            txtDesc.SetPosition(Left: 140, Top: 10);
            txtDesc.SetSize(Width: 200, Height: 15);
            form.AddItem(txtDesc);

            Label lblDesc = Label.CreateNew("L_DESC");
            lblDesc.SetPosition(Left: 5, Top: 10);
            lblDesc.Width = 80;
            lblDesc.Value = LanguageManager.T("EVVILIX", "Description");
            // LinkTo ties each label to its edit field.
            lblDesc.LinkTo = txtDesc.UniqueID;
            form.AddItem(lblDesc);

            txtFilePath = TextEdit.CreateNew("T_PATH");
            txtFilePath.SetPosition(Left: txtDesc.Left, Top: 30);
            txtFilePath.SetSize(txtDesc);
            form.AddItem(txtFilePath);

            Label lblPath = Label.CreateNew("L_PATH");
            lblPath.SetPosition(Left: lblDesc.Left, Top: txtFilePath.Top);
            lblPath.SetSize(lblDesc);
            lblPath.Value = LanguageManager.T("EVVILIX", "File path");
            lblPath.LinkTo = txtFilePath.UniqueID;
            form.AddItem(lblPath);

            btnBrowse = Button.CreateNew("B_BROWSE");
            // The browse button sits 10 pixels right of the path field and has the same height.
            btnBrowse.SetPosition(Left: txtFilePath.Left + txtFilePath.Width + 10, Top: txtFilePath.Top);
            btnBrowse.SetSize(Width: 25, Height: txtFilePath.Height);
            btnBrowse.Value = "...";
            form.AddItem(btnBrowse);

            // UIDs "1" and "2" are the UI API's standard OK and Cancel buttons, so they get the
            // built-in form behaviour; only OK gets handlers here.
            btnOK = Button.CreateNew("1");
            btnOK.SetPosition(5, 80);
            form.AddItem(btnOK);

            Button btnCancel = Button.CreateNew("2");
            btnCancel.SetPosition(80, btnOK.Top);
            form.AddItem(btnCancel);
        }
        #endregion

        public void Show()
        {
            // The handlers are attached after Load, and the form is set to OK mode and shown with
            // the cursor in the description field.
            form.Load();
            btnBrowse.AddHandler_ItemPressed(Form.FormModes.All, null, BrowsePressed);
            btnOK.AddHandler_ItemPressed(Form.FormModes.All, OKPressedBefore, OKPressedAfter);
            form.Mode = Form.FormModes.OK;
            form.Visible = true;
            txtDesc.Active = true;
        }

        /// <summary>
        /// The path field is filled only when the file dialog returns a path, so cancelling keeps
        /// the previous value.
        /// </summary>
        private void BrowsePressed(ItemPressed e)
        {
            try
            {
                DirectoryOpener o = new DirectoryOpener();
                string filePath = o.OpenFile("Any file|*.*");
                if (!string.IsNullOrEmpty(filePath))
                {
                    txtFilePath.Value = filePath;
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ex.Message);
            }
        }

        /// <summary>
        /// Setting ExecuteSAPAction to false cancels the press, so the after handler does not run
        /// and the form stays open with its input. An exception during validation is logged and
        /// does not cancel the press.
        /// </summary>
        private void OKPressedBefore(ItemPressed e)
        {
            try
            {
                if (!ValidateUI())
                {
                    e.ExecuteSAPAction = false;
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ex.Message);
            }
        }

        private void OKPressedAfter(ItemPressed e)
        {
            try
            {
                CreateRule();
                form.Close();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ex.Message);
            }
        }

        /// <summary>
        /// The checks run in this order: description given, path given, file exists. Only the first
        /// failure is reported.
        /// </summary>
        private bool ValidateUI()
        {
            if (string.IsNullOrEmpty(Description))
            {
                StatusBar.WriteError(string.Format("{0} {1}.", LanguageManager.T("EVVILIX", "Please enter a value for"), LanguageManager.T("EVVILIX", "Description")));
                return false;
            }
            if (string.IsNullOrEmpty(FilePath))
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Please select a file"));
                return false;
            }
            if (!System.IO.File.Exists(FilePath))
            {
                StatusBar.WriteError(string.Format("{0}: {1}", LanguageManager.T("EVVILIX", "File not found"), FilePath));
                return false;
            }
            return true;
        }

        private void CreateRule()
        {
            // "WIZARD: " plus the description, cut to its first 254 characters.
            string ruleName = "WIZARD: " + Description;
            ruleName = (ruleName.Length > 254) ? ruleName.Substring(0, 254) : ruleName;
            // The path is wrapped in double quotes so a path containing spaces stays one argument
            // for the shell function. Each rule gets a new unique MenuUID.
            NewMenuDTO newMenuDTO = new NewMenuDTO()
            {
                IsActive = true,
                Description = ruleName,
                MenuName = Description,
                MenuUID = UniqueStringGenerator.Next(),
                Parent = ParentMenuUID,
                Position = "",
                PicturePath = string.Empty,
                MenuType = MenuItem.MenuType.mt_STRING,
                Function = "\"" + FilePath + "\"",
                Permission = string.Empty,
                FunctionType = JalteTix.Logic.FunctionButton.FunctionType.SHELL
            };

            newMenuDTO.Save();
            // After the save, the menu rules are reloaded from NewMenuDTO.GetDTOs.
            NewMenuForm.RefreshUserRules(NewMenuDTO.GetDTOs());
            StatusBar.WriteSucess(LanguageManager.TranslateKey("EVVILIX", "New Menu rule successfully created"));
        }
    }
}
