/*
 * Shows a single About dialog built on the framework's form components. GetAboutForm creates it on
 * the first call and only makes it visible again afterwards. The private constructor builds the
 * layout, then attaches handlers if that succeeded. Closing the form removes its handlers and
 * clears the static instance, so the next call builds a new form. The OK button opens the vendor
 * web page.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;

namespace GarsaTia.View
{
    class AboutForm
    {
        private Form oForm;
        private Button btnOK;
        private PictureBox picBox;

        /// <summary>
        /// Null whenever no About form is open. It is reset by the close handler.
        /// </summary>
        private static AboutForm oAboutForm;

        public static AboutForm GetAboutForm()
        {
            if (oAboutForm == null)
            {
                oAboutForm = new AboutForm();
            }
            else
            {
                // An existing instance is only made visible again; no second form is created.
                oAboutForm.oForm.Visible = true;
            }

            return oAboutForm;
        }

        private AboutForm()
        {
            try
            {
                // Handlers are attached only after the form was built without an exception.
                if (!ShowForm())
                {
                    return;
                }
                InitHandlers();
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Exception in GarsaTia.View.AboutForm: " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }
        private bool ShowForm()
        {
            try
            {

                // The unique suffix gives each newly created About form a distinct form id.
                string sUniqueId = UniqueStringGenerator.Next();
                oForm = Form.CreateNewForm("About", "About_" + sUniqueId);

                oForm.Value = "About Vendor";
                oForm.Left = 300;
                oForm.Top = 300;
                oForm.Width = 355;
                oForm.Height = 380;
                oForm.BorderStyle = Form.FormBorderStyle.Fixed;

                picBox =  PictureBox.CreateNew("pickBox");
                picBox.Width = 350;
                picBox.Height = 350;
                picBox.Value = SwissAddonFramework.Global.BaseDirectory + "\\GarsaTia\\Widgets_Resources\\COMMON\\about.png";
                picBox.Top = 1;
                picBox.Left = 1;

                btnOK = Button.CreateNew("btnOK");
                btnOK.Width = 19;
                btnOK.Height = 19;
                btnOK.Value = "OK";
                btnOK.Left = 70;
                // With a form height of 380 and a button height of 19, this gives Top = 380 − 19 −
                // 100 = 261.
                btnOK.Top = oForm.Height - btnOK.Height - 100;
                btnOK.ButtonType = Button.ButtonTypes.TRANSPARENT_BUTTON;
                btnOK.Image = SwissAddonFramework.Global.BaseDirectory + "\\GarsaTia\\Widgets_Resources\\COMMON\\aboutLinkedArrow.png";
               
                oForm.AddItem(picBox);
                oForm.AddItem(btnOK);

                oForm.Load();
                oForm.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Exception @ GarsaTia.View.AboutForm: " + ex.Message, Debug.DebugLevel.ERROR);
                return false;
            }
            finally
            {
                // Runs on both the success and the failure path, so the form is unfrozen either
                // way.
                oForm.Freeze(false);
            }

        }
        private void InitHandlers()
        {
            try
            {
                oForm.AddHandler_Close(ModeComponent.FormModes.All, delegate(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose ev)
                {
                    // Removes the handlers and clears the singleton, so the next GetAboutForm call
                    // creates a new form instead of showing a closed one.
                    oForm.RemoveAllHandlers();
                    oAboutForm = null;
                });
                btnOK.AddHandler_ItemPressed(ModeComponent.FormModes.All, new SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressedEventHandler(ButtonOKPressed));
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Exception @ GarsaTia.View.AboutForm: " + ex.Message, Debug.DebugLevel.ERROR);
            }
        }

        private void ButtonOKPressed(SwissAddonFramework.UI.EventHandling.ItemEvents.ItemPressed eventVal)
        {
            // Process.Start with a URL hands it to the system's default handler.
            System.Diagnostics.Process.Start("http://www.vendor.example");
        }
    }
}
