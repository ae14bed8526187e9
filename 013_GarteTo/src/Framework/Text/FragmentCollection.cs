/*
 * Typed Fragment wrapper over CollectionBase. Every member passes straight through to the inner
 * List, with a cast on read. Add returns its argument, and AddRange adds the array's items in
 * order through Add.
 */
using System;

namespace GarteTo.Framework.Text
{
	/// <include file='docs.xml' path='docs/assembly[@name="GarteTo.Framework"]/member[@name="T:GarteTo.Framework.Text.FragmentCollection"]/*' />
	/// <exclude/>
	[ExcludeDocumentation]
	internal class FragmentCollection : System.Collections.CollectionBase
	{
		public Fragment Add(Fragment value)
		{
			List.Add(value);
			return value;
		}

		public void AddRange(Fragment[] values)
		{
			foreach(Fragment fragment in values)
			{
				Add(fragment);
			}
		}

		public void Remove(Fragment value)
		{
			List.Remove(value);
		}

		public void Insert(int index, Fragment value)
		{
			List.Insert(index, value);
		}

		public bool Contains(Fragment value)
		{
			return List.Contains(value);
		}

		public int IndexOf(Fragment value)
		{
			return List.IndexOf(value);
		}
	
		public Fragment this[int index]
		{
			get
			{
				// The cast assumes only Fragments are stored; an index out of range throws from
				// the inner list.
				return (Fragment)List[index];
			}
			set
			{
				List[index] = value;
			}
		}
	}
}
