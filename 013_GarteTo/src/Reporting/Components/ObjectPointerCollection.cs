using System;
using System.ComponentModel.Design;
using GarteTo.Reporting.Components.Design;
using System.ComponentModel;
using System.Data;
using GarteTo.Reporting.Data;
using System.Collections.Specialized;

namespace GarteTo.Reporting.Components
{
	/// <summary>
	/// Represents a list of named data source objects.
	/// </summary>
	[TypeConverter(typeof(ObjectPointerCollectionConverter))]
	public class ObjectPointerCollection : NameObjectCollectionBase, IDataSourceManager
	{
		public ObjectPointerCollection()
		{
		}

		public ObjectPointerCollection(string[] names, object[] objects)
		{
			// Names and objects are paired by index, and names sets the count. Each name goes
			// through the same check as Add.
			for (int i = 0; i < names.Length; i++)
			{
				Add(names[i], objects[i]);
			}
		}

		/// <summary>
		/// Verifies if the name is correct
		/// </summary>
		/// <param name="name">String represents the name</param>
		///<returns>Result of verify op</returns>
		private bool CorrectName(string name)
		{
			// Accepts only letters, digits and underscores; an empty name passes. For example,
			// "Order_1" passes and "Order 1" throws in Add.
			bool ret = true;
			foreach (char c in name)
			{
				ret = ret && ( char.IsLetterOrDigit(c) || c == '_');
			}
			return ret;
		}

		/// <summary>
		/// Adds new element to this collection
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="value">Value</param>
		/// <exception cref="System.Exception">Thrown if the name is invalid</exception>
		public void Add(string name, object value)
		{
			if (!CorrectName(name))
				throw GarteTo.Framework.ExceptionBuilder.ArgumentInvalid("Name");
			BaseAdd(name, value);
		}

		/// <summary>
		/// Removes the element with the specified key from the collection.
		/// </summary>
		/// <param name="name">Name</param>
		public void Remove(string name)
		{
			BaseRemove(name);
		}

		/// <summary>
		/// Clears the collection
		/// </summary>
		public void Clear()
		{
			BaseClear();
		}

		/// <summary>
		/// Gives element at the <c>index</c>
		/// </summary>
		public object this[int index]
		{
			get
			{
				return BaseGet(index);
			}
		}

		/// <summary>
		/// Gives element with specified <c>name</c> and specified <c>path</c>.
		/// </summary>
		public object this[string name]
		{
			get
			{
				// The first path segment selects the stored entry. A second segment picks a table
				// of a DataSet, and the remaining segments follow child relations by name.
				string[] path = DataNavigationManager.StringToPath(name);
				if (path.Length == 0)
				{
					return null;
				}
				object retObj = BaseGet(path[0]);

				int i = 1;
				//if this is a dataset then take one of its tables
				if (path.Length > 1)
				{
					if (retObj is DataSet)
					{
						DataSet ds = retObj as DataSet;
						retObj = ds.Tables[path[i++]];
					}
					// A DataView is swapped for its table so that relations can be followed from
					// it.
					if (retObj is DataView)
						retObj = (retObj as DataView).Table;
					//then follow its child relations
					if (retObj != null && retObj is DataTable && path.Length > i)
					{
						DataTable table = null;

						// Each step moves from the current table, or from the previous relation's
						// child table, to the named child relation. The result is then a
						// DataRelation, not a table.
						for (int j = i; j < path.Length; j++)
						{
							if (retObj is DataTable)
								table = retObj as DataTable;
							else if (retObj is DataRelation)
								table = (retObj as DataRelation).ChildTable;
							retObj = (object)table.ChildRelations[path[j]];
						}
					}
				}
				return retObj;
			}
			set
			{
				// Stores under the raw name, without the path split or the name check.
				BaseSet(name, value);
			}
		}

		#region IDataSourceManager Members

		object IDataSourceManager.GetDataSource(string name)
		{
			return this[name];
		}

		string[] IDataSourceManager.GetKnownDataSourceNames()
		{
			string[] knownSources = new string[Keys.Count];
			for (int i = 0; i < Keys.Count; i++)
			{
				knownSources[i] = Keys[i];
			}
			return knownSources;
		}

		object[] IDataSourceManager.GetDataSources()
		{
			object[] objs = new object[Count];
			for (int i = 0; i < Count; i++)
			{
				objs[i] = this[i];
			}
			return objs;
		}

		#endregion

		///<exclude/>
		public ObjectPointerCollection Clone()
		{
			ObjectPointerCollection newObjectPointerCollection = new ObjectPointerCollection();
			foreach (string name in this.Keys)
			{
				newObjectPointerCollection.Add(name, this[name]);
			}
			return newObjectPointerCollection;
		}
	}
}
