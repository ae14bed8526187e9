/*
 * NewItem holds the settings of one form item: name, form type, UID, position and size, panes,
 * flags, description, data source, linked object, query, tab order, permission and reference item.
 * It can be filled property by property, from a full argument list, or by copying another NewItem.
 * Description is the only value changed on the way in, because its setter passes it through
 * Constants.ReplaceAndTranslate; every other setter stores the value as given.
 */
namespace JalteTix.Logic.NewItem
{
    class NewItem
    {
        private string name;
        private string formType;
        private string itemUID;
        /// <summary>
        /// Left, top, width and height are kept as strings, and nothing in this class parses or
        /// range-checks them, so non-numeric text is stored unchanged.
        /// </summary>
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        /// <summary>
        /// Both flags start as false until they are set.
        /// </summary>
        private bool invisible;
        private bool disable;
        private string description;
        private string descriptionLength;
        private string source;
        private string alias;
        private bool affectsFormMode;
        private ItemType itemType;
        private string linkedObjType;
        private string query;
        private string tabOrder;
        private string permission;
        private string refItem;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string FormType
        {
            get { return formType; }
            set { formType = value; }
        }

        public string ItemUID
        {
            get { return itemUID; }
            set { itemUID = value; }
        }

        public string Left
        {
            get { return left; }
            set { left = value; }
        }

        public string Top
        {
            get { return top; }
            set { top = value; }
        }

        public string Width
        {
            get { return width; }
            set { width = value; }
        }

        public string Height
        {
            get { return height; }
            set { height = value; }
        }

        public string From_pane
        {
            get { return from_pane; }
            set { from_pane = value; }
        }

        public string To_pane
        {
            get { return to_pane; }
            set { to_pane = value; }
        }

        public bool Invisible
        {
            get { return invisible; }
            set { invisible = value; }
        }

        public bool Disable
        {
            get { return disable; }
            set { disable = value; }
        }

        public string Description
        {
            get { return description; }
            // The stored description is the result of Constants.ReplaceAndTranslate, not the raw
            // value, so reading it back may not return the exact string that was assigned.
            set { description = Constants.ReplaceAndTranslate(value); }
        }

        public string DescriptionLength
        {
            get { return descriptionLength; }
            set { descriptionLength = value; }
        }

        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        public bool AffectsFormMode
        {
            get { return affectsFormMode; }
            set { affectsFormMode = value; }
        }

        public ItemType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        public string LinkedObjType
        {
            get { return linkedObjType; }
            set { linkedObjType = value; }
        }

        public string Query
        {
            get { return query; }
            set { query = value; }
        }

        public string TabOrder
        {
            get { return tabOrder; }
            set { tabOrder = value; }
        }

        public string Permission
        {
            get { return permission; }
            set { permission = value; }
        }

        public string RefItem
        {
            get { return refItem; }
            set { refItem = value; }
        }

        /// <summary>
        /// The arguments are positional, and most of them are strings, so two swapped arguments of
        /// the same type still compile and silently land in the wrong fields.
        /// </summary>
        public void SetItem(string name, string formType, string itemUID, string left, string top, string width, string height, string from_pane, string to_pane, bool invisible, bool disable, string description, string descriptionLength, string source, string alias, bool affectsFormMode, ItemType itemType, string linkedObjType, string query, string tabOrder, string permission, string refItem)
        {
            this.Name = name;
            this.FormType = formType;
            this.ItemUID = itemUID;
            this.Left = left;
            this.Top = top;
            this.Width = width;
            this.Height = height;
            this.From_pane = from_pane;
            this.To_pane = to_pane;
            this.Invisible = invisible;
            this.Disable = disable;
            // This assignment goes through the property, so the description is run through
            // Constants.ReplaceAndTranslate here as well.
            this.Description = description;
            this.DescriptionLength = descriptionLength;
            this.Source = source;
            this.Alias = alias;
            this.AffectsFormMode = affectsFormMode;
            this.ItemType = itemType;
            this.LinkedObjType = linkedObjType;
            this.Query = query;
            this.TabOrder = tabOrder;
            this.Permission = permission;
            this.RefItem = refItem;
        }

        /// <summary>
        /// Each property is overwritten from ni, so nothing from this instance is kept. If ni is
        /// null, the first read throws a NullReferenceException before anything is copied.
        /// </summary>
        public void SetItem(NewItem ni)
        {
            this.Name = ni.Name;
            this.FormType = ni.FormType;
            this.ItemUID = ni.ItemUID;
            this.Left = ni.Left;
            this.Top = ni.Top;
            this.Width = ni.Width;
            this.Height = ni.Height;
            this.From_pane = ni.From_pane;
            this.To_pane = ni.To_pane;
            this.Invisible = ni.Invisible;
            this.Disable = ni.Disable;
            // ni.Description has already been through Constants.ReplaceAndTranslate, and the
            // setter runs it through again, so the copy holds the result of a second pass.
            this.Description = ni.Description;
            this.DescriptionLength = ni.DescriptionLength;
            this.Source = ni.Source;
            this.Alias = ni.Alias;
            this.AffectsFormMode = ni.AffectsFormMode;
            this.ItemType = ni.ItemType;
            this.LinkedObjType = ni.LinkedObjType;
            this.Query = ni.Query;
            this.TabOrder = ni.TabOrder;
            // Permission and RefItem are read from ni's private fields rather than its properties.
            // This is allowed within the same class, and because their getters return the field
            // unchanged, the values are the same either way.
            this.Permission = ni.permission;
            this.RefItem = ni.refItem;
        }
    }
}
