using System;
using System.Collections;
using System.Globalization;
using GarteTo.Framework;

namespace GarteTo.Reporting.Data.Groupping
{
	/// <summary>
	/// Represents a class that is engine which can group data by layout that is pass on constructor.
	/// </summary>
	[ExcludeDocumentation]
	public class GroupEngine
	{
		private IDataLayout layout;
		private Group rootGroup;
        /// <summary>
        /// Values compare through IComparable under the culture current when the engine is created,
        /// so string order is culture-sensitive.
        /// </summary>
        private IComparer internalComparer = new Comparer(CultureInfo.CurrentCulture);

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GarteTo.Reporting.Data.Groupping.GroupEngine"/> class with specified layout.
		/// </summary>
		public GroupEngine(IDataLayout layout)
		{
			this.layout = layout;
		}

		/// <summary>
		/// Return first(root) group.
		/// </summary>
		public Group RootGroup
		{
			get
			{
				return rootGroup;
			}
		}

		/// <summary>
		/// Start processing. You should use Start-Process-Finish to get groups tree.
		/// </summary>
		public void Start()
		{
			// Must run before ProcessElement, since rootGroup is null until then. Without group
			// levels the root holds elements directly.
			if(layout.Groups.Count == 0)
				rootGroup = new ElementsGroup("<root>", null, null);
			else
				rootGroup = new GroupsGroup("<root>", null, null);
		}

		/// <summary>
		/// Proceess a single element and adds it to the group tree.
		/// </summary>
		public void ProcessElement(object element)
		{
			// Elements rejected by PassBy are dropped. Level 0 is the root.
			if(layout.PassBy(element))
				rootGroup.AddElement(element, layout, 0);
		}

		/// <summary>
		/// Finish processing and sorts groups to get result group tree.
		/// </summary>
		public void Finish()
		{
			// Elements are sorted only when sorting rules exist.
			rootGroup.SortElements(new Comparison<Element>(Compare), layout.Sorting.Count > 0);
		}

		/// <summary>
		/// Processes the collection of a data, builds a tree of groups and returns its root.
		/// </summary>
		/// <param name="data">The arbitrary collection of data.</param>
		/// <returns>The root of group tree.</returns>
		public Group Process(IEnumerable data)
		{
			// Each call replaces rootGroup, so an earlier result is not extended.
			Start();
			foreach(object element in data)
				ProcessElement(element);
			Finish();
			return rootGroup;
		}
	
		#region Private Methods

        private bool IsNull(object value)
        {
            return value == DBNull.Value || value == null;
        }

		/// <summary>
		/// Sort keys are compared in order, and the first non-zero result decides. Null and DBNull
		/// sort before any value when ascending and after it when descending. Example: keys (null,
		/// 5) against (3, 1) in ascending order gives -1 at the first key.
		/// </summary>
		private int Compare(Element obj1, Element obj2)
		{
			for(int i=0; i<layout.Sorting.Count; i++)
			{
                object value1 = obj1.SortMarkers[i];
                object value2 = obj2.SortMarkers[i];
				int result = 0;

                bool val1IsNull = IsNull(value1);
                bool val2IsNull = IsNull(value2);

                if (val1IsNull || val2IsNull)
                {
                    // Two nulls tie, so the next sort key decides.
                    if (val1IsNull && val2IsNull)
                        result = 0;
                    else if (val1IsNull)
                        result = -1;
                    else if (val2IsNull)
                        result = 1;
                }
                else
                    result = internalComparer.Compare(value1, value2);

				if(result != 0)
				{
					if(layout.Sorting[i].Order == SortOrder.Ascending)
						return result; 
					else
						return -result;
				}
			}

			return 0;
		}

		#endregion

		#region Static

		/// <summary>
		/// Processes the collection of a data by the specified layout, builds a tree of groups 
		/// and returns its root.
		/// </summary>
		/// <param name="data">The arbitrary collection of data.</param>
		/// <param name="layout">The data layout to be used to grouping elements.</param>
		/// <returns>The root of group tree.</returns>
		public static Group Process(IEnumerable data, IDataLayout layout)
		{
			return new GroupEngine(layout).Process(data);
		}

		#endregion
	}
}
