/*
 * Builds an add-on dialog at run time with one row per parameter: a label holding the parameter
 * name, and an input that is a text field, combo box or check box according to the type map. The
 * factory methods fill three pieces of shared state: the name list, the type map and a value map.
 * Each name's list in the value map keeps the entered value at index 0 and, for combo boxes, the
 * choices from index 1 on. Callers can add those choices through ParameterValues, and they must do
 * so before Show, which reads them. Pressing OK copies each input back into index 0, then closes
 * the dialog and raises ParameterFilledEvent with the value map, but only if something subscribed.
 */
using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.EventHandling.MenuEvents;
using SwissAddonFramework.Utils;
using JalteTix.Logic;
using Label = SwissAddonFramework.UI.Components.Label;


namespace JalteTix.View
{
    /// <summary>
    /// Creates a form to show parameter and their type with a parameter to enter a value.
    /// </summary>
    internal class ParameterForm
    {
        /// <summary>
        /// event to notify homier form with the changed parameter signatures with the inputs
        /// </summary>
        internal event ParameterFilledHandler ParameterFilledEvent;

        /// <summary>
        /// Fixes the row order: row idx gets the items "LA_idx" and "IT_idx", and the OK handler
        /// finds inputs by the same index, so this list must not change between Show and the OK
        /// press.
        /// </summary>
        private List<string> parameterNames;
        /// <summary>
        /// depicts the parameter name and its values which > 0  and the values store 0  if it no added choice or Contain choices...
        /// </summary>
        private readonly Dictionary<string, List<string>> parameterValues = new Dictionary<string, List<string>>();

        /// <summary>
        /// Names missing from this map, or mapped to Textfield, get a text field; after FillLists
        /// it may be the caller's own dictionary rather than a copy.
        /// </summary>
        private Dictionary<string, ParameterInputTypes> parameterTypes = new Dictionary<string, ParameterInputTypes>();

        private string formTitle = LanguageManager.T("EVVILIX", "Enter Parameter");

        /// <summary>
        /// Layout values in pixels; Show derives the form size and every item position from these,
        /// so changing one moves every row.
        /// </summary>
        private int formTop = 200;
        private int formLeft = 200;
        private int itemHeight = 17;
        private int itemWidth = 200;
        private int distanceFromTop = 5;
        private int distanceFromLeft = 5;
        private int buttonWidth = 77;
        private int buttonHeight = 19;

        /// <summary>
        /// Every parameter is shown as a text field, since FillLists gets no type map here.
        /// </summary>
        private ParameterForm(List<string> parameters)
        {
            FillLists(parameters, null);
        }

        /// <summary>
        /// Row order follows the order in which the dictionary enumerates its keys.
        /// </summary>
        private ParameterForm(Dictionary<string, ParameterInputTypes> parameters)
        {
            var parameterNames = new List<string>();
            foreach (var parameter in parameters)
            {
                parameterNames.Add(parameter.Key);
            }
            FillLists(parameterNames, parameters);
        }

        private void FillLists(List<string> parameterNames, Dictionary<string, ParameterInputTypes> parameterTypes)
        {
            // Keeps references to the caller's list and type map; a null map becomes an empty one,
            // so every parameter then falls back to a text field.
            this.parameterNames = parameterNames;
            this.parameterTypes = parameterTypes ?? new Dictionary<string, ParameterInputTypes>();
            // Each name starts with the single value "" at index 0; a repeated name makes
            // Dictionary.Add throw, and a null list fails on Count.
            for (var idx = 0; idx < parameterNames.Count; idx++)
            {
                this.parameterValues.Add(parameterNames[idx], new List<string> { "" });
            }
        }

        public static ParameterForm CreateParameterForm(List<string> parameters)
        {
            var dlg = new ParameterForm(parameters);
            return dlg;
        }

        public static ParameterForm CreateParameterForm(Dictionary<string, ParameterInputTypes> parameters)
        {
            var dlg = new ParameterForm(parameters);
            return dlg;
        }

