using System;
using System.IO;
using privoRa.Licencing;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;

namespace privoRa.Administration
{
    /// <summary>
    /// Step 2 gets the licence for the install type of step 1: a productive installation imports its
    /// licence file, a trial installation asks the licence service for trial licences. Next goes on
    /// to step 3 either way; licences can also be imported later in the administration form.
    /// </summary>
    internal class WizardForm_Step2 : WizardForm_Base
    {
        public WizardForm_Step2(IWizardForm previousForm)
        {
            this.InitForm(previousForm);
            this.InitComponents();
            this.f.Load();
            this.InitHandlers();

            previousForm.GetBaseForm().Close();
        }

        internal override void InitComponents()
        {
            this.lblTitle.Value = "zenterel country package installation wizard - STEP 2 of 6";

            Label lbl_p1 = Label.CreateNew("LBL_P1");
            lbl_p1.Width = 500;
            lbl_p1.SetPosition(this.lblDescription);
            lbl_p1.Top += lbl_p1.Height + 70;
            lbl_p1.Enabled = false;

            Button btnImport = Button.CreateNew("BTN_IMP");
            btnImport.Width = 150;

            if (installType == INSTALL_TYPE.PRODUCTIVE)
            {
                this.lblDescription.Value = LanguageManager.T(Administration.GUID, "Import your licence file.");
                lbl_p1.Value = LanguageManager.T(Administration.GUID, "Licence file:");

                TextEdit txtFile = TextEdit.CreateNew("TXT_LIC");
                txtFile.SetPosition(lbl_p1);
                txtFile.Top += lbl_p1.Height + 5;
                txtFile.Width = 400;
                this.f.AddItem(txtFile);

                btnImport.Value = LanguageManager.T(Administration.GUID, "Import licence");
                btnImport.SetPosition(txtFile);
                btnImport.Top += txtFile.Height + 10;
            }
            else
            {
                this.lblDescription.Value = LanguageManager.T(Administration.GUID, "Request trial licences for this system.");
                lbl_p1.Value = LanguageManager.T(Administration.GUID, "The trial licences are requested from the licence service.");

                btnImport.Value = LanguageManager.T(Administration.GUID, "Request trial licence");
                btnImport.SetPosition(lbl_p1);
                btnImport.Top += lbl_p1.Height + 10;
            }

            this.f.AddItem(lbl_p1);
            this.f.AddItem(btnImport);
        }

        public override STEP GetStepId()
        {
            return STEP.STEP_2;
        }

        public override INSTALL_TYPE GetInstallType()
        {
            return installType;
        }

        private void InitHandlers()
        {
            Button.GetFromUID(f, "BTN_IMP").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonImportPressed);
            Button.GetFromUID(f, "BTN_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, ButtonNextPressed);
        }

        private void ButtonImportPressed(ItemPressed ev)
        {
            try
            {
                string licenceXml;
                if (installType == INSTALL_TYPE.PRODUCTIVE)
                {
                    licenceXml = File.ReadAllText(TextEdit.GetFromUID(f, "TXT_LIC").Value);
                }
                else
                {
                    licenceXml = new PririNix.Zalrotra2.Service().GetTrialLicences(B1Connector.GetB1Connector().SAPKey);
                }

                if (LicenceManager.ImportLicenceFile(licenceXml))
                {
                    StatusBar.WriteSucess(LanguageManager.T(Administration.GUID, "Licence installed."));
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Wizard step 2: " + ex, Debug.DebugLevel.ERROR);
                MessageBox.Show(LanguageManager.T(Administration.GUID, "The licence could not be installed: ") + ex.Message, "OK");
            }
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            try
            {
                new WizardForm_Step3(this);
            }
            catch (Exception ex)
            {
                StatusBar.WriteError("An error occurred in the wizard / step 2" + ex.Message);
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                f.Close();
            }
        }
    }
}
