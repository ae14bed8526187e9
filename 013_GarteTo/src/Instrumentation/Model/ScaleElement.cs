using System;
using System.Drawing;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Model.Drawing;



namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Implements the <b><see cref="ScaleElement"/></b> class.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[Designer(typeof(ScaleElementDesigner), typeof(ElementDesigner))]
	public abstract class ScaleElement: Element, IScaleElement
	{
		/// <summary>
		/// Every SmartValue property starts as Auto. A null colorizer means the element uses the
		/// colorizer of its scale.
		/// </summary>
		private double distance = 100;
		private SmartValue minLimit = SmartValue.Auto;
		private SmartValue maxLimit = SmartValue.Auto;
		private Colorizer colorizer = null;
		private SmartValue origin = SmartValue.Auto;
		
		private double padding = 0;
		private ScaleDocking dock;

		/// <exclude />
		protected ScaleElement()
		{
		}

		/// <exclude />
		public abstract double GetSize();
		

		/// <exclude />
		[Browsable(false)]
		public IScale Scale
		{
			// Walks up the parent chain to the nearest IScale ancestor. Returns null when the
			// element is not inside a scale.
			get
			{
				Composite parent = Parent;
				while(parent != null && !(parent is IScale))
				{
					parent = parent.Parent;
				}
				
				return parent as IScale;
			}
		}


		#region Properties

		/// <summary>
		///  Gets and sets the <b><see cref="Colorizer"/></b> object that can be used for visualization of the scale 
		/// </summary>
		[XSerializable]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.Colorizer", "Object used for scale coloring.")]
		[Category("Appearance")]
		public Colorizer Colorizer
		{
			get 
			{
				IScale scale = Scale;
				// An element without its own colorizer inherits the scale's. The getter can still
				// return null when both are unset.
				if(colorizer == null && scale != null)
				{
					return scale.Colorizer;
				}
				return colorizer; 
			}
			set
			{
				if(colorizer != value)
				{
					colorizer = value;
					Invalidate();
				}
			}
		}

		/// <exclude />
		[ExcludeDocumentation]
		public bool ShouldSerializeColorizer()
		{
			// Checks the field, not the property, so a colorizer inherited from the scale is never
			// serialized as this element's own.
			return colorizer != null;
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		[ExcludeDocumentation]
		public void ResetColorizer()
		{
			// Setting null restores inheritance from the scale's colorizer.
			Colorizer = null;
		}

		
		/// <summary>
		/// Gets or sets the ScalePoint location on scale axis. 
		/// </summary>
		[DefaultValue(100d)]
		[Category("Geometry")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.Distance", "Determines the distance from the scale.")]
		public double Distance
		{
			get
			{
				return distance;
			}
			set
			{
				if(this.distance != value)
				{
					this.distance = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// Determines the value low bound.
		/// </summary>
		[DefaultValue(typeof(SmartValue), "Auto")]
		[Category("Behaviour")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(SmartValueMinLimitConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.MinLimit", "Determines the value low bound.")]
		public SmartValue MinLimit
		{
			get
			{
				return minLimit;
			}
			set
			{
				if(this.minLimit != value)
				{
					this.minLimit = value;
					// Only MinLimit also calls ResetMeasure; MaxLimit only recalculates and
					// invalidates.
					ResetMeasure();
					Recalculate();
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Determines the value upper bound.
		/// </summary>
		[DefaultValue(typeof(SmartValue), "Auto")]
		[Category("Behaviour")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(SmartValueMaxLimitConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.MaxLimit", "Determines the value upper bound.")]
		public SmartValue MaxLimit
		{
			get
			{
				return maxLimit;
			}
			set
			{
				if(this.maxLimit != value)
				{
					this.maxLimit = value;
					Recalculate();
					Invalidate();
				}
			}
		}


		/// <summary>
		/// Determines padding from the axis.
		/// </summary>
		[DefaultValue(0d)]
		[Category("Geometry")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.Padding", "Determines padding from the axis.")]
		public double Padding
		{
			get
			{
				return padding;
			}
			set
			{
				if(this.padding != value)
				{
					this.padding = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// Determines the docking tickes element to scale axis.
		/// </summary>
		[DefaultValue(ScaleDocking.None)]
		[Category("Geometry")]
		[XSerializable]
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.Dock", "Determines the docking style of this element.")]
		public ScaleDocking Dock
		{
			get
			{
				return dock;
			}
			set
			{
				if(this.dock != value)
				{
					this.dock = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// Determines the scale point scale elements are located at.
		/// </summary>
		[DefaultValue(typeof(SmartValue), "Auto")]
		[Category("Behaviour")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(SmartValueOriginConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "ScaleElement.Origin", "Determines the scale point scale elements are located at.")]
		public SmartValue Origin
		{
			get
			{
				return origin;
			}
			set
			{
				if(this.origin != value)
				{
					this.origin = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Color to paint a value.
		/// </summary>
		protected virtual Color GetColor(double value)
		{
			IScale scale = Scale;
			if(scale != null && Colorizer != null)
			{
				// The colorizer receives the value's position on the scale as returned by
				// ValueToPercent, not the raw value.
				return Colorizer.GetColor(scale.ValueToPercent(value));
			}
			// Black is used when there is no scale or no colorizer.
			return Color.Black;
		}

		/// <summary>
		/// Gets a value that indicates whether value is locate between MinLimit and MaxLimit.
		/// </summary>
		public static bool IsPaint(IScale scale, SmartValue minLimit, SmartValue maxLimit, double value)
		{
			// With no scale, nothing is painted. An Auto limit means that side is unbounded.
			bool result = true;
						
			if(scale != null)
			{
				// Проверить MinLimit
				if(minLimit.Kind != SmartValueKind.Auto)
				{
					double ml = minLimit.Value;
					if(minLimit.Kind == SmartValueKind.Percent) 
						ml = scale.PercentToValue(minLimit.Value / 100.0);
					// Bounds are inclusive: a value equal to a limit is still painted.
					if(ml > value) result = false;
				}
				
				// Проверить Maximum
				if(maxLimit.Kind != SmartValueKind.Auto)
				{
					// The upper limit is checked only if the lower one passed.
					if(result)
					{
						double ml = maxLimit.Value;
						if(maxLimit.Kind == SmartValueKind.Percent) 
							ml = scale.PercentToValue(maxLimit.Value / 100.0);
						if(ml < value) result = false;
					}
				}
			}
			else result = false;

			return result;
		}

		/// <summary>
		/// Gets a value that indicates whether value is locate between MinLimit and MaxLimit.
		/// </summary>
		protected bool IsPaint(double value)
		{
			return IsPaint(Scale, minLimit, MaxLimit, value);
		}


		/// <summary>
		/// Gets the real value of the begin scale interval for using in circular statements.
		/// </summary>
		/// <param name="scale"></param>
		/// <param name="origin">Origin mark.</param>
		/// <param name="length">Increment.</param>
		/// <returns></returns>
		public static double GetStartValue(IScale scale, SmartValue origin, double length)
		{
			if(scale != null)
			{
				// Scale.Minimum = Scale.Maximum
				if(length <= 0) return 0;

				if(origin.Kind == SmartValueKind.Auto)
					return scale.Minimum;

				double originValue = 0;
				if(origin.Kind == SmartValueKind.Percent)
					originValue = scale.PercentToValue(origin.Value / 100.0);
				else originValue = origin.Value;

				// Moves the origin by whole steps into [Minimum, Minimum + length). Example:
				// Minimum 0, origin 35, length 10 gives 5; origin -15 gives floor(-1.5) = -2, so
				// -15 + 20 = 5.
				double tmp = Math.Floor((originValue - scale.Minimum) / length);
				return originValue - tmp * length;
			}
			else return 0;
		}
		

		/// <summary>
		/// Gets the real value of the begin scale interval for using in circular statements.
		/// </summary>
		public double GetStartValue(double length)
		{
			IScale scale = Scale;
			if(scale != null)
			{
				// Same as the static overload, but uses this element's Origin and its nearest
				// scale. Returns 0 outside a scale.
				return GetStartValue(Scale, Origin, length);
			}
			else return 0;
		}


		/// <summary>
		/// Sets a new value for the field of <B>Distance</B> property.
		/// </summary>
		public virtual void SetStartDistance(double distance)
		{
			Distance = distance;
		}


		/// <summary>
		/// Calculates and set default value for some elements.
		/// </summary>
		public virtual void ResetMeasure()
		{
		}
		
		/// <summary>
		/// Resets default owner.
		/// </summary>
		protected override void OnParentChanged()
		{
			// Measured defaults are reset before the base handler runs, so the base sees updated
			// values.
			ResetMeasure();
			base.OnParentChanged();
		}


		/// <summary>
		/// Resets default styles-owner.
		/// </summary>
		protected override void OnStyleChanged()
		{
			ResetMeasure();
			base.OnStyleChanged();
		}
				
				
		/// <summary>
		/// Calculates round labels' step.
		/// </summary>
		/// <param name="maximum">Maximum value for defined axis.</param>
		/// <param name="minimum">Minimum value for defined axis.</param>
		/// <param name="divisions">Divisions count.</param>
		/// <returns></returns>
		public static double GetRoundLabelsStep(double maximum, double minimum, int divisions)
		{
			// Picks a "nice" step of 1, 2, 5 or 10 times a power of ten. Example: range 0..100
			// with 7 divisions gives 14.28, normalized to 1.428, rounded up to 2, giving 20.
			double step = (maximum - minimum) / divisions;
			double degree = Math.Log(step, 10);
			// The normalized step falls in [1, 10). Example: 0.37 gives degree 1 and 3.7, which
			// rounds up to 5, giving 0.5.
			degree = Math.Ceiling(-degree);
			step = step * Math.Pow(10, degree);

			// The "< 1" branch catches floating-point results just below 1. When maximum equals
			// minimum the step is 0, the normalized value is NaN, and the method returns 0.
			if(step > 5 || step < 1)
				step = 10;
			else if(step > 2)
				step = 5;
			else if(step > 1)
				step = 2;
			else
				step = 1;

			step = step * Math.Pow(10, -degree);

			return step;
		}


		/// <exclude/>
		protected override void Calculate()
		{
			// Measured defaults are refreshed before every base calculation.
			ResetMeasure();
			base.Calculate ();
		}
		#endregion
	}
}
