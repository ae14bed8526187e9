/*
 * Builds a dialog that asks the user for one value per named query parameter and hands the values
 * back through the ParametersAdded event. The constructor lays out one label, one user datasource
 * and one bound text edit per parameter definition, then wires the OK and Cancel buttons. Show
 * must be called afterwards to load and display the form. On OK each datasource's current value is
 * copied into paramValues under its parameter name, the event is raised with that dictionary and
 * the form closes. Cancel only closes it.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;

namespace DraviRo.View
{
    class ParameterForm
    {
        /// <summary>
        /// Callback signature for receiving the entered values, keyed by the same parameter names
        /// as the definition passed to the constructor.
        /// </summary>
        public delegate void ParametersAddedEvent(Dictionary<string, string> parameters);
        /// <summary>
        /// Raised only from OKPressed and only when a handler is attached; with no subscriber OK
        /// just closes the form and paramValues stays empty.
        /// </summary>
        public event ParametersAddedEvent ParametersAdded;

        /// <summary>
        /// Maps each parameter name to the user datasource bound to its text edit; filled in
        /// CreateForm and read on OK to collect what was typed.
        /// </summary>
        Dictionary<string, UserDatasource> datasources = new Dictionary<string, UserDatasource>();
        /// <summary>
        /// Parameter name to datasource type; the input rows are laid out top to bottom in the
        /// order this dictionary enumerates.
        /// </summary>
        Dictionary<string, UserDatasource.DataType> paramDefinition = new Dictionary<string, UserDatasource.DataType>();
        /// <summary>
        /// Filled on OK; GetParameterValue reads from here, so it returns empty strings until OK
        /// has been pressed.
        /// </summary>
        Dictionary<string, string> paramValues = new Dictionary<string, string>();

        Form baseForm = null;
        Form form = null;
        Button btnOK = null;
        Button btnCancel = null;
        /// <summary>
        /// UniqueID of the text edit created for the first parameter, so Show can activate it;
        /// stays empty when there are no parameters.
        /// </summary>
        string firstTextEdit = string.Empty;

        /// <summary>
        /// The base form is used only to centre this dialog over it; the whole UI is built here,
        /// before Show.
        /// </summary>
        public ParameterForm(Form baseForm, Dictionary<string, UserDatasource.DataType> parameters)
        {
            this.baseForm = baseForm;
            paramDefinition = parameters;
            CreateForm();
        }

        public string GetParameterValue(string name)
        {
            // Unknown names, and any name before OK was pressed, give an empty string instead of
            // throwing.
            return (paramValues.ContainsKey(name) ? paramValues[name] : string.Empty);
        }

        public void Show()
        {
            try
            {
                form.Load();
                form.Freeze(true);

                form.Visible = true;

                if (!string.IsNullOrEmpty(firstTextEdit))
                {
                    // Activates the first input so the user can type straight away.
                    TextEdit.GetFromUID(form, firstTextEdit).Active = true;
                }
                form.Freeze(false);
            }
            catch (Exception e)
            {
                // Errors are only logged; the debugger break happens only while a debugger is
                // attached, so the user sees no message.
                Debug.WriteMessage(e.ToString());
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
        }

        private void CreateForm()
        {
            // Every instance gets a new ID from UniqueStringGenerator.Next instead of a fixed one.
            form = Form.CreateNewForm("RENROLOR_BKW_WIZP", UniqueStringGenerator.Next());
            form.Visible = false;
            form.Width = 300;
            form.Height = 120;
            // Horizontal centring over the base form: base Left 100 and Width 600 give 100 + 300 -
            // 150 = 250.
            form.Left = baseForm.Left + (baseForm.Width / 2) - (form.Width / 2);
            form.Value = LanguageManager.T("DraviRo", "Query - Selection Criteria");
            form.BorderStyle = Form.FormBorderStyle.Fixed;

            // top is the y position of the next row, starting at 20 and growing by 20 per
            // parameter; counter only detects the first row.
            int top = 20;
            int counter = 0;

            foreach (KeyValuePair<string, UserDatasource.DataType> param in paramDefinition)
            {
                // label
                Label lbl = Label.CreateNew(UniqueStringGenerator.Next());
                lbl.SetPosition(5, top);
                lbl.Width = 100;
                lbl.Value = param.Key;
                form.AddItem(lbl);

                // create datasources
                UserDatasource ds = UserDatasource.CreateNew(UniqueStringGenerator.Next());
                ds.DataSourceType = param.Value;
                form.AddUserDatasource(ds);
                // Keys come from paramDefinition, which is itself a dictionary, so each name is
                // added once.
                datasources.Add(param.Key, ds);

                // textbox
                TextEdit te = TextEdit.CreateNew(UniqueStringGenerator.Next());
                te.SetPosition(150, top);
                te.SetSize(120, 16);
                // The binding lets OKPressed read the typed value from the datasource instead of
                // from the control.
                te.DataBind = DataBind.CreateNew(ds.UniqueID);
                te.DataBind.DataBound = true;
                form.AddItem(te);
                if (counter == 0)
                    firstTextEdit = te.UniqueID;

                top += 20;
                counter++;
            }

            // Extra 20-pixel gap between the last input row and the buttons.
            top += 20;

            //add OK button
            btnOK = Button.CreateNew("B_OK");
            btnOK.SetPosition(5, top);
            btnOK.SetSize(65, 19);
            btnOK.Value = LanguageManager.T("DraviRo", "OK");
            form.AddItem(btnOK);

            //add Cancel button
            btnCancel = Button.CreateNew("B_CANCEL");
            btnCancel.SetPosition(80, top);
            btnCancel.SetSize(65, 19);
            btnCancel.Value = LanguageManager.T("DraviRo", "Cancel");
            form.AddItem(btnCancel);

            // Height follows the final top: with two parameters top ends at 20 + 40 + 20 = 80, so
            // Height becomes 145, replacing the initial 120.
            form.Height = top + 65;
            // Vertical centring waits until here because it depends on the final height.
            form.Top = baseForm.Top + (baseForm.Height / 2) - (form.Height/2);
            RegisterHandlers();
        }

        private void RegisterHandlers()
        {
            btnOK.AddHandler_ItemPressed(ModeComponent.FormModes.All, OKPressed);
            btnCancel.AddHandler_ItemPressed(ModeComponent.FormModes.All, CancelPressed);
        }
        #region event handlers
        private void OKPressed(ItemPressed e)
        {
            try
            {
                if (ParametersAdded != null)
                {
                    foreach (KeyValuePair<string, UserDatasource> d in datasources)
                    {
                        // d.Value.Value is the datasource's current content, that is, what was
                        // typed into the bound text edit.
                        paramValues.Add(d.Key, d.Value.Value);
                    }
                    ParametersAdded(paramValues);
                }

                // If collecting the values or the handler throws, the catch skips Close, so the
                // dialog stays open and the message appears in the status bar.
                form.Close();
            }
            catch (Exception exc)
            {
                Debug.WriteMessage(exc.ToString());
                StatusBar.WriteError(exc.Message);
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
        }

        private void CancelPressed(ItemPressed e)
        {
            form.Close();
        }
        #endregion
    }
}
