/*
 * Builds and shows a parameter prompt form for one UDT configuration, with one row for each
 * parameter that has no value yet. Start lays out a label and a text or combo input for each such
 * row and binds each input to its own user datasource. It also records which parameter each input
 * UID belongs to in _txtIdParameters. A lost-focus handler copies each input back into its
 * parameter as the user leaves it. A text field that has a CFL query also gets a button, a Tab
 * handler and a validate handler, which open a ChooseFromList; the chosen primary keys are written
 * back into that field. OK copies every input into the shared _formParameters dictionary by
 * parameter Key, closes the form and raises ParamsSaved. Construct the object first, then call
 * Start, because every handler relies on _form and the UID map that Start fills.
 */
using System;
using System.Collections.Generic;
using BrilaNix;
using SwissAddonFramework.UI.Components;
using BrilaNix.Data;
using System.Collections;
using BrilaNix.Logic;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;
using System.Data.Common;
using SwissAddonFramework;
using LayoutHelper;

namespace BrilaNix.View
{
    /// <summary>
    /// One instance serves one prompt: it is created with the config, the shared parameter
    /// dictionary and the calling form type, and Start is then called on it.
    /// </summary>
    public class UDTPromptForm
    {
        /// <summary>
        /// Handler for when the parameter values have been confirmed.
        /// </summary>
        /// <param name="data">the config data for the UDT</param>
        /// <param name="formParameters">the parameter user values</param>
        public delegate void ParamsSavedHandler(ConfigData data, Dictionary<string, ConfigData.Parameter> formParameters);

        /// <summary>
        /// Event triggered when the parameter values are confirmed with OK.
        /// </summary>
        public event ParamsSavedHandler ParamsSaved;

        /// <summary>
        /// Passed to ConfigData.ReplaceParameter when a CFL query is built, together with
        /// _formParameters.
        /// </summary>
        private string _originatingFormType = "";

        private Form _form;
        private Button _btnOK;
        private Button _btnCancel;

        private ConfigData _udtConfig;
        /// <summary>
        /// The caller's dictionary, keyed by parameter Key. It supplies values for substitution in
        /// CFL queries and receives the user's values on OK.
        /// </summary>
        private Dictionary<string,ConfigData.Parameter> _formParameters;
        /// <summary>
        /// Maps each input item UID, such as "T0000003", to its parameter. Only Start fills it, and
        /// only for parameters without a value. DoChooseFromList, SaveParam and the combo
        /// preselection all index it, so a UID missing from it throws, and the callers catch that.
        /// </summary>
        private Dictionary<string, ConfigData.Parameter> _txtIdParameters = new Dictionary<string,ConfigData.Parameter>();
        /// <summary>
        /// UIDs of combos that have at least one valid value. After the form loads, each one is set
        /// to its first entry.
        /// </summary>
        private ArrayList comboBoxesToSelect = new ArrayList();

        /// <summary>
        /// Stays 0 until a button is handled. btnOKPressed sets it to 1 and btnCancelPressed sets
        /// it to 2.
        /// </summary>
        public int btnPressed;

        public UDTPromptForm(ConfigData config, Dictionary<string, ConfigData.Parameter> formParameters, string originatingFormType)
        {
            this._originatingFormType = originatingFormType;
            this._formParameters = formParameters;
            this._udtConfig = config;

        }

