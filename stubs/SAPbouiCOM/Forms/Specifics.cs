// Stand-in for the ERP client's UI API (SAPbouiCOM): the Specific objects of form items (edit text,
// static text, button, check box, option button, picture, combo box) and their data binding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public abstract class ItemSpecific
    {
        internal readonly Item item;

        internal ItemSpecific(Item item)
        {
            this.item = item;
        }

        /// <summary>The cell ("COL ROW") when this is a cell of a matrix column, else null.</summary>
        internal string cell;

        internal abstract string Shown { get; }

        /// <summary>Prints a change of a visible form's item or matrix cell.</summary>
        internal void Changed(string what, string value)
        {
            item.Changed(cell == null ? what : "cell " + cell + " " + what, value);
        }

        internal virtual void PrintDetail(string prefix)
        {
        }

        internal virtual void Press()
        {
        }

        internal virtual void Type(string value)
        {
            throw new InvalidOperationException("item " + item.UniqueID + " takes no typed value");
        }

        internal static string Q(string s)
        {
            return "\"" + (s ?? "") + "\"";
        }
    }

    /// <summary>Binding of an item to a user data source of its form.</summary>
    public class DataBind
    {
        private readonly Item item;

        internal DataBind(Item item)
        {
            this.item = item;
        }

        public bool DataBound { get; private set; }
        public string TableName { get; private set; }
        public string Alias { get; private set; }

        public void SetBound(bool bound, string tableName, string alias)
        {
            DataBound = bound;
            TableName = tableName ?? "";
            Alias = alias;
        }

        /// <summary>The bound DB data source (TableName set), or null.</summary>
        internal DBDataSource DBSource
        {
            get { return DataBound && !string.IsNullOrEmpty(TableName) ? item.form.DataSources.DBDataSources.Find(TableName) : null; }
        }

        /// <summary>The bound user data source, or null when unbound or when the form has no such source.</summary>
        internal UserDataSource Source
        {
            get
            {
                if (!DataBound || !string.IsNullOrEmpty(TableName))
                    return null;
                return item.form.DataSources.UserDataSources.Find(Alias);
            }
        }
    }

    public class EditText : ItemSpecific
    {
        private string value = "";

        internal EditText(Item item) : base(item)
        {
            DataBind = new DataBind(item);
        }

        public DataBind DataBind { get; private set; }

        public string Value
        {
            get
            {
                UserDataSource s = DataBind.Source;
                DBDataSource d = DataBind.DBSource;
                return s != null ? s.ValueEx : d != null && d.Offset < d.Size ? d.GetValue(DataBind.Alias, d.Offset) : value;
            }
            set
            {
                UserDataSource s = DataBind.Source;
                DBDataSource d = DataBind.DBSource;
                if (s != null)
                    s.ValueEx = value ?? "";
                else if (d != null && d.Offset < d.Size)
                    d.SetValue(DataBind.Alias, d.Offset, value ?? "");
                this.value = value ?? "";
                Changed("value", Q(this.value));
            }
        }

        internal override string Shown { get { return Q(Value); } }

        internal override void Type(string value)
        {
            Value = value;
        }
    }

    public class StaticText : ItemSpecific
    {
        private string caption = "";

        internal StaticText(Item item) : base(item)
        {
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed("caption", Q(caption)); }
        }

        internal override string Shown { get { return Q(caption); } }
    }

    public class Button : ItemSpecific
    {
        private string caption = "";

        internal Button(Item item) : base(item)
        {
        }

        public BoButtonTypes Type { get; set; }

        /// <summary>The picture file of an image button.</summary>
        public string Image
        {
            get { return image; }
            set { image = value ?? ""; Changed("image", Q(image)); }
        }

        private string image = "";

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed("caption", Q(caption)); }
        }

        internal override string Shown { get { return Q(caption); } }
    }

    public class CheckBox : ItemSpecific
    {
        private string caption = "";
        private bool check;

        internal CheckBox(Item item) : base(item)
        {
            DataBind = new DataBind(item);
            ValOn = "Y";
            ValOff = "N";
        }

        public DataBind DataBind { get; private set; }
        public string ValOn { get; set; }
        public string ValOff { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed("caption", Q(caption)); }
        }

        public bool Checked
        {
            get
            {
                UserDataSource s = DataBind.Source;
                DBDataSource d = DataBind.DBSource;
                return s != null ? s.ValueEx == ValOn : d != null && d.Offset < d.Size ? d.GetValue(DataBind.Alias, d.Offset) == ValOn : check;
            }
            set
            {
                check = value;
                UserDataSource s = DataBind.Source;
                DBDataSource d = DataBind.DBSource;
                if (s != null)
                    s.ValueEx = value ? ValOn : ValOff;
                else if (d != null && d.Offset < d.Size)
                    d.SetValue(DataBind.Alias, d.Offset, value ? ValOn : ValOff);
                Changed("checked", value ? "yes" : "no");
            }
        }

        internal override string Shown { get { return Q(caption) + " checked=" + (Checked ? "yes" : "no"); } }

        internal override void Press()
        {
            Checked = !Checked;
        }

        internal override void Type(string value)
        {
            Checked = value == ValOn || value == "yes";
        }
    }

    public class OptionBtn : ItemSpecific
    {
        private string caption = "";
        private bool selected;
        private List<OptionBtn> group;

        internal OptionBtn(Item item) : base(item)
        {
            DataBind = new DataBind(item);
            group = new List<OptionBtn> { this };
            ValOn = item.UniqueID;
            ValOff = "";
        }

        public DataBind DataBind { get; private set; }
        public string ValOn { get; set; }
        public string ValOff { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed("caption", Q(caption)); }
        }

        public bool Selected
        {
            get
            {
                // bound to a DB data source: selected when its record holds the button's value
                DBDataSource d = DataBind.DBSource;
                return d != null && d.Offset < d.Size ? d.GetValue(DataBind.Alias, d.Offset) == ValOn : selected;
            }
            set
            {
                if (value)
                {
                    foreach (OptionBtn other in group)
                        if (other != this && other.selected)
                        {
                            other.selected = false;
                            other.Changed("selected", "no");
                        }
                    UserDataSource s = DataBind.Source;
                    DBDataSource d = DataBind.DBSource;
                    if (s != null)
                        s.ValueEx = ValOn;
                    else if (d != null && d.Offset < d.Size)
                        d.SetValue(DataBind.Alias, d.Offset, ValOn);
                }
                selected = value;
                Changed("selected", value ? "yes" : "no");
            }
        }

        /// <summary>Puts this button into the group of the other one; one button of a group is selected at a time.</summary>
        public void GroupWith(string itemUID)
        {
            OptionBtn other = item.form.Items.Item(itemUID).Specific as OptionBtn;
            if (other == null || other.group.Contains(this))
                return;
            group.Remove(this);
            other.group.Add(this);
            group = other.group;
        }

        internal override string Shown { get { return Q(caption) + " selected=" + (Selected ? "yes" : "no"); } }

        internal override void Press()
        {
            Selected = true;
        }
    }

    public class PictureBox : ItemSpecific
    {
        private string picture = "";

        internal PictureBox(Item item) : base(item)
        {
        }

        public string Picture
        {
            get { return picture; }
            set { picture = value ?? ""; Changed("picture", Q(picture)); }
        }

        internal override string Shown { get { return Q(picture); } }
    }

    public class ValidValue
    {
        internal ValidValue(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string Value { get; private set; }
        public string Description { get; private set; }
    }

    public class ValidValues : System.Collections.IEnumerable
    {
        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }

        internal readonly List<ValidValue> list = new List<ValidValue>();

        public int Count { get { return list.Count; } }

        public ValidValue Add(string value, string description)
        {
            ValidValue v = new ValidValue(value, description);
            list.Add(v);
            return v;
        }

        public ValidValue Item(object index)
        {
            if (index is int)
                return list[(int)index];
            ValidValue v = list.FirstOrDefault(x => x.Value == Convert.ToString(index));
            if (v == null)
                throw new System.Runtime.InteropServices.COMException("Valid value - not found", -7020);
            return v;
        }

        public void Remove(object index, BoSearchKey searchKey = BoSearchKey.psk_ByValue)
        {
            list.Remove(Item(index));
        }
    }

    public class ComboBox : ItemSpecific
    {
        private ValidValue selected;

        internal ComboBox(Item item) : base(item)
        {
            DataBind = new DataBind(item);
            ValidValues = new ValidValues();
        }

        public DataBind DataBind { get; private set; }
        public ValidValues ValidValues { get; internal set; }
        /// <summary>The chosen valid value; before any choice the blank one ("") when the list has it, as the client shows it.</summary>
        public ValidValue Selected
        {
            get
            {
                DBDataSource d = DataBind.DBSource;
                if (d != null && d.Offset < d.Size)
                    return ValidValues.list.FirstOrDefault(x => x.Value == d.GetValue(DataBind.Alias, d.Offset));
                return selected ?? ValidValues.list.FirstOrDefault(x => x.Value == "");
            }
        }

        /// <summary>The chosen value; of a combo box bound to a DB data source, the value of its record.</summary>
        public string Value
        {
            get
            {
                DBDataSource d = DataBind.DBSource;
                return d != null && d.Offset < d.Size ? d.GetValue(DataBind.Alias, d.Offset) : selected != null ? selected.Value : "";
            }
        }

        /// <summary>Selects as Select does (the client raises no selection event for it).</summary>
        public void SelectExclusive(object index, BoSearchKey searchKey = BoSearchKey.psk_Index)
        {
            Select(index, searchKey);
        }

        public void Select(object index, BoSearchKey searchKey = BoSearchKey.psk_Index)
        {
            if (searchKey == BoSearchKey.psk_Index)
                selected = ValidValues.list[Convert.ToInt32(index)];
            else if (searchKey == BoSearchKey.psk_ByDescription)
                selected = ValidValues.list.First(x => x.Description == Convert.ToString(index));
            else
                selected = ValidValues.Item(Convert.ToString(index));
            UserDataSource s = DataBind.Source;
            DBDataSource d = DataBind.DBSource;
            if (s != null)
                s.ValueEx = selected.Value;
            else if (d != null && d.Offset < d.Size)
                d.SetValue(DataBind.Alias, d.Offset, selected.Value);
            Changed("selected", Q(selected.Value) + " " + Q(selected.Description));
        }

        internal override string Shown { get { return Q(Value); } }

        internal override void PrintDetail(string prefix)
        {
            if (ValidValues.Count > 0)
                StandIn.Print(prefix + "values " + string.Join(", ", ValidValues.list.Select(v => v.Value + "=" + v.Description)));
        }
    }
}

