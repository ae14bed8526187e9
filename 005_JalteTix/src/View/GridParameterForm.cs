/*
 * Builds a modal-style parameter prompt for a grid query from the GridConfig's parameters and
 * writes the user's answers back onto those parameters. The constructor indexes the parameters by
 * LineId, CreateForm lays out one label and one input row per parameter without a value, and
 * RegisterHandlers wires the close and deactivate events. Show must be called afterwards. It loads
 * the form, attaches choose-from-list lookups, ticks pre-checked boxes, and only then makes the
 * form visible. OK_Pressed converts each input back to a string on its parameter, closes the form,
 * and that close raises FormClosed for the caller.
 */
using JalteTix.Logic.GridHandler;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using GridConfig = JalteTix.Logic.GridHandler.GridConfig;

namespace JalteTix.View
{
    class GridParameterForm
    {
        public delegate void FormClosedEvent();
        /// <summary>
        /// Backing delegate for FormClosed, updated only through the compare-and-swap loops below
        /// so concurrent subscribers don't overwrite each other.
        /// </summary>
        private FormClosedEvent formClosedHandler;

        public event FormClosedEvent FormClosed
        {
            add
            {
                // The loop reads the current handler, builds the combined delegate, and swaps it
                // in only if the field still holds what was read; otherwise it retries with the
                // newer value.
                FormClosedEvent oldHandler, assumedHandler = formClosedHandler;
                do
                {
                    oldHandler = assumedHandler;
                    FormClosedEvent newHandler = (FormClosedEvent)Delegate.Combine(oldHandler, value);
                    assumedHandler = System.Threading.Interlocked.CompareExchange<FormClosedEvent>(ref formClosedHandler, newHandler, oldHandler);
                } while (assumedHandler != oldHandler);
            }

            remove
            {
                FormClosedEvent oldHandler, assumedHandler = formClosedHandler;
                do
                {
                    oldHandler = assumedHandler;
                    // Same retry pattern as add, but with Delegate.Remove; removing a handler that
                    // isn't subscribed leaves the chain unchanged.
                    FormClosedEvent newHandler = (FormClosedEvent)Delegate.Remove(oldHandler, value);
                    assumedHandler = System.Threading.Interlocked.CompareExchange<FormClosedEvent>(ref formClosedHandler, newHandler, oldHandler);
                } while (assumedHandler != oldHandler);
            }
        }

        public GridConfig Config { get; protected set; }
        private Form form;
        /// <summary>
        /// Keyed by LineId so OK_Pressed can find the parameter for each generated row; a duplicate
        /// LineId in the config makes Add throw in the constructor.
        /// </summary>
        private Dictionary<int, GridConfig.GridParameter> parameters = new Dictionary<int, GridConfig.GridParameter>();
        /// <summary>
        /// Line ids that actually got a row on the form, in creation order; parameters that already
        /// had a value are not in here and are never rewritten.
        /// </summary>
        private List<int> paramLineIdList = new List<int>();
        /// <summary>
        /// Edit boxes whose DesignValue is in braces; their choose-from-list is attached in Show,
        /// after the form is loaded.
        /// </summary>
        private Dictionary<TextEdit, string> cflList = new Dictionary<TextEdit, string>();
        /// <summary>
        /// UIDs of check boxes to tick once the form is loaded, since setting Checked here before
        /// Load has no form to act on.
        /// </summary>
        private List<string> checkedCheckBoxes = new List<string>();
        private Form baseForm;
        /// <summary>
        /// Holds the UID of the last edit box created, so focus lands on the bottom text field when
        /// the form opens.
        /// </summary>
        private string focusItem = string.Empty;

        public GridParameterForm(GridConfig config, Form baseForm)
        {
            Config = config;
            this.baseForm = baseForm;
            if (Config != null)
            {
                foreach (var param in config.Parameters)
                {
                    parameters.Add(param.LineId, param);
                }
            }

            CreateForm();
            RegisterHandlers();
        }

