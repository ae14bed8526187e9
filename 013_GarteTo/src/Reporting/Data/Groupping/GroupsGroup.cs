/*
 * Builds one level of a grouping tree. Each added element is routed to a child group by the key
 * that the layout's group description computes at this level. A new key creates an ElementsGroup
 * at the last level, or another GroupsGroup otherwise, and the element then recurses at level + 1.
 * Children are kept in first-seen order in a list, with a dictionary for lookup by key.
 * SortElements sorts the subtree bottom-up and then reorders the children unless the order is
 * Natural.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Data.Groupping
{
    sealed class GroupsGroup : Group
    {
        /// <summary>
        /// Reassigned from layout.Groups[level] on every AddElement and null until the first
        /// element, which SortElements checks before sorting.
        /// </summary>
        private IGroupDescription description;
        private List<Group> groups = new List<Group>();
        private Dictionary<object, Group> groupDictionary = new Dictionary<object, Group>();

        #region Constructor

        public GroupsGroup(object name, object sort, object firstRecord)
            : base(name, sort, firstRecord)
        {
        }

        #endregion

        #region Public properties

        public List<Group> Groups
        {
            get { return groups; }
            set { groups = value; }
        }

        public override IList Items
        {
            get { return groups; }
        }

        #endregion

        public override void AddElement(object element, IDataLayout layout, int level)
        {
            description = layout.Groups[level];
            object name = description.CalculateGroup(element);
            Group result;
            if (groupDictionary.ContainsKey(name))
                result = groupDictionary[name];
            else
            {
                object sort = description.CalculateSort(element);
                // Without a sort value, groups are ordered by their key.
                if (sort == null)
                    sort = name;
                // For example, with three group descriptions, level 2 creates leaf ElementsGroups
                // and levels 0 and 1 create GroupsGroups.
                if (level == layout.Groups.Count - 1)
                    result = new ElementsGroup(name, sort, element);
                else
                    result = new GroupsGroup(name, sort, element);
                groups.Add(result);
                groupDictionary.Add(name, result);
            }
            result.AddElement(element, layout, level + 1);
            // This group's aggregates are updated once per element, after the element is passed
            // down to the child.
            ProcessAggregates(element, layout);
        }

        public override void SortElements(Comparison<Element> comparison, bool sortElements)
        {
            foreach (Group group in groups)
                group.SortElements(comparison, sortElements);
            // Children are sorted first, so nested groups are already ordered; Natural keeps
            // insertion order.
            if (description != null && description.Order != GroupOrder.Natural)
                groups.Sort(new Comparison<Group>(Compare));
        }

        private int Compare(Group obj1, Group obj2)
        {
            // Compares Sort values with current-culture rules; Descending (any non-Ascending
            // order) negates the result.
            System.Collections.IComparer comparer = new Comparer(System.Globalization.CultureInfo.CurrentCulture);
            int result = comparer.Compare(obj1.Sort, obj2.Sort);
            return description.Order == GroupOrder.Ascending ? result : -result;
        }
    }
}
