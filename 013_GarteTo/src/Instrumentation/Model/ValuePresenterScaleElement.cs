using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// An abstract class for description the scale-element that used to paint depends
	/// on some value.
	/// </summary>
	[ComVisible(true)]
	public abstract class ValuePresenterScaleElement : ScaleElement
	{
		#region attribites

		/// <summary>
		/// Auto by default. How Auto is resolved is left to ElementPainter.
		/// </summary>
		private SmartValue value = SmartValue.Auto;
		/// <summary>
		/// The max value painted in this element.
		/// </summary>
		[Category("Appearance"),
		Calculable,
		DefaultValue(typeof(SmartValue), "Auto"),
		XSerializable,
		LocalizableDescription("Instrumentation.Model.Description", "QuantifiableScaleElement.Value", "The max value painted in this element.")
		]
		public SmartValue Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// Only a real change recalculates and repaints.
				if (value!=this.value)
				{
					this.value = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Returnes the value of the SmartValue.
		/// </summary>
		/// <param name="value">A SmartValue.</param>
		/// <param name="autoValue">A value returned for the auto smart value.</param>
		/// <returns>Returnes the value of the SmartValue.</returns>
		protected double GetSmartValue(SmartValue value, double autoValue)
		{
			// autoValue is what the caller wants used for Auto. ElementPainter does the resolving,
			// with this element as context.
			return ElementPainter.GetSmartValue(value, autoValue, this);
		}

		/// <summary>
		/// Gets the minimum value of the scale.
		/// </summary>
		/// <returns>The minimum value of the scale.</returns>
		protected double GetMinValue()
		{
			return ElementPainter.GetMinValue(this);
		}
		/// <summary>
		/// Gets the maximum value of the scale.
		/// </summary>
		/// <returns>The maximum value of the scale.</returns>
		protected double GetMaxValue()
		{
			return ElementPainter.GetMaxValue(this);
		}

		#endregion
	}
}
