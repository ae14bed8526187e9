using System;
using System.Collections;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
    /// <summary>
    /// A collection of ReportDataBinding objects.
    /// </summary>
    [Serializable]
    [System.ComponentModel.Editor(typeof(GarteTo.Reporting.DOM.Design.DesignerCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class ReportDataBindingCollection : CollectionBase
    {
        /// <summary>
        /// Adds an object to the end of the ReportDataBindingCollection.
        /// </summary>
        /// <param name="value">A report data binding instance to add to the collection.</param>
        /// <returns>Return value is the value of the object in this collection.</returns>
        public ReportDataBinding Add(ReportDataBinding value)
        {
            // CollectionBase rejects null with ArgumentNullException. Duplicates are allowed, and
            // FindBinding then returns the earliest one.
            List.Add(value);
            return value;
        }

        /// <summary>
        /// Adds the bindings one at a time. If one fails, the bindings before it stay in the
        /// collection. A null array throws.
        /// </summary>
        public void AddRange(ReportDataBinding[] values)
        {
            foreach (ReportDataBinding rdb in values)
            {
                this.Add(rdb);
            }
        }

        public void Remove(ReportDataBinding value)
        {
            List.Remove(value);
        }

        public void Insert(int index, ReportDataBinding value)
        {
            List.Insert(index, value);
        }

        public bool Contains(ReportDataBinding value)
        {
            return (List.Contains(value));
        }

        public ReportDataBinding this[int index]
        {
            get
            {
                // An out-of-range index throws ArgumentOutOfRangeException.
                return List[index] as ReportDataBinding;
            }
        }

        /// <summary>
        /// Throws when no binding has this property name, unlike FindBinding, which returns null.
        /// </summary>
        public ReportDataBinding this[string name]
        {
            get
            {
                ReportDataBinding rdb = this.FindBinding(name);
                if (rdb == null)
                    throw GarteTo.Framework.ExceptionBuilder.ArgumentInvalid("name");
                else
                    return rdb;
            }
        }

        public int IndexOf(ReportDataBinding value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Finds first ReportDataBinding by property name.
        /// </summary>
        /// <param name="propName">Property name.</param>
        /// <returns>First match.</returns>
        public ReportDataBinding FindBinding(string propName)
        {            
            // The match is ordinal and case-sensitive, and the first match in list order wins.
            foreach (ReportDataBinding rdb in this)
            {
                if (rdb.PropertyName == propName)
                {
                    return rdb;
                }
            }
            return null;
        }
    }
}
