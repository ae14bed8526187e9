/*
 * Lets the component designer show an ObjectPointerCollection as the fixed text "Objects" and
 * serialize it as a constructor call that receives parallel key and value arrays.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GarteTo.Reporting.Components.Design
{
	internal class ObjectPointerCollectionConverter : TypeConverter  
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(InstanceDescriptor))
				return true;

			if (type == typeof(string))
				return true;

			return base.CanConvertTo(context, type);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			ObjectPointerCollection List = (ObjectPointerCollection)value;
			if (destinationType == typeof(string))
				return "Objects";

			if (destinationType == typeof(InstanceDescriptor))
			{
				// The descriptor points to the ObjectPointerCollection constructor taking
				// (string[], object[]), so designer code generation rebuilds the collection
				// through that call.
				ConstructorInfo constructor = typeof(ObjectPointerCollection).GetConstructor(new Type[] { typeof(string[]), typeof(object[]) });

				string[] keysArray = new string[List.Keys.Count];
				object[] valueArray = new object[List.Keys.Count];

				// Each key and its value are written at the same index so the two arrays stay
				// parallel; keys "a", "b" give {"a", "b"} and {List["a"], List["b"]}.
				int position = 0;
				foreach (string key in List.Keys)
				{
					keysArray[position] = key;
					valueArray[position] = List[key];
					position++;
				}
                InstanceDescriptor descr = new InstanceDescriptor(constructor, new object[] { keysArray, valueArray });
				return descr;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
