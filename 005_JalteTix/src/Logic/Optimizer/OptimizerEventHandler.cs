/*
 * Routes SAP Business One client events (item, right-click, menu, form data and form loaded) and
 * add-on raised start-up and print events to configured optimizer rules, and runs the rules'
 * compiled code. AddNewEntries must run first. It registers each rule's code with the C# or VB
 * code manager and fills the shared triggers table, keyed by text that joins form type, item,
 * column, event number, before flag and mode number. Each public event method turns its event into
 * candidate keys with a CalcKey… method, and the matching Handle… method runs the rules found
 * under those keys, shows configured warnings and decides whether the client event may continue.
 * Change detection at lost focus depends on values that changedValueCache stores at got focus;
 * ResetValueChangedEvent clears that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Language;
using Form = SwissAddonFramework.UI.Components.Form;
using Item = SwissAddonFramework.UI.Components.Item;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using LayoutHelper.ReportEvent;
using JalteTix.Logic.Code;

namespace JalteTix.Logic.Optimizer
{
    /// <summary>
    /// Holds one rule table for the whole add-on; the constructor is private, so the instance comes
    /// from GetOptimizerEventHandler.
    /// </summary>
    class OptimizerEventHandler
    {

        #region SingleTone

        /// <summary>
        /// Created lazily by GetOptimizerEventHandler and handed back on every later call.
        /// </summary>
        private static OptimizerEventHandler eh;
        private OptimizerEventHandler()
        {
            // The trigger table starts empty, so no event runs any rule until AddNewEntries has
            // been called.
            triggers = new Dictionary<string, Dictionary<string, IType>>();

        }

        public static OptimizerEventHandler GetOptimizerEventHandler()
        {
            // The instance is created on the first call only; later calls return that same object,
            // so the triggers and the value cache are shared by every caller.
            if (eh == null)
            {
                eh = new OptimizerEventHandler();

            }
            return eh;
        }

        #endregion

       
        /// <summary>
        /// Last known value of each field, keyed by form UID, item UID, column UID and row joined
        /// with underscores; e.g. row 3 of column 1 in matrix 38 on form F_12 gives F_12_38_1_3. It
        /// is written at got focus and lost focus and compared at lost focus to decide whether
        /// change rules (event number -2) fire.
        /// </summary>
        private Dictionary<string, string> changedValueCache = new Dictionary<string, string>();
        /// <summary>
        /// Outer key is the text built by CalcKey; inner key is the generated method name. One rule
        /// therefore appears at most once per outer key but may sit under many outer keys, one per
        /// form type, item and column combination.
        /// </summary>
        private Dictionary<string, Dictionary<string, IType>> triggers;

        /// <summary>
        /// Replaces the whole rule table. It unregisters the code of the rules now in the table,
        /// clears the table, and then registers each permitted entry under one key per combination
        /// before compiling its expression as a named method.
        /// </summary>
        public void AddNewEntries(List<IType> entryTypes)
        {
            // One rule can sit under several outer keys, so RemoveMethod may be called several
            // times with the same name here.
            foreach (var d in triggers.Values)
            {
                foreach (var e in d.Values)
                {
                    // C# code, easy functions and row functions live in the C# code manager and VB
                    // code in the VB manager; removal must pick the same manager that registration
                    // below used.
                    if (e.Settings.ExpressionType == ExpressionType.CSCODE ||
                        e.Settings.ExpressionType == ExpressionType.EASYFUNCTION || e.Settings.ExpressionType == ExpressionType.ROWFUNCTION)
                    {
                        CodeManager.GetCSManager().RemoveMethod("FO_RENROLOR_CUS_" + e.Settings.Key);
                    }
                    
                    if (e.Settings.ExpressionType == ExpressionType.VBCODE)
                    {
                        CodeManager.GetVBManager().RemoveMethod("FO_RENROLOR_CUS_" + e.Settings.Key);
                    }
                }
            }
            // The table is cleared only after the loops above, because they need the old entries
            // to find which method names to unregister.
            triggers.Clear();
            foreach (var entry in entryTypes)
            {
                // Entries the current user has no permission for are neither added to the table
                // nor compiled, so they never fire.
                if (Constants.CheckPermission(entry.Settings.Permission))
                {
                    // Create for each formtypes its own entry
                    char[] DELIMITER = { ',' };
                    // This local comma array hides the static key DELIMITER inside this block. The
                    // four settings are comma-separated lists; e.g. FormType 139,140 with ItemUID
                    // 38 and Column 1,3 yields four keys.
                    String[] formTypes = entry.Settings.FormType.Split(DELIMITER);
                    String[] basisFormTypes = entry.Settings.FormTypeBase.Split(DELIMITER);
                    String[] items = entry.Settings.ItemUID.Split(DELIMITER);
                    String[] columns = entry.Settings.Column.Split(DELIMITER);
                    // Position of the current form type, used to pair it with the base form type
                    // at the same position.
                    int i = 0;
                    foreach (var f in formTypes)
                    {
                        foreach (var g in items)
                        {
                            foreach (var h in columns)
                            {
                                // The same entry object is rewritten on each pass. CalcKey sees
                                // the current combination, but after the loops the settings hold
                                // the last combination, and every key refers to this one object.
                                entry.Settings.FormType = f.Trim();
                                // When FormTypeBase lists fewer values than FormType, later form
                                // types keep the base assigned last; e.g. FormType 139,140 with
                                // base 2 gives base 2 to both. Split always returns at least one
                                // element, so position 0 is always assigned.
                                if (basisFormTypes.Length > i)
                                {
                                    entry.Settings.FormTypeBase = basisFormTypes[i].Trim();
                                }
                                
                                entry.Settings.ItemUID = g.Trim();
                                entry.Settings.Column = h.Trim();
                                // The key is recomputed for the test, the insert and the add, each
                                // time from the settings just written.
                                if (!triggers.ContainsKey(CalcKey(entry)))
                                {
                                    triggers.Add(CalcKey(entry), new Dictionary<string, IType>());

                                }
                                try
                                {
                                    // Dictionary.Add throws ArgumentException when the method name
                                    // is already present under this key, e.g. when ItemUID lists
                                    // 38,38 or two entries share a Key. The exception is logged
                                    // and the duplicate is dropped.
                                    triggers[CalcKey(entry)].Add("FO_RENROLOR_CUS_" + entry.Settings.Key, entry);
                                }
                                catch (Exception ex)
                                {
                                    ModuleUtils.Log(ex);
                                }
                            }
                        }
                        // Advanced once per form type, not per item or column, so it keeps pace
                        // with formTypes.
                        i++;
                    }
                    // Only CODE and VBCODE snippets get the trailing return of SwissAddonFramework.Global.SAPAction.
                    // EASYFUNCTION and ROWFUNCTION are compiled as configured. This has to happen
                    // before AddMethod below.
                    if (entry.Settings.ExpressionType == ExpressionType.CSCODE)
                    {
                        entry.Settings.Expression += "\nreturn SwissAddonFramework.Global.SAPAction;";

                    } else if (entry.Settings.ExpressionType == ExpressionType.VBCODE)
                    {
                        // The VB form of the same trailing return, written without a semicolon.
                        entry.Settings.Expression += "\nReturn SwissAddonFramework.Global.SAPAction";
                    }
                    
                    if (entry.Settings.ExpressionType == ExpressionType.CSCODE ||
                        entry.Settings.ExpressionType == ExpressionType.EASYFUNCTION || entry.Settings.ExpressionType == ExpressionType.ROWFUNCTION)
                    {
                        
                        // Registration happens once per entry, not once per key. The method name
                        // is the same name stored as the inner key above and removed on the next
                        // AddNewEntries, and the expression already carries the appended return.
                        CodeManager.GetCSManager().AddMethod("FO_RENROLOR_CUS_" + entry.Settings.Key, entry.Settings.Expression);
                        
                    } else if (entry.Settings.ExpressionType == ExpressionType.VBCODE)
                    {
                        CodeManager.GetVBManager().AddMethod("FO_RENROLOR_CUS_" + entry.Settings.Key, entry.Settings.Expression);
                    }
                    
                }

            }
        }

        #region Event Handlers
        /// <summary>
        /// Runs data-event rules before the action and after a successful action; a false result
        /// from the rules clears bubbleEvent so the client does not continue with the event.
        /// </summary>
        public void Application_FormDataEvent(ref BusinessObjectInfo businessObjectInfo, ref bool bubbleEvent)
        {
            try
            {
                // After-action events whose action failed are skipped, so rules never see a data
                // change that did not happen; e.g. BeforeAction false with ActionSuccess false
                // returns here.
                if (!businessObjectInfo.BeforeAction && !businessObjectInfo.ActionSuccess)
                {
                    return;
                }
                if (!HandleFormDataEvent(businessObjectInfo))
                {
                    bubbleEvent = false;
                }
                
            }
            catch (Exception ex)
            {
                // If a rule throws, the error is logged and shown and bubbleEvent keeps its value,
                // so the exception alone does not cancel the client operation.
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Error in FormDataEvent Handling")+": " + ex.Message);
            }
        }

        /// <summary>
        /// A false result from HandleItemEvent clears BubbleEvent so the client does not continue
        /// with the event.
        /// </summary>
        public void Global_ItemEvent(string formUID, ref ItemEvent pVal, ref bool BubbleEvent)
        {
            try
            {
                if (!HandleItemEvent(pVal))
                {
                    BubbleEvent = false;
                }

            }
            catch (ItemNoEditable noedit)
            {
                // ItemNoEditable names the item, and the column when ColumnUID is not empty, so
                // the user knows which item to make visible; BubbleEvent is left unchanged.
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Please show item")+ "  UID: " + noedit.ItemUID + ((noedit.ColumnUID != "") ? " - column UID: " + noedit.ColumnUID : ""));
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Error in ItemEvent Handling")+": " + ex.Message);
            }
        }

        /// <summary>
        /// Right-click events follow the same pattern: a false result from HandleRightClickEvent
        /// clears bubbleEvent, and errors are logged and shown without changing it.
        /// </summary>
        public void Global_RightClickEvent(string formUID, ref ContextMenuInfo eventInfo, ref bool bubbleEvent)
        {
            try
            {
                if (!HandleRightClickEvent(eventInfo))
                {
                    bubbleEvent = false;
                }

            }
            catch (ItemNoEditable noedit)
            {
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Please show item")+ "  UID: " + noedit.ItemUID + ((noedit.ColumnUID != "") ? " - column UID: " + noedit.ColumnUID : ""));
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Error in RightClick Handling")+": " + ex.Message);
            }
        }

        /// <summary>
        /// Runs form-loaded rules (event number -8) for the form behind formUID; pVal is passed
        /// through so that the rules receive the triggering item or data event.
        /// </summary>
        public void Global_FormLoadedEvent(string formUID, string formTypeEX, object pVal, ref bool bubbleEvent)
        {
            try
            {
                try
                {
                    // Prüfung ob überhaupt die Form geöffnet ist - sonst könnte die XMLView aufgerufen werden und das dauert ewig!
                    Form.GetFormFromUID(formUID);
                }
                catch
                {
                    return;
                }
                // The &= can only clear bubbleEvent; a true result leaves an earlier false in
                // place.
                bubbleEvent &= HandleFormLoadedEvent(formUID, formTypeEX, pVal);

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in FormLoadedEvent Handling") + ": " + ex.Message);
            }
        }



        /// <summary>
        /// Menu events: the first failing menu rule decides bubbleEvent through its Warning flag,
        /// as described in HandleMenuEvent.
        /// </summary>
        public void Global_MenuEvent(ref MenuEvent pVal, ref bool bubbleEvent)
        {
            try
            {
                if (!HandleMenuEvent(pVal))
                {
                    bubbleEvent = false;
                }

            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX","Error in MenuEvent Handling")+": " + ex.Message);
            }
        }

        /// <summary>
        /// Runs start-up rules (event number -3); their results are ignored, and errors are only
        /// logged and shown.
        /// </summary>
        internal void RaiseStartUpEvent()
        {
            try
            {
                HandleStartUpEvent();
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in StartUp Handling") + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Runs print rules for a report event; a failing rule cancels the print through the
        /// ReportEvent itself, not through a bubble flag.
        /// </summary>
        internal void RaisePrintEvent(ReportEvent r)
        {
            try
            {
                HandlePrintEvent(r);
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
                StatusBar.WriteError(LanguageManager.T("EVVILIX", "Error in PrintEvent Handling") + ": " + ex.Message);
            }
        }



        #endregion

        #region EventHandling

        /// <summary>
        /// Separator between key parts; a form type, item or column UID that contains this text
        /// would make two different part lists yield the same key.
        /// </summary>
        private static string DELIMITER = "**__**";

        /// <summary>
        /// Creates the combined key which is used inside the dictionary for an easier and faster access to the relevant optimizer entry
        /// </summary>
        /// <param name="entry">The optimizer-entry, which must be mapped for a faster access to it</param>
        private string CalcKey(IType entry)
        {
            // Rule side of the key. The CalcKey… event methods build the event side in the same
            // part order, writing the before flag as bool text (True or False), so Settings.Before
            // must render the same way for a match.
            string itemUID = entry.Settings.ItemUID;
            string column = entry.Settings.Column;
            // Data-event rules and the -7 rules are stored with empty item and column, because
            // CalcKeyFormData builds its lookup keys without them. The range test relies on the
            // data events sitting between et_FORM_DATA_ADD and et_FORM_DATA_LOAD in
            // BoEventTypes.
            if ((int)entry.Settings.EventType == -7 || ((int)entry.Settings.EventType >= (int)BoEventTypes.et_FORM_DATA_ADD && (int)entry.Settings.EventType <= (int)BoEventTypes.et_FORM_DATA_LOAD))
            {
                itemUID = string.Empty;
                column = string.Empty;
            }
            // E.g. a form-loaded rule (event -8) for form type 139 with empty item and column,
            // after the event, in any mode, gives 139**__****__****__**-8**__**False**__**-1, the
            // same text that CalcKeyFormLoadedEvent builds.
            string key = entry.Settings.FormType + DELIMITER + itemUID + DELIMITER + column + DELIMITER + (int)entry.Settings.EventType + DELIMITER + entry.Settings.Before + DELIMITER + ModeKey(entry.Settings.FormMode);
            return key;
        }
        /// <summary>
        /// The mode number the keys use: the client's form mode (BoFormMode) for one mode, -1 for
        /// any mode (All, Undefined or several), -2 for add or update (also as stored by the forms).
        /// </summary>
        private static int ModeKey(ModeComponent.FormModes mode)
        {
            // Negative modes are already key numbers and pass through unchanged; e.g. -1 stays -1.
            if ((int)mode < 0)
            {
                return (int)mode;
            }
            // The Add|Update combination maps to -2, the key the event side adds while the form is
            // in add or update mode.
            if (mode == (ModeComponent.FormModes.Add | ModeComponent.FormModes.Update))
            {
                return -2;
            }
            // A single flag 1<<i maps to i, so a FormModes value of 4 gives 2. The loop covers bit
            // positions up to the numeric value of fm_EDIT_MODE.
            for (int i = 0; i <= (int)BoFormMode.fm_EDIT_MODE; i++)
            {
                if ((int)mode == 1 << i)
                {
                    return i;
                }
            }
            // Zero, several flags, or a bit beyond that range falls back to -1, which matches any
            // mode.
            return -1;
        }

        /// <summary>
        /// Used to clear the cache, which is needed for onlychanged events 
        /// Normaly it wouldnt be needed because everything is filled up from start but
        /// we need it for indemand and screenlitmitation
        /// too much calculation and we need to clear it online when screenlimitation is true
        /// </summary>
        public void ResetValueChangedEvent()
        {
            // After clearing, the next lost focus of each field compares against an empty value
            // unless a got focus refills the entry first.
            changedValueCache.Clear();

        }

        /// <summary>
        /// Collects the event's own keys and, when the event counts as a value change, adds the
        /// same keys with event number -2 so that change rules fire too.
        /// </summary>
        private List<string> CalcKeyItemEvent(ItemEvent pval)
        {
            List<string> eventList = new List<string>();
            CreateEventList(eventList, (int)pval.EventType, pval);

            // These -2 keys are built first only to test whether any change rule exists for this
            // item.
            List<string> anyEventList = new List<string>();
            CreateEventList(anyEventList, -2, pval);
            // The value cache below is read and written only when such change rules exist for this
            // item.
            bool containsAnyEvent = false;
            foreach (string any in anyEventList)
            {
                if (triggers.ContainsKey(any) && triggers[any].Count > 0)
                {
                    containsAnyEvent = true;
                    break;
                }
            }

            if (containsAnyEvent && pval.EventType == BoEventTypes.et_GOT_FOCUS)
            {
                // At got focus the current value is stored the first time. Later it is refreshed
                // only when the cached value is not empty, so an empty cached value stays empty.
                if (!changedValueCache.ContainsKey(pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row)) { changedValueCache.Add(pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row, ParameterReader.ReadFormParameter(pval.FormUID, pval.ItemUID, pval.ColUID, pval.Row)); }
                else if (changedValueCache[pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row] != "") { changedValueCache[pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row] = ParameterReader.ReadFormParameter(pval.FormUID, pval.ItemUID, pval.ColUID, pval.Row); };
            }

            // At lost focus, a value that differs from the cached one fires the change rules, but
            // only in add or update mode; e.g. cached A and now B in add mode adds the -2 keys,
            // while the same edit in OK mode does not.
            if (containsAnyEvent && pval.EventType == BoEventTypes.et_LOST_FOCUS)
            {
                string val = ParameterReader.ReadFormParameter(pval.FormUID, pval.ItemUID, pval.ColUID, pval.Row);
                // Without an earlier got focus the cached value is taken as empty, so any
                // non-empty value counts as a change.
                if (!changedValueCache.ContainsKey(pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row))
                {
                    changedValueCache.Add(pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row, "");
                }
                if (val != changedValueCache[pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row])
                {
                    if (pval.FormMode == (int)BoFormMode.fm_ADD_MODE || pval.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                    {
                        eventList.AddRange(anyEventList);
                    }
                }
                // The new value is cached either way, so leaving the field again without editing
                // fires nothing.
                changedValueCache[pval.FormUID + "_" + pval.ItemUID + "_" + pval.ColUID + "_" + pval.Row] = val;
            }

            // A combo selection fires the change rules every time, without comparing values and
            // regardless of mode.
            if (containsAnyEvent && pval.EventType == BoEventTypes.et_COMBO_SELECT)
            {
                eventList.AddRange(anyEventList);
            }
            return eventList;
        }

        /// <summary>
        /// Appends up to six keys for one event number: an item-level key and, for a column, a
        /// column-level key, each with the client's form mode, with -1 and, in add or update mode,
        /// with -2. Item-level keys are added even for column events, so a rule on a whole matrix
        /// fires for every column.
        /// </summary>
        private void CreateEventList(List<string> eventList, int eventType, ItemEvent pval)
        {
            // The doubled DELIMITER leaves the column part empty, and the mode part is the form
            // mode number sent with the event.
            eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + pval.FormMode);
            if (pval.ColUID != "")
            {
                eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + pval.ColUID + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + pval.FormMode);
            }
            eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + "-1");
            if (pval.ColUID != "")
            {
                eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + pval.ColUID + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + "-1");
            }
            // The -2 keys let rules saved for add or update match in either of those two modes.
            if (pval.FormMode == (int)BoFormMode.fm_ADD_MODE || pval.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
            {
                eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + "-2");
                if (pval.ColUID != "")
                {
                    eventList.Add(pval.FormTypeEx + DELIMITER + pval.ItemUID + DELIMITER + pval.ColUID + DELIMITER + eventType + DELIMITER + pval.BeforeAction + DELIMITER + "-2");
                }
            }
        }



        /// <summary>
        /// Menu rules are stored with the menu UID in the form-type position and empty item and
        /// column. One key per mode number (-1, -2 and 0 to 5) lets a menu rule match whichever
        /// mode it was saved with, because the form mode is not consulted here.
        /// </summary>
        private List<string> CalcKeyMenuEvent(MenuEvent pVal)
        {
            return new List<string>()
            {
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "-1", 
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "-2", 
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "0",
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "1",
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "2",
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "3",
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "4",
                pVal.MenuUID + DELIMITER + DELIMITER + DELIMITER + (int)BoEventTypes.et_MENU_CLICK + DELIMITER + pVal.BeforeAction + DELIMITER + "5"
            };
        }

        /// <summary>
        /// Same key pattern as CreateEventList, but the form type and mode come from the form
        /// looked up by FormUID, and the mode is passed through ModeKey.
        /// </summary>
        private List<string> CalcKeyRightClickEvent(ContextMenuInfo pVal)
        {
            List<string> eventList = new List<string>();
            Form f = Form.GetFormFromUID(pVal.FormUID);
            eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + ModeKey(f.Mode));
            if (pVal.ColUID != "")
            {
                eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + pVal.ColUID + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + ModeKey(f.Mode));
            }
            eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + "-1");
            if (pVal.ColUID != "")
            {
                eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + pVal.ColUID + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + "-1");
            }
            // The -2 keys are added when the mode key equals the add or update mode number.
            if (ModeKey(f.Mode) == (int)BoFormMode.fm_ADD_MODE || ModeKey(f.Mode) == (int)BoFormMode.fm_UPDATE_MODE)
            {
                eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + "-2");
                if (pVal.ColUID != "")
                {
                    eventList.Add(f.Type + DELIMITER + pVal.ItemUID + DELIMITER + pVal.ColUID + DELIMITER + (int)pVal.EventType + DELIMITER + pVal.BeforeAction + DELIMITER + "-2");
                }
            }
            return eventList;
        }

        private List<string> CalcKeyFormLoadedEvent(string formUID, string formTypeEX)
        {
            List<string> eventList = new List<string>();
            Form f = Form.GetFormFromUID(formUID);
            // Form-loaded rules are looked up with empty item and column and before flag False, so
            // only rules saved that way can match.
            eventList.Add(f.Type + DELIMITER + string.Empty + DELIMITER + DELIMITER + "-8" + DELIMITER + false + DELIMITER + ModeKey(f.Mode));
            eventList.Add(f.Type + DELIMITER + string.Empty + DELIMITER + DELIMITER + "-8" + DELIMITER + false + DELIMITER + "-1");

            // A third key with -2 covers rules saved for add or update when the form is in one of
            // those modes.
            if (ModeKey(f.Mode) == (int)BoFormMode.fm_ADD_MODE || ModeKey(f.Mode) == (int)BoFormMode.fm_UPDATE_MODE)
            {
                eventList.Add(f.Type + DELIMITER + string.Empty + DELIMITER + DELIMITER + "-8" + DELIMITER + false + DELIMITER + "-2");
            }
            
            return eventList;
        }

        /// <summary>
        /// Start-up keys have empty form type, item and column. Listing both before flags with mode
        /// numbers -1, -2 and 0 to 5 lets a start-up rule fire whichever before flag and mode it
        /// was saved with.
        /// </summary>
        private List<string> CalcKeyStartUpEvent()
        {
            return new List<string>()
            {
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "-1", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "-1", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "-2", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "-2",
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "0", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "0", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "1", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "1",
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "2", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "2",
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "3", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "3",
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "4", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "4",
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + true + DELIMITER + "5", 
                DELIMITER + DELIMITER + DELIMITER + "-3" + DELIMITER + false + DELIMITER + "5"
            };
        }

        /// <summary>
        /// Data rules are looked up by FormTypeEx and event number with empty item and column,
        /// matching CalcKey, which blanks those parts for data events.
        /// </summary>
        private List<string> CalcKeyFormData(BusinessObjectInfo businessObjectInfo)
        {
            List<string> eventList = new List<string>();
            // The mode part comes from the form's current mode through ModeKey, and a second key
            // with -1 matches rules saved for any mode.
            eventList.Add(businessObjectInfo.FormTypeEx + DELIMITER + DELIMITER + DELIMITER + (int)businessObjectInfo.EventType + DELIMITER + businessObjectInfo.BeforeAction + DELIMITER + ModeKey(Form.GetFormFromUID(businessObjectInfo.FormUID).Mode));
            eventList.Add(businessObjectInfo.FormTypeEx + DELIMITER + DELIMITER + DELIMITER + (int)businessObjectInfo.EventType + DELIMITER + businessObjectInfo.BeforeAction + DELIMITER + "-1");
            // Load and add events also look up keys with event number -7, so one such rule covers
            // both events.
            if (businessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_LOAD || businessObjectInfo.EventType == BoEventTypes.et_FORM_DATA_ADD)
            {
                eventList.Add(businessObjectInfo.FormTypeEx + DELIMITER + DELIMITER + DELIMITER + "-7" + DELIMITER + businessObjectInfo.BeforeAction + DELIMITER + ModeKey(Form.GetFormFromUID(businessObjectInfo.FormUID).Mode));
                eventList.Add(businessObjectInfo.FormTypeEx + DELIMITER + DELIMITER + DELIMITER + "-7" + DELIMITER + businessObjectInfo.BeforeAction + DELIMITER + "-1");
            }
            return eventList;
        }

        /// <summary>
        /// Picks one key type from the first non-null part: -4 with the layout code, -5 with the
        /// print definition id, or -6 with the originating form type.
        /// </summary>
        private List<string> CalcKeyPrintEvent(ReportEvent r)
        {
            List<string> eventList = new List<string>();
            string type = "";
            string code = "";
            // A null event or an event with all three parts null yields an empty list, so no print
            // rule runs.
            if (r == null)
            {
                Debug.WriteMessage("PrintEvent catched, but could not handle it beacuse EventProperty was null", Debug.DebugLevel.INFO);
                return eventList;                
            }
            if (r.LayoutDef != null)
            {
                type = "-4";
                code = r.LayoutDef.Code;
            }
            else if(r.LayoutDef == null && r.PrintDef != null)
            {
                type = "-5";
                code = r.PrintDef.Id;
            }
            else if (r.LayoutDef == null && r.PrintDef == null && r.GeneralData != null)
            {
                type = "-6";
                code = r.GeneralData.OriginatingFormType;
            }
            else 
            {
                Debug.WriteMessage("PrintEvent catched, but could not handle it, because all properties are null", Debug.DebugLevel.INFO);
                return eventList;
            }
            // Adds eight keys with mode numbers -2 to 5, so the rule's saved mode does not matter;
            // e.g. for layout code L1 the first key is L1 followed by three delimiters, -4, the
            // before flag and -2.
            for(int i=-2; i<6; i++)
            {
                eventList.Add(code + DELIMITER + DELIMITER + DELIMITER + type + DELIMITER + r.IsBefore + DELIMITER + i);
            
            }
            
            return eventList;
            
            
        }





        #endregion

        #region HandlerFunctions

        /// <summary>
        /// Runs matching rules key by key and returns false to cancel the client event or true to
        /// let it continue. The first failing rule ends the run, so later rules and keys are
        /// skipped.
        /// </summary>
        private bool HandleItemEvent(ItemEvent pval)
        {
            
            

            foreach (string key in CalcKeyItemEvent(pval))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            // Inner events run a rule only when it is marked Inner; otherwise the
                            // else branch at most refreshes the rule's item.
                            if (!pval.InnerEvent || entry.Settings.Inner)
                            {
                                // Each rule receives its own CustomizeEvent wrapping the item
                                // event.
                                if (entry.Execute(new CustomizeEvent(pval)))
                                {
                                    
                                }
                                else
                                {
                                    // The status bar message takes precedence when both outputs
                                    // are set; WarningText is shown whatever the Warning flag
                                    // says.
                                    bool hasWarned = false;
                                    if (entry.Settings.WarningStatus)
                                    {
                                        StatusBar.WriteError(entry.Settings.WarningText);
                                        hasWarned = true;
                                    }
                                    else if (entry.Settings.WarningBox)
                                    {
                                        MessageBox.Show(entry.Settings.WarningText, "OK");
                                        hasWarned = true;
                                    }
                                    // Focus moves to the ItemUIDBase item only after a message was
                                    // shown, so the user lands on the field the rule refers to.
                                    if (hasWarned && !String.IsNullOrEmpty(entry.Settings.ItemUIDBase))
                                    {
                                        try
                                        {

                                            
                                            // For base form types starting with a minus sign, the
                                            // item is looked up on the form's UDF form instead of
                                            // the form itself.
                                            Form f = Form.GetFormFromUID(pval.FormUID);
                                            //1473084787 weil AR-Serien im GeschäftsPartner Nr_Zuweisung nutzen
                                            //... deswegen muss dann im Kundenstamm geprüft werden
                                            if (entry.Settings.FormTypeBase.Trim().StartsWith("-"))
                                                f = f.UDFForm;

                                            if (!f.Selected)
                                                f.Select();
                                            Item fi = f.Items[entry.Settings.ItemUIDBase];
                                            // The pane changes only when the form uses panes
                                            // (PaneLevel not 0), the item belongs to a specific
                                            // pane and that pane is not the current one; e.g. on
                                            // pane 1 with the item on pane 2, the form moves to
                                            // pane 2.
                                            if (f.PaneLevel != 0 && f.PaneLevel != fi.FromPane  && fi.FromPane != 0)
                                            {
                                                f.PaneLevel = fi.FromPane;
                                            }

                                            // Any error while focusing, such as a missing item, is
                                            // swallowed by the empty catch, so the rule's result
                                            // is returned unchanged.
                                            f.ActiveItem = entry.Settings.ItemUIDBase;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }

                                    // Warning true means warn only and the event continues; false
                                    // cancels the event.
                                    return ((entry.Settings.Warning) ? true : false);
                                }
                            }
                            else
                            {
                                try
                                {
                                    // ############### EINMAL UPDATE PER INNER #####################
                                    if (entry.Settings.Refresh)
                                    {
                                        // Calls Update on the item named by ItemUID, which holds
                                        // the last value of the comma list as AddNewEntries left
                                        // it; a failure is only logged.
                                        Form f = Form.GetFormFromUID(pval.FormUID);
                                        Item i = Item.GetFromUID(f, entry.Settings.ItemUID);
                                        i.Update();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ModuleUtils.Log("Error in OptimizerHandler: Could not update item ( " + entry.Settings.ItemUID + " )", ex);
                                }
                            }
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs right-click rules in the key order from CalcKeyRightClickEvent; each active rule
        /// gets the context menu info wrapped in a CustomizeEvent, and the Inner flag plays no part
        /// here.
        /// </summary>
        private bool HandleRightClickEvent(ContextMenuInfo pVal)
        {
            foreach (string key in CalcKeyRightClickEvent(pVal))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            if (entry.Execute(new CustomizeEvent(pVal)))
                            {
                            }
                            else
                            {
                                bool hasWarned = false;
                                // As in the item handler, the status bar message takes precedence
                                // over the message box.
                                if (entry.Settings.WarningStatus)
                                {
                                    StatusBar.WriteError(entry.Settings.WarningText);
                                    hasWarned = true;
                                }
                                else if (entry.Settings.WarningBox)
                                {
                                    MessageBox.Show(entry.Settings.WarningText, "OK");
                                    hasWarned = true;
                                }
                                if (hasWarned && !String.IsNullOrEmpty(entry.Settings.ItemUIDBase))
                                {
                                    try
                                    {

                                        // The focus steps match the item handler: UDF form for
                                        // base types starting with a minus sign, form selection,
                                        // pane switch, then the active item, with errors
                                        // swallowed.
                                        Form f = Form.GetFormFromUID(pVal.FormUID);
                                        //1473084787 weil AR-Serien im GeschäftsPartner Nr_Zuweisung nutzen
                                        //... deswegen muss dann im Kundenstamm geprüft werden
                                        if (entry.Settings.FormTypeBase.Trim().StartsWith("-"))
                                            f = f.UDFForm;

                                        if (!f.Selected)
                                            f.Select();
                                        Item fi = f.Items[entry.Settings.ItemUIDBase];
                                        if (f.PaneLevel != 0 && f.PaneLevel != fi.FromPane && fi.FromPane != 0)
                                        {
                                            f.PaneLevel = fi.FromPane;
                                        }

                                        f.ActiveItem = entry.Settings.ItemUIDBase;
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    return ((entry.Settings.Warning) ? true : false);
                                }

                                try
                                {
                                    // ############### EINMAL UPDATE PER INNER #####################
                                    if (entry.Settings.Refresh)
                                    {
                                        Form f = Form.GetFormFromUID(pVal.FormUID);

                                        Item i = Item.GetFromUID(f, entry.Settings.ItemUID);
                                        i.Update();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ModuleUtils.Log("Error in OptimizerHandler: Could not update item ( " + entry.Settings.ItemUID + " ): ", ex);
                                }
                            }

                        }

                    }
                }

            }
            return true;
        }

        /// <summary>
        /// A failing rule blocks by default here. Without Warning it returns false; with Warning a
        /// status message also returns false, a message box lets the user choose, and Warning with
        /// neither output moves on to the next rule.
        /// </summary>
        private bool HandleFormLoadedEvent(string formUID, string formTypeEX, object pVal)
        {
            foreach (string key in CalcKeyFormLoadedEvent(formUID, formTypeEX))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            bool ex = false;
                            // A pVal of any other type leaves ex false, which counts as a failed
                            // rule.
                            if (pVal is ItemEvent)
                                ex = entry.Execute(new CustomizeEvent((ItemEvent)pVal));
                            else if (pVal is BusinessObjectInfo)
                                ex = entry.Execute(new CustomizeEvent((BusinessObjectInfo)pVal));

                            if (!ex)
                            {
                                if (entry.Settings.Warning)
                                {

                                    if (entry.Settings.WarningStatus)
                                    {

                                        StatusBar.WriteError(entry.Settings.WarningText);
                                        return false;
                                    }
                                    else if (entry.Settings.WarningBox)
                                    {
                                        // Returning true when the user picks the second button
                                        // (OK) lets the event continue, but it also skips every
                                        // rule still to run.
                                        if (MessageBox.Show(entry.Settings.WarningText,LanguageManager.T("EVVILIX","STOP"), LanguageManager.T("EVVILIX","OK"), MessageBox.Buttons.Button2) ==
                                            MessageBox.Buttons.Button2)
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                    // Warning is set but no output is configured, so the failure
                                    // is ignored and the next rule runs.
                                    continue;

                                }
                                return false;
                            }

                        }

                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Uses the same decision rules as HandleFormLoadedEvent; a false result makes
        /// Application_FormDataEvent clear bubbleEvent for the data operation.
        /// </summary>
        private bool HandleFormDataEvent(BusinessObjectInfo businessObjectInfo)
        {

            

            foreach (string key in CalcKeyFormData(businessObjectInfo))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            // Each rule gets the data event wrapped in a fresh CustomizeEvent.
                            if (!entry.Execute(new CustomizeEvent(businessObjectInfo)))
                            {
                                if (entry.Settings.Warning)
                                {
                                    if (entry.Settings.WarningStatus)
                                    {
                                        StatusBar.WriteError(entry.Settings.WarningText);
                                        return false;
                                    } else if (entry.Settings.WarningBox)
                                    {
                                        if (MessageBox.Show(entry.Settings.WarningText, LanguageManager.T("EVVILIX","STOP"), LanguageManager.T("EVVILIX","OK"), MessageBox.Buttons.Button2) ==
                                            MessageBox.Buttons.Button2)
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                    continue;
                                }

                                return false;
                            }
                        }

                    }
                }
            }
            return true;
        }


        

        /// <summary>
        /// Menu rules behave like item rules without the focus step: the first failing rule shows
        /// its configured message and returns its Warning flag.
        /// </summary>
        private bool HandleMenuEvent(MenuEvent pval)
        {

            foreach (string key in CalcKeyMenuEvent(pval))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            if (entry.Execute(new CustomizeEvent(pval)))
                            {
                                
                            }
                            else
                            {
                                if (entry.Settings.WarningStatus)
                                {
                                    StatusBar.WriteError(entry.Settings.WarningText);
                                        
                                }
                                else if (entry.Settings.WarningBox)
                                {
                                    MessageBox.Show(entry.Settings.WarningText, "OK");
                                }
                                return ((entry.Settings.Warning) ? true : false);
                            }
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each active start-up rule runs with an empty CustomizeEvent; the results are ignored, so
        /// start-up rules cannot stop anything.
        /// </summary>
        private void HandleStartUpEvent()
        {
            foreach (string key in CalcKeyStartUpEvent())
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {
                        if (entry.Settings.Active)
                        {
                            entry.Execute(new CustomizeEvent());
                        }

                    }
                }
            }
        }

        
        /// <summary>
        /// A failing rule cancels the print through CancelAction, and the loop does not stop, so
        /// the remaining rules still run.
        /// </summary>
        private void HandlePrintEvent(ReportEvent r)
        {
            foreach (string key in CalcKeyPrintEvent(r))
            {
                if (triggers.ContainsKey(key) && triggers[key].Count > 0)
                {
                    foreach (IType entry in triggers[key].Values)
                    {

                        if (!entry.Execute(new CustomizeEvent(r)))
                        {
                            r.CancelAction();
                        }

                    }
                }
            }
        }

        #endregion

    }
}