        public void Show()
        {
            // Load has to come first; AddCFL and CheckBox.GetFromUID both operate on the loaded
            // form.
            form.Load();
            try
            {
                foreach (var kv in cflList)
                {
                    ParamUtils.AddCFL(kv.Key, kv.Value);
                }

                foreach (var ch in checkedCheckBoxes)
                {
                    var chBox = CheckBox.GetFromUID(form, ch);
                    chBox.Checked = true;
                }
            }
            finally
            {
                // In finally so the form still appears even if attaching a lookup or ticking a box
                // throws.
                form.Visible = true;
                if (!string.IsNullOrEmpty(focusItem))
                {
                    form.ActiveItem = focusItem;
                }
            }
        }

        void RegisterHandlers()
        {
            // Any close, by OK or otherwise, notifies subscribers; callers can tell OK from cancel
            // only by whether the parameters received values.
            form.AddHandler_Close(ModeComponent.FormModes.All, null, (FormClose e) =>
            {
                if (formClosedHandler != null)
                {
                    formClosedHandler();
                }
            });

            // When the form loses activation but the application still reports it as the active
            // form, it re-selects itself so it stays in front.
            form.AddHandler_Deactivate(ModeComponent.FormModes.All, null, (FormDeactivate e) =>
            {
                var activeForm = B1Connector.GetB1Connector().Application.Forms.ActiveForm;
                if (activeForm != null && activeForm.UniqueID == form.UniqueID)
                {
                    e.Form.Select();
                }
            });
        }

