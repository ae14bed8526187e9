using System.Drawing;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// An item of a form. A new item (CreateNew of a subclass) keeps its settings until it is added
    /// to a loaded form; an item taken from a form (GetFromUID) reads and writes the client's item.
    /// </summary>
    public abstract class Item : ModeComponent
    {
        public enum FontStyles
        {
            Bold = SAPbouiCOM.BoTextStyle.ts_BOLD
        }

        internal Form form;
        internal SAPbouiCOM.Item item;
        private string uniqueID;
        private int top;
        private int left;
        private int width = 80;
        private int height = 15;
        private bool enabled = true;
        private bool visible = true;
        private int fontSize;
        private FontStyles fontStyle;
        private Color backgroundColor = Color.Empty;
        private string value = "";
        private DataBind dataBind;

        protected Item(string uniqueID)
        {
            this.uniqueID = uniqueID;
        }

        /// <summary>The client's item type this component is made of.</summary>
        internal abstract SAPbouiCOM.BoFormItemTypes SapType { get; }

        /// <summary>Wraps the item uid of the form, typed as T.</summary>
        protected static T FromForm<T>(Form form, string uniqueID, T wrapper) where T : Item
        {
            wrapper.form = form;
            wrapper.item = form.SAPForm.Items.Item(uniqueID);
            return wrapper;
        }

        /// <summary>Creates the item in the client's form and hands it the settings made so far.</summary>
        internal virtual void Attach(SAPbouiCOM.Form sapForm)
        {
            item = sapForm.Items.Add(uniqueID, SapType);
            item.Top = top;
            item.Left = left;
            item.Width = width;
            item.Height = height;
            item.Enabled = enabled;
            item.Visible = visible;
            item.FontSize = fontSize;
            item.TextStyle = (int)fontStyle;
            if (backgroundColor != Color.Empty)
                item.BackColor = ColorTranslator.ToOle(backgroundColor);
            if (dataBind != null)
                dataBind.Apply(item.Specific);
            SpecificValue = value;
        }

        public string UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }

        public int Top
        {
            get { return item != null ? item.Top : top; }
            set { top = value; if (item != null) item.Top = value; }
        }

        public int Left
        {
            get { return item != null ? item.Left : left; }
            set { left = value; if (item != null) item.Left = value; }
        }

        public int Width
        {
            get { return item != null ? item.Width : width; }
            set { width = value; if (item != null) item.Width = value; }
        }

        public int Height
        {
            get { return item != null ? item.Height : height; }
            set { height = value; if (item != null) item.Height = value; }
        }

        public bool Enabled
        {
            get { return item != null ? item.Enabled : enabled; }
            set { enabled = value; if (item != null) item.Enabled = value; }
        }

        public bool Visible
        {
            get { return item != null ? item.Visible : visible; }
            set { visible = value; if (item != null) item.Visible = value; }
        }

        public int FontSize
        {
            get { return item != null ? item.FontSize : fontSize; }
            set { fontSize = value; if (item != null) item.FontSize = value; }
        }

        public FontStyles FontStyle
        {
            get { return item != null ? (FontStyles)item.TextStyle : fontStyle; }
            set { fontStyle = value; if (item != null) item.TextStyle = (int)value; }
        }

        public Color BackgroundColor
        {
            get { return item != null ? ColorTranslator.FromOle(item.BackColor) : backgroundColor; }
            set { backgroundColor = value; if (item != null) item.BackColor = ColorTranslator.ToOle(value); }
        }

        /// <summary>What the item shows: the caption, text, or picture path, by item type.</summary>
        public string Value
        {
            get { return item != null ? SpecificValue : value; }
            set { this.value = value; if (item != null) SpecificValue = value; }
        }

        protected virtual string SpecificValue
        {
            get { return value; }
            set { }
        }

        /// <summary>The data source the item is bound to; takes effect when the item is added to the form.</summary>
        public DataBind DataBind
        {
            get { return dataBind; }
            set { dataBind = value; }
        }

        public void SetPosition(Item other)
        {
            Top = other.Top;
            Left = other.Left;
        }

        public void SetSizeAndPosition(Item other)
        {
            SetPosition(other);
            Width = other.Width;
            Height = other.Height;
        }

        protected override string HandlerFormUID { get { return form != null ? form.UniqueID : null; } }

        protected override string HandlerItemUID { get { return uniqueID; } }
    }
}
