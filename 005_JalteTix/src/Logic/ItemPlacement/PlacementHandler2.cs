/*
 * Applies user-defined placement rules to SAP Business One forms when they load, activate or
 * resize. Each rule moves, resizes, shows or hides, enables or disables, reorders or restyles one
 * item of a form type. AddItems fills the per-form-type rule table held by the single shared
 * instance from GetHandler. Global_ItemEvent picks the moment to act and hands off to
 * HandleFormLoad. HandleFormLoad either sends one batch XML update built (and cached per form
 * type) by CreateXML, or sets each item's properties directly through ChangeItemCode. When an item
 * refuses an enable or visible change, the rule's DTO is flagged to skip that property, saved, and
 * the rule view is refreshed.
 */
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JalteTix.Data;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace JalteTix.Logic.ItemPlacement
{
    /// <summary>
    ///  The second handler to do that things. This handler extend the item with width and height and so on not with pane.
    /// </summary>
    class PlacementHandler2
    {
        /// <summary>
        /// The list of all XML rules. The key is the Form_type identifier and has a second Dictionary where you have the key of the item id and the data transport object.
        /// </summary>
        private Dictionary<string, Dictionary<string, ChangedItem>> xmlReplacerList;
        /// <summary>
        /// The replacerhandler instance
        /// </summary>
        static PlacementHandler2 ph;

        /// <summary>
        /// UIDs of forms whose load event was seen but deferred. The next activate for that UID
        /// runs the rules and removes the UID, so later activations of the same window do not apply
        /// them again.
        /// </summary>
        List<string> userFormActivates = new List<string>();

        /// <summary>
        /// In the private constructor we load all user Items that overwrite the normal position process. 
        /// </summary>
        private PlacementHandler2()
        {
            // Both tables start empty, so nothing is placed until AddItems fills them.
            xmlReplacerList = new Dictionary<string, Dictionary<string, ChangedItem>>();
            cachedXMLM = new Dictionary<string, XmlDocument>();
        }

        /// <summary>
        /// This method change the position of items, make it visible / invisible and / or enable / disable. If the form loaded, and the form is in the list, then the method write xml string for the given items for that form.
        /// </summary>
        /// <param name="pval"></param>
        /// <param name="refresh"></param>
        private void HandleFormLoad(SAPbouiCOM.ItemEvent pval, bool refresh)
        {
            // the given form_uid contain in the list with all customize items to change then change
            if (xmlReplacerList.ContainsKey(pval.FormTypeEx))
            {
                // Only the first rule's Code flag is read, and it picks the path for every rule of
                // this form type. False uses the batch XML update plus property calls; true sets
                // each item's properties one by one through ChangeItemCode.
                bool changeItemCode = false;
                foreach (ChangedItem item in xmlReplacerList[pval.FormTypeEx].Values)
                {
                    changeItemCode = item.Code;
                    break;
                }
                // Set when any rule's DTO got an ignore flag and was saved, so the rule view is
                // refreshed once after the loop rather than per item.
                bool rulesChanged = false;

                if (!changeItemCode)
                {
                    // create the xml string
                    string xmlCode = "";
                    // Without refresh, a form type that already has a document reuses it with only
                    // the form uid swapped in. Coordinates computed for the first form of this
                    // type, including reference-item positions and "+"/"-" offsets, are therefore
                    // replayed unchanged.
                    if (cachedXMLM.ContainsKey(pval.FormTypeEx) && !refresh)
                    {
                        // Attributes[0] is the uid attribute because CreateXML appends it first on
                        // the form element.
                        cachedXMLM[pval.FormTypeEx].SelectSingleNode("/Application/forms/action/form").Attributes[0].Value = pval.FormUID;
                        xmlCode = cachedXMLM[pval.FormTypeEx].InnerXml;
                    }
                    else
                        xmlCode = CreateXML(pval);
                    // The XML moves and resizes all items in one call. The enabled, visible, tab
                    // order and font settings below are applied afterwards through the item API.
                    B1Connector.GetB1Connector().Application.LoadBatchActions(ref xmlCode);

                    // load the changedItems and make it invisible or visible and / or enable or disable it
                    foreach (ChangedItem item in xmlReplacerList[pval.FormTypeEx].Values)
                    {
                        bool changed = false;
                        // Looked up lazily and reused by the later blocks, so each rule fetches
                        // its item at most once.
                        SwissAddonFramework.UI.Components.Item i = null;
                        if (!item.IgnoreDisable)
                        {
                            i = Form.GetFormFromUID(pval.FormUID).Items[item.ItemUID];
                            try
                            {
                                // Labels are skipped, and the property is only written when it
                                // differs from the rule, so an item already in the wanted state is
                                // not touched.
                                if (!(i is SwissAddonFramework.UI.Components.Label) && i.Enabled != !item.Disable)
                                {
                                    i.Enabled = !item.Disable;
                                }
                            }
                            catch (Exception ex)
                            {
                                // if the enabled cannot change, we set this attribute in the item dto so that the exception occur only once
                                Debug.WriteMessage("Item cannot be modified (enable property / '" + item.ItemUID + "' / " + i.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                                item.DTO.IgnoreDisable = true;
                                // changed triggers the Save for this rule below; rulesChanged
                                // triggers one refresh of the rule list after all items.
                                changed = true;
                                rulesChanged = true;
                            }
                        }
                        if (!item.IgnoreInvisible)
                        {
                            // i is still null here when IgnoreDisable skipped the block above.
                            if (i == null)
                                i = Form.GetFormFromUID(pval.FormUID).Items[item.ItemUID];
                            try
                            {
                                if (i.Visible != !item.Invisible)
                                {
                                    i.Visible = !item.Invisible;
                                }
                            }
                            catch (Exception ex)
                            {
                                // if the visible cannot change, we set this attribute in the item dto so that the exception occur only once
                                Debug.WriteMessage("Item cannot be modified (visible property / '" + item.ItemUID + "'" + i.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                                item.DTO.IgnoreInvisible = true;
                                changed = true;
                                rulesChanged = true;
                            }
                        }

                        if (!String.IsNullOrEmpty(item.TabOrder))
                        {
                            if (i == null)
                                i = Form.GetFormFromUID(pval.FormUID).Items[item.ItemUID];
                            if (item.TabOrder != i.TabOrder.ToString())
                            {
                                // Because int.Parse sits inside the try, a non-numeric tab order
                                // is only logged and the remaining properties are still applied.
                                try
                                {
                                    i.TabOrder = int.Parse(item.TabOrder);
                                }
                                catch (Exception ex)
                                {
                                    // Tab order and font failures are only logged. Unlike enable
                                    // and visible, they set no ignore flag, so they recur on every
                                    // load.
                                    Debug.WriteMessage("Item cannot be modified (taborder property / '" + item.ItemUID + "'" + i.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(item.FontStyle) || item.FontSize != 0)
                        {
                            if (i == null)
                                i = Form.GetFormFromUID(pval.FormUID).Items[item.ItemUID];
                            // This int.Parse runs outside any try, so a non-numeric FontStyle ends
                            // the loop for this form and reaches the error handling in
                            // Global_ItemEvent.
                            if (!String.IsNullOrEmpty(item.FontStyle) && int.Parse(item.FontStyle) != (int)i.FontStyle)
                            {
                                try
                                {
                                    i.FontStyle = (Item.FontStyles)int.Parse(item.FontStyle);
                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteMessage("Item cannot be modified (FontStyle property / '" + item.ItemUID + "'" + i.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                                }
                            }

                            // A FontSize of 0 means the rule sets no size.
                            if (item.FontSize != 0 && item.FontSize != i.FontSize)
                            {
                                try
                                {
                                    i.FontSize = item.FontSize;
                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteMessage("Item cannot be modified (FontSize property / '" + item.ItemUID + "'" + i.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                                }
                            }
                        }

                        if (changed)
                        {
                            // Saved only when an ignore flag was newly set for this rule.
                            item.DTO.Save();
                        }
                    }
                    if (rulesChanged)
                    {
                        // Reloads all placement rules so the view shows the new ignore flags.
                        JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
                    }

                }
                else
                {
                    // Every rule is applied even after one reports a change; rulesChanged only
                    // remembers that any did.
                    foreach (ChangedItem item in xmlReplacerList[pval.FormTypeEx].Values)
                    {
                        bool itemChanged = ChangeItemCode(pval.FormUID, item);
                        if (itemChanged)
                        {
                            if (!rulesChanged)
                                rulesChanged = itemChanged;
                        }
                    }
                    if (rulesChanged)
                    {
                        JalteTix.View.PlacementForm2.RefreshUserRules(PlacementDTO.GetPlacements());
                    }
                }
            }
        }

        /// <summary>
        /// Batch update documents per form type. CreateXML stores one the first time it runs for a
        /// type, and AddItems empties the table.
        /// </summary>
        private Dictionary<string, XmlDocument> cachedXMLM;
        /// <summary>
        /// This method creates the xml string for every changed item in the refernzliste
        /// </summary>
        /// <param name="pVal"></param>
        /// <returns></returns>
        private string CreateXML(SAPbouiCOM.ItemEvent pVal)
        {
            // Builds Application/forms/action[type=update]/form[uid]/items/action[type=update],
            // then adds one item element per rule under the inner action.
            XmlDocument doc = new XmlDocument();
            XmlNode application = doc.CreateElement("Application");
            doc.AppendChild(application);
            XmlNode forms = doc.CreateElement("forms");
            application.AppendChild(forms);
            XmlNode action = doc.CreateElement("action");
            XmlAttribute actionAttribute = doc.CreateAttribute("type");
            actionAttribute.Value = "update";
            action.Attributes.Append(actionAttribute);
            forms.AppendChild(action);
            XmlNode form = doc.CreateElement("form");
            action.AppendChild(form);
            XmlAttribute uid = doc.CreateAttribute("uid");
            uid.Value = pVal.FormUID;
            form.Attributes.Append(uid);
            action.AppendChild(form);
            XmlNode items = doc.CreateElement("items");
            form.AppendChild(items);
            XmlNode action2 = doc.CreateElement("action");
            XmlAttribute actionAttribute2 = doc.CreateAttribute("type");
            actionAttribute2.Value = "update";
            action2.Attributes.Append(actionAttribute2);
            items.AppendChild(action2);
            foreach (ChangedItem ci in xmlReplacerList[pVal.FormTypeEx].Values)
            {
                //calculate new position
                string left = ci.Left;
                string top = ci.Top;
                string width = ci.Width;
                string height = ci.Height;
                // With a reference item, Left/Top/Width/Height are first resolved against it. An
                // empty value then takes the reference item's own value, so a rule with only a
                // RefItem copies that item's geometry.
                if (!String.IsNullOrEmpty(ci.RefItem))
                {
                    SwissAddonFramework.UI.Components.Item refItem = SwissAddonFramework.UI.Components.Item.GetFromUID(Form.GetFormFromUID(pVal.FormUID), ci.RefItem);
                    left = GetNewPosition(ci.Left, refItem.Left, refItem.Width, refItem.Height);
                    top = GetNewPosition(ci.Top, refItem.Top, refItem.Width, refItem.Height);
                    width = GetNewPosition(ci.Width, refItem.Width, refItem.Width, refItem.Height);
                    height = GetNewPosition(ci.Height, refItem.Height, refItem.Width, refItem.Height);
                }


                XmlNode item = doc.CreateElement("item");
                XmlAttribute itemUid = doc.CreateAttribute("uid");
                string itemUID = ci.ItemUID;
                itemUid.Value = itemUID;
                item.Attributes.Append(itemUid);

                // This is for calculation the correct String for Left and Top
                // such on Example is that "+8" comes and the correct value should be old + 8.
                SwissAddonFramework.UI.Components.Form currentForm = SwissAddonFramework.UI.Components.Form.GetFormFromUID(pVal.FormUID);
                SwissAddonFramework.UI.Components.Item currentItem = SwissAddonFramework.UI.Components.Item.GetFromUID(currentForm, itemUID);

                // A "+n"/"-n" still present after resolution is applied to this item's current
                // value. An empty value adds no attribute, which leaves that property as it is.
                AddAttribute(doc, item, "left", left, currentItem.Left);
                AddAttribute(doc, item, "width", width, currentItem.Width);
                AddAttribute(doc, item, "top", top, currentItem.Top);
                AddAttribute(doc, item, "height", height, currentItem.Height);
                AddAttribute(doc, item, "from_pane", ci.From_pane, currentItem.FromPane);
                AddAttribute(doc, item, "to_pane", ci.To_pane, currentItem.ToPane);
                AddAttribute(doc, item, "tab_order", ci.TabOrder, currentItem.TabOrder);

                action2.AppendChild(item);

                XmlNode autoManaged = doc.CreateElement("AutoManagedAttribute");
                item.AppendChild(autoManaged);

                XmlNode specific = doc.CreateElement("specific");
                item.AppendChild(specific);

                // TabOrder is written under specific for every item, even when the rule has none.
                // The tab_order attribute above is only added when set.
                XmlAttribute tobAttribute = doc.CreateAttribute("TabOrder");
                tobAttribute.Value = ci.TabOrder;
                specific.Attributes.Append(tobAttribute);

                // text_style and font_size are only emitted when the rule sets them; a FontSize of
                // 0 counts as unset.
                if (!String.IsNullOrEmpty(ci.FontStyle))
                {
                    XmlAttribute fontstyleAttribute = doc.CreateAttribute("text_style");
                    fontstyleAttribute.Value = ci.FontStyle;
                    specific.Attributes.Append(fontstyleAttribute);
                }
                if (ci.FontSize != 0)
                {
                    XmlAttribute fontSizeAttribute = doc.CreateAttribute("font_size");
                    fontSizeAttribute.Value = ci.FontSize.ToString();
                    specific.Attributes.Append(fontSizeAttribute);
                }
            }
            // Only the first document per form type is kept. Documents rebuilt with refresh are
            // returned but not stored.
            if (!cachedXMLM.ContainsKey(pVal.FormTypeEx))
            {
                cachedXMLM.Add(pVal.FormTypeEx, doc);
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// Turns a rule value into a position relative to a reference item. An empty value, "W" or
        /// "H" gives refValue. "+W", "-W", "+H" or "-H" with an optional count steps by that many
        /// reference widths or heights plus one, and a trailing "+n"/"-n" adds to that. A plain
        /// "+n"/"-n" offsets refValue, and any other value is returned as is. Example: "+W2+5" with
        /// refValue 100 and refWidth 80 gives 100 + 2*81 = 262, then 267.
        /// </summary>
        private string GetNewPosition(string value, int refValue, int refWidth, int refHeight)
        {

            if (!String.IsNullOrEmpty(value))
            {
                int newValue = 0;
                if (value.StartsWith("+W") || value.StartsWith("-W") || value.StartsWith("+H") || value.StartsWith("-H"))
                {
                    // Group 1 is the sign, group 2 is W or H, and group 3 is the optional count.
                    System.Text.RegularExpressions.Regex test = new System.Text.RegularExpressions.Regex(@"^(.)([WH])(\d*).*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Compiled);
                    System.Text.RegularExpressions.Match m = test.Match(value);
                    System.Text.RegularExpressions.Group mul = m.Groups[1];
                    System.Text.RegularExpressions.Group w_or_h = m.Groups[2];
                    System.Text.RegularExpressions.Group multiplier = m.Groups[3];
                    int multi = 0;
                    int.TryParse(multiplier.Value, out multi);
                    // An empty or zero count means one step.
                    if (multi == 0) { multi = 1; }
                    // Each step is the reference size plus one. With refWidth 80, one "+W" step
                    // from the reference left lands one pixel past its right edge.
                    int wideOrHigh = w_or_h.Value == "W" ? refWidth + 1 : refHeight + 1;
                    switch (mul.Value)
                    {
                        case "+":
                            newValue = refValue + (multi * wideOrHigh);
                            break;
                        case "-":
                            newValue = refValue - (multi * wideOrHigh);
                            break;
                        default: throw new NotSupportedException("This symbol is not supported ( " + mul.Value + " ).");
                    }

                    // Strips the matched prefix so only a trailing offset, if any, is left;
                    // "+W2+5" becomes "+5".
                    value = value.Replace(mul.Value + w_or_h.Value + multiplier.Value, "");
                }

                if (value.StartsWith("+"))
                {
                    // newValue 0 means no W/H step ran, so the offset applies to refValue. A W/H
                    // step that lands exactly on 0 is treated the same way.
                    if (newValue == 0)
                    {
                        newValue = refValue + int.Parse(value.Substring(1));
                    }
                    else
                    {
                        newValue += int.Parse(value.Substring(1));
                    }
                }
                else if (value.StartsWith("-"))
                {
                    if (newValue == 0)
                    {
                        newValue = refValue - int.Parse(value.Substring(1));
                    }
                    else
                    {
                        newValue -= int.Parse(value.Substring(1));
                    }
                }
                else
                {
                    if (value == "W" || value == "H")
                    {
                        return refValue.ToString();
                    }
                    // Here value is either an absolute number, returned verbatim, or empty after a
                    // W/H step, in which case the computed value is returned. If that value is 0,
                    // the empty string comes back, and callers then skip the property.
                    if (newValue == 0)
                    {
                        return value;
                    }
                    else
                    {
                        return newValue.ToString();
                    }
                }
                // A result below zero comes back as "-n", which AddAttribute and ChangeItemCode
                // then read as an offset from the item's current value.
                return newValue.ToString();
            }
            else
            {
                return refValue.ToString();
            }

        }

        /// <summary>
        /// This method add a attribute to the xml document and its node
        /// </summary>
        /// <param name="xdoc"></param>
        /// <param name="item"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void AddAttribute(XmlDocument xdoc, XmlNode item, string name, string value, int oldValue)
        {
            // Empty adds nothing. A "+n"/"-n" value is added to oldValue, the item's current
            // value, so "+8" with a current left of 120 writes 128; anything else is written
            // verbatim. A non-numeric offset makes int.Parse throw and ends the XML build.
            if (!String.IsNullOrEmpty(value))
            {
                XmlAttribute att = xdoc.CreateAttribute(name);
                if (value.StartsWith("+"))
                {
                    int newValue = oldValue + int.Parse(value.Substring(1));
                    att.Value = newValue.ToString();
                }
                else if (value.StartsWith("-"))
                {
                    int newValue = oldValue - int.Parse(value.Substring(1));
                    att.Value = newValue.ToString();
                }
                else
                {
                    att.Value = value;
                }
                item.Attributes.Append(att);
            }
        }

        /// <summary>
        /// This method changes the height and so on from the access borderline method
        /// </summary>
        /// <param name="FormUID"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        private bool ChangeItemCode(string FormUID, ChangedItem ci)
        {
            // Applies one rule directly through item properties instead of batch XML. Returns true
            // only when an enable or visible failure set an ignore flag and the DTO was saved. Any
            // other failure, such as a non-numeric value, is logged by the outer catch, skips the
            // rest of this rule and returns false.
            try
            {
                bool changed = false;

                // first we get the form
                SwissAddonFramework.UI.Components.Item item = Form.GetFormFromUID(FormUID).Items[ci.ItemUID];

                //calculate new position
                string left = ci.Left;
                string top = ci.Top;
                string width = ci.Width;
                string height = ci.Height;
                if (!String.IsNullOrEmpty(ci.RefItem))
                {
                    SwissAddonFramework.UI.Components.Item refItem = SwissAddonFramework.UI.Components.Item.GetFromUID(Form.GetFormFromUID(FormUID), ci.RefItem);
                    left = GetNewPosition(ci.Left, refItem.Left, refItem.Width, refItem.Height);
                    top = GetNewPosition(ci.Top, refItem.Top, refItem.Width, refItem.Height);
                    width = GetNewPosition(ci.Width, refItem.Width, refItem.Width, refItem.Height);
                    height = GetNewPosition(ci.Height, refItem.Height, refItem.Width, refItem.Height);
                }

                if (!String.IsNullOrEmpty(width))
                {
                    // int.Parse keeps the sign, so a signed value is added to the current size:
                    // "-10" turns a width of 200 into 190. An unsigned value replaces it.
                    if (width.StartsWith("+") || width.StartsWith("-"))
                    {
                        item.Width += int.Parse(width);
                    }
                    else
                    {
                        item.Width = int.Parse(width);
                    }

                }
                if (!String.IsNullOrEmpty(height))
                {
                    if (height.StartsWith("+") || height.StartsWith("-"))
                    {
                        item.Height += int.Parse(height);
                    }
                    else
                    {
                        item.Height = int.Parse(height);
                    }
                }
                if (!String.IsNullOrEmpty(left))
                {
                    if (left.StartsWith("+") || left.StartsWith("-"))
                    {
                        item.Left += int.Parse(left);
                    }
                    else
                    {
                        item.Left = int.Parse(left);
                    }
                }
                if (!String.IsNullOrEmpty(top))
                {
                    if (top.StartsWith("+") || top.StartsWith("-"))
                    {
                        item.Top += int.Parse(top);
                    }
                    else
                    {

                        item.Top = int.Parse(top);
                    }
                }

                // Panes and tab order are always set as absolute values.
                if (!String.IsNullOrEmpty(ci.From_pane))
                {
                    item.FromPane = int.Parse(ci.From_pane);
                }
                if (!String.IsNullOrEmpty(ci.To_pane))
                {
                    item.ToPane = int.Parse(ci.To_pane);
                }

                if (!String.IsNullOrEmpty(ci.TabOrder))
                {
                    item.TabOrder = int.Parse(ci.TabOrder);
                }


                // Font failures are only logged and do not stop the enable and visible steps
                // below.
                try
                {
                    if (ci.FontSize != 0)
                    {
                        item.FontSize = ci.FontSize;
                    }
                    if (!string.IsNullOrEmpty(ci.FontStyle))
                    {
                        item.FontStyle = (Item.FontStyles)int.Parse(ci.FontStyle);
                    }
                }
                catch (Exception ex)
                {
                    JalteTix.ModuleUtils.Log(ex);
                }

                try
                {
                    // Labels and rules already flagged IgnoreDisable are skipped.
                    if (!(item is SwissAddonFramework.UI.Components.Label) && !ci.IgnoreDisable && item.Enabled != !ci.Disable)
                    {
                        item.Enabled = !ci.Disable;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("Item cannot be modified (enable property / '" + ci.ItemUID + "' / " + item.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                    // Flagged the same way as the batch path, so the next load skips this
                    // property.
                    ci.DTO.IgnoreDisable = true;
                    changed = true;
                }
                try
                {
                    if (!ci.IgnoreInvisible && item.Visible != !ci.Invisible)
                    {
                        item.Visible = !ci.Invisible;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage("Item cannot be modified (visible property / '" + ci.ItemUID + "'" + item.Type + "): " + ex.ToString(), Debug.DebugLevel.WARNING);
                    ci.DTO.IgnoreInvisible = true;
                    changed = true;
                }
                if (changed)
                {
                    ci.DTO.Save();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            return false;
        }

        /// <summary>
        /// With UseResizeEvent off, rules run once per form. Forms whose UID starts with "F_" get
        /// them right after load; others get them on their first activate after load. Form type
        /// "11153" is left out. With UseResizeEvent on, rules run after every resize with refresh
        /// set, so the XML is rebuilt from the current item positions.
        /// </summary>
        public void Global_ItemEvent(string formUID, ref ItemEvent pVal, ref bool BubbleEvent)
        {
            // take the event for manupilating the item only, when the form is loaded, this call when the dialog is placed before the show up.
            if (!pVal.BeforeAction && pVal.EventType == BoEventTypes.et_FORM_LOAD && !CustomizeConfigDTO.GetConfigDTO().UseResizeEvent && pVal.FormTypeEx != "11153")
            {
                // takte the event for activate only for a new form that are not initialized before. But activate is called multiple times for one window.
                if (!pVal.FormUID.StartsWith("F_"))
                {
                    // The load only records the UID; the rules are applied on the following
                    // activate.
                    if (!userFormActivates.Contains(pVal.FormUID))
                    {
                        userFormActivates.Add(pVal.FormUID);
                        return;
                    }
                }
                else
                {
                    try
                    {
                        HandleFormLoad(pVal, false);
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                        StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in PlacementHandler") + ": " + ex.Message);
                    }
                }
            }
            else if (!pVal.Before_Action && pVal.EventType == BoEventTypes.et_FORM_ACTIVATE && !CustomizeConfigDTO.GetConfigDTO().UseResizeEvent)
            {
                // Only UIDs recorded at load are handled, so later activations of the same window
                // do nothing.
                if (userFormActivates.Contains(pVal.FormUID))
                {
                    try
                    {
                        HandleFormLoad(pVal, false);
                        // Removed only after success. If HandleFormLoad throws, the UID stays and
                        // the next activate tries again.
                        userFormActivates.Remove(pVal.FormUID);
                    }
                    catch (SwissAddonFramework.UI.Exceptions.CouldNotCreateObjectException ex) // exception trap for user defined forms
                    {
                        // CouldNotCreateObjectException is only shown in the status bar, not
                        // logged.
                        StatusBar.WriteError("Error: " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        ModuleUtils.Log(ex);
                        StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in PlacementHandler") + ": " + ex.Message);
                    }
                }

            }
            else if (!pVal.BeforeAction && pVal.EventType == BoEventTypes.et_FORM_RESIZE
                 && CustomizeConfigDTO.GetConfigDTO().UseResizeEvent)
            {
                try
                {
                    // refresh set to true bypasses the cached XML, so positions are recomputed
                    // from the form as it is after the resize.
                    HandleFormLoad(pVal, true);
                }
                catch (Exception ex)
                {
                    ModuleUtils.Log(ex);
                    StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in PlacementHandler") + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// This methods gets the actual PlacementHandler instance
        /// </summary>
        /// <returns></returns>
        public static PlacementHandler2 GetHandler()
        {
            // Created on first call and shared from then on.
            if (ph == null)
                ph = new PlacementHandler2();
            return ph;
        }

        /// <summary>
        /// Replaces all rules and cached XML. Rules failing the permission check are dropped. A
        /// FormType such as "X, Y" yields one copy per trimmed id, keyed by ItemUID plus Name
        /// within that form type. A second rule with the same key for the same type makes
        /// Dictionary.Add throw.
        /// </summary>
        public void AddItems(List<ChangedItem> items)
        {
            xmlReplacerList.Clear();
            cachedXMLM.Clear();
            foreach (ChangedItem item in items)
            {
                if (Constants.CheckPermission(item.Permission))
                { 
                    string[] ids=item.FormType.Split(',');
                    foreach (var id in ids)
                    {
                        ChangedItem changedItem = new ChangedItem();
                        changedItem.SetItem(item);
                        item.FormType = id.Trim();
                        if (!xmlReplacerList.ContainsKey(item.FormType))
                        {
                            xmlReplacerList.Add(item.FormType, new Dictionary<string, ChangedItem>());
                        }
                        xmlReplacerList[item.FormType].Add(changedItem.ItemUID + changedItem.Name, changedItem);
                    }
                }
            }
        }


    }
}
