/*
 * A name paired with any object, displayed as "name = item"; a sited component shows its site name
 * instead of its own ToString text, and a null item shows just the name.
 */
using System.ComponentModel;
using GarteTo.Framework.Utilities;


namespace GarteTo.Reporting.Components
{
	/// <exclude/>
	[TypeConverter(typeof(GenericTypeConverter))]
	internal class ObjectPointer 
	{
		public ObjectPointer()
		{
		}

		[GarteTo.Framework.Utilities.DesignConstructor]
		public ObjectPointer(string name, object item)
		{
			this.name = name;
			this.item = item;
		}

		#region fields

		private object item;
		private string name = string.Empty;

		#endregion

		#region prop

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public object Item
		{
			get
			{
				return item;
			}
			set
			{
				item = value;
			}
		}

		#endregion

		
		public override string ToString()
		{
			if (item != null)
			{
				string itemTypeName = item.ToString();
				// Example: name "Src" with a sited component named "dataSet1" displays "Src =
				// dataSet1".
				if (item is IComponent && (item as IComponent).Site!=null)
				{
					itemTypeName = (item as IComponent).Site.Name;
				}
				return name + " = " + itemTypeName;
			}
			else
				return name;
		}
	}
}
