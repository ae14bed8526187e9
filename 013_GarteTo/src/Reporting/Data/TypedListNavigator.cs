/*
 * Navigates the schema of an ITypedList rather than its data. It yields no records, and its only
 * real work is producing one child navigator per property exposed for its descriptor, so callers
 * can walk a nested field structure.
 */
using System;
using System.ComponentModel;

namespace GarteTo.Reporting.Data
{
	internal class TypedListNavigator : DataNavigator
	{
		ITypedList typedList;
		PropertyDescriptor descriptor;

		public TypedListNavigator(ITypedList typedList, PropertyDescriptor descriptor)
		{
			this.typedList = typedList;
			this.descriptor = descriptor;
		}

		public override Object Current
		{
			get
			{
				return null;
			}
		}

		public override Object FirstRecord
		{
			get
			{
				return null;
			}
		}

		public override void MoveNext()
		{

		}

		public override void Reset()
		{
		}

		public override System.Collections.IList GetList()
		{
			// Describes a type only and holds no records.
			return new object[0];
		}

		public override bool HasMoreItems
		{
			get
			{
				return false;
			}
		}

		public override int RecordNumber
		{
			get
			{
				return 0;
			}
		}

		public override bool IsFirstRecord
		{
			get
			{
				return true;
			}
		}

		public override DataNavigator[] GetChildNavigators()
		{
			// The list is asked for the properties of items reached through this descriptor. Each
			// child is named after its property and navigates one level deeper.
			PropertyDescriptorCollection coll = typedList.GetItemProperties(new PropertyDescriptor[] { descriptor });

			DataNavigator[] nav = new DataNavigator[coll.Count];

			int i = 0;
			
			foreach(PropertyDescriptor prop in coll)
			{
				nav[i] = new TypedListNavigator(typedList, prop);
				nav[i++].Name = prop.Name;
			}

			return nav;
		}
	}
}
