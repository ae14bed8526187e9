/*
 * Models one node in a tree of dimension values for the OLAP cube. Each node keeps a value, a
 * display value, an index, a parent, a list of child nodes and a collapsed flag. Recursive helpers
 * measure the tree: GetSheetCount counts visible leaf positions, GetTreeDepth counts visible
 * levels below the node, and SetCollapsed sets the flag by level. Nested TotalValue and ErrorValue
 * objects serve as node values for totals and errors, and IsTotal recognizes totals by exact type.
 */
using System;
using System.Text;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.Data.Olap
{
    /// <summary>
    /// Для внутреннего использования.
    /// </summary>
    public class FieldItem
    {
        /// <summary>
        /// Value and display value are kept apart; the constructors without a display value use the
        /// value for both.
        /// </summary>
        object value;
        object displayValue;
        FieldItemCollection childItems;
        FieldItem parent;
        int index;
        bool collapsed;
    
        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value, object displayValue, FieldItem parent)
        {
            this.value = value;
            this.displayValue = displayValue;
            // Index stays -1 with this constructor until it is set through the Index property.
            this.index = -1;
            this.parent = parent;
            this.childItems = new FieldItemCollection();
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value, FieldItem parent): this(value, value, parent)
        {
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value, object displayValue, int index, FieldItem parent)
        {
            // This constructor, and those chaining to it, leave childItems null; GetSheetCount and
            // GetTreeDepth treat a null list as a leaf.
            this.value = value;
            this.displayValue = displayValue;
            this.index = index;
            this.parent = parent;
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value, int index, FieldItem parent): this(value, value, index, parent)
        {
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value, int index): 
            this(value, index, null)
        {
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem(object value): 
            this(value, null)
        {
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public object DisplayValue
        {
            get
            {
                return this.displayValue;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItemCollection ChildItems
        {
            get
            {
                return this.childItems;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public FieldItem Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return this.collapsed;
            }
            set
            {
                this.collapsed = value;
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public bool IsTotal
        {
            get
            {
                // The type test is exact, so a subclass of TotalValue would not count as a total.
                return (Value != null) &&
                    (Value.GetType() == typeof(TotalValue));
            }
        }

        int GetSheetCount(FieldItem fieldItem)
        {
            // A node with no child list, no children or the collapsed flag set takes one position;
            // otherwise the count is the sum over its children. For example, an expanded node with
            // two children, one holding three leaves and one being a leaf, gives 3 + 1 = 4.
            if (fieldItem.ChildItems != null)
            {
                if ((fieldItem.ChildItems.Count == 0) ||
                    fieldItem.Collapsed)
                    return 1;

                int result = 0;
                foreach (FieldItem item in fieldItem.ChildItems)
                    result += GetSheetCount(item);
                return result;
            }
            else
                return 1;
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public int GetSheetCount()
        {
            return GetSheetCount(this);
        }

        int GetTreeDepth(FieldItem fieldItem)
        {
            // The node itself counts as one level, and each expanded level below adds one, so a
            // leaf gives 1 and a node whose children are all leaves gives 2.
            int result = 1;
            if (fieldItem.ChildItems != null && !fieldItem.Collapsed)
            {
                foreach (FieldItem item in fieldItem.ChildItems)
                {
                    int itemHeight = GetTreeDepth(item) + 1;
                    if (itemHeight > result)
                        result = itemHeight;
                }
            }
            return result;
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public int GetTreeDepth()
        {
            // Subtracting one gives the number of levels below this node: 0 for a leaf or a
            // collapsed node, and 1 when all children are leaves.
            return GetTreeDepth(this) - 1;
        }

        void SetCollapsed(bool isCollapse, int currentLevel, int level, bool isSubLevel)
        {
            // The flag is set at exactly the given level, or also at every deeper level when
            // isSubLevel is true. The walk visits all children even under a collapsed node, so
            // deeper flags are updated too. For example, level 1 with isSubLevel false changes
            // only the root's direct children.
            if ((currentLevel == level) ||
                ((currentLevel >= level) && (isSubLevel != false)))
                Collapsed = isCollapse;

            if (ChildItems != null)
                foreach (FieldItem fieldItem in ChildItems)
                    fieldItem.SetCollapsed(
                        isCollapse, 
                        currentLevel + 1,
                        level,
                        isSubLevel);
        }

        [GarteTo.Framework.ExcludeDocumentation]
        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public void SetCollapsed(bool isCollapse, int level, bool isSubLevel)
        {
            // The walk starts with this node at level 0, so a level of 0 targets this node itself.
            SetCollapsed(isCollapse, 0, level, isSubLevel);
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public class TotalValue
        {
            Field field;

            /// <summary>
            /// Для внутреннего использования.
            /// </summary>
            public TotalValue(Field field)
            {
                this.field = field;
            }

            [GarteTo.Framework.ExcludeDocumentation]
            /// <summary>
            /// Для внутреннего использования.
            /// </summary>
            public override string ToString()
            {
                // A field with a non-empty total label supplies the text; otherwise the localized
                // generic total string is used.
                if (field != null && field.TotalLabel.Length > 0)
                    return field.TotalLabel;
                return Language.CurrentLanguage.GetString("Common.Strings", "Total", "Total");
            }
        }

        /// <summary>
        /// Для внутреннего использования.
        /// </summary>
        public class ErrorValue
        {
            string message;

            /// <summary>
            /// Для внутреннего использования.
            /// </summary>
            public ErrorValue(string message)
            {
                this.message = message;
            }

            [GarteTo.Framework.ExcludeDocumentation]
            /// <summary>
            /// Для внутреннего использования.
            /// </summary>
            public override string ToString()
            {
                return this.message;
            }
        }
    }
}