        public void Show()
        {
            // The second argument gets a suffix from UniqueStringGenerator, so each dialog is
            // created with its own id.
            var addonForm = Form.CreateNewForm("RENROLOR_PARAM",
                                               "RENROLOR_PARAM_" + UniqueStringGenerator.Next());
            try
            {
                var comboBoxRows = new List<int>();

                addonForm.Value = formTitle;
                addonForm.Left = formLeft;
                addonForm.Top = formTop;
                addonForm.BorderStyle = Form.FormBorderStyle.None;

                // One row of itemHeight + 1 per parameter plus three extra rows for the buttons;
                // e.g. 3 parameters give 20 + 6 * 18 = 128, while 1 parameter gives 92 and is
                // raised to the 100 minimum.
                addonForm.Height = (4 * distanceFromTop) + ((parameterNames.Count + 3) * (itemHeight + 1));
                if (addonForm.Height < 100)
                {
                    addonForm.Height = 100;
                }
                // Two columns of itemWidth, label then input: 20 + 400 = 420.
                addonForm.Width = (4 * distanceFromLeft) + (2 * itemWidth);

                addonForm.Load();

                // Freezing stops redraws while items are added; the finally block unfreezes even
                // when building fails.
                addonForm.Freeze(true);

                for (int idx = 0; idx < parameterNames.Count; idx++)
                {
                    Label label = Label.CreateNew("LA_" + idx);
                    label.Height = itemHeight;
                    label.Width = itemWidth;
                    label.Top = distanceFromTop + (idx * (itemHeight + 1));
                    label.Left = distanceFromLeft;
                    label.Value = parameterNames[idx];

                    // A type other than Textfield, ComboBox or CheckBox gets a label but no input
                    // item, and the OK handler then reads nothing for that row.
                    if (parameterTypes.ContainsKey(parameterNames[idx]) && parameterTypes[parameterNames[idx]] != ParameterInputTypes.Textfield)
                    {
                        if (parameterTypes[parameterNames[idx]] == ParameterInputTypes.ComboBox)
                        {
                            ComboBox comboBox = ComboBox.CreateNew("IT_" + idx);
                            comboBox.Height = itemHeight;
                            comboBox.Width = itemWidth;
                            comboBox.Top = distanceFromTop + (idx * (itemHeight + 1));
                            comboBox.Left = distanceFromLeft + itemWidth;
                            comboBox.DisplayDesc = true;
                            // Combo rows are remembered so their choices can be loaded once the
                            // form has been updated.
                            comboBoxRows.Add(idx);
                            addonForm.AddItem(comboBox);
                        }
                        else if (parameterTypes[parameterNames[idx]] == ParameterInputTypes.CheckBox)
                        {
                            CheckBox checkBox = CheckBox.CreateNew("IT_" + idx);
                            checkBox.Height = itemHeight;
                            checkBox.Width = itemWidth;
                            checkBox.Top = distanceFromTop + (idx * (itemHeight + 1));
                            checkBox.Left = distanceFromLeft + itemWidth;
                            addonForm.AddItem(checkBox);
                        }
                    }
                    else
                    {
                        TextEdit textEdit = TextEdit.CreateNew("IT_" + idx);
                        textEdit.Height = itemHeight;
                        textEdit.Width = itemWidth;
                        textEdit.Top = distanceFromTop + (idx * (itemHeight + 1));
                        textEdit.Left = distanceFromLeft + itemWidth;
                        // Only text fields show the current value; combo boxes and check boxes
                        // start without one.
                        textEdit.Value = parameterValues[parameterNames[idx]][0];
                        addonForm.AddItem(textEdit);
                    }

                    addonForm.AddItem(label);
                }

                var button1 = Button.CreateNew("BU1");
                button1.Height = buttonHeight;
                button1.Width = buttonWidth;
                // Buttons sit three button heights above the bottom edge; with the 100 minimum
                // height that is 100 - 57 = 43.
                button1.Top = addonForm.Height - (3 * buttonHeight);
                button1.Left = distanceFromLeft;
                button1.Value = "OK";

                // Item "2" gets no handler here; only "BU1" leads to OKButtonPressedBefore.
                var button2 = Button.CreateNew("2");
                button2.Height = buttonHeight;
                button2.Width = buttonWidth;
                button2.Top = button1.Top;
                button2.Left = (2 * distanceFromLeft) + buttonWidth;

                addonForm.AddItem(button1);
                addonForm.AddItem(button2);

                addonForm.Update();

                // Makes "BU1" the form's default button, so Enter presses OK.
                addonForm.DefButton = "BU1";

                button1.AddHandler_ItemPressed(Form.FormModes.All,
                                               OKButtonPressedBefore);


                foreach (var rowIdx in comboBoxRows)
                {

                    var comboBox = ComboBox.GetFromUID(addonForm, "IT_" + rowIdx);
                    // Choice j is added with key j - 1, so choices at list indexes 1 and 2 get the
                    // keys "0" and "1"; the OK handler stores the selected key, not the shown
                    // text.
                    for (var j = 1; j < parameterValues[parameterNames[rowIdx]].Count; j++)
                    {
                        comboBox.ValidValues.Add((j - 1).ToString(), parameterValues[parameterNames[rowIdx]][j]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Build errors are shown to the user and the method returns normally, with
                // whatever items were already added.
                MessageBox.Show("Error: " + ex.Message, "OK");
            }
            finally
            {
                addonForm.Freeze(false);
            }
        }

        /// <summary>
        /// Must be set before Show, which copies it into the form caption.
        /// </summary>
        public string FormTitle
        {
            set { this.formTitle = value; }
        }

        /// <summary>
        /// Returns the live map, so callers can read results after the event or add combo choices
        /// from index 1 before Show.
        /// </summary>
        public Dictionary<string, List<string>> ParameterValues
        {
            get { return parameterValues; }
        }

        public Dictionary<string, ParameterInputTypes> ParameterTypes
        {
            get { return parameterTypes; }
        }

        /// <summary>
        /// Runs on each OK press and overwrites index 0 for every row, leaving the choices at index
        /// 1 and up untouched.
        /// </summary>
        private void OKButtonPressedBefore(ItemPressed eventVal)
        {
            for (int idx = 0; idx < parameterNames.Count; idx++)
            {
                if (!parameterTypes.ContainsKey(parameterNames[idx]) || parameterTypes[parameterNames[idx]] == ParameterInputTypes.Textfield)
                {
                    parameterValues[parameterNames[idx]][0] = TextEdit.GetFromUID(eventVal.Form, "IT_" + (idx)).Value;
                }
                else if (parameterTypes[parameterNames[idx]] == ParameterInputTypes.ComboBox)
                {
                    // Stores the key "0", "1", ... that Show gave each choice, not its
                    // description.
                    parameterValues[parameterNames[idx]][0] = ComboBox.GetFromUID(eventVal.Form, "IT_" + (idx)).Selected.Value;
                }
                else if (parameterTypes[parameterNames[idx]] == ParameterInputTypes.CheckBox)
                {
                    parameterValues[parameterNames[idx]][0] = CheckBox.GetFromUID(eventVal.Form, "IT_" + (idx)).Value;
                }
            }

            // Without a subscriber the values are still stored, but the dialog stays open.
            if (ParameterFilledEvent != null)
            {
                try
                {
                    // Inform homier form

                    eventVal.Form.Close();
                    // The form is closed before subscribers run; an exception from either step is
                    // logged, not shown.
                    ParameterFilledEvent.Invoke(parameterValues);
                }
                catch (Exception ex)
                {
                    ModuleUtils.Log(ex);
                }
            }
        }

        /// <summary>
        /// Subscribers receive the same dictionary instance the form keeps, not a copy.
        /// </summary>
        internal delegate void ParameterFilledHandler(Dictionary<string, List<string>> parameters);
    }
}
