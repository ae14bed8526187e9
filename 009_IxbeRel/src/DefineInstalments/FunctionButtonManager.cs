/*
 * Adds a translated "Define Installments" function button to each form type in a fixed list. When
 * a button is pressed, it opens an instalments form bound to the form the press came from. One
 * lazily created instance owns the list, so RegisterFunctionButtons must be called on Instance
 * before any button exists. A failure while building or loading the instalments form is caught and
 * written to the debug log with its stack trace. It is then shown as a short status-bar error
 * rather than thrown to the caller.
 */
using SAPbouiCOM;
using sbc = SAPbobsCOM;
using TALLANIX.SemanticLayer;
using SwissAddonFramework.UI.FunctionButton;
using SwissAddonFramework.UI.Dialogs;
using System;

namespace DefineInstalments
{
    class FunctionButtonManager
    {
        /// <summary>
        /// Built on the first read and returned unchanged on every later read.
        /// </summary>
        public static FunctionButtonManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FunctionButtonManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// One button is registered per entry, so a repeated entry would register a second button
        /// for the same form type.
        /// </summary>
        readonly string[] FormTypes = {"149","139","140","142","143","540000988","180","182","179","181"};

        FunctionButtonManager()
        {
        }

        public void RegisterFunctionButtons()
        {
            string DefineCaption = SwissAddonFramework.Language.LanguageManager.T("CSA", "Define Installments");

            foreach (string formType in FormTypes)
            {
                // Every button takes a newly generated id, while the caption and the handler are
                // shared by all of them.
                FunctionButton functionButton = new FunctionButton(
                    SwissAddonFramework.Utils.UniqueStringGenerator.Next(),
                    DefineCaption,
                    formType,
                    new FunctionButton.FunctionButtonDelegate(functionButtonPressed),
                    string.Empty, // no image
                    true // activate for cFL
                );

                functionButton.Add();
            }
        }

        private void functionButtonPressed(FunctionButtonEvent e)
        {
            try
            {
                InstalmentsForm Form = new InstalmentsForm(e.Form);
                Form.Load();
            }
            catch (Exception ex)
            {
                string Message = "zenterel accounting & reports: Failed to open form";
                SwissAddonFramework.Messaging.Debug.WriteMessage(
                        string.Format("{0}\n{1}\n{2}",Message, ex.Message, ex.StackTrace),
                        SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR
                );
                SwissAddonFramework.Messaging.StatusBar.WriteError(Message);
            };
        }
        static FunctionButtonManager instance = null;
    }
}
