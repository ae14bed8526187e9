// Stand-in for the ERP client's UI API (SAPbouiCOM): the collection of open forms, and the user's
// actions on them read from standard input (forms, press, set, cell, select, close), each raising
// the item events the client raises for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public interface IForms
    {
        Form Item(object index);
    }

    public class Forms : IForms, System.Collections.IEnumerable
    {
        private readonly List<Form> forms = new List<Form>();
        internal Form active;

        internal Forms()
        {
            StandIn.Register("forms", a => List());
            StandIn.Register("press", User(Press));
            StandIn.Register("set", User(SetValue));
            StandIn.Register("cell", User(Cell));
            StandIn.Register("select", User(SelectValue));
            StandIn.Register("close", User(CloseForm));
            StandIn.Register("link", User(a => Other(a, "link", BoEventTypes.et_MATRIX_LINK_PRESSED)));
            StandIn.Register("dblclick", User(a => Other(a, "dblclick", BoEventTypes.et_DOUBLE_CLICK)));
            StandIn.Register("key", User(a => Other(a, "key", BoEventTypes.et_KEY_DOWN)));
            StandIn.Register("rightclick", User(RightClick));
            StandIn.Register("open", User(a => OpenClientForm(a)));
        }

        // InnerEvent: the client's own events (the user's action) are not inner; events raised by the add-on's calls
        // (Select, Click ...), outside a user's action or while a handler of the add-on runs, are
        [ThreadStatic] private static bool userAction;
        [ThreadStatic] private static int handling;

        private static Action<string[]> User(Action<string[]> command)
        {
            return a =>
            {
                bool was = userAction;
                userAction = true;
                try { command(a); }
                finally { userAction = was; }
            };
        }

        public int Count { get { lock (forms) return forms.Count; } }

        public Form ActiveForm { get { return active != null && !active.Closed ? active : null; } }

        internal IEnumerable<Form> All { get { lock (forms) return forms.ToList(); } }

        /// <summary>By unique id (string) or position (int); throws as the client does when none matches.</summary>
        public Form Item(object index)
        {
            lock (forms)
            {
                if (index is int)
                    return forms[(int)index];
                Form f = forms.FirstOrDefault(x => x.UniqueID == Convert.ToString(index));
                if (f == null)
                    throw new System.Runtime.InteropServices.COMException("Form - Invalid Form", -7020);
                return f;
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return All.GetEnumerator();
        }

        public Form GetForm(string formType, int count)
        {
            lock (forms)
            {
                Form f = forms.Where(x => x.TypeEx == formType).Skip(count - 1).FirstOrDefault();
                if (f == null)
                    throw new System.Runtime.InteropServices.COMException("Form - Invalid Form", -7020);
                return f;
            }
        }

        public Form AddEx(FormCreationParams creationPackage)
        {
            // a package with the form's batch XML: the form as that batch adds it
            if (!string.IsNullOrEmpty(creationPackage.XmlData))
                return Application.Current.AddFromXml(creationPackage, creationPackage.XmlData);
            string uid = string.IsNullOrEmpty(creationPackage.UniqueID) ? "F_" + (forms.Count + 1) : creationPackage.UniqueID;
            lock (forms)
            {
                if (forms.Any(x => x.UniqueID == uid))
                    throw new System.Runtime.InteropServices.COMException("Form - Already exists  [66000-11]", -7020);
                creationPackage.UniqueID = uid;
                Form f = new Form(Application.Current, creationPackage);
                forms.Add(f);
                return f;
            }
        }

        /// <summary>The form becomes the active one: et_FORM_DEACTIVATE on the form active before, et_FORM_ACTIVATE on it.</summary>
        internal void Activate(Form f, bool always = false)
        {
            Form before = ActiveForm;
            if (before == f && !always)
                return;
            active = f;
            if (before != null && before != f && before.Visible)
                Raise(before, BoEventTypes.et_FORM_DEACTIVATE, false, null, null, -1);
            Raise(f, BoEventTypes.et_FORM_ACTIVATE, false, null, null, -1);
        }

        internal void Remove(Form f)
        {
            lock (forms)
            {
                forms.Remove(f);
                if (active == f)
                    active = forms.LastOrDefault();
            }
        }

        /// <summary>
        /// Hands one item event to the add-on (through the application's ItemEvent) and returns its
        /// BubbleEvent.
        /// </summary>
        internal bool Raise(Form f, BoEventTypes type, bool before, string itemUID, string colUID, int row, bool itemChanged = false, int charPressed = 0, int popUpIndicator = 0)
        {
            ItemEvent e = new ItemEvent();
            e.FormUID = f.UniqueID;
            e.FormTypeEx = f.TypeEx;
            e.FormType = f.Type;
            e.FormMode = (int)f.Mode;
            e.EventType = type;
            e.BeforeAction = before;
            e.ActionSuccess = !before;
            e.ItemUID = itemUID ?? "";
            e.ColUID = colUID ?? "";
            e.Row = row;
            e.ItemChanged = itemChanged;
            e.CharPressed = charPressed;
            e.PopUpIndicator = popUpIndicator;
            e.InnerEvent = !userAction || handling > 0;
            // the item that gets the focus is the form's active item
            if (type == BoEventTypes.et_GOT_FOCUS)
                f.activeItem = itemUID ?? "";
            handling++;
            try
            {
                return f.app.RaiseItemEvent(f.UniqueID, e);
            }
            catch (System.Runtime.InteropServices.COMException) when (f.Closed)
            {
                // a handler closed the form: a later handler's call on it fails, and the client takes no notice
                return false;
            }
            finally { handling--; }
        }

        /// <summary>
        /// A click on an item or cell: et_CLICK, then et_ITEM_PRESSED, each before and after. The change is made
        /// before et_ITEM_PRESSED after, or with changeOnClick (a grid's check box cell) before et_CLICK after.
        /// </summary>
        internal void Click(Item item, string colUID, int row, Action change, bool changeOnClick = false)
        {
            Form f = item.form;
            if (!Raise(f, BoEventTypes.et_CLICK, true, item.UniqueID, colUID, row))
                return;
            if (changeOnClick && change != null)
            {
                change();
                change = null;
            }
            // a handler that closed the form ends the click: the client raises nothing more for it
            if (f.Closed)
                return;
            Raise(f, BoEventTypes.et_CLICK, false, item.UniqueID, colUID, row);
            if (f.Closed || !Raise(f, BoEventTypes.et_ITEM_PRESSED, true, item.UniqueID, colUID, row))
                return;
            if (change != null)
                change();
            if (!f.Closed)
                Raise(f, BoEventTypes.et_ITEM_PRESSED, false, item.UniqueID, colUID, row);
        }

        // ---- commands of the user ----

        private Form FindForm(string key)
        {
            lock (forms)
            {
                Form f = forms.FirstOrDefault(x => x.UniqueID == key) ?? forms.LastOrDefault(x => x.TypeEx == key && x.Visible);
                if (f == null)
                    StandIn.Print("no form " + key);
                return f;
            }
        }

        private Item FindItem(string formKey, string itemUID)
        {
            Form f = FindForm(formKey);
            if (f == null)
                return null;
            Item item = f.Items.Find(itemUID);
            if (item == null)
                StandIn.Print("ERROR: no item " + itemUID + " on form " + f.UniqueID);
            return item;
        }

        private static bool Need(string[] a, int n, string usage)
        {
            if (a.Length >= n)
                return true;
            StandIn.Print("usage: " + usage);
            return false;
        }

        private void List()
        {
            foreach (Form f in All)
            {
                StandIn.Print("form " + f.UniqueID + " type=" + f.TypeEx + " title=\"" + f.Title + "\"" + (f.Visible ? "" : " (hidden)"));
                foreach (Item item in f.Items.All)
                    item.PrintState("  ");
            }
            // and the add-on's own windows open on the desktop
            foreach (System.Windows.Forms.Form w in System.Windows.Forms.Application.OpenForms)
                if (w.Visible)
                    StandIn.Print("window \"" + w.Text + "\" at " + w.Left + "," + w.Top);
        }

        /// <summary>
        /// The user opens one of the client's own forms (form type TYPE) on a record. The stand-in has none of the
        /// client's forms: the form holds one edit text per ITEM=VALUE the user names (the fields the add-on reads);
        /// the dunning wizard (60014) also its last step's options and Finish button.
        /// </summary>
        internal Form OpenClientForm(string[] a, string mainTable = null)
        {
            if (!Need(a, 1, "open TYPE [ITEM=VALUE ...]"))
                return null;
            lastOpened[a[0]] = a;
            FormCreationParams cp = new FormCreationParams();
            cp.FormType = a[0];
            int n = 1;
            lock (forms)
            {
                while (forms.Any(x => x.UniqueID == "C_" + a[0] + "_" + n))
                    n++;
            }
            cp.UniqueID = "C_" + a[0] + "_" + n;
            // the client's document forms are bound to their object (A/R invoice 13, sales order 17 ...)
            string objectType;
            cp.ObjectType = DocumentObjects.TryGetValue(a[0], out objectType) ? objectType : a[0];
            Form f = AddEx(cp);
            f.Title = "client form " + a[0];
            for (int i = 1; i < a.Length; i++)
            {
                int eq = a[i].IndexOf('=');
                if (eq > 0)
                    ((EditText)f.Items.Add(a[i].Substring(0, eq), BoFormItemTypes.it_EDIT).Specific).Value = a[i].Substring(eq + 1);
            }
            // the dunning wizard (60014) on its last step: wizard name 21, output option 77, the wizard's own printing
            // 230000096 (not available here: the stand-in prints nothing itself) and Finish 12
            if (a[0] == "60014")
            {
                if (f.Items.Find("21") == null)
                    f.Items.Add("21", BoFormItemTypes.it_EDIT);
                ((OptionBtn)f.Items.Add("77", BoFormItemTypes.it_OPTION_BUTTON).Specific).Caption = "Print";
                f.Items.Add("230000096", BoFormItemTypes.it_OPTION_BUTTON).Enabled = false;
                ((OptionBtn)f.Items.Item("230000096").Specific).GroupWith("77");
                ((Button)f.Items.Add("12", BoFormItemTypes.it_BUTTON).Specific).Caption = "Finish";
            }
            // its Add/Update/OK button
            if (f.Items.Find("1") == null)
                ((Button)f.Items.Add("1", BoFormItemTypes.it_BUTTON).Specific).Caption = "OK";
            // the record the form shows, in the DB data source of its main table
            f.LoadClientRecord(mainTable);
            f.Mode = BoFormMode.fm_OK_MODE;
            f.Visible = true;
            return f;
        }

        /// <summary>The fields of the last client form the user opened, per form type.</summary>
        private readonly Dictionary<string, string[]> lastOpened = new Dictionary<string, string[]>();

        /// <summary>The client's menu opens a new form of the type: the stand-in knows its fields only from the last one the user opened.</summary>
        internal void OpenClientForm(string formType)
        {
            string[] a;
            OpenClientForm(lastOpened.TryGetValue(formType, out a) ? a : new[] { formType });
        }

        /// <summary>The object types of the client's document forms (form type -> object type).</summary>
        internal static readonly Dictionary<string, string> DocumentObjects = new Dictionary<string, string>
        {
            { "133", "13" }, { "60091", "13" }, { "179", "14" }, { "140", "15" }, { "180", "16" }, { "139", "17" },
            { "141", "18" }, { "181", "19" }, { "143", "20" }, { "182", "21" }, { "142", "22" }, { "149", "23" }
        };

        /// <summary>The item, activated, when the user can reach it (enabled, visible, on the form's pane); else null, with why printed.</summary>
        private Item ReachableItem(string formUID, string itemUID)
        {
            Item item = FindItem(formUID, itemUID);
            if (item == null)
                return null;
            if (!item.Enabled || !item.Visible || !item.OnPane)
            {
                StandIn.Print("item " + item.UniqueID + " is " + (!item.Enabled ? "disabled" : !item.Visible ? "hidden" : "not on the form's pane"));
                return null;
            }
            Activate(item.form);
            return item;
        }

        private void Press(string[] a)
        {
            if (!Need(a, 2, "press FORM ITEM"))
                return;
            Item item = ReachableItem(a[0], a[1]);
            if (item == null)
                return;
            Click(item, null, -1, item.PressChange());
            if (item.AffectsFormMode && (item.Specific is CheckBox || item.Specific is OptionBtn))
                item.form.UserChanged();
        }

        private void SetValue(string[] a)
        {
            if (!Need(a, 3, "set FORM ITEM VALUE"))
                return;
            Item item = ReachableItem(a[0], a[1]);
            if (item == null)
                return;
            string value = string.Join(" ", a.Skip(2));
            Raise(item.form, BoEventTypes.et_GOT_FOCUS, false, item.UniqueID, null, -1);
            // As in the client, the typed value is in the field when the check (et_VALIDATE) runs; a before handler
            // that refuses keeps the user in the field.
            ItemSpecific s = item.Specific as ItemSpecific;
            string old = s != null ? s.Shown : null;
            item.SetUserValue(value);
            bool changed = s == null || s.Shown != old;
            if (!Raise(item.form, BoEventTypes.et_VALIDATE, true, item.UniqueID, null, -1, changed))
                return;
            Raise(item.form, BoEventTypes.et_VALIDATE, false, item.UniqueID, null, -1, changed);
            Raise(item.form, BoEventTypes.et_LOST_FOCUS, false, item.UniqueID, null, -1);
            if (changed && item.AffectsFormMode)
                item.form.UserChanged();
        }

        /// <summary>link|dblclick|key FORM ITEM [COL ROW] [CHAR]: the event before and after (a key: its character code).</summary>
        private void Other(string[] a, string command, BoEventTypes type)
        {
            if (!Need(a, 2, command + " FORM ITEM [COL ROW]" + (type == BoEventTypes.et_KEY_DOWN ? " CHAR" : "")))
                return;
            Item item = FindItem(a[0], a[1]);
            if (item == null)
                return;
            Activate(item.form);
            string col = a.Length > 3 ? a[2] : null;
            int row = -1;
            if (col != null && !int.TryParse(a[3], out row))
                row = -1;
            int charPressed = type == BoEventTypes.et_KEY_DOWN && a.Length % 2 == 1 ? (a[a.Length - 1].Length == 1 ? a[a.Length - 1][0] : int.Parse(a[a.Length - 1])) : 0;
            if (!Raise(item.form, type, true, item.UniqueID, col, row, false, charPressed))
                return;
            if (type == BoEventTypes.et_MATRIX_LINK_PRESSED && item.Specific is LinkedButton)
                ((LinkedButton)item.Specific).Press();
            Raise(item.form, type, false, item.UniqueID, col, row, false, charPressed);
        }

        /// <summary>rightclick FORM ITEM [COL ROW]: the client's right-click event before and after.</summary>
        private void RightClick(string[] a)
        {
            if (!Need(a, 1, "rightclick FORM [ITEM [COL ROW]]"))
                return;
            // without ITEM: a right click on the form itself, on no item
            Item item = a.Length > 1 ? FindItem(a[0], a[1]) : null;
            Form form = item != null ? item.form : a.Length > 1 ? null : FindForm(a[0]);
            if (form == null)
                return;
            Activate(form);
            // the client's Main Menu window shows the menu tree as it is now (MainMenu.cs)
            if (form.TypeEx == "169")
                form.app.FillMainMenu(form);
            ContextMenuInfo e = new ContextMenuInfo();
            e.FormUID = form.UniqueID;
            e.ItemUID = item != null ? item.UniqueID : "";
            e.ColUID = a.Length > 3 ? a[2] : "";
            int row;
            e.Row = a.Length > 3 && int.TryParse(a[3], out row) ? row : -1;
            e.EventType = BoEventTypes.et_RIGHT_CLICK;
            e.BeforeAction = true;
            if (!form.app.RaiseRightClickEvent(e))
                return;
            form.app.contextMenu.Clear();
            form.app.contextMenuEnabled.Clear();
            // the context menu shows the Data menu's entries (1280) and the Edit menu's (768)
            foreach (string shown in new[] { "1280", "768" })
            {
                if (form.app.Menus.Exists(shown))
                {
                    KeepShown(form.app, form.app.Menus.Item(shown).SubMenus);
                    ShownEnabled(form.app, form.app.Menus.Item(shown).SubMenus);
                }
            }
            // the after-event comes when the context menu closes: after the user's pick from it, or before the user's
            // next action (Application.CloseContextMenu)
            form.app.pendingContextClose = delegate
            {
                e.BeforeAction = false;
                e.ActionSuccess = true;
                form.app.RaiseRightClickEvent(e);
            };
        }

        /// <summary>The entries of the context menu as it opened, with the entries of its sub-menus.</summary>
        private static void KeepShown(Application app, Menus menus)
        {
            foreach (MenuItem m in menus)
            {
                app.contextMenu[m.UID] = m;
                KeepShown(app, m.SubMenus);
            }
        }

        private static void ShownEnabled(Application app, Menus menus)
        {
            foreach (MenuItem m in menus)
            {
                app.contextMenuEnabled[m.UID] = m.Enabled;
                ShownEnabled(app, m.SubMenus);
            }
        }

        private void SelectValue(string[] a)
        {
            if (!Need(a, 3, "select FORM ITEM VALUE"))
                return;
            Item item = FindItem(a[0], a[1]);
            if (item == null)
                return;
            ComboBox combo = item.Specific as ComboBox;
            if ((item.Specific is Grid || item.Specific is Matrix) && a.Length > 4)
            {
                // select FORM ITEM COL ROW VALUE: a value picked in a combo box cell
                Cell(a);
                return;
            }
            if (combo == null)
            {
                StandIn.Print("item " + item.UniqueID + " is no combo box");
                return;
            }
            Activate(item.form);
            string value = string.Join(" ", a.Skip(2));
            if (!Raise(item.form, BoEventTypes.et_COMBO_SELECT, true, item.UniqueID, null, -1))
                return;
            combo.Select(value, BoSearchKey.psk_ByValue);
            Raise(item.form, BoEventTypes.et_COMBO_SELECT, false, item.UniqueID, null, -1, true, 0, combo.ValidValues.list.IndexOf(combo.Selected));
            if (item.AffectsFormMode)
                item.form.UserChanged();
        }

        /// <summary>cell FORM ITEM COL ROW [VALUE]: a click on a grid cell, after typing VALUE into it when given.</summary>
        private void Cell(string[] a)
        {
            if (!Need(a, 4, "cell FORM ITEM COL ROW [VALUE]"))
                return;
            Item item = FindItem(a[0], a[1]);
            if (item == null)
                return;
            int row;
            if (item.Specific is Matrix && int.TryParse(a[3], out row))
            {
                MatrixCell(item, a[2], row, a.Length > 4 ? string.Join(" ", a.Skip(4)) : null);
                return;
            }
            Grid grid = item.Specific as Grid;
            if (grid == null || !int.TryParse(a[3], out row))
            {
                StandIn.Print("usage: cell FORM ITEM COL ROW [VALUE] on a grid");
                return;
            }
            Activate(item.form);
            GridColumn col = grid.Columns.Find(a[2]);
            if (col == null)
            {
                StandIn.Print("no column " + a[2] + " in " + item.UniqueID);
                return;
            }
            if (a.Length > 4)
            {
                string value = string.Join(" ", a.Skip(4));
                if (!col.Editable)
                {
                    StandIn.Print("column " + col.UniqueID + " is not editable");
                    return;
                }
                if (col.Type == BoGridColumnType.gct_CheckBox)
                {
                    // a changed value of a form bound to an object puts it in Update mode, as with the other items
                    col.Click(row, () => { grid.SetCell(col.UniqueID, row, value); if (item.AffectsFormMode) item.form.UserChanged(); });
                    return;
                }
                bool changed = Convert.ToString(grid.DataTable.GetValue(col.UniqueID, row)) != value;
                if (col.Type == BoGridColumnType.gct_ComboBox)
                {
                    // a combo box cell: the user picks one of its values (et_COMBO_SELECT)
                    ValidValue picked = col.ValidValues.list.FirstOrDefault(v => v.Value == value);
                    if (picked == null)
                    {
                        StandIn.Print("no value " + value + " in column " + col.UniqueID);
                        return;
                    }
                    if (!Raise(item.form, BoEventTypes.et_COMBO_SELECT, true, item.UniqueID, col.UniqueID, row))
                        return;
                    grid.SetCell(col.UniqueID, row, value);
                    if (changed && item.AffectsFormMode)
                        item.form.UserChanged();
                    Raise(item.form, BoEventTypes.et_COMBO_SELECT, false, item.UniqueID, col.UniqueID, row, changed, 0, col.ValidValues.list.IndexOf(picked));
                    return;
                }
                grid.SetCell(col.UniqueID, row, value);
                if (changed && item.AffectsFormMode)
                    item.form.UserChanged();
                if (!Raise(item.form, BoEventTypes.et_VALIDATE, true, item.UniqueID, col.UniqueID, row, changed))
                    return;
                Raise(item.form, BoEventTypes.et_VALIDATE, false, item.UniqueID, col.UniqueID, row, changed);
                return;
            }
            col.Click(row, null);
        }

        /// <summary>A click on a matrix cell (row from 1), after typing the value into it when given (a combo cell: selecting it).</summary>
        private void MatrixCell(Item item, string colUID, int row, string value)
        {
            Activate(item.form);
            Column col = ((Matrix)item.Specific).Columns.Find(colUID);
            if (col == null || row < 1 || row > col.cells.Count)
            {
                StandIn.Print("no cell " + colUID + " " + row + " in " + item.UniqueID);
                return;
            }
            // the cell gets the focus
            Raise(item.form, BoEventTypes.et_GOT_FOCUS, false, item.UniqueID, colUID, row);
            if (value == null || col.Type == BoFormItemTypes.it_CHECK_BOX)
            {
                col.Cells.Item(row).Click();
                return;
            }
            if (!col.Editable)
            {
                StandIn.Print("column " + colUID + " is not editable");
                return;
            }
            ItemSpecific cell = col.cells[row - 1];
            if (!(cell is ComboBox))
            {
                bool changed = Column.CellValue(cell) != value;
                Column.SetCellValue(cell, value);
                if (Raise(item.form, BoEventTypes.et_VALIDATE, true, item.UniqueID, colUID, row, changed))
                    Raise(item.form, BoEventTypes.et_VALIDATE, false, item.UniqueID, colUID, row, changed);
                if (changed && col.AffectsFormMode)
                    item.form.UserChanged();
                return;
            }
            BoEventTypes type = BoEventTypes.et_COMBO_SELECT;
            if (!Raise(item.form, type, true, item.UniqueID, colUID, row))
                return;
            Column.SetCellValue(cell, value);
            Raise(item.form, type, false, item.UniqueID, colUID, row, true, 0, cell is ComboBox ? ((ComboBox)cell).ValidValues.list.IndexOf(((ComboBox)cell).Selected) : 0);
        }

        private void CloseForm(string[] a)
        {
            if (!Need(a, 1, "close FORM"))
                return;
            Form f = FindForm(a[0]);
            if (f != null)
                f.Close();
        }
    }
}