        private void cflButtonPressed(Click e)
        {
            try
            {
                // The CFL button and its text field share the same counter suffix, so "B0000003"
                // becomes "T0000003".
                string id = e.UniqueId.Replace("B", "T");
                Item editItem = Item.GetFromUID(e.Form, id);
                // existCheck false is passed to ShowInstance as true, so the button always opens
                // the list.
                this.DoChooseFromList(false, editItem);
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        private void textEditKeyDown(KeyDown e)
        {
            try
            {
                // Character 9 is Tab. Only Tab is handled here; every other key falls through
                // untouched.
                if (e.CharPressed == 9)
                {
                    // ctrl-tab will get ignored (because probably wanting to shift to the next control)
                    if ((e.Modifiers == BoundComponent.BoundComponentModifiers.RIGHT_CONTROL_KEY) || (e.Modifiers == BoundComponent.BoundComponentModifiers.LEFT_CONTROL_KEY))
                    {
                        // Makes the next textEditValidate skip its CFL lookup. Validate resets the
                        // flag in its finally block, so it covers only one validation.
                        wasCtrl = true;
                    }
                    else
                    {
                        // The cast holds because this handler is attached only to TextEdit fields
                        // that have a CFL query.
                        TextEdit temp = (TextEdit)e.Form.Items[e.ItemUID];

                        // if value is empty then show CHFL, otherwise just change to next control
                        if (string.IsNullOrEmpty(temp.Value))
                        {
                            this.DoChooseFromList(true, (Item)e.EventSource);
                            // don't want the completion to happen, can be a minute or longer
                            e.ExecuteSAPAction = false;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log( msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        /// <summary>
        /// Carries the Ctrl+Tab state from textEditKeyDown to textEditValidate, which reads it and
        /// then clears it.
        /// </summary>
        private bool wasCtrl = false;
        /// <summary>
        /// Validate the form item, if a single value was entered check it against the CHFL
        /// </summary>
        private void textEditValidate(Validate e)
        {
            try
            {
                if (!wasCtrl)
                {
                    // the autocomplete thing can be noticeably slow
                    string itemValue = ((TextEdit)e.EventSource).Value;
                    // The lookup runs only for a changed, non-empty value from an outer event. A
                    // value containing ";" is skipped, so a key list already written by the CFL
                    // handler, such as "K1;K2", is not looked up again.
                    if (!string.IsNullOrEmpty(itemValue) && !(((Validate)e).InnerEvent) && (((Validate)e).ItemChanged) && !((TextEdit)e.Form.Items[e.ItemUID]).Value.Contains(";"))
                    {
                        // The host's own validation goes on only when DoChooseFromList returns
                        // false, and the error path inside it also returns false.
                        e.ExecuteSAPAction = !this.DoChooseFromList(true, (Item)e.EventSource);
                    }   
                }   
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
            finally
            {
                wasCtrl = false;
            }
      }


        /// <summary>
        /// Receives the list's selection and writes it into the field stored in the list's Tag.
        /// </summary>
        private void cfl_ChooseFromListEvent(ChooseFromListEvent e)
        {
            try
            {
                // remove handler
                e.ChooseFromList.ChooseFromListEvent -= this.cfl_ChooseFromListEvent;

                // Set by DoChooseFromList before the list is shown.
                TextEdit editItem = (TextEdit)e.ChooseFromList.Tag;
                string combinedKeys = "";

                //for each row of results write primary key to edit Item value
                foreach (Dictionary<string, string> row in e.Results)
                {
                    if (row.Count > 0)
                    {
                        // Rows without fields are skipped. For example, rows whose primary field
                        // holds "K1" and "K2" build "K1;K2;".
                        combinedKeys = combinedKeys + row[e.ChooseFromList.PrimaryFieldName] + ";";
                    }
                }


                // An empty selection leaves the field's current value untouched.
                if (combinedKeys != "")
                {
                    // Drops the trailing separator, turning "K1;K2;" into "K1;K2".
                    combinedKeys = combinedKeys.Substring(0, combinedKeys.Length - 1);
                    // Caps the joined keys at 16000 characters.
                    if (combinedKeys.Length > 16000)
                    {
                        combinedKeys = combinedKeys.Substring(0, 16000);
                    }

                    editItem.Value = combinedKeys;
                    // Returns focus to the prompt form and the edited field once the list closes.
                    editItem.Form.Select();
                    editItem.Active = true;
                }
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        /// <summary>
        /// Opens the Parameter Choose From List
        /// </summary>
        private bool DoChooseFromList(bool existCheck, Item e)
        {
            // Builds the list query from the parameter registered for the item and returns
            // ShowInstance's result. Any exception logs a syntax hint, shows it on the status bar
            // and returns false.
            string cflQuery = "";

            try
            {
                // An item that is not registered throws KeyNotFoundException here, which ends in
                // the catch below.
                cflQuery = _txtIdParameters[e.UniqueID].CFLQuery;

                // Change this so that the build doesn't think the parameters are ours.
                cflQuery = cflQuery.Replace("[%ordercolumn]", "[@@ordercolumn]");
                // The ordering tokens are renamed to @@ form before ReplaceParameter runs, so they
                // survive its substitution, and are restored right after.
                cflQuery = cflQuery.Replace("[%order]", "[@@order]");

                // remove the other parameters stuff, reset cfl
                cflQuery = ConfigData.ReplaceParameter(_formParameters, cflQuery, _originatingFormType);

                // put the ordering parameters back.
                cflQuery = cflQuery.Replace("[@@ordercolumn]", "[%ordercolumn]");
                cflQuery = cflQuery.Replace("[@@order]", "[%order]");

                SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery query =
                    new ChooseFromList.DefaultSQLQuery(cflQuery);

                // Create a simple query to get the first column header.
                string temp = cflQuery.Replace("[%ordercolumn]", "1");
                temp = LayoutHelper.QueryUtils.FormatQuery(temp.Replace("[%order]", "ASC"));
                string headerFirstColumnName = "";
                // Hack. 
                // Column[0].Name is not being populated 
                // when doing the CHFL parameter list.
                try
                {
                    // The reader is disposed by the using block. No rows are read, only column 0's
                    // name.
                    using (System.Data.Common.DbDataReader result = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(temp))
                    {
                        headerFirstColumnName = result.GetName(0);
                    }
                }
                catch (Exception) { }

                ChooseFromList UDTChFLlist =
                    new ChooseFromList((ChooseFromList.SQLQuery)query, headerFirstColumnName, true, false);
                // cfl_ChooseFromListEvent removes this subscription when it fires.
                UDTChFLlist.ChooseFromListEvent += this.cfl_ChooseFromListEvent;
                UDTChFLlist.Tag = e;
                // Setting the title if we can.
                string textName = e.UniqueID.Replace("tVal", "lDesc");
                try
                {
                    UDTChFLlist.Title = SwissAddonFramework.UI.Components.Label.GetFromUID(e.Form, textName).Value;
                }
                catch (Exception)
                {
                }
                // existCheck is passed in negated, together with the field's current text.
                return UDTChFLlist.ShowInstance(!existCheck, ((TextEdit)e).Value);
            }
            catch (Exception ex)
            {
                string msg = "Failed to create Choose From List. Please check the expression syntax in the UDT configuration.";
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
                return false;
            }
        }

        /// <summary>
        /// Adds a value to the parameters validValues, cutting key and value to 30 characters.
        /// </summary>
        private void AddComboValue(ValidValues valvals, string ckey, string cval)
        {
            // Keys and values longer than 30 characters keep only their first 30. For example, a
            // 35-character key loses its last 5. Duplicates created by cutting are passed to Add
            // unchanged.
            if (ckey.Length > 30)
            {
                ckey = ckey.Substring(0, 30);
            }

            if (cval.Length > 30)
            {
                cval = cval.Substring(0, 30);
            }

            valvals.Add(ckey, cval);
        }

        /// <summary>
        /// Opens the dynamically made variable parameter form
        /// </summary>
        public void Start()
        {
            // On any failure while building the form, a translated error is logged and written to
            // the status bar.
            try
            {
                // Template sizes
                int lX = 5;
                // lX is the margin and gap, tbX the label width, tbLX the input width and sizeY
                // the row height. Each row moves down lX + sizeY = 19.
                int tbX = 150;
                int tbLX = 140;
                int LayoutX = lX;
                int sizeY = 14;
                int LayoutY = lX;

                // The form type is "Par_" plus the UDT form type, and each call takes a fresh
                // unique id.
                _form = Form.CreateNewForm("Par_"+_udtConfig.UDTFormType, UDTUtils.GetNextUID());
                _form.Top = 130;
                _form.Left = 370;
                _form.Width = 310;
                _form.ClientWidth = _form.Width;
                if (string.IsNullOrEmpty(_udtConfig.MenuDesc))
                {
                    _form.Value = "Parameter";
                }
                else
                {
                    _form.Value = _udtConfig.MenuDesc;
                }

                _form.SupportedModes = Form.AutoFormMode.DefaultOnly;
                _form.ShowToolbar = false; ;
                // Matches the OK button's UID "1". Cancel uses "2".
                _form.DefButton = "1";
                _form.AutoManaged = false;
                _form.BorderStyle = Form.FormBorderStyle.Fixed;
                // Kept hidden while items are added. The finally block at the end shows it.
                _form.Visible = false;

                //
                // Create Header
                //

                // Description
                Label l = Label.CreateNew("DescHeader");
                l.Value = UDTUtils.Translate("LBL_Description");
                l.SetSizeAndPosition(LayoutX, LayoutY, tbX, sizeY);
                l.FontStyle = Item.FontStyles.Bold;
                _form.AddItem(l);

                // Value
                Label l2 = Label.CreateNew("DescValue");
                l2.Value = UDTUtils.Translate("LBL_Value");
                // The value header starts at 5 + 150 + 5 = 160, the same X the inputs use.
                l2.SetSizeAndPosition(LayoutX + tbX + lX, LayoutY, tbLX, sizeY);
                l2.FontStyle = Item.FontStyles.Bold;
                l2.LinkTo = l.UniqueID;
                _form.AddItem(l2);

                // Header border
                LayoutY += (sizeY + lX);

                //
                // Create row dynamically for each UDO parameter
                //                

                // local vars
                Label lName = null;
                TextEdit tbName = null;
                ComboBox cbName = null;
                // Counts only the rows actually created. This gives the UIDs L0000000, T0000000
                // and B0000000 with 7 digits, and U00000000 with 8.
                int pCount = 0;
                // for each parameter
                foreach (ConfigData.Parameter p in _formParameters.Values)
                {
                    // A parameter that already has a value gets no row and no map entry, so OK
                    // leaves it as it is.
                    if (!p.HasValue)
                    {
                        ValidValues cbVals = null;

                        // create label
                        lName = Label.CreateNew("L" + pCount.ToString("0000000"));

                        // create textbox, name based on count
                        bool addCombo = false;
                        int comboCount = 0;
                        string textName = "T" + pCount.ToString("0000000");
                        if (!string.IsNullOrEmpty(p.ComboExpression))
                        {
                            addCombo = true;
                            cbName = ComboBox.CreateNew(textName);
                            cbName.DisplayDesc = true;

                            // get valid values
                            cbVals = ValidValues.CreateNew();

                            // if it's supplied as an SQL select
                            if ((" " + p.ComboExpression).Contains(" SELECT "))
                            {
                                using (DbDataReader rd = SwissAddonFramework.Utils.SQL.ExecuteReader(p.ComboExpression))
                                    while (rd.Read())
                                    {
                                        string comboKey = rd[0].ToString();
                                        string comboValue = rd[1].ToString();
                                        this.AddComboValue(cbVals, comboKey, comboValue);
                                        comboCount++;
                                    }
                            }
                            else
                            {
                                // otherwise split by semicolons
                                string[] comboExps = p.ComboExpression.Split(new char[]{';'});

                                if (comboExps.Length > 0)
                                {
                                    for (int i = 0; i + 1 < comboExps.Length; i+=2)
                                    {
                                        string comboKey = comboExps[i];
                                        string comboValue = comboExps[i + 1];
                                        this.AddComboValue(cbVals, comboKey, comboValue);
                                        comboCount++;
                                    }
                                }
                            }

                            cbName.ValidValues = cbVals;
                        }
                        else
                        {
                            tbName = TextEdit.CreateNew(textName);
                        }

                        // place label, place header border
                        lName.SetSizeAndPosition(LayoutX, LayoutY, tbX, sizeY);
                        lName.Value = p.Description;

                        // determine the sap type to associate the textbox to
                        // A: alpha, D: date, N: decimal
                        UserDatasource ud1 = UserDatasource.CreateNew("U" + pCount.ToString("00000000"));
                        // Any other type code leaves the datasource type at its default.
                        switch (p.ParamType)
                        {
                            case "A":
                                ud1.DataSourceType = UserDatasource.DataType.dt_SHORT_TEXT;
                                break;
                            case "N":
                                ud1.DataSourceType = UserDatasource.DataType.Number;
                                break;
                            case "D":
                                ud1.DataSourceType = UserDatasource.DataType.Date;
                                break;
                        }

                        // a CFL will always be an alpha value
                        if (!string.IsNullOrEmpty(p.CFLQuery))
                        {
                            ud1.DataSourceType = UserDatasource.DataType.dt_SHORT_TEXT;
                        }

                        // configure the data bind for the edit for later use
                        DataBind b1 = DataBind.CreateNew(textName);
                        b1.SetBind(true, ud1.UniqueID);


                        // Set width, booleans, tags, and add to form
                        lName.SetSizeAndPosition(LayoutX, LayoutY, tbX, sizeY);

                        Item activeItem = null;
                        if (addCombo)
                        {
                            activeItem = cbName;
                            // A combo with no valid values is not preselected after load.
                            if (comboCount > 0)
                            {
                                comboBoxesToSelect.Add(cbName.UniqueID);
                            }
                            cbName.DataBind = b1;
                        }
                        else
                        {
                            activeItem = tbName;
                            tbName.DataBind = b1;

                        }
                        activeItem.SetSizeAndPosition(LayoutX + tbX + lX, LayoutY, tbLX, sizeY);
                        activeItem.LinkTo = lName.UniqueID;
                        activeItem.AffectsFormMode = false;

                        // Add would throw on a duplicate UID. pCount keeps the UIDs unique within
                        // one Start.
                        _txtIdParameters.Add(activeItem.UniqueID, p);
                        

                        _form.AddItem(lName);
                        _form.AddItem(activeItem);

                        // Update the parameter values when exiting
                        if (addCombo)
                        {
                            // Each time focus leaves the input, SaveParam updates the parameter's
                            // Value and sets HasValue.
                            cbName.AddHandler_LostFocus(Item.FormModes.All, null, UpdateParam);
                        }
                        else
                        {
                            tbName.AddHandler_LostFocus(Item.FormModes.All, null, UpdateParam);
                        }

                        // The datasource is added to the form before Load, so the bind set up
                        // above can resolve.
                        _form.AddUserDatasource(ud1);


                        // cfl field if applicable
                        if (!addCombo && !string.IsNullOrEmpty(p.CFLQuery))
                        {
                            // Recover space for control button
                            PictureBox b = PictureBox.CreateNew("B" + pCount.ToString("0000000"));
                            tbName.Width -= 16;

                            b.Value = SwissAddonFramework.Global.BaseDirectory + "\\TALLANIX\\0995\\ico\\CHOOSE_ICON.bmp";
                            b.Left = tbName.Left + tbName.Width;
                            b.Width = 16;
                            b.Height = tbName.Height;
                            b.Top = tbName.Top;

                            // Validate and KeyDown handlers are attached only to CFL text fields,
                            // which is what their TextEdit casts depend on.
                            tbName.AddHandler_Validate(Item.FormModes.All, textEditValidate);
                            tbName.AddHandler_KeyDown(Item.FormModes.All, textEditKeyDown);

                            _form.AddItem(b);

                            b.AddHandler_Click(Item.FormModes.All, null, this.cflButtonPressed);

                        }
                        else if (!addCombo)
                        {
                            // set pane value if we're not doing a CHFL
                            tbName.Value = p.Value;
                        }
                        // Layout current Y
                        LayoutY += (lX + sizeY);
                        pCount++;
                    }
                }

                // Create buttons
                _btnOK = Button.CreateNew("1");
                // The buttons go in the row below the last parameter, with Cancel 75 px to the
                // right of OK.
                _btnOK.SetPosition(LayoutX, LayoutY);
                _btnCancel = Button.CreateNew("2");
                _btnCancel.SetPosition(LayoutX + 75, LayoutY);
                _form.AddItem(_btnOK);
                _form.AddItem(_btnCancel);


                // Add some padding at the end + button offset
                LayoutY += (lX + sizeY + 30);

                // form height
                _form.Height = LayoutY;
                _form.ClientHeight = _form.Height;
                _form.ClientWidth = _form.Width;

                // Create form and display
                try
                {
                    // Preselection and button handlers are set only after Load, on the loaded
                    // form.
                    _form.Load();

                    foreach (string s in this.comboBoxesToSelect)
                    {
                        ComboBox ctrl = ComboBox.GetFromUID(_form, s);
                        ctrl.Select(0);
                        // Stores the first entry's value in the parameter, because no lost-focus
                        // event has fired yet to store it.
                        _txtIdParameters[s].Value = ctrl.Selected.Value;
                    }

                    // set button handlers, send active form
                    _btnOK.AddHandler_ItemPressed(Item.FormModes.All, this.btnOKPressed);
                    _btnCancel.AddHandler_ItemPressed(Item.FormModes.All, this.btnCancelPressed);

                    // Enable Add Row, Set Focus
                    _form.EnableMenu("1292", true);
                }
                finally
                {
                    // Shows the form and focuses the first row's input even when Load or
                    // preselection throws.
                    _form.Visible = true;
                    _form.ActiveItem = "T0000000";
                }
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        private void UpdateParam(LostFocus e)
        {
            try
            {
                // e.UniqueId is the input's UID, which matches a key in _txtIdParameters.
                this.SaveParam(e.UniqueId);
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        private void SaveParam(string id)
        {
            // Reads the bound user datasource rather than the item's own Value. ComboBox and
            // TextEdit are fetched separately only to reach their DataBind.
            Item ctrl = Item.GetFromUID(_form, id);
            string val = "";

            if (ctrl.Type != Item.ItemType.ComboBox)
            {
                 val = UserDatasource.GetFromUID(_form, TextEdit.GetFromUID(_form, id).DataBind.Alias).Value;
            }
            else
            {
                 val = UserDatasource.GetFromUID(_form, ComboBox.GetFromUID(_form,id).DataBind.Alias).Value;
            }
            // Throws KeyNotFoundException for a UID not registered by Start. The callers catch it.
            _txtIdParameters[id].Value = val;
            _txtIdParameters[id].HasValue = true;
        }

        /// <summary>
        /// Ends the prompt with the values entered.
        /// </summary>
        private void btnOKPressed(ItemPressed e)
        {
            try
            {
                // store all values
                foreach (string txtID in _txtIdParameters.Keys)
                {
                    // Saves every input again, so the field still focused when OK is pressed,
                    // which has not lost focus yet, is captured too.
                    this.SaveParam(txtID);
                    // Copies the value into the caller's dictionary entry with the same Key and
                    // marks it as having a value.
                    _formParameters[_txtIdParameters[txtID].Key].Value = _txtIdParameters[txtID].Value;
                    _formParameters[_txtIdParameters[txtID].Key].HasValue = true;

                }
               
                // close form
                this.btnPressed = 1;

                // Handlers are removed before Close, so no lost-focus or validate handler runs on
                // a closing form.
                _form.RemoveAllHandlers();

                _form.Close();

                // notify listeners of the saved values
                if (ParamsSaved != null)
                {
                    // Raised after the form has closed. Subscribers receive the config and the
                    // same dictionary given to the constructor.
                    ParamsSaved(_udtConfig , _formParameters);
                }
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }

        private void btnCancelPressed(ItemPressed e)
        {
            try
            {
                // Only removes the handlers and records 2. It neither closes the form nor writes
                // to _formParameters, and it does not raise ParamsSaved.
                _form.RemoveAllHandlers();
                btnPressed = 2;
            }
            catch (Exception ex)
            {
                string msg = UDTUtils.Translate("ERR_UnexpectedError");
                UDTUtils.Log(msg, ex);
                StatusBar.WriteError(msg);
            }
        }


    }
}
