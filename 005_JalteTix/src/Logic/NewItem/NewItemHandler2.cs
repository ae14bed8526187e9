/*
 * Adds configured extra fields to SAP Business One forms at run time and keeps their combo-box
 * value lists in step with linked user tables. AddItems fills a per-form-type map from NewItem
 * definitions. Global_ItemEvent reacts to a form's after-action load: CreateXML turns that form
 * type's entries into batch XML of labels, inputs and linked buttons, which LoadBatchActions
 * applies. On the next activate or qualifying focus event, HandleFormActivate attaches
 * choose-from-list queries, deactivates the new inputs and restores the pane level. The single
 * instance returned by GetNewItemHandler carries loadEvent and paneLevel between those two events,
 * for whichever form loaded last. The static pair HandleComboBoxDefineNewClicked and
 * HandleFormClose opens the menu for a combo box's linked table and, when that form closes,
 * reloads the combo box's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalteTix.Logic.NewItem
{
    /// <summary>
    /// Singleton handler; obtain it through GetNewItemHandler, call AddItems before forms load, and
    /// route every UI item event to Global_ItemEvent.
    /// </summary>
    internal class NewItemHandler2
    {
        /// <summary>
        /// Pane level read from the form right after the batch XML is applied in HandleFormLoad and
        /// written back in HandleFormActivate. One value is shared by all forms, so it belongs to
        /// the most recently loaded one.
        /// </summary>
        private int paneLevel = 1;

        /// <summary>
        /// Keyed by form type, then by "RENROLOR_UTIL_P" + item name + ItemUID. Filled by AddItems,
        /// which clears it first.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, NewItem>> xmlReplacerList;
        /// <summary>
        /// Lazily created single instance; see GetNewItemHandler.
        /// </summary>
        private static NewItemHandler2 nih;
        /// <summary>
        /// Set after a batch load and cleared at the start of HandleFormActivate, so the
        /// activate-time work runs once per load. It is one flag for all forms, not one per form.
        /// </summary>
        private bool loadEvent;
        /// <summary>
        /// Width in pixels given to every linked button created in CreateXML.
        /// </summary>
        private readonly int linkedButtonLength;
        /// <summary>
        /// Offset subtracted from the input's left edge to place the linked button, so the button
        /// sits two pixels clear of its own width (10 + 2 = 12).
        /// </summary>
        private readonly int linkedButtonDistanceToTextField;
        /// <summary>
        /// Combo box whose value list HandleFormClose rebuilds. It is set by
        /// HandleComboBoxDefineNewClicked, and a later click replaces it before an earlier table
        /// form closes.
        /// </summary>
        private static SwissAddonFramework.UI.Components.ComboBox currentComboBox;

        /// <summary>
        /// Private so that instances come only from GetNewItemHandler. With the button length of
        /// 10, the distance to the text field becomes 12.
        /// </summary>
        private NewItemHandler2()
        {
            xmlReplacerList = new Dictionary<string, Dictionary<string, NewItem>>();
            linkedButtonLength = 10;
            linkedButtonDistanceToTextField = linkedButtonLength + 2;
        }

        /// <summary>
        /// Runs after a form has loaded. If its form type has queued items, builds and applies the
        /// add-items batch, then arms loadEvent for HandleFormActivate.
        /// </summary>
        private void HandleFormLoad(SAPbouiCOM.ItemEvent pval)
        {
            // no form open anymore
            if (pval.FormTypeEx == "0")
            {
                return;
            }

            // Form types with no entries, or an empty entry map, are left untouched and do not arm
            // loadEvent.
            if (xmlReplacerList.ContainsKey(pval.FormTypeEx) && xmlReplacerList[pval.FormTypeEx].Count != 0)
            {
                var batchStr = CreateXML(pval);
                // LoadBatchActions takes the XML by ref, hence the local variable.
                SwissAddonFramework.B1Connector.GetB1Connector().Application.LoadBatchActions(ref batchStr);

                // Set only after the batch was applied; if CreateXML or the load throws, the
                // exception reaches Global_ItemEvent and loadEvent stays unchanged.
                loadEvent = true;
                // Read after the new items exist, so HandleFormActivate can put the form back on
                // this pane after its own changes.
                paneLevel = SwissAddonFramework.UI.Components.Form.GetFormFromUID(pval.FormUID).PaneLevel;
            }
        }

        /// <summary>
        /// Second phase after a load: wires up choose-from-list dialogs for queried text edits and
        /// takes focus off the new inputs. It only acts when HandleFormLoad armed loadEvent and the
        /// form type still has entries.
        /// </summary>
        private void HandleFormActivate(SAPbouiCOM.ItemEvent pval)
        {
            // no form open anymore
            if (pval.FormTypeEx == "0")
            {
                return;
            }

            if (loadEvent && xmlReplacerList.ContainsKey(pval.FormTypeEx) && xmlReplacerList[pval.FormTypeEx].Count != 0)
            {
                // Cleared before any work, so a failure partway through does not cause a retry on
                // the next focus event.
                loadEvent = false;

                var form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(pval.FormUID);
                // The form stays frozen while items are changed and is unfrozen after the pane
                // level is restored.
                form.Freeze(true);
                foreach (var newItem in xmlReplacerList[pval.FormTypeEx].Values)
                {
                    // Each item has its own try, so one missing or mistyped item is logged and the
                    // rest are still processed.
                    try
                    {
                        if (newItem.ItemType == ItemType.TEXTEDIT)
                        {
                            if (!string.IsNullOrEmpty(newItem.Query))
                            {
                                // Column name passed to the ChooseFromList constructor as the
                                // column to use from the query result.
                                var columnDescription = "VALUE";
                                var textEdit = SwissAddonFramework.UI.Components.TextEdit.GetFromUID(form, newItem.ItemUID);
                                var cfl = new SwissAddonFramework.UI.Dialogs.ChooseFromList(
                                    new SwissAddonFramework.UI.Dialogs.ChooseFromList.DefaultSQLQuery(newItem.Query), columnDescription, true, false, textEdit);

                                // Copied into locals so the lambda below captures this form's UID
                                // and query, not the loop variable.
                                var formUID = form.UniqueID;
                                var parameterQuery = new System.Text.StringBuilder(newItem.Query);
                                // Masks the [%constraint], [%ordercolumn] and [%order] tokens
                                // before the show handler runs the parameter replacement on this
                                // text.
                                ReplaceQueryTokens(parameterQuery);

                                // Each time the dialog is shown, the stored query is rerun through
                                // ParameterReader.ReplaceStringParameter with the form's current
                                // values. The masked tokens are then restored, so they reach
                                // cfl.Query in their original [%...] form.
                                cfl.ChooseFromListShowInstanceEvent += new SwissAddonFramework.UI.Dialogs.ChooseFromList.ChooseFromListShowInstanceHandler((e) =>
                                {
                                    var query = new System.Text.StringBuilder(SwissAddonFramework.Utils.ParameterReader.ReplaceStringParameter(formUID, parameterQuery.ToString()));
                                    RestoreQueryTokens(query);
                                    cfl.Query.Query = query.ToString();
                                });
                            }
                            // Deactivation applies only to visible items on the selected form.
                            // Text edits, combo boxes and extended texts are cast to their own
                            // component types, and checkboxes are skipped.
                            if (form.Items[newItem.ItemUID.ToString()].Visible && form.Selected)
                            {
                                ((SwissAddonFramework.UI.Components.TextEdit)form.Items[newItem.ItemUID.ToString()]).Active = false;
                            }
                        }
                        else if (newItem.ItemType == ItemType.COMBOBOX)
                        {
                            if (form.Items[newItem.ItemUID.ToString()].Visible && form.Selected)
                            {
                                ((SwissAddonFramework.UI.Components.ComboBox)form.Items[newItem.ItemUID.ToString()]).Active = false;
                            }
                        }
                        else if (newItem.ItemType == ItemType.EXTENDEDTEXT)
                        {
                            if (form.Items[newItem.ItemUID.ToString()].Visible && form.Selected)
                            {
                                ((SwissAddonFramework.UI.Components.ExtendedTextEdit)form.Items[newItem.ItemUID.ToString()]).Active = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                    }
                }
                // Writes back the level saved in HandleFormLoad.
                form.PaneLevel = paneLevel;
                form.Freeze(false);
            }
        }

        /// <summary>
        /// Swaps each [%...] token, matched case-insensitively, for a %%%...%%% marker. For
        /// example, "WHERE x [%Constraint]" becomes "WHERE x %%%CONSTRAINT%%%".
        /// </summary>
        private void ReplaceQueryTokens(System.Text.StringBuilder query)
        {
            Replace(query, @"\[\%constraint\]", "%%%CONSTRAINT%%%");
            Replace(query, @"\[\%ordercolumn\]", "%%%ORDERCOLUMN%%%");
            Replace(query, @"\[\%order\]", "%%%ORDER%%%");
        }

        /// <summary>
        /// Reverse of ReplaceQueryTokens: each %%%...%%% marker is turned back into its lower-case
        /// [%...] token.
        /// </summary>
        private void RestoreQueryTokens(System.Text.StringBuilder query)
        {
            Replace(query, @"\%\%\%CONSTRAINT\%\%\%", "[%constraint]");
            Replace(query, @"\%\%\%ORDERCOLUMN\%\%\%", "[%ordercolumn]");
            Replace(query, @"\%\%\%ORDER\%\%\%", "[%order]");
        }

        /// <summary>
        /// Matches are found in a snapshot of the builder's text. StringBuilder.Replace then swaps
        /// every literal occurrence of each match's text, so repeated or differently cased tokens
        /// are all handled.
        /// </summary>
        private void Replace(System.Text.StringBuilder input, string pattern, string replacement)
        {
            var regEx = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (System.Text.RegularExpressions.Match match in regEx.Matches(input.ToString()))
            {
                input.Replace(match.Value, replacement);
            }
        }

        /// <summary>
        /// Builds the batch XML
        /// Application/forms/action[type=update]/form[uid]/items/action[type=add] and adds, for
        /// every queued NewItem of the event's form type, an optional label, the input item and an
        /// optional linked button. Positions may be relative to a reference item, and combo boxes
        /// get value lists read from the database.
        /// </summary>
        private string CreateXML(SAPbouiCOM.ItemEvent pVal)
        {
            var xDoc = new System.Xml.XmlDocument();

            // <Application>
            var application = xDoc.CreateElement("Application");
            _ = xDoc.AppendChild(application);

            // <forms>
            var forms = xDoc.CreateElement("forms");
            _ = application.AppendChild(forms);

            // <action type="update">
            var action = xDoc.CreateElement("action");
            var actionType = xDoc.CreateAttribute("type");
            actionType.Value = "update";
            _ = action.Attributes.Append(actionType);
            _ = forms.AppendChild(action);

            // <form uid="">
            var form = xDoc.CreateElement("form");
            _ = action.AppendChild(form);

            // The uid is the runtime FormUID of the event, so the update targets the instance that
            // just loaded, not every form of that type.
            var uid = xDoc.CreateAttribute("uid");
            uid.Value = pVal.FormUID;
            _ = form.Attributes.Append(uid);
            _ = action.AppendChild(form);

            // <itmes>
            var items = xDoc.CreateElement("items");
            _ = form.AppendChild(items);

            // <action type="add">
            var actionItems = xDoc.CreateElement("action");
            var actionItemsType = xDoc.CreateAttribute("type");
            actionItemsType.Value = "add";
            _ = actionItems.Attributes.Append(actionItemsType);
            _ = items.AppendChild(actionItems);

            // Iterates the per-form-type map that AddItems built. The caller has already checked
            // that the key exists.
            foreach (NewItem newItem in xmlReplacerList[pVal.FormTypeEx].Values)
            {
                // Layout values are strings and are used as written unless the item names a
                // reference item, in which case GetNewPosition resolves them.
                var left = newItem.Left;
                var leftForStaticText = newItem.Left;
                var top = newItem.Top;
                var descriptionLength = newItem.DescriptionLength;
                var width = newItem.Width;
                var height = newItem.Height;

                // resize form values based upon reference item
                if (!string.IsNullOrEmpty(newItem.RefItem))
                {
                    // Positions become relative to the reference item. Left and top are offset
                    // from its left and top, while width, height and description length are offset
                    // from its width or height.
                    var refItem = SwissAddonFramework.UI.Components.Item.GetFromUID(SwissAddonFramework.UI.Components.Form.GetFormFromUID(pVal.FormUID), newItem.RefItem);
                    left = GetNewPosition(newItem.Left, refItem.Left, refItem.Width, refItem.Height);
                    leftForStaticText = left;
                    top = GetNewPosition(newItem.Top, refItem.Top, refItem.Width, refItem.Height);
                    // The description length is resolved against the reference item's width, the
                    // same base used for the item width.
                    descriptionLength = GetNewPosition(newItem.DescriptionLength, refItem.Width, refItem.Width, refItem.Height);
                    width = GetNewPosition(newItem.Width, refItem.Width, refItem.Width, refItem.Height);
                    height = GetNewPosition(newItem.Height, refItem.Height, refItem.Width, refItem.Height);

                    SwissAddonFramework.UI.Components.Item sizeReferenceItem = null;
                    // If the reference item is linked to another item, left and width are
                    // recomputed from that linked item. This makes left differ from
                    // leftForStaticText, which changes how the input and the linked button are
                    // placed further down.
                    var refLinkedUID = refItem.LinkTo;
                    if (!string.IsNullOrEmpty(refLinkedUID))
                    {
                        sizeReferenceItem = SwissAddonFramework.UI.Components.Item.GetFromUID(SwissAddonFramework.UI.Components.Form.GetFormFromUID(pVal.FormUID), refLinkedUID);
                        left = GetNewPosition(newItem.Left, sizeReferenceItem.Left, sizeReferenceItem.Width, sizeReferenceItem.Height);
                        width = GetNewPosition(newItem.Width, sizeReferenceItem.Width, refItem.Width, refItem.Height);
                    }
                }

                // Checkboxes get no separate label, because their description is shown as their
                // own caption.
                if (newItem.ItemType != ItemType.CHECKBOX)
                {
                    // add static text
                    var textItem = xDoc.CreateElement("item");
                    var textItemUID = xDoc.CreateAttribute("uid");
                    // Label UID is the item UID plus "L", for example "U_X" gives "U_XL". The
                    // label is linked to its input through linkto.
                    var textItemUIDValue = $"{newItem.ItemUID}L";
                    textItemUID.Value = textItemUIDValue;
                    _ = textItem.Attributes.Append(textItemUID);

                    // Type code for the static-text label.
                    AddAttribute(xDoc, textItem, "type", "8");
                    AddAttribute(xDoc, textItem, "left", leftForStaticText);
                    AddAttribute(xDoc, textItem, "tab_order", "99");
                    // The label's width is the description length, and the input is later placed
                    // right after it.
                    AddAttribute(xDoc, textItem, "width", descriptionLength);
                    AddAttribute(xDoc, textItem, "top", top);
                    AddAttribute(xDoc, textItem, "height", height);
                    // The label follows its input's visibility, enabled state and pane range.
                    AddAttribute(xDoc, textItem, "visible", newItem.Invisible ? "0" : "1");
                    AddAttribute(xDoc, textItem, "enabled", newItem.Disable ? "0" : "1");
                    AddAttribute(xDoc, textItem, "from_pane", newItem.From_pane);
                    AddAttribute(xDoc, textItem, "to_pane", newItem.To_pane);
                    AddAttribute(xDoc, textItem, "disp_desc", "0");
                    AddAttribute(xDoc, textItem, "right_just", "0");
                    AddAttribute(xDoc, textItem, "description", newItem.Description);
                    AddAttribute(xDoc, textItem, "linkto", newItem.ItemUID);
                    AddAttribute(xDoc, textItem, "forecolor", "-1");
                    AddAttribute(xDoc, textItem, "backcolor", "-1");
                    AddAttribute(xDoc, textItem, "text_style", "0");
                    AddAttribute(xDoc, textItem, "font_size", "-1");
                    AddAttribute(xDoc, textItem, "supp_zeros", "0");
                    AddAttribute(xDoc, textItem, "AffectsFormMode", "0");
                    // In right-to-left languages right_just is appended again with "1".
                    // XmlAttributeCollection.Append removes an attribute of the same name first,
                    // so the later value is the one written.
                    if (ModuleUtils.RTLLanguage)
                    {
                        AddAttribute(xDoc, textItem, "right_just", "1");
                    }

                    _ = actionItems.AppendChild(textItem);

                    // <AutoManagedAttribute/>
                    var xmlSubStatic = xDoc.CreateElement("AutoManagedAttribute");
                    _ = textItem.AppendChild(xmlSubStatic);

                    // <specific caption="">
                    var xmlSubSpecificSub0 = xDoc.CreateElement("specific");
                    _ = textItem.AppendChild(xmlSubSpecificSub0);

                    // The label shows the item's description as its caption.
                    var caption = xDoc.CreateAttribute("caption");
                    caption.Value = newItem.Description;
                    _ = xmlSubSpecificSub0.Attributes.Append(caption);
                }

                // <item uid="">
                var xmlSub0 = xDoc.CreateElement("item");
                var attSub0 = xDoc.CreateAttribute("uid");
                attSub0.Value = newItem.ItemUID.ToString();
                _ = xmlSub0.Attributes.Append(attSub0);

                // Each supported ItemType maps to its own type code; an ItemType outside these
                // four gets no type attribute.
                if (newItem.ItemType == ItemType.TEXTEDIT)
                {
                    AddAttribute(xDoc, xmlSub0, "type", "16");
                }
                else if (newItem.ItemType == ItemType.COMBOBOX)
                {
                    AddAttribute(xDoc, xmlSub0, "type", "113");
                }
                else if (newItem.ItemType == ItemType.EXTENDEDTEXT)
                {
                    AddAttribute(xDoc, xmlSub0, "type", "118");
                }
                else if (newItem.ItemType == ItemType.CHECKBOX)
                {
                    AddAttribute(xDoc, xmlSub0, "type", "121");
                }

                // TryParse leaves 0 when the string is empty or not numeric, so an unparsable left
                // or description length counts as 0 in the sums below.
                var leftAsInteger = 0;
                _ = int.TryParse(left, out leftAsInteger);
                var heightAsInteger = 0;
                // heightAsInteger holds the parsed description length, not the height.
                _ = int.TryParse(descriptionLength, out heightAsInteger);

                // hide text description if it is a checkbox because it will be the label for the checkbox
                var hideTextDescription = newItem.ItemType == ItemType.CHECKBOX ? "0" : "1";

                // When left was not recomputed from a linked item, the input starts after its
                // label. For example, left "10" and description length "80" give "90". Otherwise
                // the recomputed left is used as is.
                AddAttribute(xDoc, xmlSub0, "left", left == leftForStaticText ? (leftAsInteger + heightAsInteger).ToString() : left);
                AddAttribute(xDoc, xmlSub0, "tab_order", newItem.TabOrder);
                AddAttribute(xDoc, xmlSub0, "width", width);
                AddAttribute(xDoc, xmlSub0, "top", top);
                AddAttribute(xDoc, xmlSub0, "height", height);
                AddAttribute(xDoc, xmlSub0, "visible", newItem.Invisible ? "0" : "1");
                AddAttribute(xDoc, xmlSub0, "enabled", newItem.Disable ? "0" : "1");
                AddAttribute(xDoc, xmlSub0, "from_pane", newItem.From_pane);
                AddAttribute(xDoc, xmlSub0, "to_pane", newItem.To_pane);
                AddAttribute(xDoc, xmlSub0, "disp_desc", hideTextDescription);
                AddAttribute(xDoc, xmlSub0, "right_just", "0");
                // AddAttribute skips empty values, so these empty description and linkto
                // attributes are never written.
                AddAttribute(xDoc, xmlSub0, "description", "");
                AddAttribute(xDoc, xmlSub0, "linkto", "");
                AddAttribute(xDoc, xmlSub0, "forecolor", "-1");
                AddAttribute(xDoc, xmlSub0, "backcolor", "-1");
                AddAttribute(xDoc, xmlSub0, "text_style", "0");
                AddAttribute(xDoc, xmlSub0, "font_size", "-1");
                AddAttribute(xDoc, xmlSub0, "supp_zeros", "0");
                AddAttribute(xDoc, xmlSub0, "AffectsFormMode", newItem.AffectsFormMode ? "1" : "0");
                if (ModuleUtils.RTLLanguage)
                {
                    AddAttribute(xDoc, xmlSub0, "right_just", "1");
                }

                _ = actionItems.AppendChild(xmlSub0);

                // <AutoManagedAttribute/>
                var xmlSub2 = xDoc.CreateElement("AutoManagedAttribute");
                _ = xmlSub0.AppendChild(xmlSub2);

                // <specific caption="">
                var xmlSub3 = xDoc.CreateElement("specific");
                _ = xmlSub0.AppendChild(xmlSub3);

                // The input's tab order goes on the specific element as well as on the item.
                var attSub3 = xDoc.CreateAttribute("TabOrder");
                attSub3.Value = newItem.TabOrder;
                _ = xmlSub3.Attributes.Append(attSub3);

                // Marks whether the item may be data-bound. Combo boxes set it only when at least
                // one value row came from the database, and all other types set it
                // unconditionally.
                var dbd = false;
                if (newItem.ItemType == ItemType.COMBOBOX)
                {
                    var xmlSub3_2 = xDoc.CreateAttribute("AffectsFormMode");
                    xmlSub3_2.Value = newItem.AffectsFormMode ? "1" : "0";
                    _ = xmlSub3.Attributes.Append(xmlSub3_2);

                    var xmlSubValidValues = xDoc.CreateElement("ValidValues");
                    var xmlSubValidValues_action = xDoc.CreateElement("action");
                    var xmlSubValidValues_att = xDoc.CreateAttribute("type");
                    xmlSubValidValues_att.Value = "add";
                    _ = xmlSubValidValues_action.Attributes.Append(xmlSubValidValues_att);

                    // ValidValues
                    var udt = "";
                    // First source for combo values: the value list stored for the field, looked
                    // up by table and by the alias without its first two characters. The alias
                    // must be at least two characters long or Substring throws. Quotes are doubled
                    // inside the literals.
                    if (!string.IsNullOrEmpty(newItem.Source) && !string.IsNullOrEmpty(newItem.Alias))
                    {
                        udt = QueryUtils.FormatQuery(@"
                            SELECT * 
                            FROM UFD1 
                            WHERE [TableID]='" + newItem.Source.Replace("'", "''") + @"' AND [FieldID] =
                                (SELECT TOP 1 [FieldID] FROM CUFD WHERE [TableID] = '" + newItem.Source.Replace("'", "''") + @"' AND [AliasID] = '" + newItem.Alias.Substring(2).Replace("'", "''") + @"')");
                    }

                    if (!string.IsNullOrEmpty(udt))
                    {
                        // Each row becomes a ValidValue with FldValue as value and Descr as
                        // description. The reader is disposed in finally even if a row fails.
                        var dbReaderSub = QueryUtils.ExecuteReader(udt);
                        try
                        {
                            while (dbReaderSub.Read())
                            {
                                var xmlSubValidValues_Val = xDoc.CreateElement("ValidValue");
                                var xmlSubValidValues_Val_att0 = xDoc.CreateAttribute("value");
                                xmlSubValidValues_Val_att0.Value = dbReaderSub["FldValue"].ToString();
                                _ = xmlSubValidValues_Val.Attributes.Append(xmlSubValidValues_Val_att0);
                                var xmlSubValidValues_Val_att1 = xDoc.CreateAttribute("description");
                                xmlSubValidValues_Val_att1.Value = dbReaderSub["Descr"].ToString();
                                _ = xmlSubValidValues_Val.Attributes.Append(xmlSubValidValues_Val_att1);
                                _ = xmlSubValidValues_action.AppendChild(xmlSubValidValues_Val);
                                dbd = true;
                            }
                        }
                        finally
                        {
                            if (dbReaderSub != null)
                            {
                                ((IDisposable)dbReaderSub).Dispose();
                            }
                        }
                    }

                    // UDT
                    if (!dbd)
                    {
                        var udt2 = "";
                        if (!string.IsNullOrEmpty(newItem.Source) && !string.IsNullOrEmpty(newItem.Alias))
                        {
                            udt2 = QueryUtils.FormatQuery(@"SELECT TOP 1 [RTable] FROM CUFD WHERE [TableID] = '" + newItem.Source.Replace("'", "''") + @"' AND [AliasID] = '" + newItem.Alias.Substring(2).Replace("'", "''") + @"'");
                        }

                        if (!string.IsNullOrEmpty(udt2))
                        {
                            var dbReaderSub = QueryUtils.ExecuteReader(udt2);
                            try
                            {
                                if (dbReaderSub.Read())
                                {
                                    // A blank entry comes first, so the combo box can be left
                                    // empty.
                                    var xmlSubValidValues_Val = xDoc.CreateElement("ValidValue");
                                    var xmlSubValidValues_Val_att0 = xDoc.CreateAttribute("value");
                                    xmlSubValidValues_Val_att0.Value = "";
                                    _ = xmlSubValidValues_Val.Attributes.Append(xmlSubValidValues_Val_att0);
                                    var xmlSubValidValues_Val_att1 = xDoc.CreateAttribute("description");
                                    xmlSubValidValues_Val_att1.Value = "";
                                    _ = xmlSubValidValues_Val.Attributes.Append(xmlSubValidValues_Val_att1);
                                    _ = xmlSubValidValues_action.AppendChild(xmlSubValidValues_Val);

                                    var utdName = dbReaderSub["RTable"].ToString();
                                    // Rows of the linked table, named with the "@" prefix, become
                                    // Code/Name pairs. dbd is set only if this table has at least
                                    // one row.
                                    var utdTable = QueryUtils.ExecuteReader(QueryUtils.FormatQuery("SELECT [Code], [Name] FROM [@" + utdName + "]"));
                                    try
                                    {
                                        while (utdTable.Read())
                                        {
                                            var xmlSubValidValues_Val2 = xDoc.CreateElement("ValidValue");
                                            var xmlSubValidValues_Val_att2_att0 = xDoc.CreateAttribute("value");
                                            xmlSubValidValues_Val_att2_att0.Value = utdTable["Code"].ToString();
                                            _ = xmlSubValidValues_Val2.Attributes.Append(xmlSubValidValues_Val_att2_att0);
                                            var xmlSubValidValues_Val_att2_att1 = xDoc.CreateAttribute("description");
                                            xmlSubValidValues_Val_att2_att1.Value = utdTable["Name"].ToString();
                                            _ = xmlSubValidValues_Val2.Attributes.Append(xmlSubValidValues_Val_att2_att1);
                                            _ = xmlSubValidValues_action.AppendChild(xmlSubValidValues_Val2);
                                            dbd = true;
                                        }
                                    }
                                    finally
                                    {
                                        if (utdTable != null)
                                        {
                                            ((IDisposable)utdTable).Dispose();
                                        }
                                    }

                                    // define new item
                                    var xmlSubValidValues_Val3 = xDoc.CreateElement("ValidValue");
                                    var xmlSubValidValues_Val_att3_att0 = xDoc.CreateAttribute("value");
                                    xmlSubValidValues_Val_att3_att0.Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Define new");
                                    _ = xmlSubValidValues_Val3.Attributes.Append(xmlSubValidValues_Val_att3_att0);
                                    var xmlSubValidValues_Val_att3_att1 = xDoc.CreateAttribute("description");
                                    xmlSubValidValues_Val_att3_att1.Value = SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Define new");
                                    _ = xmlSubValidValues_Val3.Attributes.Append(xmlSubValidValues_Val_att3_att1);
                                    _ = xmlSubValidValues_action.AppendChild(xmlSubValidValues_Val3);
                                }
                            }
                            finally
                            {
                                if (dbReaderSub != null)
                                {
                                    ((IDisposable)dbReaderSub).Dispose();
                                }
                            }
                        }
                    }

                    // The ValidValues element is attached for every combo box, even when no value
                    // was added.
                    _ = xmlSubValidValues.AppendChild(xmlSubValidValues_action);
                    _ = xmlSub3.AppendChild(xmlSubValidValues);
                }
                else
                {
                    // all other item types always have a databind
                    dbd = true;
                }

                // caption
                var xmlSub3_3 = xDoc.CreateAttribute("caption");
                // The caption is the description; for checkboxes this is the visible label text.
                xmlSub3_3.Value = newItem.Description;
                _ = xmlSub3.Attributes.Append(xmlSub3_3);

                // databind
                var xmlSubdatabind = xDoc.CreateElement("databind");
                var xmlSubdatabindSub1 = xDoc.CreateAttribute("databound");
                // Bound only when dbd is true and a table or alias is set. For example, a text
                // edit with Source "X" is bound, while a combo box with no values found is not.
                xmlSubdatabindSub1.Value = dbd && (!string.IsNullOrEmpty(newItem.Source) || !string.IsNullOrEmpty(newItem.Alias)) ? "1" : "0";
                _ = xmlSubdatabind.Attributes.Append(xmlSubdatabindSub1);
                var xmlSubdatabindSub2 = xDoc.CreateAttribute("table");
                xmlSubdatabindSub2.Value = newItem.Source;
                _ = xmlSubdatabind.Attributes.Append(xmlSubdatabindSub2);
                var xmlSubdatabindSub3 = xDoc.CreateAttribute("alias");
                xmlSubdatabindSub3.Value = newItem.Alias;
                _ = xmlSubdatabind.Attributes.Append(xmlSubdatabindSub3);
                _ = xmlSub3.AppendChild(xmlSubdatabind);

                // A linked object type adds a linked-button item with UID suffix "LB", linked to
                // the input.
                if (!string.IsNullOrEmpty(newItem.LinkedObjType))
                {
                    var linkedButton = xDoc.CreateElement("item");
                    var xmlSubLinkedB0 = xDoc.CreateAttribute("uid");
                    xmlSubLinkedB0.Value = $"{newItem.ItemUID}LB";
                    _ = linkedButton.Attributes.Append(xmlSubLinkedB0);

                    var heightAsIntegerForLinkedbutton = 0;
                    _ = int.TryParse(height, out heightAsIntegerForLinkedbutton);

                    AddAttribute(xDoc, linkedButton, "type", "116");
                    // The button sits linkedButtonDistanceToTextField (12) left of the input's
                    // left edge. With left 10 and description length 80 the input is at 90 and the
                    // button at 78. If left was recomputed from a linked item, the button is
                    // placed at that left minus 12.
                    AddAttribute(xDoc, linkedButton, "left", left == leftForStaticText ? (leftAsInteger + heightAsInteger - linkedButtonDistanceToTextField).ToString() : (int.Parse(left) - linkedButtonDistanceToTextField).ToString());
                    AddAttribute(xDoc, linkedButton, "tab_order", "99");
                    AddAttribute(xDoc, linkedButton, "width", linkedButtonLength.ToString());
                    AddAttribute(xDoc, linkedButton, "top", top);
                    // One pixel shorter than the input; an unparsable height counts as 0 and gives
                    // -1.
                    AddAttribute(xDoc, linkedButton, "height", (heightAsIntegerForLinkedbutton - 1).ToString());
                    AddAttribute(xDoc, linkedButton, "visible", "1");
                    AddAttribute(xDoc, linkedButton, "enabled", "1");
                    AddAttribute(xDoc, linkedButton, "from_pane", newItem.From_pane);
                    AddAttribute(xDoc, linkedButton, "to_pane", newItem.To_pane);
                    AddAttribute(xDoc, linkedButton, "disp_desc", "0");
                    AddAttribute(xDoc, linkedButton, "right_just", "0");
                    AddAttribute(xDoc, linkedButton, "description", newItem.Description);
                    AddAttribute(xDoc, linkedButton, "linkto", newItem.ItemUID);
                    AddAttribute(xDoc, linkedButton, "forecolor", "-1");
                    AddAttribute(xDoc, linkedButton, "backcolor", "-1");
                    AddAttribute(xDoc, linkedButton, "text_style", "0");
                    AddAttribute(xDoc, linkedButton, "font_size", "-1");
                    AddAttribute(xDoc, linkedButton, "supp_zeros", "0");
                    AddAttribute(xDoc, linkedButton, "AffectsFormMode", "0");
                    _ = actionItems.AppendChild(linkedButton);

                    // <AutoManagedAttribute/>
                    var autoManagedLinkedB = xDoc.CreateElement("AutoManagedAttribute");
                    _ = linkedButton.AppendChild(autoManagedLinkedB);

                    // <specific linkedObjType="">
                    var specificLinkedB = xDoc.CreateElement("specific");
                    _ = linkedButton.AppendChild(specificLinkedB);

                    var linkedObjType = xDoc.CreateAttribute("LinkedObjectType");
                    linkedObjType.Value = newItem.LinkedObjType;
                    _ = specificLinkedB.Attributes.Append(linkedObjType);
                }
            }

            // The whole document is returned as one string for LoadBatchActions.
            return xDoc.InnerXml;
        }

        /// <summary>
        /// Writes an attribute only when the value is not null or empty, so optional NewItem fields
        /// can be passed without checks.
        /// </summary>
        private void AddAttribute(System.Xml.XmlDocument xdoc, System.Xml.XmlNode item, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var att = xdoc.CreateAttribute(name);
                att.Value = value;
                _ = item.Attributes.Append(att);
            }
        }

        /// <summary>
        /// Resolves a layout string against a reference value. Empty gives the reference itself. A
        /// leading +W/-W/+H/-H term adds or subtracts n times (reference width or height + 1), with
        /// n = 1 when no digits follow. A following +k or -k is then applied, and any other string
        /// is returned unchanged as a fixed value.
        /// </summary>
        private string GetNewPosition(string value, int refValue, int refWidth, int refHeight)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var output = 0;

                // The W/H form is recognised only at the start of the string and only in upper
                // case.
                if (value.StartsWith("+W") || value.StartsWith("-W") || value.StartsWith("+H") || value.StartsWith("-H"))
                {
                    // Groups: sign, W or H, then optional digits. Anything after the digits is
                    // ignored by the match but kept for the +/- step below.
                    var regEx = new System.Text.RegularExpressions.Regex("^(.)([WH])(\\d*).*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Compiled);
                    var match = regEx.Match(value);

                    var symbolGroup = match.Groups[1];
                    var widthHeightGroup = match.Groups[2];
                    var amount = match.Groups[3];
                    var amountValue = 0;
                    _ = int.TryParse(amount.Value, out amountValue);
                    // No digits, or a literal 0, both count as one step, so "+W" means one width.
                    if (amountValue == 0)
                    {
                        amountValue = 1;
                    }
                    // The step includes one extra pixel: with refWidth 80, "+W2" moves 2 × 81 =
                    // 162.
                    var widthHeightValue = widthHeightGroup.Value == "W" ? refWidth + 1 : refHeight + 1;

                    switch (symbolGroup.Value)
                    {
                        case "+":
                            output = refValue + (amountValue * widthHeightValue);
                            break;

                        case "-":
                            output = refValue - (amountValue * widthHeightValue);
                            break;

                        // The sign is always + or - here because of the prefix check above.
                        default:
                            throw new NotSupportedException("This symbol is not supported ( " + symbolGroup.Value + " ).");
                    }

                    // Strips the W/H term so only a trailing offset remains. For example, "+W2+5"
                    // becomes "+5".
                    value = value.Replace(symbolGroup.Value + widthHeightGroup.Value + amount.Value, "");
                }

                // Value is something like "+10"
                if (value.StartsWith("+"))
                {
                    // output == 0 is the test for whether a W/H term was applied. For "+10" with
                    // refValue 100 the result is 110. For "+W2+5" with refValue 100 and refWidth
                    // 80 it is 262 + 5 = 267.
                    if (output == 0)
                    {
                        // int.Parse throws on a non-numeric remainder, such as "+1a".
                        output = refValue + int.Parse(value.Substring(1));
                    }
                    else
                    {
                        output += int.Parse(value.Substring(1));
                    }
                }
                // Value is something like "-10"
                else if (value.StartsWith("-"))
                {
                    // Same as the + branch: "-10" with refValue 100 gives 90.
                    if (output == 0)
                    {
                        output = refValue - int.Parse(value.Substring(1));
                    }
                    else
                    {
                        output -= int.Parse(value.Substring(1));
                    }
                }
                else
                {
                    // Fixed value
                    if (output == 0)
                    {
                        // A plain number such as "50" is returned as written, ignoring the
                        // reference.
                        return value;
                    }
                    else
                    {
                        // result from using width or height (+W2)
                        return output.ToString();
                    }
                }

                return output.ToString();
            }
            else
            {
                // No value was set => use value of new item
                return refValue.ToString();
            }
        }

        /// <summary>
        /// Entry point for all item events. After-action form loads go to HandleFormLoad. After a
        /// load has armed loadEvent, the next after-action FORM_ACTIVATE, or GOT_FOCUS on any item
        /// other than "38", goes to HandleFormActivate. Errors are logged and shown on the status
        /// bar, and BubbleEvent is never changed.
        /// </summary>
        public void Global_ItemEvent(string formUID, ref SAPbouiCOM.ItemEvent pVal, ref bool BubbleEvent)
        {
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
            {
                try
                {
                    HandleFormLoad(pVal);
                }
                catch (Exception exc)
                {
                    ModuleUtils.Log(exc);
                    SwissAddonFramework.Messaging.StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Error in NewItemHandler: " + exc.Message));
                }
            }
            else
            {
                // loadEvent is checked here and again inside HandleFormActivate, where it is
                // cleared.
                if (loadEvent && ((pVal.EventType == SAPbouiCOM.BoEventTypes.et_GOT_FOCUS && pVal.ItemUID != "38") || pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_ACTIVATE))
                {
                    if (!pVal.BeforeAction)
                    {
                        try
                        {
                            HandleFormActivate(pVal);
                        }
                        catch (Exception exc)
                        {
                            ModuleUtils.Log(exc);
                            SwissAddonFramework.Messaging.StatusBar.WriteError(SwissAddonFramework.Language.LanguageManager.T("EVVILIX", "Error in NewItemHandler: " + exc.Message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the instance on first use and returns the same one on every later call.
        /// </summary>
        public static NewItemHandler2 GetNewItemHandler()
        {
            if (nih == null)
            {
                nih = new NewItemHandler2();
            }

            return nih;
        }

        /// <summary>
        /// Replaces all queued items. Definitions failing the permission check are skipped. Comma
        /// lists are split so that one definition yields one NewItem per form type. For example,
        /// FormType "A,B" with Source "X,Y" queues (A,X) and (B,Y).
        /// </summary>
        public void AddItems(List<NewItem> items)
        {
            // Cleared first, so items from an earlier call never mix with the new set.
            xmlReplacerList.Clear();

            foreach (var item in items)
            {
                if (Constants.CheckPermission(item.Permission))
                {
                    var formTypes = item.FormType.Split(',');
                    var sources = item.Source.Split(',');

                    // With a non-empty Source the two lists must have the same count. Otherwise a
                    // message box is shown and the whole call stops, keeping only the entries
                    // queued before this definition.
                    if (formTypes.Length != sources.Length && !string.IsNullOrEmpty(item.Source))
                    {
                        SwissAddonFramework.UI.Dialogs.MessageBox.Show("Please fill in the same amount of formtypes and sources (separated by ',') in the modul 'New Items' ('" + item.Name + "')", "OK");
                        return;
                    }

                    for (var i = 0; i < formTypes.Length; i++)
                    {
                        var formType = formTypes[i].Trim();
                        // With an empty Source, every form type gets an empty source.
                        var source = "";
                        if (!string.IsNullOrEmpty(item.Source))
                        {
                            source = sources[i].Trim();
                        }

                        // Each form type gets its own copy made through SetItem, so changing
                        // FormType and Source does not affect the others.
                        var newItem = new NewItem();
                        newItem.SetItem(item);
                        newItem.FormType = formType;
                        newItem.Source = source;

                        if (!xmlReplacerList.ContainsKey(formType))
                        {
                            xmlReplacerList.Add(newItem.FormType, new Dictionary<string, NewItem>());
                        }

                        // The key joins the prefix, name and item UID. Adding the same name and
                        // UID twice for one form type makes Dictionary.Add throw
                        // ArgumentException.
                        xmlReplacerList[newItem.FormType].Add("RENROLOR_UTIL_P" + newItem.Name + newItem.ItemUID, newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the form for the combo box's linked table and remembers the combo box, so
        /// HandleFormClose can reload its values when that form closes. It does nothing unless the
        /// combo box has both a bound table and an alias.
        /// </summary>
        public static void HandleComboBoxDefineNewClicked(SwissAddonFramework.UI.Components.ComboBox comboBox)
        {
            currentComboBox = comboBox;

            var tableName = comboBox.DataBind.TableName;
            var alias = comboBox.DataBind.Alias;

            if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(alias))
            {
                var udtName = "";
                // Same CUFD lookup as in CreateXML: table name plus the alias without its first
                // two characters.
                var query = QueryUtils.FormatQuery("SELECT TOP 1 [RTable] FROM CUFD WHERE [TableID] = '" + tableName.Replace("'", "''") + "' AND [AliasID] = '" + alias.Substring(2).Replace("'", "''") + "'");
                if (!string.IsNullOrEmpty(query))
                {
                    var dbRead = QueryUtils.ExecuteReader(query);
                    try
                    {
                        if (dbRead.Read())
                        {
                            udtName = dbRead["RTable"].ToString();
                        }
                    }
                    finally
                    {
                        if (dbRead != null)
                        {
                            ((IDisposable)dbRead).Dispose();
                        }
                    }
                }

                // Without a linked table there is no menu to open, so only a debug message is
                // written.
                if (string.IsNullOrEmpty(udtName))
                {
                    SwissAddonFramework.Messaging.Debug.WriteMessage("No linked table name found for combobox. Tablename: " + tableName + " / Alias: " + alias + " / Query: " + query);
                    return;
                }

                // find build udt menu
                var found = false;

                // The linked table's menu entry is searched for under this menu's submenus.
                var mainMenu = SwissAddonFramework.UI.Components.MenuItem.GetFromUID("51200"); // system tools
                for (var i = 0; i < mainMenu.SubMenus.MenuItems.Count; i++)
                {
                    var submain = mainMenu.SubMenus.MenuItems.Values.ElementAt(i);
                    // The first submenu whose Value contains the table name is activated, which
                    // opens its form; the substring test can also match longer names.
                    if (submain.Value.Contains(udtName))
                    {
                        found = true;

                        submain.Activate();

                        break;
                    }
                }

                if (found)
                {
                    // The form activated by the menu is assumed to be the active form now, and the
                    // close handler is attached to it in every form mode.
                    var form = SwissAddonFramework.UI.Components.Form.GetFormFromUID(SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID);
                    form.AddHandler_Close(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, new SwissAddonFramework.UI.EventHandling.ItemEvents.FormCloseEventHandler(HandleFormClose));
                }
                else
                {
                    SwissAddonFramework.Messaging.Debug.WriteMessage("No menu was found for this UDT: " + udtName);
                }
            }
        }

        /// <summary>
        /// Runs when the table form opened from "Define new" closes. It empties currentComboBox and
        /// refills it from the linked table in the same order CreateXML uses. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        private static void HandleFormClose(SwissAddonFramework.UI.EventHandling.ItemEvents.FormClose eventVal)
        {
            try
            {
                // remove all entry
                for (var i = currentComboBox.ValidValues.Values.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        currentComboBox.ValidValues.Remove(i);
                    }
                    catch
                    {
                    }
                }

                // If any entry is left, nothing is added, so the list never mixes old and reloaded
                // values.
                if (currentComboBox.ValidValues.Values.Count != 0)
                {
                    SwissAddonFramework.Messaging.Debug.WriteMessage("Could not remove all combobox entries in NewItemHandler2.");

                    return;
                }
                // The linked table is looked up again from the combo box's binding, not from the
                // table name used when the form was opened.
                var query = QueryUtils.FormatQuery("SELECT TOP 1 [RTable] FROM CUFD WHERE [TableID] = '" + currentComboBox.DataBind.TableName.Replace("'", "''") + "' AND [AliasID] = '" + currentComboBox.DataBind.Alias.Substring(2).Replace("'", "''") + "'");
                var dbRead = QueryUtils.ExecuteReader(query);
                try
                {
                    if (dbRead.Read())
                    {
                        // add empty line
                        currentComboBox.ValidValues.Add("", "");

                        // get combobox value
                        var udtName = dbRead["RTable"].ToString();
                        var dbReadUDTName = QueryUtils.ExecuteReader(QueryUtils.FormatQuery("SELECT [Code], [Name] FROM [@" + udtName + "]"));
                        try
                        {
                            while (dbReadUDTName.Read())
                            {
                                // Rows added to the linked table while its form was open are
                                // included here.
                                currentComboBox.ValidValues.Add(dbReadUDTName["Code"].ToString(), dbReadUDTName["Name"].ToString());
                            }
                        }
                        finally
                        {
                            if (dbReadUDTName != null)
                            {
                                ((IDisposable)dbReadUDTName).Dispose();
                            }
                        }

                        // define new item
                        currentComboBox.ValidValues.Add(SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Define new"), SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Define new"));
                    }
                }
                finally
                {
                    if (dbRead != null)
                    {
                        ((IDisposable)dbRead).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
        }
    }
}
