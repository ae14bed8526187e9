/*
 * Base for one group of report data. It holds the group's key, sort value and first record, and
 * builds up aggregate totals as elements arrive. ProcessAggregates feeds each element into one
 * aggregate function per layout aggregate. GetAggregate reads a result back by the same index, and
 * subclasses supply item storage, element insertion and sorting.
 */
namespace GarteTo.Reporting.Data.Groupping {
    using System;
    using System.Collections;
    using GarteTo.Reporting.Data.Olap;

    [GarteTo.Framework.ExcludeDocumentation]
    public abstract class Group {

        private object name;
        private object sort;
        private System.Object firstRecord;


        // Totals
        private IAggregateFunction[] totals;


        // Methods
        public abstract IList Items { get; }
        public abstract void AddElement(object element, IDataLayout layout, int level);
        public abstract void SortElements(Comparison<Element> comparison, bool sortElements);
        public Group(object name, object sort, object firstRecord) {
            this.name = name;
            this.sort = sort;
            this.firstRecord = firstRecord;
        }


        // Implicit

        public object Name {
            get {
                return name;
            }
        }
        public object Sort {
            get {
                return sort;
            }
        }
        public object FirstRecord {
            get {
                return firstRecord;
            }
        }


        // Helpers
        protected void ProcessAggregates(object element, IDataLayout layout) {
            // Totals are created on the first element only, one function per layout aggregate in
            // the same order. Later calls must therefore pass a layout with the same aggregate
            // count. A layout with no aggregates allocates nothing.
            if (layout.Aggregates.Count > 0) {
                if (totals == null) {
                    totals = new IAggregateFunction[layout.Aggregates.Count];
                    for (int i = 0; i < layout.Aggregates.Count; i++) {
                        totals[i] = layout.Aggregates[i].Function.CreateFuntion();
                    }
                }

                for (int i = 0; i < layout.Aggregates.Count; i++) {
                    totals[i].AddValue(layout.Aggregates[i].Calculate(element));
                }
            }
        }
        /// <summary>
        /// Requires ProcessAggregates to have run at least once. Use the overload with a default
        /// when the group may have no totals.
        /// </summary>
        public double GetAggregate(int index) {
            return totals[index].GetResult();
        }
        /// <summary>
        /// Returns defaultValue when no totals exist, the slot is empty, or the function reports no
        /// valid result.
        /// </summary>
        public double GetAggregate(int index, double defaultValue) {
            if (totals != null && totals[index] != null && totals[index].ValidResult)
                return totals[index].GetResult();
            return defaultValue;
        }
    }
}
