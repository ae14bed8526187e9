using SwissAddonFramework.UI.Components;
using System;

namespace JalteTix.Logic.NewMenu
{
    /// <summary>
    /// Overrides compare. Menus will be sorted by their Position
    /// </summary>
    class NewMenu : IComparable, IRuleMetadata
    {
        private string key;
        private string description;
        private FunctionButton.FunctionType functionType;
        private string menuName;
        private string menuUID;
        private string parent;
        private string position;
        private string picturePath;
        MenuItem.MenuType menuType;
        private string function;
        private string permission;

        /// <summary>
        /// Gets or sets the key of the Menu. It is internal and only for the Customization.
        /// </summary>
        /// <value>The key.</value>
        public string Key
        {
            // NewMenuHandler names this menu's script method "NM_" + Key. The key must stay the
            // same between adding the code and removing it.
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the type of the function. (Vb.Net, C#.Net, Shell)
        /// </summary>
        /// <value>The type of the function.</value>
        public FunctionButton.FunctionType FunctionType
        {
            get { return functionType; }
            set { functionType = value; }
        }

        /// <summary>
        /// Gets or sets the name of the menu.
        /// </summary>
        /// <value>The name of the menu.</value>
        public string MenuName
        {
            get { return menuName; }
            // Stores the output of Constants.ReplaceAndTranslate, not the raw value, and this is
            // the text shown on the menu.
            set { menuName = Constants.ReplaceAndTranslate(value); }
        }

        /// <summary>
        /// Gets or sets the menu UID.
        /// </summary>
        /// <value>The menu UID.</value>
        public string MenuUID
        {
            get { return menuUID; }
            set { menuUID = value; }
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public string Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Gets or sets the position. Low Number will be shown top of the list.
        /// </summary>
        /// <value>The position.</value>
        public string Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets or sets the picture path.
        /// </summary>
        /// <value>The picture path.</value>
        public string PicturePath
        {
            get { return picturePath; }
            set { picturePath = value; }
        }

        /// <summary>
        /// Gets or sets the type of the menu. (Function or PopUp)
        /// </summary>
        /// <value>The type of the menu.</value>
        public MenuItem.MenuType Type
        {
            get { return menuType; }
            set { menuType = value; }
        }

        /// <summary>
        /// Gets or sets the function of the Menu. Depending on the Functiontype the code or the exe path.
        /// </summary>
        /// <value>The function.</value>
        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        /// <summary>
        /// Gets or sets the permission.
        /// </summary>
        /// <value>The permission.</value>
        public string Permission
        {
            get { return permission; }
            set { permission = value; }
        }

        public void SetItem(string key, string description, FunctionButton.FunctionType functionType, string menuName, string menuUID, string parent, string position, string picturePath, MenuItem.MenuType type, string function, string permission)
        {
            this.Key = key;
            this.Description = description;
            this.FunctionType = functionType;
            this.MenuName = menuName;
            this.MenuUID = menuUID;
            this.Parent = parent;
            this.Position = position;
            this.PicturePath = picturePath;
            this.Type = type;
            this.Function = function;
            this.Permission = permission;
        }

        /// <summary>
        /// Orders menus by numeric Position for List.Sort, lowest first. Example: positions "3" and
        /// "10" give 3 - 10 = -7, so "3" sorts first, where a string comparison would put "10"
        /// first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is NewMenu)
            {
                int p = 0;
                // If either Position does not parse, or obj is not a NewMenu, the two compare as
                // equal. Such menus have no defined place relative to numbered ones.
                if (!int.TryParse(this.Position, out p))
                    return 0;
                int m = 0;
                if (!int.TryParse(((NewMenu)obj).Position, out m))
                    return 0;
                return p - m;
            }
            return 0;
        }

        #region IRuleMetadata Members

        public string RuleName
        {
            // The rule is listed under its Description, not its MenuName.
            get { return this.Description; }
        }

        public string RuleType
        {
            get
            {
                return "New Menu";
            }
        }

        /// <summary>
        /// A menu rule belongs to no form, item or column. These members are always empty, and the
        /// event type is always a menu click.
        /// </summary>
        public string FormType
        {
            get { return string.Empty; }
        }

        public string ItemUID
        {
            get { return string.Empty; }
        }

        public string Column
        {
            get { return string.Empty; }
        }

        public SAPbouiCOM.BoEventTypes EventType
        {
            get { return SAPbouiCOM.BoEventTypes.et_MENU_CLICK; }
        }

        #endregion
    }
}
