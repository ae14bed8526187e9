using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;

namespace privoRa.Administration
{
    /// <summary>
    /// Intro screen of the wizard (step 0), opened from the menu or recreated when Back is pressed
    /// on step 1.
    /// </summary>
    class WizardForm : IWizardForm
    {
        private Form f;
        private IWizardForm previousForm;

        public WizardForm()
        {
        }

        /// <summary>
        /// Builds the intro screen where previousForm sits and only then closes previousForm,
        /// because FormLoad reads its Left and Top.
        /// </summary>
        public WizardForm(IWizardForm previousForm)
        {
            this.previousForm = previousForm;
            DisplayWizard();
            previousForm.GetBaseForm().Close();
        }

        /// <summary>
        /// This function initializes the menu item and adds a handler to the click event of the menu item
        /// </summary>
        public void InitMenu()
        {
            MenuItem item = MenuItem.GetFromUID("COR_Wiz");
            item.Value = "zenterel installation wizard";
            item.AddHandler_Click(FormLoad);
        }

        /// <summary>
        /// The function loads the form and creates the layout of the wizard form
        /// </summary>
        /// <param name="ev"></param>
        private void FormLoad(MenuClick ev)
        {
            var forms = Form.GetAllForms();
            // The one-instance check applies only to menu opens. When coming back from a step,
            // that step's form, which has the same type "COR_WIZ", is still open at this point.
            bool formExist = previousForm == null && forms.Exists(formToCompare => formToCompare.Type == "COR_WIZ" && formToCompare.Visible);

            if (formExist)
            {
                StatusBar.WriteError("You can only open one instance of the wizard at a time");
                return;
            }

            f = Form.CreateNewForm("COR_WIZ", SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            f.Width = 800;

            if (previousForm == null)
            {
                // Menu opens are placed relative to the desktop, e.g. a 2400 x 1200 desktop gives
                // Left 800 and Top 300.
                f.Left = B1Connector.GetB1Connector().Application.Desktop.Width / 3;
                f.Top = B1Connector.GetB1Connector().Application.Desktop.Height / 4;
            }
            else
            {
                f.Left = previousForm.GetBaseForm().Left;
                f.Top = previousForm.GetBaseForm().Top;
            }

            f.Value = "Installation Wizard";
            f.BorderStyle = Form.FormBorderStyle.None;

            //Background
            var background = PictureBox.CreateNew("PIC_1");
            background.Value = Global.BaseDirectory + @"\PririNix\wizardIntro.png";
            background.Top = 1;
            background.Left = 1;
            background.Height = f.Height;
            background.Width = f.Width;

            //Title
            var lblTitle = Label.CreateNew("LBL_1");
            lblTitle.Top = 30;
            lblTitle.FontStyle = Item.FontStyles.Bold;
            lblTitle.FontSize = 15;
            lblTitle.Width = 600;
            // Centres the title, e.g. (800 / 2) - (600 / 2) = 100.
            lblTitle.Left = f.Width / 2 - lblTitle.Width / 2;
            lblTitle.Value = SwissAddonFramework.Language.LanguageManager.T(Administration.GUID, "zenterel country package installation wizard");

            //Description
            var lblDescription = Label.CreateNew("LBL_2");
            lblDescription.Top = lblTitle.Top + lblTitle.Height + 105;
            lblDescription.Left = lblTitle.Left;
            lblDescription.Width = f.Width - 50;
            lblDescription.Height = 100;
            lblDescription.Enabled = false;
            lblDescription.Value = SwissAddonFramework.Language.LanguageManager.T(Administration.GUID, "This wizard will guide you through the installation process of zenterel country package.");

            //Next button
            var btnNext = Button.CreateNew("BTN_1");
            btnNext.Value = "NEXT";
            btnNext.Left = f.Width - btnNext.Width - 20;
            btnNext.Top = f.Height - btnNext.Height - 50;

            //UDS
            var udsHideWizard = UserDatasource.CreateNew("UDS_CBX");

            //CB
            var cbx_hideWizard = CheckBox.CreateNew("CBX_HIDE");
            cbx_hideWizard.Value = SwissAddonFramework.Language.LanguageManager.T(Administration.GUID, "Do not display at startup.");
            cbx_hideWizard.Width = 200;

            cbx_hideWizard.BackgroundColor = Color.FromArgb(254, 254, 254);

            // The checkbox takes its position from the Next button and is then aligned left with
            // the title.
            cbx_hideWizard.SetPosition(btnNext);
            cbx_hideWizard.Left = lblTitle.Left;

            // Binds to the "UDS_CBX" datasource, which is added to the form before the checkbox.
            cbx_hideWizard.DataBind = DataBind.CreateNew("UDS_CBX");
            cbx_hideWizard.DataBind.DataBound = true;


            f.AddItem(background);
            f.AddItem(lblTitle);
            f.AddItem(lblDescription);
            f.AddItem(btnNext);
            f.AddUserDatasource(udsHideWizard);
            f.AddItem(cbx_hideWizard);
            f.DefButton = "BTN_1";

            f.Load();

            // Handlers are attached after Load because InitHandlers finds the Next button on the
            // form by its UID.
            InitHandlers();
        }

        /// <summary>
        /// If the next button is pressed, the first step of the wizard is loaded
        /// </summary>
        private void InitHandlers()
        {
            Button buttonNext = Button.GetFromUID(f, "BTN_1");
            buttonNext.AddHandler_ItemPressed(ModeComponent.FormModes.All, (ItemPressedEventHandler)null, ButtonNextPressed);

            f.AddHandler_Close(ModeComponent.FormModes.All, CloseEventHandler);
        }

        private void ButtonNextPressed(ItemPressed ev)
        {
            new WizardForm_Step1(this);
        }

        public Form GetBaseForm()
        {
            return f;
        }

        public void DisplayWizard()
        {
            // FormLoad does not use its event argument, so null is passed.
            FormLoad(null);
        }

        /// <summary>
        /// This property checks if the first installation of the wizard occurs.
        /// Therefore, the property returns boolean, which indicates if the first installation 
        /// is occurs or not. We can determine an installation of the wizard based on two criteria:
        /// 
        /// First criteria: a license is written in the corresponding table.
        /// If there is a license, we can say, that the wizard is already configured properly.
        /// If there is not a license, we cannot say, that the wizard fails on the execution
        /// of the first step.
        /// 
        /// Second criteria: a global parameter has to be true. An SQL query retrieve this
        /// information.
        /// 
        /// In combination, both evaluates the first installation or not first installation.
        /// </summary>
        /// <returns>
        /// true if criteria are met.
        /// </returns>
        public bool IsFirstInstallation
        {
            get
            {
                try
                {
                    // The query below uses SQL Server syntax and a three-part database name, so
                    // these setups return false without running it.
                    if (Global.IsB1OnDemand)
                        return false;
                    if (Global.DbType == Global.DATABASE.SAPDB)
                        return false;

                    // Each subquery yields one value, so a successful read gives exactly one row.
                    string query = @"SELECT
                    (SELECT ISNULL(U_ShowInstWizard,'Y') AS ShowWizard FROM [@SWA_SWA_CONF]) AS 'ShowWizard',
                    (SELECT COUNT(data) FROM zenterel.dbo.licences WHERE data IS NOT NULL) AS 'NumLicense'";
                    using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(query))
                    {
                        if (dr.Read())
                        {
                            // A NULL setting becomes 'Y' through ISNULL. An empty conf table makes
                            // the subquery NULL, which reads as "", so both cases show the wizard.
                            bool showWizard = dr["ShowWizard"].ToString() == "Y" || dr["ShowWizard"].ToString() == "";
                            // COUNT never returns NULL, so the conversion always gets a number.
                            bool hasLicense = Convert.ToInt32(dr["NumLicense"]) > 0;

                            if (showWizard && !hasLicense)
                                return true;
                            
                            else
                                return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any query failure, such as a missing table or database or more than one conf
                    // row, counts as "not a first installation".
                    Debug.WriteMessage(e.Message, Debug.DebugLevel.ERROR);
                    return false;
                }
            }
        }

        public STEP GetStepId()
        {
            // The intro screen is step 0, with install type ND and no config metadata; InitForm
            // creates fresh metadata when this returns null.
            return STEP.STEP_0;
        }

        public INSTALL_TYPE GetInstallType()
        {
            return INSTALL_TYPE.ND;
        }

        public ConfigMetaData GetConfigMetaData()
        {
            return null;
        }


        private void CloseEventHandler(FormClose ev)
        {
            try
            {
                string query = @"UPDATE [@SWA_SWA_CONF] SET U_ShowInstWizard = '@showInst'";
                // A checked box stores 'N' (hide at startup) and an unchecked box stores 'Y', in
                // every row of the conf table.
                query = query.Replace("@showInst", CheckBox.GetFromUID(f, "CBX_HIDE").Checked ? "N" : "Y");
                B1Connector.GetB1Connector().ExecuteQuery(query);
            }
            catch (Exception e)
            {
                StatusBar.WriteError("An error occurred in the wizard " + e.Message);
                Debug.WriteMessage(e, Debug.DebugLevel.ERROR);
                f.Close();
            }
        }
    }
}
