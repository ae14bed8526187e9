/*
 * Holds one new-menu customization record, declared as the table COR_CUSTOM_NEWMENU, with each
 * property wrapping a private field marked ToPersist. Its shape parallels FunctionButtonDTO, with
 * an Active flag, description, picture path, a three-character function type, a memo Function,
 * Dependency and RuleId, here joined by the menu fields MenuUID, Parent and MenuType.
 */
using System;
using SwissAddonFramework.DI;

namespace JalteTix.Data
{
    [Tablename("COR_CUSTOM_NEWMENU")]
    [Description("customize new menu")]
    class NewMenuDTO : ACustomizeDTO
    {
        private string active;
        private string description;
        private string menuName;
        private string menuUID;
        private string parent;
        private string picturePath;
        private string menuType;
        private string functionType;
        private string function;
        private string position;
        private string dependency;
        private string ruleId;

        public NewMenuDTO() { }

        /// <summary>
        /// This constructor assigns only the inherited Code; the fields declared here stay null.
        /// </summary>
        public NewMenuDTO(string code)
        {
            this.Code = code;
        }

        [Description("Active")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(1)]
        [DefaultValue("N")]
        [ToPersist()]
        public string Active { get { return active; } set { active = value; } }


        /// <summary>
        /// The default text is the word "Description", not empty.
        /// </summary>
        [Description("Description")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("Description")]
        public string Description { get { return description; } set { description = value; } }


        /// <summary>
        /// The only property in this class with no DefaultValue attribute.
        /// </summary>
        [Description("Name of the menu")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        public string MenuName { get { return menuName; } set { menuName = value; } }



        [Description("MenuUID")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string MenuUID { get { return menuUID; } set { menuUID = value; } }


        /// <summary>
        /// A plain string of up to 254 characters; this class does not check that it matches any
        /// stored MenuUID.
        /// </summary>
        [Description("Parent")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string Parent { get { return parent; } set { parent = value; } }


        [Description("PicturePath")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(254)]
        [ToPersist()]
        [DefaultValue("")]
        public string PicturePath { get { return picturePath; } set { picturePath = value; } }


        /// <summary>
        /// MenuType and FunctionType are both Size(3) with empty defaults, whereas the Type of
        /// FunctionButtonDTO defaults to "N".
        /// </summary>
        [Description("MenuType")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(3)]
        [ToPersist()]
        [DefaultValue("")]
        public string MenuType { get { return menuType; } set { menuType = value; } }

        [Description("Type of the Function")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(3)]
        [ToPersist()]
        [DefaultValue("")]
        public string FunctionType { get { return functionType; } set { functionType = value; } }

        [Description("Function")]
        [FieldType(FieldTypes.db_Memo)]
        [ToPersist()]
        [DefaultValue("")]
        public string Function { get { return function; } set { function = value; } }

        /// <summary>
        /// A string of up to 20 characters here, whereas FunctionButtonDTO stores Position as an
        /// int, so values move between the two only through conversion.
        /// </summary>
        [Description("Position")]
        [FieldType(FieldTypes.db_Alpha)]
        [Size(20)]
        [ToPersist()]
        [DefaultValue("")]
        public string Position { get { return position; } set { position = value; } }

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
    }
}
