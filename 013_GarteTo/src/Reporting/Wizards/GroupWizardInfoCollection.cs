/*
 * Keeps GroupWizardInfo items in order in the list that CollectionBase provides, and each method
 * passes its call on to that list.
 */
using System;
using System.Collections;

namespace GarteTo.Reporting.Wizards
{
	public class GroupWizardInfoCollection: CollectionBase
	{
		public GroupWizardInfo Add(GroupWizardInfo value)
		{
			this.List.Add(value);
			// Returns the instance it was given, so the caller can add an item and keep it in one
			// expression.
			return value;
		}
		public void AddRange(GroupWizardInfo[] values)
		{
			// Items are added one at a time in array order. A null array throws when the loop
			// starts.
			foreach(GroupWizardInfo an in values)
			{
				this.Add(an);
			}
		}
		public void Remove(GroupWizardInfo value)
		{
			this.List.Remove(value);
		}
		public void Insert(int index, GroupWizardInfo value)
		{
			this.List.Insert(index, value);
		}
		public bool Contains(GroupWizardInfo value)
		{
			return(this.List.Contains(value));
		}
		public GroupWizardInfo this[int index]
		{
			get
			{
				return this.List[index] as GroupWizardInfo;
			}
		} 
		public int IndexOf(GroupWizardInfo value)
		{
			return this.List.IndexOf(value);
		}
	}
}
