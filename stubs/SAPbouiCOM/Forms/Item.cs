// Stand-in for the ERP client's UI API (SAPbouiCOM): an item of a form and the form's item
// collection. Changes to an item of a visible form are printed, one line each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public interface IItems
    {
        Item Item(object index);
    }

    public interface IItem
    {
        object Specific { get; }
    }

    public class Items : IItems
    {
        private readonly Form form;
        private readonly List<Item> items = new List<Item>();

        internal Items(Form form)
        {
            this.form = form;
        }

        public int Count { get { return items.Count; } }

        internal IEnumerable<Item> All { get { return items.ToList(); } }

        internal Item Find(string uid)
        {
            return items.FirstOrDefault(x => x.UniqueID == uid);
        }

        public Item Item(object index)
        {
            if (index is int)
                return items[(int)index];
            Item item = Find(Convert.ToString(index));
            if (item == null)
                throw new System.Runtime.InteropServices.COMException("Item - Invalid item", -7020);
            return item;
        }

        public Item Add(string uniqueID, BoFormItemTypes type)
        {
            if (Find(uniqueID) != null)
                throw new System.Runtime.InteropServices.COMException("Item - Already exists  [66000-11]", -7020);
            Item item = new Item(form, uniqueID, type);
            items.Add(item);
            if (form.Visible)
                item.PrintState("item added ");
            return item;
        }
    }

    public class Item : IItem
    {
        internal readonly Form form;
        private readonly object specific;
        private bool visible = true;
        private bool enabled = true;

        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            this.form = form;
            UniqueID = uid;
            Type = type;
            Width = 80;
            Height = type == BoFormItemTypes.it_GRID || type == BoFormItemTypes.it_MATRIX ? 100 : 15;
            switch (type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                    specific = new EditText(this);
                    break;
                case BoFormItemTypes.it_STATIC:
                    specific = new StaticText(this);
                    break;
                case BoFormItemTypes.it_BUTTON:
                    specific = new Button(this);
                    break;
                case BoFormItemTypes.it_CHECK_BOX:
                    specific = new CheckBox(this);
                    break;
                case BoFormItemTypes.it_OPTION_BUTTON:
                    specific = new OptionBtn(this);
                    break;
                case BoFormItemTypes.it_PICTURE:
                    specific = new PictureBox(this);
                    break;
                case BoFormItemTypes.it_COMBO_BOX:
                    specific = new ComboBox(this);
                    break;
                case BoFormItemTypes.it_GRID:
                    specific = new Grid(this);
                    break;
                case BoFormItemTypes.it_MATRIX:
                    specific = new Matrix(this);
                    break;
                case BoFormItemTypes.it_FOLDER:
                    specific = new Folder(this);
                    break;
                case BoFormItemTypes.it_LINKED_BUTTON:
                    specific = new LinkedButton(this);
                    break;
            }
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public object Specific { get { return specific; } }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public int FontSize { get; set; }
        public int TextStyle { get; set; }
        public int BackColor { get; set; }
        public string Description { get; set; }
        public string LinkTo { get; set; }
        public bool AffectsFormMode { get; set; } = true;
        public int TabOrder { get; set; }
        public bool RightJustified { get; set; }
        public int ForeColor { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; Changed("visible", value ? "yes" : "no"); } }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled != value) { enabled = value; Changed("enabled", value ? "yes" : "no"); } }
        }

        public void Click(BoCellClickType clickType = BoCellClickType.ct_Regular)
        {
            form.app.Forms.Click(this, null, -1, PressChange());
        }

        /// <summary>Whether the item shows on the form's current pane.</summary>
        internal bool OnPane
        {
            get { return (FromPane == 0 && ToPane == 0) || (form.PaneLevel >= FromPane && form.PaneLevel <= ToPane); }
        }

        internal string Kind { get { return Type.ToString().Substring(3).ToLowerInvariant(); } }

        internal void Changed(string what, string value)
        {
            if (form.Visible)
                StandIn.Print("item " + form.UniqueID + " " + UniqueID + " " + what + " " + value);
        }

        internal void PrintState(string prefix)
        {
            ItemSpecific s = specific as ItemSpecific;
            StandIn.Print(prefix + "item " + UniqueID + " " + Kind + (s != null ? " " + s.Shown : "") + (enabled ? "" : " (disabled)") + (visible ? "" : " (hidden)") + (OnPane ? "" : " (pane " + FromPane + "-" + ToPane + ")"));
            if (s != null)
                s.PrintDetail(prefix + "  ");
        }

        /// <summary>What a press changes before the after-event: a check box toggles, an option button is chosen.</summary>
        internal Action PressChange()
        {
            ItemSpecific s = specific as ItemSpecific;
            // "1" (Add/Update/Find) on a form bound to an object: the client finds or writes the record
            Action ok = UniqueID == "1" ? form.OkAction() : null;
            if (ok != null)
                return ok;
            return s != null ? s.Press : (Action)null;
        }

        internal void SetUserValue(string value)
        {
            ItemSpecific s = specific as ItemSpecific;
            if (s == null)
                throw new InvalidOperationException("item " + UniqueID + " takes no value");
            s.Type(value);
        }
    }

    public enum BoCellClickType
    {
        ct_Regular = 0,
        ct_Double = 1,
        ct_Linked = 2,
        ct_Collapsed = 3
    }
}
