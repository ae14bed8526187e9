#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using GarteTo.Charts;
using GarteTo.Framework;

#endregion

namespace GarteTo.Charts.Design {

	/// <summary>

	/// Provides conversion for perpendicular axis of a chart area.

	/// </summary>

	[ExcludeDocumentation]
	[ComVisible(true)]
	public class PerpendicularAxisConverter : TypeConverter {

		#region Private methods

		/// <summary>
		/// The area is the parent of the edited axis, or the instance itself when a chart area is
		/// being edited. Any other instance, or a missing context, gives null.
		/// </summary>
		private ChartArea GetChartArea(ITypeDescriptorContext context) {

			ChartArea area = null;

			if (context != null && context.Instance != null) {

				object instance = context.Instance;

				if (instance is Axis) area = (instance as Axis).Parent as ChartArea;

				else if (instance is ChartArea) area = instance as ChartArea;

			}

			return area;

		}



		#endregion



		#region TypeConverter Members


		/// <summary>

		/// Returns whether this converter can convert an object of one type to type you specify 

		/// </summary>

		/// <param name="type" > An <see cref="System.Type"/> that represents the type you want to convert to. </param>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <returns>true if the converter can perform the specified conversion; otherwise, false.</returns>

		public override bool CanConvertTo(ITypeDescriptorContext context, Type type) {

			if (type == typeof(string)) return true;

			return base.CanConvertTo(context, type);

		}



		/// <summary>

		/// Converts the specified object to the specified type. 

		/// </summary>

		/// <param name="culture" > An optional <see cref="System.Globalization.CultureInfo"/>. If not supplied (a null reference), the current culture is assumed. </param>

		/// <param name="value" > The <see cref="Object"/> to convert. </param>

		/// <param name="destinationType" >The <see cref="System.Type"/> to convert the value parameter to.</param>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>

		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {

			// A value of another type makes this cast throw before the base conversion is reached.
			// A null value goes on to the base converter.
			Axis axis = (Axis)value;

			if (destinationType == typeof(string) && axis != null) return axis.Name;

			return base.ConvertTo(context, culture, value, destinationType);

		}

		/// <summary>

		/// Returns whether this converter can convert an object of one type to the type of this converter.

		/// </summary>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <param name="type" >A <see cref="System.Type"/> that represents the type you wish to convert from. </param>

		/// <returns>true if this object can perform the conversion; otherwise, false.</returns>

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {

			if (type == typeof(string)) return true;

			return base.CanConvertFrom(context, type);

		}

		/// <summary>

		/// Converts from the specified value object to the converter's native type. 

		/// </summary>

		/// <param name="culture" > An optional <see cref="System.Globalization.CultureInfo"/>. If not supplied (a null reference), the current culture is assumed.</param>

		/// <param name="value" > The <see cref="Object"/> to convert. </param>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {

			if (value is string) {

				ChartArea area = GetChartArea(context);

				// A lookup needs an axis instance. When a chart area itself is being edited, every
				// string converts to null.
				Axis axis = context.Instance as Axis;

				if (area != null && axis != null) {

					foreach (GarteTo.Instrumentation.Model.Element element in area.Elements) {

						Axis item = element as Axis;

						// A matching name is not enough: an axis with the same direction as the
						// edited one is never returned. If several axes share a name, the first in
						// Elements wins.
						if (item != null && item.Direction != axis.Direction && item.Name == (string)value) return element;

					}

				}

				// An unmatched name, or one that cannot be resolved, gives null instead of an
				// exception.
				return null;

			}

			return base.ConvertFrom(context, culture, value);

		}

		/// <summary>

		/// Gets whether this object supports a standard set of values that can be picked from a list, 

		/// using the specified context. 

		/// </summary>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <returns>true if <see cref="TypeConverter.GetStandardValues"/> should be called to find a common set of values the object supports; otherwise, false.</returns>

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {

			return true;

		}

		/// <summary>

		/// Gets whether the collection of standard values returned from <see cref="TypeConverter.GetStandardValues"/> 

		/// is an exclusive list. 

		/// </summary>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <returns>true if the <see cref="ICollection"/> returned from <see cref="TypeConverter.GetStandardValues"/> is an exhaustive list of possible values; 

		/// false if other values are possible.</returns>

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {

			// The list is not exclusive, so typed text is accepted too and then resolved through
			// ConvertFrom.
			return false;

		}

		/// <summary>

		/// Gets a collection of standard values for the data type this validator is designed for when provided with

		/// a format context.

		/// </summary>

		/// <param name="context" > An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>

		/// <returns>A <see cref="ICollection"/> that holds a standard set of valid values, or a null reference if the data type does not support a standard set of values.</returns>

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {

			ArrayList values = new ArrayList();

			Axis axis = context.Instance as Axis;

			ChartArea area = GetChartArea(context);

			if (area != null && axis != null) {

				Axis[] axes = area.GetAxes();

				// Only axes whose Direction differs from the edited one are listed, which leaves
				// out the axis itself and any axis parallel to it.
				for (int i = 0; i < axes.Length; i++) if (axis.Direction != axes[i].Direction) values.Add(axes[i]);

			}

			// Returns an empty collection, not null, when there is no area or no axis.
			return new  StandardValuesCollection(values);

		}

		#endregion

	}

}
