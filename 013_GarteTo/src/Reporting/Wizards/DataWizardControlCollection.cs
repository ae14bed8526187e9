/*
 * A typed list of DataWizardControl items built on CollectionBase, where every method forwards to
 * the base class's List so that CollectionBase's insert, remove and set hooks run for each change.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;

namespace GarteTo.Reporting.Wizards
{
	internal class DataWizardControlCollection : CollectionBase
	{
		public DataWizardControl Add(DataWizardControl value)
		{
			this.List.Add(value);
			return value;
		}
		
		/// <summary>
		/// Adds the items one by one in array order, so a null array throws before anything is
		/// added.
		/// </summary>
		public void Add(DataWizardControl[] values)
		{
			foreach (DataWizardControl item in values)
			{
				this.Add(item);
			}
		}
		
		public void Remove(DataWizardControl value)
		{
			this.List.Remove(value);
		}
		
		public void Insert(int index, DataWizardControl value)
		{
			this.List.Insert(index, value);
		}

		public bool Contains(DataWizardControl value)
		{
			return List.Contains(value);
		}
        
		public int IndexOf(DataWizardControl value)
		{
			return List.IndexOf(value);
		}

		public DataWizardControl this[int index]
		{
			get
			{
				// The "as" cast yields null for a stored item that is not a DataWizardControl,
				// instead of throwing.
				return List[index] as DataWizardControl;
			}
			set
			{
				List[index] = value;
			}
		}
	}
}
