/*
 * Rebuilds a fill value for the property grid from a dictionary of edited property values.
 * CreateInstance reads the current value of the edited property and makes a fresh object of the
 * same runtime type. It then copies every writable property found in the dictionary. For read-only
 * properties that are lists on both objects, it appends the current items into the new object's
 * list.
 */
using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Converts instances of other types to and from FillXXX representation. Used for Fill editing in design time. 
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class FillTypeConverter: GenericTypeConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues) 
		{
			// Needs a context with a property descriptor and an instance; a null current value
			// yields null.
			object fill = context.PropertyDescriptor.GetValue(context.Instance);
			if (fill == null)
				return null;

			Type type = fill.GetType();
			object result;
			if (type.IsClass)
				result = type.GetConstructor(new Type[] {}).Invoke(null);
			else
				result = type.TypeInitializer.Invoke(null);

			PropertyInfo[] properties = type.GetProperties();

			foreach (PropertyInfo property in properties)
			{
				// Writable properties missing from the dictionary keep the new object's defaults.
				if (property.CanWrite)
				{
					if (propertyValues.Contains(property.Name))
						property.SetValue(result, propertyValues[property.Name], null);
				}
				else
				{
					// Read-only list properties are filled from the current value rather than from
					// the dictionary, so their items carry over into the rebuilt object.
					IList valueList = property.GetValue(fill, new object[] {}) as IList;
					IList resultList = property.GetValue(result, new object[] {}) as IList;

					if (valueList != null && resultList != null)
						foreach (object item in valueList)
							resultList.Add(item);
				}
			}

			return result;
		}

	}

}
