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

        /// <summary>The client's item types.</summary>
        public enum ItemType
        {
            BUTTON = SAPbouiCOM.BoFormItemTypes.it_BUTTON,
            STATIC = SAPbouiCOM.BoFormItemTypes.it_STATIC,
            EditText = SAPbouiCOM.BoFormItemTypes.it_EDIT,
            FOLDER = SAPbouiCOM.BoFormItemTypes.it_FOLDER,
            RECTANGLE = SAPbouiCOM.BoFormItemTypes.it_RECTANGLE,
            ComboBox = SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX,
            LINKED_BUTTON = SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON,
            PICTURE = SAPbouiCOM.BoFormItemTypes.it_PICTURE,
            ExtendedEditText = SAPbouiCOM.BoFormItemTypes.it_EXTEDIT,
            CheckBox = SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX,
            OPTION_BUTTON = SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON,
            MATRIX = SAPbouiCOM.BoFormItemTypes.it_MATRIX,
            Grid = SAPbouiCOM.BoFormItemTypes.it_GRID,
            ACTIVE_X = SAPbouiCOM.BoFormItemTypes.it_ACTIVE_X,
            PANE_COMBO_BOX = SAPbouiCOM.BoFormItemTypes.it_PANE_COMBO_BOX,
            // Items of the client's own forms that an add-on never makes (no item type of the UI API).
            EXCHANGERATE = -2,
            MATRIX_COLUMNS = -3
        }

        /// <summary>How a click from code is made (the client's cell click types).</summary>
        public enum ClickType
        {
            Regular = SAPbouiCOM.BoCellClickType.ct_Regular,
            Single = SAPbouiCOM.BoCellClickType.ct_Regular,
            Double = SAPbouiCOM.BoCellClickType.ct_Double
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
        private int fromPane;
        private int toPane;
        private string linkTo = "";
        private string description = "";
        private bool affectsFormMode = true;
        private int tabOrder;
        private bool rightJustified;
        private Color foregroundColor = Color.Empty;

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

        /// <summary>The item of the form as the component of its type (Button, TextEdit, ComboBox, Matrix ...).</summary>
        public static Item GetFromUID(Form form, string uniqueID)
        {
            switch ((ItemType)form.SAPForm.Items.Item(uniqueID).Type)
            {
                case ItemType.BUTTON: return Button.GetFromUID(form, uniqueID);
                case ItemType.STATIC: return Label.GetFromUID(form, uniqueID);
                case ItemType.EditText: return TextEdit.GetFromUID(form, uniqueID);
                case ItemType.ExtendedEditText: return ExtendedTextEdit.GetFromUID(form, uniqueID);
                case ItemType.ComboBox: return ComboBox.GetFromUID(form, uniqueID);
                case ItemType.CheckBox: return CheckBox.GetFromUID(form, uniqueID);
                case ItemType.OPTION_BUTTON: return OptionButton.GetFromUID(form, uniqueID);
                case ItemType.PICTURE: return PictureBox.GetFromUID(form, uniqueID);
                case ItemType.Grid: return Grid.GetFromUID(form, uniqueID);
                case ItemType.MATRIX: return Matrix.GetFromUID(form, uniqueID);
                case ItemType.FOLDER: return Folder.GetFromUID(form, uniqueID);
                case ItemType.LINKED_BUTTON: return LinkedButton.GetFromUID(form, uniqueID);
            }
            Rectangle other = Rectangle.CreateNew();
            other.UniqueID = uniqueID;
            return FromForm(form, uniqueID, other);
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
            item.FromPane = fromPane;
            item.ToPane = toPane;
            item.LinkTo = linkTo;
            item.Description = description;
            item.AffectsFormMode = affectsFormMode;
            item.TabOrder = tabOrder;
            item.RightJustified = rightJustified;
            if (foregroundColor != Color.Empty)
                item.ForeColor = ColorTranslator.ToOle(foregroundColor);
            item.FontSize = fontSize;
            item.TextStyle = (int)fontStyle;
            if (backgroundColor != Color.Empty)
                item.BackColor = ColorTranslator.ToOle(backgroundColor);
            if (dataBind != null)
                dataBind.Apply(item.Specific);
            SpecificValue = value;
        }

        /// <summary>The client's item type.</summary>
        public ItemType Type
        {
            get { return (ItemType)(item != null ? item.Type : SapType); }
        }

        /// <summary>The first pane the item shows on (0 = every pane).</summary>
        public int FromPane
        {
            get { return item != null ? item.FromPane : fromPane; }
            set { fromPane = value; if (item != null) item.FromPane = value; }
        }

        public int ToPane
        {
            get { return item != null ? item.ToPane : toPane; }
            set { toPane = value; if (item != null) item.ToPane = value; }
        }

        /// <summary>The item this one belongs to (a label's field, a linked button's field).</summary>
        public string LinkTo
        {
            get { return item != null ? item.LinkTo : linkTo; }
            set { linkTo = value; if (item != null) item.LinkTo = value; }
        }

        public string Description
        {
            get { return item != null ? item.Description : description; }
            set { description = value; if (item != null) item.Description = value; }
        }

        /// <summary>Whether a change of the item puts the form into update mode.</summary>
        public bool AffectsFormMode
        {
            get { return item != null ? item.AffectsFormMode : affectsFormMode; }
            set { affectsFormMode = value; if (item != null) item.AffectsFormMode = value; }
        }

        /// <summary>Clicks the item as the user does; the client raises its click and press events.</summary>
        public void Click(ClickType clickType = ClickType.Regular)
        {
            item.Click((SAPbouiCOM.BoCellClickType)clickType);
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
            get { return item != null && dataBind == null ? DataBind.Of(item.Specific) : dataBind; }
            set { dataBind = value; if (item != null && value != null) value.Apply(item.Specific); }
        }

        /// <summary>The form the item is on.</summary>
        public Form Form { get { return form; } }

        /// <summary>Whether the item has the focus; setting true gives it the focus.</summary>
        public bool Active
        {
            get { return item != null && form.SAPForm.ActiveItem == uniqueID; }
            set { if (item != null && value) form.SAPForm.ActiveItem = uniqueID; }
        }

        public int TabOrder
        {
            get { return item != null ? item.TabOrder : tabOrder; }
            set { tabOrder = value; if (item != null) item.TabOrder = value; }
        }

        public bool RightJustified
        {
            get { return item != null ? item.RightJustified : rightJustified; }
            set { rightJustified = value; if (item != null) item.RightJustified = value; }
        }

        public Color ForegroundColor
        {
            get { return item != null ? ColorTranslator.FromOle(item.ForeColor) : foregroundColor; }
            set { foregroundColor = value; if (item != null) item.ForeColor = ColorTranslator.ToOle(value); }
        }

        public void SetPosition(int Left, int Top)
        {
            this.Left = Left;
            this.Top = Top;
        }

        public void SetSize(int Width, int Height)
        {
            this.Width = Width;
            this.Height = Height;
        }

        /// <summary>Applies the changes made to the item (its form is updated).</summary>
        public void Update()
        {
            if (form != null)
                form.Update();
        }

        public void SetSize(Item other)
        {
            Width = other.Width;
            Height = other.Height;
        }

        public void SetSizeAndPosition(int left, int top, int width, int height)
        {
            SetPosition(left, top);
            SetSize(width, height);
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