namespace SAPbouiCOM
{
    /// <summary>A tab of a form: selecting it is a press on it; the add-on's handler switches the form's pane.</summary>
    public class Folder : ItemSpecific
    {
        private string caption = "";
        private bool selected;
        private List<Folder> group;

        internal Folder(Item item) : base(item)
        {
            DataBind = new DataBind(item);
            group = new List<Folder> { this };
            ValOn = item.UniqueID;
            ValOff = "";
        }

        public DataBind DataBind { get; private set; }
        public string ValOn { get; set; }
        public string ValOff { get; set; }
        public bool Selected { get { return selected; } }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed("caption", Q(caption)); }
        }

        public void GroupWith(string GroupWith)
        {
            Folder other = item.form.Items.Item(GroupWith).Specific as Folder;
            if (other == null || other.group.Contains(this))
                return;
            group.Remove(this);
            other.group.Add(this);
            group = other.group;
        }

        /// <summary>Selects the tab as the user's click does (click and press events).</summary>
        public void Select()
        {
            item.form.app.Forms.Click(item, null, -1, Press);
        }

        internal override void Press()
        {
            foreach (Folder other in group)
                other.selected = other == this;
            UserDataSource s = DataBind.Source;
            if (s != null)
                s.ValueEx = ValOn;
            Changed("selected", "yes");
        }

        internal override string Shown { get { return Q(caption) + (selected ? " selected" : ""); } }
    }

    /// <summary>The arrow beside a field that opens the linked object's form.</summary>
    public class LinkedButton : ItemSpecific
    {
        internal LinkedButton(Item item) : base(item)
        {
        }

        public BoLinkedObject LinkedObject { get; set; }
        public string LinkedObjectType { get; set; }

        internal override string Shown { get { return "object=" + (LinkedObjectType ?? ((int)LinkedObject).ToString()); } }

        /// <summary>Opens the form of the linked object on the key in the field the button is linked to.</summary>
        internal override void Press()
        {
            EditText field = string.IsNullOrEmpty(item.LinkTo) ? null : item.form.Items.Item(item.LinkTo).Specific as EditText;
            if (field != null && field.Value != "")
                item.form.app.OpenForm(LinkedObjectType != null ? BoFormObjectEnum.fo_UserDefinedObject : (BoFormObjectEnum)LinkedObject, LinkedObjectType, field.Value);
        }
    }
}
