/*
 * Runs the first wizard step, where the user picks a productive or trial installation. The
 * constructor builds the controls on the form `f`, loads the form while it is hidden, wires the
 * handlers, and then closes the previous step's form. Two option buttons share the datasource
 * UDS_1, are grouped so only one can be selected, and start with trial selected. Pressing BTN_1
 * stores the choice in `installType` and opens step 2. `GetInstallType` reports the stored choice,
 * or the current selection if nothing has been stored yet.
 */
using System;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

namespace privoRa.Administration
{
    /// <summary>
    /// Choose Installation Type
    /// </summary>
    internal class WizardForm_Step1 :WizardForm_Base
    {

        /// <summary>
        /// The order matters: controls must exist before `Load`, and the handlers look up items by
        /// UID on the loaded form, so `InitHandlers` has to run after it.
        /// </summary>
        public WizardForm_Step1(IWizardForm previousForm)
        {
            //Initial Function
            InitForm(previousForm);
            InitComponents();

            //Hide Adds when its not loaded yet still
            f.Visible = false;
            // Toggling visibility around `Load` keeps the half-built form from being shown while
            // it loads.
            f.Load();
            f.Visible = true;

            InitHandlers();

            // The previous step's form is closed only after this one is fully set up.
            previousForm.GetBaseForm().Close();

        }

        internal override void InitComponents()
        {


            //Label Header
            lblTitle.Value = "zenterel country package installation wizard - STEP 1 of 6";


            //Label 1
            lblDescription.Value = LanguageManager.T(Administration.GUID, "Please select if you want to install a productive or trial version.");



            // Both option buttons bind to this one datasource, so they share a single value.
            UserDatasource userDatasource = UserDatasource.CreateNew("UDS_1");


            Rectangle rectDemo = Rectangle.CreateNew();
            rectDemo.UniqueID = "RECT_1";
            rectDemo.SetPosition(lblDescription);
            // The frame sits 90 units below the description label and is as wide as the title
            // label.
            rectDemo.Top += 90;
            rectDemo.Width = lblTitle.Width;
            rectDemo.Height = 100;

            ExtendedTextEdit demo = ExtendedTextEdit.CreateNew("TXT_1");
            demo.SetSizeAndPosition(rectDemo);
            // Insets the text box inside the frame: 5 units from the left and top, and 8 narrower
            // and 10 shorter overall.
            demo.Left += 5;
            demo.Width -= 8;
            demo.Top += 5;
            demo.Height -= 10;
            demo.Enabled = false;
            demo.Value = LanguageManager.T(Administration.GUID, "wizard_description");



            //Option Buttons
            OptionButton opt1;
            OptionButton opt2;

            opt1 = OptionButton.CreateNew("CB_1");
            opt1.Value = LanguageManager.T(Administration.GUID, "productive");
            opt1.Width = 100;
            opt1.DataBind = DataBind.CreateNew("UDS_1");
            opt1.DataBind.DataBound = true;
            opt1.SetPosition(rectDemo);
            // The top of opt1 is the frame's top + 100 + 25, which puts it 25 units below the
            // frame's bottom edge.
            opt1.Top += rectDemo.Height + 15 + 10;
            opt1.BackgroundColor = System.Drawing.Color.FromArgb(254, 254, 254);


            opt2 = OptionButton.CreateNew("CB_2");
            opt2.Value = LanguageManager.T(Administration.GUID, "trial");
            opt2.Width = 100;
            opt2.DataBind = DataBind.CreateNew("UDS_1");
            opt2.DataBind.DataBound = true;
            opt2.SetPosition(opt1);
            // Stacks opt2 directly below opt1, one button height lower.
            opt2.Top += opt2.Height;
            opt2.BackgroundColor = System.Drawing.Color.FromArgb(254, 254, 254);



            opt2.Selected = true;

            //Adding Stuff
            f.AddUserDatasource(userDatasource);

            f.AddItem(opt1);
            f.AddItem(opt2);
            f.AddItem(rectDemo);

            f.AddItem(demo);

        }


        private void InitHandlers()
        {

            // Grouping makes the two buttons mutually exclusive, and trial is selected again after
            // grouping.
            OptionButton.GetFromUID(f, "CB_2").GroupWith("CB_1");
            OptionButton.GetFromUID(f, "CB_2").Selected = true;
            Button.GetFromUID(f, "BTN_1").AddHandler_ItemPressed(ModeComponent.FormModes.All, null, new ItemPressedEventHandler(ButtonNextPressed));
        }

        private void ButtonNextPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed ev)
        {
            try
            {
                // Any state other than productive selected maps to DEMO.
                if (OptionButton.GetFromUID(f, "CB_1").Selected)
                {
                    installType = INSTALL_TYPE.PRODUCTIVE;
                }
                else
                {
                    installType = INSTALL_TYPE.DEMO;
                }
                new WizardForm_Step2(this);
                
            }
            catch (Exception e)
            {
                // On failure the form is closed and step 2 is never opened.
                StatusBar.WriteError("An error occurred in the wizard / step 1" + e.Message);
                Debug.WriteMessage(e,Debug.DebugLevel.ERROR);
                f.Close();
                return;
            }
        }

        public override STEP GetStepId()
        {
            return STEP.STEP_1;
        }

        public override INSTALL_TYPE GetInstallType()
        {
            // `ND` means Next has not stored a choice yet, so the live selection is used instead.
            if(installType == INSTALL_TYPE.ND)
            {
                if(OptionButton.GetFromUID(f, "CB_1").Selected)
                {
                    return INSTALL_TYPE.PRODUCTIVE;
                }
                else
                {
                    return INSTALL_TYPE.DEMO;
                }
            }
            return installType;
        }

    }
}
