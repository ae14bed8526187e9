/*
 * Holds one row of the COR_CUSTOM_PLACE user table, whose columns hold a form type, an item UID
 * and layout values such as position, size, pane range, visibility, enabled state, tab order,
 * reference item and font. Each public property only wraps its private backing field and carries
 * ToPersist, FieldType, Size and Description attributes; all but RefItem, FontSize and FontStyle
 * also carry a DefaultValue. The setters accept any value without checking it against the declared
 * Size, and the constructors set nothing but the inherited Code.
 */
using SwissAddonFramework.DI;

namespace JalteTix.Data
{
    [Description("customize item placement")]
    [Tablename("COR_CUSTOM_PLACE")]
    class PlacementDTO : ACustomizeDTO
    {
        /// <summary>
        /// Backing fields for the persisted properties. All of them except fontSize are strings, so
        /// numeric-looking layout values such as left or width are kept as text.
        /// </summary>
        private string active;
        private string ruleName;
        private string udf;
        private string formType;
        private string itemUID;
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        private string invisible;
        private string disabled;
        private string codeXML;
        private string tabOrder;
        private string refItem;
        private string ignInv;
        private string ignDis;
        private int fontSize;
        private string fontStyle;

        /// <summary>
        /// Sets nothing itself, so every string field starts as null and fontSize as 0 until it is
        /// assigned.
        /// </summary>
        public PlacementDTO()
        {
        }

        /// <summary>
        /// Sets only the inherited Code; every other property is left untouched here.
        /// </summary>
        public PlacementDTO(string code)
        {
            this.Code = code;
        }
        /// <summary>
        /// A one-character column with default "N"; any value longer than one character exceeds the
        /// declared Size.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)][DefaultValue("N")]
        [Description("Active")]
        public string Active
        {
            get { return this.active; }
            set { this.active = value; }
        }
        /// <summary>
        /// Free text of up to 254 characters. Unlike the other text columns, its DefaultValue is
        /// the literal "Name" rather than an empty string.
        /// </summary>
        [Description("Name of the Rule")]
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [DefaultValue("Name")]
        public string RuleName
        {
            get { return this.ruleName; }
            set { this.ruleName = value; }
        }
        /// <summary>
        /// Another one-character column that defaults to "N".
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)][DefaultValue("N")]
        [Description("UDF")]
        public string UDF
        {
            get { return this.udf; }
            set { this.udf = value; }
        }
        /// <summary>
        /// FormType and ItemUID each allow up to 254 characters and default to empty; together they
        /// name the form type and the item that the row applies to.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [DefaultValue("")]
        [Description("FormType")]
        public string FormType
        {
            get { return this.formType; }
            set { this.formType = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [DefaultValue("")]
        [Description("ItemUID")]
        public string ItemUID
        {
            get { return this.itemUID; }
            set { this.itemUID = value; }
        }
        /// <summary>
        /// Left, Top, Width and Height are declared as 50-character alpha columns rather than
        /// numbers. Whatever reads them has to convert the text and must cope with the empty
        /// default.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [DefaultValue("")]
        [Description("Left")]
        public string Left
        {
            get { return this.left; }
            set { this.left = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [DefaultValue("")]
        [Description("Top")]
        public string Top
        {
            get { return this.top; }
            set { this.top = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [DefaultValue("")]
        [Description("width")]
        public string Width
        {
            get { return this.width; }
            set { this.width = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [DefaultValue("")]
        [Description("height")]
        public string Height
        {
            get { return this.height; }
            set { this.height = value; }
        }
        /// <summary>
        /// From_pane and To_pane allow only 5 characters each and default to empty.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(5)]
        [DefaultValue("")]
        [Description("from_pane")]
        public string From_pane
        {
            get { return this.from_pane; }
            set { this.from_pane = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(5)]
        [DefaultValue("")]
        [Description("to_pane")]
        public string To_pane
        {
            get { return this.to_pane; }
            set { this.to_pane = value; }
        }
        /// <summary>
        /// Invisible and Disabled are one-character columns that default to "N".
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [Description("Invisible")]
        public string Invisible
        {
            get { return this.invisible; }
            set { this.invisible = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [Description("disabled")]
        public string Disabled
        {
            get { return this.disabled; }
            set { this.disabled = value; }
        }
        /// <summary>
        /// Although its description reads "Code / XML", this is also a one-character column
        /// defaulting to "N".
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [Description("Code / XML")]
        public string CodeXML
        {
            get { return this.codeXML; }
            set { this.codeXML = value; }
        }
        /// <summary>
        /// Text of at most 5 characters, empty by default.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(5)]
        [DefaultValue("")]
        [Description("TabOrder")]
        public string TabOrder
        {
            get { return this.tabOrder; }
            set { this.tabOrder = value; }
        }
        /// <summary>
        /// Allows 40 characters. Like FontSize and FontStyle, it has no DefaultValue attribute.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(40)]
        [Description("Reference Item")]
        public string RefItem
        {
            get { return refItem; }
            set { this.refItem = value; }
        }
        /// <summary>
        /// IgnInv and IgnDis are one-character columns that default to "N".
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [Description("Ignore Invisible")]
        public string IgnInv
        {
            get { return ignInv; }
            set { this.ignInv = value; }
        }
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [Description("Ignore Disable")]
        public string IgnDis
        {
            get { return ignDis; }
            set { this.ignDis = value; }
        }
        /// <summary>
        /// The only numeric column. As an int it reads 0 when it was never set, and Size(5) bounds
        /// the column width.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Numeric)]
        [Size(5)]
        [Description("FontSize")]
        public int FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }
        /// <summary>
        /// Five characters of text with no default. Nothing here restricts which style names are
        /// accepted.
        /// </summary>
        [ToPersist()]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(5)]
        [Description("FontStyle")]
        public string FontStyle
        {
            get { return this.fontStyle; }
            set { this.fontStyle = value; }
        }
    }
}
