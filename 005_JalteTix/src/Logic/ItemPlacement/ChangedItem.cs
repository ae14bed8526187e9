/*
 * Holds the placement settings for one form item: position, size, pane range, visibility, enabled
 * state, tab order, permission and font. These settings are filled from a PlacementDTO, copied
 * from another ChangedItem, or set from explicit values. Geometry and pane values stay as strings,
 * exactly as given. Only the first two SetItem overloads set the backing PlacementDTO.
 */
using SAPbouiCOM;
using JalteTix.Data;

namespace JalteTix.Logic.ItemPlacement
{
    class ChangedItem
    {
        /// <summary>
        /// Null on a new instance until SetItem takes a PlacementDTO or another ChangedItem. After
        /// that it is the very object passed in, not a copy.
        /// </summary>
        private PlacementDTO dto;
        private string name;
        private string formType;
        private string itemUID;
        private bool udf;
        /// <summary>
        /// Left, Top, Width and Height are kept as text and are never parsed here.
        /// </summary>
        private string left;
        private string top;
        private string width;
        private string height;
        private string from_pane;
        private string to_pane;
        private bool invisible;
        private bool disable;
        private bool code;
        /// <summary>
        /// These are set only by the PlacementDTO and copy overloads, so they stay false after the
        /// explicit-value overload alone.
        /// </summary>
        private bool ignoreInvisible;
        private bool ignoreDisable;
        private int fontSize;
        private string fontStyle;
        private string tabOrder;
        private string permission;

        public PlacementDTO DTO
        {
            get { return dto; }
        }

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

        public bool Udf
        {
            get { return udf; }
            set { udf = value; }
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

        public bool Code
        {
            get { return code; }
            set { code = value; }
        }

        public string RefItem { get; set; }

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

        public bool IgnoreInvisible
        {
            get { return ignoreInvisible; }
            set { ignoreInvisible = value; }
        }

        public bool IgnoreDisable
        {
            get { return ignoreDisable; }
            set { ignoreDisable = value; }
        }

        public int FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public string FontStyle
        {
            get { return fontStyle; }
            set { fontStyle = value; }
        }

        /// <summary>
        /// Several names differ between the two types: Name comes from RuleName, Disable from
        /// Disabled, and Code from CodeXML. Editing these properties later does not write back to
        /// dto.
        /// </summary>
        public void SetItem(PlacementDTO dto)
        {
            Name = dto.RuleName;
            FormType = dto.FormType;
            ItemUID = dto.ItemUID;
            Udf = dto.UDF;
            Left = dto.Left;
            Top = dto.Top;
            Width = dto.Width;
            Height = dto.Height;
            From_pane = dto.From_pane;
            To_pane = dto.To_pane;
            Invisible = dto.Invisible;
            Disable = dto.Disabled;
            Code = dto.CodeXML;
            TabOrder = dto.TabOrder;
            Permission = dto.Permission;
            RefItem = dto.RefItem;
            IgnoreDisable = dto.IgnoreDisable;
            IgnoreInvisible = dto.IgnoreInvisible;
            FontSize = dto.FontSize;
            FontStyle = dto.FontStyle;
            this.dto = dto;
        }

        /// <summary>
        /// Makes a shallow copy. Both items end up holding the same PlacementDTO reference.
        /// tabOrder and permission are read from the source's fields, which hold the same values as
        /// its properties.
        /// </summary>
        public void SetItem(ChangedItem ci)
        {
            Name = ci.Name;
            FormType = ci.FormType;
            ItemUID = ci.ItemUID;
            Udf = ci.Udf;
            Left = ci.Left;
            Top = ci.Top;
            Width = ci.Width;
            Height = ci.Height;
            From_pane = ci.From_pane;
            To_pane = ci.To_pane;
            Invisible = ci.Invisible;
            Disable = ci.Disable;
            Code = ci.Code;
            TabOrder = ci.tabOrder;
            Permission = ci.permission;
            RefItem = ci.RefItem;
            IgnoreDisable = ci.IgnoreDisable;
            IgnoreInvisible = ci.IgnoreInvisible;
            FontSize = ci.FontSize;
            FontStyle = ci.FontStyle;
            dto = ci.DTO;
        }

        /// <summary>
        /// This overload does not set IgnoreInvisible, IgnoreDisable, FontSize, FontStyle or DTO,
        /// so they keep their earlier values. On a new instance those are false, 0, null and null.
        /// </summary>
        public void SetItem(string name, string formType, string itemUID, bool udf, string left, string top, string width, string height, string from_pane, string to_pane, bool invisible, bool disable, bool code, string tabOrder, string permission, string refItem)
        {
            Name = name;
            FormType = formType;
            ItemUID = itemUID;
            Udf = udf;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            From_pane = from_pane;
            To_pane = to_pane;
            Invisible = invisible;
            Disable = disable;
            Code = code;
            TabOrder = tabOrder;
            Permission = permission;
            RefItem = refItem;
        }
    }
}
