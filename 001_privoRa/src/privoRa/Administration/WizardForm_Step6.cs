/*
 * Final wizard page: it takes over from the previous step's form, shows a completion message,
 * relabels the next button as OK, and closes itself when BTN_1 is pressed. It keeps the previous
 * step only to pass its install choice on.
 */
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using System.Net.NetworkInformation;
using SwissAddonFramework.Language;

namespace privoRa.Administration
{
    internal class WizardForm_Step6 : WizardForm_Base
    {
        #region cTor
        /// <summary>
        /// Order matters: the items are added before Load, the handlers are attached after Load,
        /// and the previous form is closed only once this one has loaded.
        /// </summary>
        public WizardForm_Step6(IWizardForm previousForm)
        {
            this.InitForm(previousForm);
            this.InitComponents();
            this.f.Load();
            this.InitHandlers();

            previousForm.GetBaseForm().Close();
        }
        #endregion

        #region components

        internal override void InitComponents()
        {
            this.lblTitle.Value = "zenterel country package installation wizard - STEP 6 of 6";
            this.lblDescription.Value = LanguageManager.T(Administration.GUID, "Installation completed.");

            Label lbl_p1 = Label.CreateNew("LBL_P1");
            lbl_p1.Width = 500;
            lbl_p1.Value = LanguageManager.T(Administration.GUID, "Congratulations! The installation is now completed.");
            lbl_p1.SetPosition(this.lblDescription);
            // The first label sits 70 units plus its own height below the description; the second
            // label copies its size and position and moves one unit below its own height.
            lbl_p1.Top += lbl_p1.Height + 70;
            lbl_p1.Enabled = false;

            Label lbl_p2 = Label.CreateNew("LBL_P2");
            lbl_p2.SetSizeAndPosition(lbl_p1);
            lbl_p2.Top += lbl_p2.Height + 1;
            lbl_p2.Value = LanguageManager.T(Administration.GUID, "Please restart the add-on to activate the zenterel country package.");

            this.btnNext.Value = "OK";

            this.f.AddItem(lbl_p1);
            this.f.AddItem(lbl_p2);
        }
        public override STEP GetStepId()
        {
            return STEP.STEP_6;
        }
        public override INSTALL_TYPE GetInstallType()
        {
            // Step 6 stores no install choice of its own; it asks the previous step, which may in
            // turn ask its own predecessor.
            return this.previousForm.GetInstallType();
        }
        #endregion

        #region UI handlers

        private void InitHandlers()
        {
            Button.GetFromUID(this.f, "BTN_1").AddHandler_ItemPressed(null, this.ButtonNextPressed);
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            this.f.Close();
        }
        #endregion
    }
}
