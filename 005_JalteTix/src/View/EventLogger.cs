/*
 * Keeps a process-wide list of recorded UI events and shows them in a single logger form with a
 * filterable, read-only grid. GetEventLogger hands out one shared instance. ShowWindow builds the
 * form once, or just shows it again. The Refresh button calls ShowLog, which appends the entries
 * that pass the four filters to the grid and then empties the list. Entries are numbered by a
 * static counter in EventEntry, which the constructor and the Clear button reset to zero. Closing
 * the form drops the shared instance, so IsEventLoggerOn turns false and the next GetEventLogger
 * call starts afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Dialogs;
using Event = SwissAddonFramework.UI.EventHandling.Global.Event;

namespace JalteTix.View
{
    class EventLogger
    {
        /// <summary>
        /// Shared instance; null means no logger window is open, which IsEventLoggerOn reports and
        /// FormClosedBefore restores.
        /// </summary>
        private static EventLogger eventLogger = null;
        /// <summary>
        /// The built logger form; stays null until ShowWindow finishes without an exception, so a
        /// failed build is tried again on the next call.
        /// </summary>
        private SwissAddonFramework.UI.Components.Form currentForm;
        /// <summary>
        /// Only used to place the new logger form at the same top and left position.
        /// </summary>
        private SwissAddonFramework.UI.Components.Form callingForm;
        /// <summary>
        /// Filter controls read by ShowLog on each refresh: filter0 holds event type codes, and the
        /// three text edits match FormType, ItemUID and ColUID.
        /// </summary>
        private ComboBox filter0;
        private TextEdit filter1;
        private TextEdit filter2;
        private TextEdit filter3;
        /// <summary>
        /// Static, so entries outlive any single logger instance; ShowWindow and ShowLog both empty
        /// it.
        /// </summary>
        private static List<EventEntry> eventEntries = new List<EventEntry>();
        /// <summary>
        /// One recorded event; the constructor sets every field and also stamps the next sequence
        /// number.
        /// </summary>
        public class EventEntry
        {
            /// <summary>
            /// Last number handed out, shared by all entries. It is reset to 0 when a logger is
            /// constructed and on Clear, so after a reset the next entry gets "1".
            /// </summary>
            public static int currentMaxNumber;
            public EventEntry(string eventType, string formType, string itemUID, string colUID, bool beforeEvent, string formMode,
                bool innerEvent, int eventTypeInt)
            {
                this.EventType = eventType;
                this.EventTypeInt = eventTypeInt;
                this.FormType = formType;
                this.ItemUID = itemUID;
                this.ColUID = colUID;
                this.BeforeEvent = beforeEvent;
                this.FormMode = formMode;
                currentMaxNumber++;
                this.Number = currentMaxNumber.ToString();
                this.InnerEvent = innerEvent;
            }
            public string Number { get; set; }
            public string EventType { get; set; }
            /// <summary>
            /// Numeric event code, compared as a string with the key chosen in the Event filter.
            /// </summary>
            public int EventTypeInt { get; set; }
            public string FormType { get; set; }
            public string ItemUID { get; set; }
            public string ColUID { get; set; }
            public bool BeforeEvent { get; set; }
            public string FormMode { get; set; }
            public bool InnerEvent { get; set; }
        }

        /// <summary>
        /// Returns the shared list itself rather than a copy, so whatever is added to it is what
        /// the next ShowLog displays.
        /// </summary>
        public static List<EventLogger.EventEntry> GetEntryList()
        {
            return eventEntries;
        }

        public static bool IsEventLoggerOn()
        {
            return (eventLogger !=null);
        }
        /// <summary>
        /// Private, so instances only come from GetEventLogger; restarting the numbering here means
        /// each new logger window counts from 1.
        /// </summary>
        private EventLogger(Form callingForm)
        {
            EventLogger.EventEntry.currentMaxNumber = 0;
            this.callingForm = callingForm;
        }
        /// <summary>
        /// Creates the instance on the first call; later calls return it unchanged and ignore the
        /// passed form.
        /// </summary>
        public static EventLogger GetEventLogger(Form callingForm)
        {
            if (eventLogger==null)
            {
                eventLogger = new EventLogger(callingForm);
            }
            return eventLogger;
        }

        /// <summary>
        /// If the form already exists, it is only made visible again. Otherwise pending entries are
        /// discarded and the form is built under Freeze. Any exception is logged, and the finally
        /// block unfreezes the form whenever it was created, even on failure.
        /// </summary>
        public void ShowWindow()
        {
            if (currentForm != null)
            {
                currentForm.Visible = true;
                return;
            }
            Form form = null;
            try
            {
                eventEntries.Clear();
                // The random suffix gives each created form a distinct UID under the same form
                // type.
                form = SwissAddonFramework.UI.Components.Form.CreateNewForm("RENROLOR_CUSTOM_EL", "RENROLOR_CUS_EL" + UniqueStringGenerator.Next());
                form.Width = 800;
                form.Height = 600;
                form.Value = "Event Logger";
                form.Top = callingForm.Top;
                form.Left = callingForm.Left;
                form.Load();
                form.Freeze(true);

                Grid grid = Grid.CreateNew("Grid");
                grid.Top = 60;
                grid.Width = 770;
                grid.Height = 480;
                grid.Left = 5;

                Button bpause = Button.CreateNew("2");
                // Buttons sit 52 pixels above the bottom edge: 600 - 52 = 548.
                bpause.Top = form.Height - 52;
                bpause.Left = 5;

                Button b = Button.CreateNew("B_Ref");
                b.Top = form.Height - 52;
                // Refresh is placed 170 pixels from the right edge (800 - 170 = 630), and Clear
                // directly after it with a 5 pixel gap.
                b.Left = form.Width - 170;
                b.Value = "Refresh";

                Button b1 = Button.CreateNew("B_Clear");
                b1.Top = form.Height - 52;
                b1.Left = b.Left + b.Width + 5;
                b1.Value = "Clear";

                // left serves as both margin and spacing unit; filterTop = 5 + 18 + 5 = 28 puts
                // the inputs under their labels.
                int left = 5;
                int itemLabelHeight = 18;
                int itemHeight = 100;
                int filterTop = left + itemLabelHeight + 5;
                int itemWidth = 100;

                #region filter section
                Label lFilter = Label.CreateNew("L_Info");
                lFilter.Top = left;
                lFilter.Left = left;
                lFilter.Value = "Filter";
                lFilter.FontStyle = SwissAddonFramework.UI.Components.Item.FontStyles.Bold;

                #region Filter 0
                Label l0 = Label.CreateNew("L_F0");
                l0.Top = left;
                // Filter columns step by itemHeight + left = 105 pixels: Event at 110, FormType at
                // 215, ItemUID at 320, ColUID at 425.
                l0.Left = left + (itemHeight + left);
                l0.Value = "Event";

                this.filter0 = ComboBox.CreateNew("CB_F0");
                this.filter0.Top = filterTop;
                this.filter0.Left = l0.Left;
                this.filter0.Width = itemWidth;
                #endregion

                #region Filter 1
                Label l1 = Label.CreateNew("L_F1");
                l1.Top = left;
                l1.Left = left + 2 * (itemHeight + left);
                l1.Value = "FormType";

                this.filter1 = SwissAddonFramework.UI.Components.TextEdit.CreateNew("TE_F1");
                this.filter1.Top = filterTop;
                this.filter1.Left = l1.Left;
                this.filter1.Width = itemWidth;
                #endregion

                #region Filter 2
                Label l2 = Label.CreateNew("L_F2");
                l2.Top = left;
                l2.Left = left + 3 * (itemHeight + left);
                l2.Value = "ItemUID";

                this.filter2 = SwissAddonFramework.UI.Components.TextEdit.CreateNew("TE_F2");
                this.filter2.Top = filterTop;
                this.filter2.Left = l2.Left;
                this.filter2.Width = itemWidth;
                #endregion

                #region Filter 3
                Label l3 = Label.CreateNew("L_F3");
                l3.Top = left;
                l3.Left = left + 4 * (itemHeight + left);
                l3.Value = "ColUID";

                this.filter3 = SwissAddonFramework.UI.Components.TextEdit.CreateNew("TE_F3");
                this.filter3.Top = filterTop;
                this.filter3.Left = l3.Left;
                this.filter3.Width = itemWidth;
                #endregion


                #endregion

                #region adding items to the form
                form.AddItem(grid);
                form.AddItem(b);
                form.AddItem(b1);
                form.AddItem(bpause);

                form.AddItem(lFilter);

                #region adding filter layout items
                form.AddItem(l0);
                form.AddItem(this.filter0);
                form.AddItem(l1);
                form.AddItem(this.filter1);
                form.AddItem(l2);
                form.AddItem(this.filter2);
                form.AddItem(l3);
                form.AddItem(this.filter3);
                form.Update();

                #endregion
                #endregion

                form.DefButton = "B_Ref";
                
                // DisplayDesc shows the event names, while Selected.Value still yields the numeric
                // key that ShowLog compares.
                this.filter0.DisplayDesc = true;
                // The empty first entry means no event filter; ShowLog skips the check when the
                // selected key is empty.
                this.filter0.ValidValues.Add("", "");
                foreach (string name in Enum.GetNames(typeof(Event.EventTypes)))
                {
                    int intVal = (int)Enum.Parse(typeof(Event.EventTypes), name);
                    // ET_ALL_EVENTS is left out of the choices; every other name is keyed by its
                    // integer value, e.g. a name whose value is 1 gets key "1".
                    if (intVal == (int)Event.EventTypes.ET_ALL_EVENTS) continue;
                    this.filter0.ValidValues.Add(intVal.ToString(), name);
                }
                // Extra negative keys for labelled kinds of entry outside the enum; each matches
                // entries whose EventTypeInt holds the same negative number.
                this.filter0.ValidValues.Add("-2", "Value changed");
                this.filter0.ValidValues.Add("-4", "Designer Layout Event");
                this.filter0.ValidValues.Add("-5", "Designer Print Event");
                this.filter0.ValidValues.Add("-6", "Designer Queue Event");
                this.filter0.ValidValues.Add("-7", "FormDataUpdate");
                #region setting form event handlers
                // Closing clears the singleton, so a later GetEventLogger builds a new window.
                form.AddHandler_Close(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, new FormCloseEventHandler(this.FormClosedBefore));
                b.AddHandler_ItemPressed(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, new ItemPressedEventHandler(this.RefreshPressed));
                b1.AddHandler_ItemPressed(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, null, new ItemPressedEventHandler(this.ClearPressed));
                #endregion
                // Assigned last, so currentForm is only non-null for a completely built form.
                currentForm = form;
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);

            }
            finally
            {
                if (form != null) form.Freeze(false);
            }
        }
        /// <summary>
        /// Appends the filtered entries to the grid below the rows already there, then empties the
        /// shared list, so each refresh adds only events logged since the previous one. Errors
        /// surface in a message box, and the form is unfrozen in finally.
        /// </summary>
        public void ShowLog()
        {
            try
            {
                StatusBar.WriteWarning("Start loading events into list...");
                this.currentForm.Freeze(true);
                Grid grid = Grid.GetFromUID(this.currentForm, "Grid");
                // Columns are created only on the first load and reused afterwards. All of them
                // are alpha, so booleans are written as "True" or "False".
                if (grid.DataTable.Columns.Count() == 0)
                {
                    grid.DataTable.Columns.Add("Number", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("Event", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("FormType", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("ItemUID", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("ColUID", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("BeforeEvent", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("FormMode", DataColumn.DataColumnTypes.db_Alpha);
                    grid.DataTable.Columns.Add("InnerEvent", DataColumn.DataColumnTypes.db_Alpha);

                    grid.Columns["Number"].Editable = false;
                    grid.Columns["Event"].Editable = false;
                    grid.Columns["FormType"].Editable = false;
                    grid.Columns["ItemUID"].Editable = false;
                    grid.Columns["ColUID"].Editable = false;
                    grid.Columns["BeforeEvent"].Editable = false;
                    grid.Columns["FormMode"].Editable = false;
                    grid.Columns["InnerEvent"].Editable = false;
                    
                    // Row headers are hidden, and widths are tuned after AutoResizeColumns so the
                    // adjustments apply to the fitted sizes.
                    grid.RowHeadersWidth = 0;
                    grid.AutoResizeColumns();

                    grid.Columns["Event"].Width += 140;
                    grid.Columns["FormMode"].Width -= 40;
                    grid.Columns["Number"].Width -= 60;
                    grid.Columns["Number"].Value = "#";
                    grid.Columns["BeforeEvent"].Width -= 20;
                    grid.Columns["InnerEvent"].Width -= 20;
                }
                {
                    int currentRow = grid.DataTable.Rows.Count;
                    // rcounter starts one below the current row count and is raised before each
                    // insert, so with 3 existing rows the first new entry goes into row index 3.
                    int rcounter = currentRow-1;
                    foreach (EventEntry entry in eventEntries)
                    {
                        if (!String.IsNullOrEmpty(this.filter1.Value))
                        {
                            // Keeps entries whose FormType occurs inside the typed filter text, so
                            // an empty FormType always passes.
                            if (!this.filter1.Value.Contains(entry.FormType)) continue;
                        }
                        if (!String.IsNullOrEmpty(this.filter2.Value))
                        {
                            // Same containment test for ItemUID, but entries without an ItemUID
                            // are dropped once this filter is set; the ColUID check below works
                            // the same way.
                            if (!this.filter2.Value.Contains(entry.ItemUID) || String.IsNullOrEmpty(entry.ItemUID)) continue;
                        }
                        if (!String.IsNullOrEmpty(this.filter3.Value))
                        {
                            if (!this.filter3.Value.Contains(entry.ColUID) || String.IsNullOrEmpty(entry.ColUID)) continue;
                        }
                        // Compares the selected key with the entry's numeric code as text, e.g.
                        // key "-2" keeps only entries with EventTypeInt -2.
                        if (this.filter0.Selected != null && !String.IsNullOrEmpty(this.filter0.Selected.Value))
                        {
                            if (this.filter0.Selected.Value != entry.EventTypeInt.ToString()) continue;
                        }
                        rcounter++;
                        grid.DataTable.Rows.Add();
                        grid.DataTable.SetValue("Number", rcounter, entry.Number);
                        grid.DataTable.SetValue("Event", rcounter, entry.EventType);
                        grid.DataTable.SetValue("FormType", rcounter, entry.FormType);
                        grid.DataTable.SetValue("ItemUID", rcounter, entry.ItemUID);
                        grid.DataTable.SetValue("ColUID", rcounter, entry.ColUID);
                        grid.DataTable.SetValue("BeforeEvent", rcounter, entry.BeforeEvent.ToString());
                        grid.DataTable.SetValue("FormMode", rcounter, entry.FormMode);
                        grid.DataTable.SetValue("InnerEvent", rcounter, entry.InnerEvent.ToString());
                    }
                    // Entries are cleared whether or not they passed the filters, so filtered-out
                    // events do not appear on a later refresh either.
                    eventEntries.Clear();
                }
                StatusBar.WriteWarning("End loading events into list.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "OK");
            }
            finally
            {
                if (this.currentForm!=null) this.currentForm.Freeze(false);
            }
        }
        /// <summary>
        /// Forgets the instance and its form; the static entry list is kept.
        /// </summary>
        private void FormClosedBefore(FormClose eventVal)
        {
            eventLogger = null;
            currentForm = null;
        }
        private void RefreshPressed(ItemPressed eventVal)
        {
            ShowLog();
        }
        /// <summary>
        /// Resets the list, the numbering and the grid rows. ShowLog then runs on an empty list, so
        /// it adds no rows but still creates the columns if they are missing.
        /// </summary>
        private void ClearPressed(ItemPressed eventVal)
        {
            eventEntries.Clear();
            EventEntry.currentMaxNumber = 0;
            Grid grid = Grid.GetFromUID(this.currentForm, "Grid");
            grid.DataTable.Rows.Clear();
            ShowLog();
        }

    }
    
}
