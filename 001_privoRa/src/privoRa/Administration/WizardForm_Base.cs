/*
 * Builds the shared, borderless screen used by each numbered wizard step and carries the wizard's
 * state from one step to the next. A subclass calls InitForm with the form it replaces. InitForm
 * copies that form's configuration metadata, install type and screen position, then builds the
 * background, title, description, Next and Back items and wires the Back handler. Subclasses
 * supply InitComponents, the step id and the install type. Pressing Back builds the preceding
 * screen and passes this form to it.
 */
using System;
using System.Drawing;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;

namespace privoRa.Administration
{
    abstract class WizardForm_Base : IWizardForm
    {

        internal Form f;
        internal IWizardForm previousForm;

        internal Label lblTitle;
        internal Label lblDescription;
        internal Button btnNext;
        internal Button btnBack;

        internal CheckBox cbx_hideWizard;
        internal UserDatasource uds_hideWizard;

        internal INSTALL_TYPE installType;
        /// <summary>
        /// Shared across steps: each step either adopts the previous form's object or, when that
        /// form returns null, starts a new one.
        /// </summary>
        private ConfigMetaData configMetaData;

        internal abstract void InitComponents();
        public abstract STEP GetStepId();
        public abstract INSTALL_TYPE GetInstallType();

        /// <summary>
        /// It's a basic form of the wizard.
        /// </summary>
        /// <param name="previousForm"></param>
        internal void InitForm(IWizardForm previousForm)
        {
            // The intro WizardForm returns null here, so Step1 opened from the intro starts with a
            // fresh ConfigMetaData. Later steps then keep using the same object.
            if (previousForm.GetConfigMetaData( ) != null)
            {
                configMetaData = previousForm.GetConfigMetaData( );
            }
            else
            {
                configMetaData = new ConfigMetaData( );
            }

            this.previousForm = previousForm;
            // The install type comes from the previous form. From the intro it is INSTALL_TYPE.ND.
            installType = previousForm.GetInstallType();
            f = Form.CreateNewForm("COR_WIZ", UniqueStringGenerator.Next());

            // Width, Left and Top are copied so the new step opens exactly over the form it
            // replaces.
            f.Width = previousForm.GetBaseForm().Width;
            f.Left = previousForm.GetBaseForm().Left;
            f.Top = previousForm.GetBaseForm().Top;
            f.Value = "Installation Wizard";
            f.BorderStyle = Form.FormBorderStyle.None;

            //Background
            PictureBox background = PictureBox.CreateNew("PIC_1");
            background.Value = Global.BaseDirectory + @"\PririNix\wizardStep.png";
            background.Top = 1;
            background.Left = 1;
            // Reads f.Height before anything in this method sets a height, so the background takes
            // the form's initial height.
            background.Height = f.Height;
            background.Width = f.Width;

            //Title
            lblTitle = Label.CreateNew("LBL_1");
            lblTitle.Top = 30;
            lblTitle.FontStyle = Item.FontStyles.Bold;
            lblTitle.FontSize = 15;
            lblTitle.Width = 600;
            // Centers the title horizontally. For an 800-wide form this gives 800/2 - 600/2 = 100.
            lblTitle.Left = f.Width / 2 - lblTitle.Width / 2;
            lblTitle.Value = "zenterel country package installation wizard";
            lblTitle.BackgroundColor = Color.FromArgb(254, 254, 254);

            //Description
            lblDescription = Label.CreateNew("LBL_2");
            lblDescription.Top = lblTitle.Top + lblTitle.Height + 10;
            lblDescription.Left = lblTitle.Left;
            lblDescription.Width = f.Width - 50;
            lblDescription.Enabled = false;
            // Step 1 text set as the common starting value.
            lblDescription.Value = "STEP 1/6 * Choose if you want to install a productive or demo version";
            lblDescription.BackgroundColor = Color.FromArgb(254, 254, 254);

            //Next button
            btnNext = Button.CreateNew("BTN_1");
            btnNext.Value = "NEXT";
            btnNext.Left = f.Width - btnNext.Width - 20;
            // Anchors Next 20 units from the right edge and 50 above the bottom, based on the
            // button's own size.
            btnNext.Top = f.Height - btnNext.Height - 50;


            //Back button
            btnBack = Button.CreateNew("BTN_2");
            btnBack.Value = "BACK";
            // Back first takes Next's position, then is moved left to line up with the title,
            // leaving both buttons on one row.
            btnBack.SetPosition(btnNext);
            btnBack.Left = lblTitle.Left;

            //UDS
            uds_hideWizard = UserDatasource.CreateNew("UDS_CBX");

            //CB
            cbx_hideWizard = CheckBox.CreateNew("CBX_HIDE");
            cbx_hideWizard.Value = "Do not display at startup";
            cbx_hideWizard.Width = 200;

            cbx_hideWizard.BackgroundColor = Color.FromArgb(254, 254, 254);

            cbx_hideWizard.SetPosition(btnBack);
            // Lifts the checkbox one button height plus 5 units above Back.
            cbx_hideWizard.Top = cbx_hideWizard.Top - btnBack.Height - 5;
            cbx_hideWizard.DataBind = DataBind.CreateNew("UDS_CBX");
            cbx_hideWizard.DataBind.DataBound = true;


            f.AddItem(background);
            f.AddItem(lblTitle);
            f.AddItem(lblDescription);
            f.AddItem(btnNext);
            f.AddItem(btnBack);        
            f.DefButton = "BTN_1";

            // Called last because the handler attaches to btnBack, which must already exist.
            InitHandlers();
        }

        /// <summary>
        /// If the back button is pressed, the form will switch to the previous form.
        /// </summary>
        private void InitHandlers()
        {
            btnBack.AddHandler_ItemPressed(ModeComponent.FormModes.All, ButtonBackPressed);
        }

        public Form GetBaseForm()
        {
            return f;
        }

        public ConfigMetaData GetConfigMetaData( )
        {
            return configMetaData;
        }

        /// <summary>
        /// Defines what form will switch to.
        /// </summary>
        /// <param name="ev"></param>
        private void ButtonBackPressed(ItemPressed ev)
        {
            // Each step type maps to a new instance of the step before it, with this form passed
            // in. The WizardForm constructor shows the intro screen and closes this form. Any
            // other subclass throws.
            if (this is WizardForm_Step1)
            {
                new WizardForm(this);
            }
            else if (this is WizardForm_Step2)
            {
                new WizardForm_Step1(this);
            }
            else if (this is WizardForm_Step3)
            {
                new WizardForm_Step2(this);
            }
            else if (this is WizardForm_Step4)
            {
                new WizardForm_Step3(this);
            }
            else if (this is WizardForm_Step5)
            {
                new WizardForm_Step4(this);
            }
            else if (this is WizardForm_Step6)
            {
                new WizardForm_Step5(this);
            }
            else
                throw new Exception("Back button not supported");
        }
    }
}
