/*
 * Describes one customizable function button record, declared through attributes as the table
 * COR_CUSTOM_FUNCB with one persisted column per property. Each property wraps a private field,
 * except DisplayOnSide, which is an auto-property. The one-character flags default to "N",
 * Function is a memo column with no size, and Position is the only numeric column. Instances are
 * created either empty or with a code that goes to the inherited Code member.
 */
using System;
using SwissAddonFramework.DI;

namespace JalteTix.Data
{
    [Tablename("COR_CUSTOM_FUNCB")]
    [Description("customize function button")]
    class FunctionButtonDTO : ACustomizeDTO
    {
        private string active;
        private string description;
        private string functionName;
        private string type;
        private string formType;
        private string function;
        private string picturePath;
        private string noButton;
        private int position;
        private string errorBox;
        private string errorStatus;
        private string easyFunctionRule;
        private string dependency;
        private string ruleId;

        public FunctionButtonDTO() { }

        /// <summary>
        /// This constructor assigns only the inherited Code; every field declared in this class
        /// keeps null (or 0 for position) until its property is set.
        /// </summary>
        public FunctionButtonDTO(string code)
        {
            this.Code = code;
        }

        [Description("Active")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Active { get { return active; } set { active = value; } }

        [Description("Description")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string Description { get { return description; } set { description = value; } }


        [Description("Name of the FunctionButton")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("Name")]
        public string FunctionName { get { return functionName; } set { functionName = value; } }

        /// <summary>
        /// Declared with Size(3) but a one-character default "N", so type codes of up to three
        /// characters fit in the same column.
        /// </summary>
        [Description("Type of the Function")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(3)]
        [ToPersist()]
        [DefaultValue("N")]
        public string Type { get { return type; } set { type = value; } }

        [Description("FormType")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string FormType { get { return formType; } set { formType = value; } }

        /// <summary>
        /// Memo type with no Size attribute, unlike the alpha columns, so the function text is not
        /// held to the 254-character size declared elsewhere.
        /// </summary>
        [Description("Function")]
        [FieldType(FieldTypes.db_Memo)]
        [ToPersist()]
        [DefaultValue("")]
        public string Function { get { return function; } set { function = value; } }

        [Description("PicturePath")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string PicturePath { get { return picturePath; } set { picturePath = value; } }

        [Description("No Function Button")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string NoButton { get { return noButton; } set { noButton = value; } }

        /// <summary>
        /// The only int property and the only one without a DefaultValue attribute, so an
        /// unassigned value reads as 0 from its field.
        /// </summary>
        [Description("Position")]
        [FieldType(FieldTypes.db_Numeric)]
        [Size(3)]
        [ToPersist()]
        public int Position { get { return position; } set { position = value; } }

        [Description("ErrorBox")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string ErrorBox { get { return errorBox; } set { errorBox = value; } }

        [Description("Error Status")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string ErrorStatus { get { return errorStatus; } set { errorStatus = value; } }

        /// <summary>
        /// Size(50), narrower than the 254 declared for Dependency and RuleId below.
        /// </summary>
        [Description("Easy Function Rule")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(50)]
        [ToPersist()]
        [DefaultValue("")]
        public string EasyFunctionRule { get { return easyFunctionRule; } set { easyFunctionRule = value; } }

        [Description("Dependency")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string Dependency { get { return dependency; } set { dependency = value; } }

        [Description("Rule Id")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string RuleId { get { return ruleId; } set { ruleId = value; } }


        /// <summary>
        /// Auto-property with no named private field, unlike every other property here, but
        /// declared with the same one-character "N" default as the other flags.
        /// </summary>
        [Description("Display on side of Form")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [ToPersist()]
        [DefaultValue("N")]
        public string DisplayOnSide { get; set; }
    }
}
