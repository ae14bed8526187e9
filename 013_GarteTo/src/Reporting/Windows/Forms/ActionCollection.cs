/*
 * Keeps Action items in a typed CollectionBase list, with lookup by position or by name.
 */
using System;
using System.Collections;

namespace GarteTo.Reporting.Windows.Forms
{
	public class ActionCollection: CollectionBase
	{
		public Action Add(Action value)
		{
			List.Add(value);
			return value;
		}
		public void AddRange(Action[] values)
		{
			foreach(Action a in values)
			{
				this.Add(a);
			}
		}
		public void Remove(Action value)
		{
			List.Remove(value);
		}
		public  void Insert(int index, Action value)
		{
			List.Insert(index, value);
		}
		public bool Contains(Action value)
		{
			return List.Contains(value);
		}
		public Action this[int index]
		{
			get
			{
				return List[index] as Action;
			}
		}
		public Action this[string name]
		{
			get
			{
				// Scans in list order and returns the first Action whose Name matches, or null if
				// none does; later actions with the same name cannot be reached this way.
				foreach (Action r in this){
					if (r.Name == name)
						return r;
				}
				return null;
			}
		}
		public int IndexOf(Action value)
		{
			return List.IndexOf(value);
		}
	}
}