        void CreateForm()
        {
            // The UID comes from UniqueStringGenerator so several parameter forms can exist at
            // once.
            form = Form.CreateNewForm("RENROLOR_CUS_GRDPARAM", UniqueStringGenerator.Next());
            form.Value = ModuleUtils.Translate("Parameter Selection");
            form.Width = 330;
            form.SupportedModes = Form.AutoFormMode.Add;
            form.Visible = false;

            // Row counter for layout; it only advances for parameters that get a row, so skipped
            // parameters leave no gap.
            int y = 0;
            //Create parameter data
            foreach (var param in Config.Parameters)
            {
                if(!param.HasValue)
                {
                    Label l = Label.CreateNew("L_" + param.LineId);
                    l.Left = 5;
                    l.Width = 160;
                    // Rows are 20 pixels apart starting at 10, e.g. rows 0, 1, 2 sit at tops 10,
                    // 30 and 50.
                    l.Top = 10 + y * 20;
                    l.Value = LayoutHelper.LD.ReplaceTextParam(param.ParamDesc);
                    form.AddItem(l);

                    Item.ItemType ctrlType = Item.ItemType.EditText;
                    Item item;
                    // The data source and the input share the LineId suffix ("DS_" and "T_"),
                    // which is how OK_Pressed pairs them again.
                    string dsUID = "DS_" + param.LineId;
                    UserDatasource ds = UserDatasource.CreateNew(dsUID);
                    // Short text is the default; the branch below can change it to Date or rate
                    // depending on the placeholder type.
                    ds.DataSourceType = UserDatasource.DataType.dt_SHORT_TEXT;
                    // Zenterel syntax takes the type from the Parameter placeholder and falls
                    // back to DesignValue; "D" gives Date, "N" gives Float, anything else stays
                    // Alpha.
                    if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                    {
                        // The Parameter placeholder wins; DesignValue is only consulted when the
                        // placeholder yields no type.
                        string dataType = ParamUtils.GetDataTypeFromPlaceholder(param.Parameter);
                        if(string.IsNullOrEmpty(dataType))
                        {
                            dataType = ParamUtils.GetDataTypeFromPlaceholder(param.DesignValue);
                        }
                        if (dataType == "D")
                        {
                            ds.DataSourceType = UserDatasource.DataType.Date;
                        }
                        else if (dataType == "N")
                        {
                            ds.DataSourceType = UserDatasource.DataType.dt_RATE;
                        }
                    }
                    else if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                    {
                        DesignerParameter designerParam = DesignerParameter.GetParameter(param.Parameter);
                        if(designerParam != null)
                        {
                            switch(designerParam.Type)
                            {
                                case DesignerParameter.ParamType.Date:
                                    ds.DataSourceType = UserDatasource.DataType.Date;
                                    break;
                                case DesignerParameter.ParamType.Numeric:
                                    ds.DataSourceType = UserDatasource.DataType.Number;
                                    break;
                            }
                        }

                        if (param.DesignValue.StartsWith("[") && param.DesignValue.EndsWith("]"))
                        {
                            if (param.DesignValue == "[N;@N;Y;@Y]" || param.DesignValue == "[Y;@Y;N;@N]")
                            {
                                ctrlType = Item.ItemType.CheckBox;
                            }
                            else
                            {
                                ctrlType = Item.ItemType.ComboBox;
                            }
                        }
                    }
                    form.AddUserDatasource(ds);

                    // Every input kind is placed at left 160 on the same top as its label, so
                    // label and control line up on one row.
                    if(ctrlType == Item.ItemType.EditText)
                    {
                        TextEdit tb = TextEdit.CreateNew("T_" + param.LineId);
                        tb.Left = 160;
                        tb.Width = 150;
                        tb.Top = l.Top;
                        tb.Height = 17;
                        tb.DataBind = DataBind.CreateNew(dsUID);
                        tb.DataBind.DataBound = true;
                        tb.AffectsFormMode = false;

                        if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                        {
                            if(param.DesignValue.StartsWith("{") && param.DesignValue.EndsWith("}"))
                            {
                                // A brace-wrapped DesignValue is a lookup spec rather than a
                                // default value, so the box stays empty and gets a
                                // choose-from-list later.
                                cflList.Add(tb, param.DesignValue);
                            }
                            else
                            {
                                // Otherwise the default value is resolved against the calling form
                                // and prefilled.
                                tb.Value = ParamUtils.ResolveDesignerParameterValue(baseForm, param.DesignValue);
                            }
                        }
                        form.AddItem(tb);
                        // Overwritten on every edit box, so only the last one keeps focus.
                        focusItem = tb.UniqueID;
                    }
                    else if (ctrlType == Item.ItemType.CheckBox)
                    {
                        CheckBox cb = CheckBox.CreateNew("T_" + param.LineId);
                        cb.Left = 160;
                        cb.Width = 150;
                        cb.Top = l.Top;
                        cb.Height = 17;
                        cb.DataBind = DataBind.CreateNew(dsUID);
                        cb.DataBind.DataBound = true;
                        cb.AffectsFormMode = false;

                        form.AddItem(cb);

                        if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                        {
                            // A resolved default of exactly "Y" ticks the box; any other value
                            // leaves it unchecked.
                            string val = ParamUtils.ResolveDesignerParameterValue(baseForm, param.DesignValue);
                            if(val == "Y")
                            {
                                checkedCheckBoxes.Add(cb.UniqueID);
                            }
                        }
                    }
                    else if (ctrlType == Item.ItemType.ComboBox)
                    {
                        ComboBox cb = ComboBox.CreateNew("T_" + param.LineId);
                        cb.Left = 160;
                        cb.Width = 150;
                        cb.Top = l.Top;
                        cb.Height = 17;
                        cb.DataBind = DataBind.CreateNew(dsUID);
                        cb.DataBind.DataBound = true;
                        cb.AffectsFormMode = false;

                        if (Config.ParamSyntax == GridConfig.ParamSyntaxType.Designer)
                        {
                            // The bracketed DesignValue is turned into the combo's selectable
                            // values.
                            cb.ValidValues = ParamUtils.CreateValidValues(param.DesignValue);
                        }

                        form.AddItem(cb);
                    }
                    paramLineIdList.Add(param.LineId);
                    y++;
                }
            }

            //Create buttons
            var okBtn = Button.CreateNew("OK");
            okBtn.Left = 5;
            // The buttons sit one row below the last input, e.g. with 3 rows the top is 40 + 3 *
            // 20 = 100.
            okBtn.Top = 40 + y * 20;
            okBtn.Value = "OK";
            form.AddItem(okBtn);
            // Only OK gets a press handler here; the button with UID "2" is added without one.
            okBtn.AddHandler_ItemPressed(ModeComponent.FormModes.All, new ItemPressedEventHandler(OK_Pressed));

            var cancelBtn = Button.CreateNew("2");
            cancelBtn.Left = 80;
            cancelBtn.Top = okBtn.Top;
            form.AddItem(cancelBtn);

            // Leaves 60 pixels below the buttons; with 3 rows the height is 160.
            form.Height = okBtn.Top + 60;
            if(baseForm != null)
            {
                // Centres on the calling form, e.g. left 100 and width 800 give 100 + 400 - 165 =
                // 335.
                form.Left = baseForm.Left + baseForm.Width / 2 - form.Width / 2;
                form.Top = baseForm.Top + baseForm.Height / 2 - form.Height / 2;
            }
            else
            {
                int desktopWidth = B1Connector.GetB1Connector().Application.Desktop.Width;
                int desktopHeight = B1Connector.GetB1Connector().Application.Desktop.Height;
                form.Left = desktopWidth / 2 - form.Width / 2;
                // Without a calling form it centres on the desktop, shifted 50 pixels upward.
                form.Top = desktopHeight / 2 - form.Height / 2 -50;
            }
        }

