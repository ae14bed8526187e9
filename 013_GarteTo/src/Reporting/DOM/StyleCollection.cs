/*
 * Holds report styles in a list based on CollectionBase, with typed add, insert, remove, search
 * and index access.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Web;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.DOM
{
    public class StyleCollection : CollectionBase
    {
        /// <summary>
        /// Returns the style that was passed in, so the call can be used in an assignment.
        /// </summary>
        public Style Add(Style value)
        {
            List.Add(value);
            return value;
        }

        /// <summary>
        /// Adds items one at a time through Add; a null array throws before anything is added.
        /// </summary>
        public void AddRange(Style[] values)
        {
            foreach (Style style in values)
            {
                this.Add(style);
            }
        }

        public void Remove(Style value)
        {
            List.Remove(value);
        }

        public void Insert(int index, Style value)
        {
            List.Insert(index, value);
        }

        public bool Contains(Style value)
        {
            return (List.Contains(value));
        }

        public Style this[int index]
        {
            get
            {
                // Returns null rather than throwing if the stored item is not a Style.
                return List[index] as Style;
            }
        }

        /// <summary>
        /// Linear search by Name that returns the first match, or null when no style has that name,
        /// so callers must check the result.
        /// </summary>
        public Style this[string name]
        {
            get
            {
                foreach (Style style in this)
                {
                    if (style.Name == name)
                    {
                        return style;
                    }
                }
                return null;
            }
        }

        public int IndexOf(Style value)
        {
            return List.IndexOf(value);
        }

        #region Ctor
        public StyleCollection() : base()
        {
        }
        #endregion
    }
}
