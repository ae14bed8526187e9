/*
 * Holds the settings of one new-items customization rule, declared through attributes as the table
 * COR_CUSTOM_NEWITEMS, with each property wrapping a private field and marked ToPersist. The
 * values fall into rule identity (Active, RuleName), target form and item (FormType, ItemUID,
 * ItemType, RefItem), placement (coordinates, size, pane range, TabOrder), state flags, and data
 * binding (Source, Alias, LinkedObjType, Query). Nearly all of them, numeric-looking ones
 * included, are strings.
 */
using System;
using SwissAddonFramework.DI;

namespace JalteTix.Data
{
    [Tablename("COR_CUSTOM_NEWITEMS")]
    [Description("customize new items")]
    class NewItemsDTO : ACustomizeDTO
    {
        private string active;
        private string ruleName;
        private string formType;
        private string itemUID;
        private string description;
        private string descLength;
        private string source;
        private string alias;
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        private string affectsFormMode;
        private string invisible;
        private string disabled;
        private string itemType;
        private string linkedObjType;
        private string query;
        private string tabOrder;
        private string refItem;

        public NewItemsDTO() { }

        /// <summary>
        /// This constructor assigns only the inherited Code; the fields declared here stay null
        /// until set.
        /// </summary>
        public NewItemsDTO(string code)
        {
            this.Code = code;
        }

        [Description("Active")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Active { get { return active; } set { active = value; } }

        /// <summary>
        /// Its default "Name", like Description's default "Description", is a placeholder word
        /// rather than empty text.
        /// </summary>
        [Description("Name of the Rule")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("Name")]
        public string RuleName { get { return ruleName; } set { ruleName = value; } }

        [Description("FormType")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string FormType { get { return formType; } set { formType = value; } }

        [Description("ItemUID")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string ItemUID { get { return itemUID; } set { itemUID = value; } }

        [Description("Description")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("Description")]
        public string Description { get { return description; } set { description = value; } }

        /// <summary>
        /// Declared as Alpha of size 50 with a text default rather than a digit string, so readers
        /// of DescLength can't assume it holds a number.
        /// </summary>
        [Description("DescriptionLengt")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("Description Length")]
        public string DescLength { get { return descLength; } set { descLength = value; } }

        [Description("Source")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(100)]
        [ToPersist()]
        [DefaultValue("")]
        public string Source { get { return source; } set { source = value; } }

        /// <summary>
        /// Size(20), the narrowest text column in this class apart from the one-character flags and
        /// the two-character ItemType.
        /// </summary>
        [Description("Alias")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(20)]
        [ToPersist()]
        [DefaultValue("")]
        public string Alias { get { return alias; } set { alias = value; } }

        /// <summary>
        /// Left, Top, Width and Height, like the pane and tab-order values below, are kept as
        /// strings of up to 50 characters, so any numeric use has to parse them first.
        /// </summary>
        [Description("Left")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string Left { get { return left; } set { left = value; } }

        [Description("Top")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string Top { get { return top; } set { top = value; } }

        [Description("width")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string Width { get { return width; } set { width = value; } }

        [Description("height")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string Height { get { return height; } set { height = value; } }

        /// <summary>
        /// Kept as two independent strings; nothing in this class relates From_pane to To_pane.
        /// </summary>
        [Description("from_pane")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string From_pane { get { return from_pane; } set { from_pane = value; } }

        [Description("to_pane")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string To_pane { get { return to_pane; } set { to_pane = value; } }

        /// <summary>
        /// The property name differs from its field affectsFormMode, and unlike Invisible and
        /// Disabled its declared default is empty rather than "N".
        /// </summary>
        [Description("AffFormMode")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("")]
        public string AffFormMode { get { return affectsFormMode; } set { affectsFormMode = value; } }

        [Description("Invisible")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Invisible { get { return invisible; } set { invisible = value; } }

        [Description("disabled")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Disabled { get { return disabled; } set { disabled = value; } }

        /// <summary>
        /// Size(2) with default "0", so item type codes are at most two characters long.
        /// </summary>
        [Description("Item Type")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(2)]
        [ToPersist()]
        [DefaultValue("0")]
        public string ItemType { get { return itemType; } set { itemType = value; } }

        [Description("Linked Object Type")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string LinkedObjType
        {
            get { return linkedObjType; }
            set { linkedObjType = value; }
        }



        /// <summary>
        /// Memo type with no Size, so the query text is not held to the 50- or 254-character sizes
        /// of the alpha columns.
        /// </summary>
        [Description("Query for CFL")]
        [FieldType(FieldTypes.db_Memo)]
        [ToPersist()]
        [DefaultValue("")]
        public string Query { get { return query; } set { query = value; } }

        [Description("TabOrder")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string TabOrder { get { return tabOrder; } set { tabOrder = value; } }


        /// <summary>
        /// The only property in this class with no DefaultValue attribute.
        /// </summary>
        [Description("Reference Item")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        public string RefItem { get { return refItem; } set { refItem = value; } }

    }
}