        private void OK_Pressed(ItemPressed e)
        {
            try
            {
                foreach (int lineId in paramLineIdList)
                {
                    UserDatasource ds = UserDatasource.GetFromUID(form, "DS_" + lineId);
                    Item tbItem = Item.GetFromUID(form, "T_" + lineId);
                    // Indexing throws if the line id is missing, but every id in paramLineIdList
                    // came from Config.Parameters, which also filled this dictionary.
                    var param = parameters[lineId];
                    switch(ds.DataSourceType)
                    {
                        case UserDatasource.DataType.Number:
                            // Invariant culture keeps a decimal point regardless of user locale,
                            // e.g. 1234.5 becomes "1234.5".
                            param.Value = ((TextEdit)tbItem).ValueAsDecimal.ToString(CultureInfo.InvariantCulture);
                            break;
                        case UserDatasource.DataType.Date:
                            // Dates are stored as eight-digit year, month, day strings with no
                            // separators.
                            param.Value = ((TextEdit)tbItem).ValueAsDate.ToString("yyyyMMdd");
                            break;
                        default:
                            param.Value = GetItemValueAsString(tbItem);
                            break;
                    }
                }
                // Closing fires the close handler and so FormClosed, only after every value has
                // been written.
                this.form.Close();
            }
            catch (Exception ex)
            {
                // On any conversion failure the form stays open with an error in the status bar,
                // and values written before the failure remain set.
                ModuleUtils.Log(ex);
                StatusBar.WriteError(ModuleUtils.Translate("Failed to read parameter"));
            }
        }

        /// <summary>
        /// Maps each input type to text: edit and combo boxes return their value, check boxes
        /// return "Y" or "N", and any other item type gives an empty string.
        /// </summary>
        private string GetItemValueAsString(Item item)
        {
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    return ((TextEdit)item).Value;

                case Item.ItemType.CheckBox:
                    if (((CheckBox)item).Checked == false)
                    {
                        return "N";
                    }

                    return "Y";

                case Item.ItemType.ComboBox:
                    return ((ComboBox)item).Value;
            }

            return string.Empty;
        }
    }
}
