using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model.Design;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// An abstract class describing behaviour of the slider.
	/// A slider is a marker moving along curve and bound to a specified scale.
	/// </summary>
	[ComVisible(true)]
	public abstract class SliderBase : Composite, ISlider, ILinkedSupported
	{
		#region common
		/// <summary>
		/// Style, Smooth, Fill and Stroke are hidden from the grid. Their setters discard the
		/// value, and reads always return null or false.
		/// </summary>
		[Browsable(false)]
		public string Style
		{
			get{return null;}
			set{}
		}

		[Browsable(false)]
		public bool Smooth
		{
			get{return false;}
			set{}
		}
		[Browsable(false)]
		public Fill Fill
		{
			get{return null;}
			set{}
		}
		[Browsable(false)]
		public Stroke Stroke
		{
			get{return null;}
			set{}
		}

		private double value = 0;
		/// <summary>
		/// Indicates the current value of the slider.
		/// </summary>
		[Category("Data"),
		Calculable,
		DefaultValue(0.0),
		XSerializable,
		LocalizableDescription("Instrumentation.Model.Description", "SliderBase.Value", "Indicates the current value of the slider.")
		] 
		public double Value
		{
			get 
			{
				return this.value; 
			}
			set 
			{
				// The value is clamped before comparing, so an assignment that clamps to the
				// current value raises no event. On a real change the slider recalculates and
				// repaints before ValueChanged fires, so handlers see the updated state.
				value = LimitedValue(value);
				if(value != this.value)
				{
					this.value = value;
					this.Recalculate();
					this.Invalidate();
					OnValueChanged(new PropertyEventArgs());
				}
			}
		}
		/// <summary>
		/// This is the key into the Events list; handlers are stored per instance under it.
		/// </summary>
		private static readonly object EventValueChanged = new object();
		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="args"><see cref="PropertyEventArgs"/> for this event.</param>
		protected virtual void OnValueChanged(PropertyEventArgs args)
		{
			PropertyEventHandler eventHandler = (PropertyEventHandler)Events[EventValueChanged];
			if (eventHandler != null)
				eventHandler(this, args);
		}

		/// <summary>
		/// Occurs when a specified property has been changed.
		/// </summary>
		public event PropertyEventHandler ValueChanged
		{
			add
			{
				Events.AddHandler(SliderBase.EventValueChanged, value);
			}
			remove
			{
				Events.RemoveHandler(SliderBase.EventValueChanged, value);
			}
		}

		private double step = 0.0f;
		/// <summary>
		/// Indicates amount to change on every key stroke.
		/// </summary>
		[Category("Data"),
		Calculable,
		DefaultValue(0.0),
		XSerializable,
		LocalizableDescription("Instrumentation.Model.Description", "SliderBase.Step", "Indicates amount to change on every key stroke.")] 
		public double Step
		{
			get
			{
				return this.step;
			}
			set
			{
				if (this.step != value)
				{
					// Negative steps are stored as their magnitude, so -0.5 becomes 0.5.
					this.step = Math.Abs(value);
					this.Invalidate();
				}
			}
		}

		[Browsable(false)] 
		public IScale Scale
		{
			get
			{
				// The search starts at the slider itself and walks up its parents to the nearest
				// IScale. The result is null when there is none.
				Element scale = this;
				while (scale != null && !(scale is IScale))
					scale = scale.Parent as Element;
				return scale as IScale;
			}
		}
		/// <summary>
		/// Occurs, when the <see cref="Element.Parent">parent</see> of an <see cref="Element">element</see> is changed.
		/// </summary>
		protected override void OnParentChanged()
		{
			base.OnParentChanged ();
			// A new parent can bring a different scale and range, so the current value is clamped
			// again. That may raise ValueChanged.
			this.Value = LimitedValue(this.Value);
		}

		private SmartValue minLimit = SmartValue.Auto;
		/// <summary>
		/// Determines the value low bound.
		/// </summary>
		[Category("Behaviour"),
		Calculable,
		DefaultValue(typeof(SmartValue), "Auto"),
		XSerializable,
		TypeConverter(typeof(SmartValueMinLimitConverter)),
		LocalizableDescription("Instrumentation.Model.Description", "SliderBase.MinLimit", "Determines the value low bound."),
		] 
		public SmartValue MinLimit
		{
			get
			{
				return this.minLimit;
			}
			set
			{
				if(this.minLimit!=value)
				{
					this.minLimit = value;
					// Changing a limit re-clamps the current value, which may raise ValueChanged
					// before the recalculation.
					this.Value = LimitedValue(this.Value);
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		private SmartValue maxLimit = SmartValue.Auto;
		/// <summary>
		/// Determines the value upper bound.
		/// </summary>
		[Category("Behaviour"),
		Calculable,
		DefaultValue(typeof(SmartValue), "Auto"),
		XSerializable,
		TypeConverter(typeof(SmartValueMaxLimitConverter)),
		LocalizableDescription("Instrumentation.Model.Description", "SliderBase.MaxLimit", "Determines the value upper bound."),
		] 
		public SmartValue MaxLimit
		{
			get
			{
				return this.maxLimit;
			}
			set
			{
				if(this.maxLimit!=value)
				{
					this.maxLimit = value;
					this.Value = LimitedValue(this.Value);
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Without a scale the value passes through unchanged. With a scale, Auto uses the scale's
		/// range, Constant uses the limit as is, and Percent maps through PercentToValue. For
		/// example, a MaxLimit of 75% becomes PercentToValue(0.75).
		/// </summary>
		private double LimitedValue(double value)
		{
			double result = value;
			IScale scale = this.Scale;
			if (scale != null)
			{
				double max = scale.Maximum;
				if (MaxLimit.Kind == SmartValueKind.Constant)
					max = MaxLimit.Value;
				else if (MaxLimit.Kind == SmartValueKind.Percent)
					max = scale.PercentToValue(MaxLimit.Value / 100.0d);

				double min = scale.Minimum;				
				if (MinLimit.Kind == SmartValueKind.Constant)
					min = MinLimit.Value;
				else if (MinLimit.Kind == SmartValueKind.Percent)
					min = scale.PercentToValue(MinLimit.Value / 100.0d);

				// The minimum is applied last, so it wins when min > max. With min 10 and max 5, a
				// value of 7 becomes 10.
				result = Math.Max(Math.Min(value, max), min);
			}
			return result;
		}
		#endregion
		#region changed state
		private bool hot = false;
		/// <summary>
		/// Determines whether the slider will be highlighted when the pointer passes over. 
		/// </summary>
		[Browsable(false)]
		public bool Hot
		{
			get
			{
				return hot;
			}
		}

		private bool pressed = false;
		/// <summary>
		/// Indicates does the slider under mouse pointer or is pressed.
		/// </summary>
		[Browsable(false)]
		public bool Pressed
		{
			get
			{
				return pressed;
			}
		}

		private bool dragged = false;
		/// <summary>
		/// Indicates does the slider just dragged.
		/// </summary>
		[Browsable(false)]
		public bool Dragged
		{
			get
			{
				return dragged;
			}
		}

		/// <summary>
		/// Sets the dragged state.
		/// </summary>
		/// <param name="value">Determines the dragged value.</param>
		protected void SetDragged(bool value)
		{
			// The state setters recalculate only when the state actually changes.
			if (value != this.dragged)
			{
				this.dragged = value;
				this.Recalculate();
			}
		}

		/// <summary>
		/// Sets the pressed state.
		/// </summary>
		/// <param name="value">Determines the pressed value.</param>
		protected void SetPressed(bool value)
		{
			if (value != this.pressed)
			{
				this.pressed = value;
				this.Recalculate();
			}
		}
		
		/// <summary>
		/// Sets the hot state.
		/// </summary>
		/// <param name="value">Determines the hot value.</param>
		protected void SetHot(bool value)
		{
			if (value != this.hot)
			{
				this.hot = value;
				this.Recalculate();
			}
		}
		#endregion
		#region value calculation
		/// <summary>
		/// Calculates the signed distance from the slider center to the projection of a point on the slider trace.
		/// </summary>
		/// <param name="point">A point to calculate value.</param>
		/// <returns>value</returns>
		public double GetRadius(Vector point)
		{
			// Without a scale the result is 0.
			if (Scale != null)
			{
				Vector center = this.GetPosition(0);
				Vector finish = this.GetPosition(1);
				Vector porojected = point.GetProjection(center, finish);

				Vector t = center - porojected;
				double d0 = t.Length;
				t = finish - porojected;
				double d1 = t.Length;
				t = finish - center;
				double l = t.Length;

				// The result is the distance from GetPosition(0), positive only when the
				// projection lies on the side of GetPosition(1). With center (0,0) and finish (10,0),
				// point (4,3) gives 4, (8,0) gives 8, (-4,0) gives -4, and (5,0) gives 5.
				return d0*Math.Sign(d0*d0 + l*l - d1*d1);
			}
			return 0;
		}

		/// <summary>
		/// Gets the below-left, above-right position of the slider.
		/// </summary>
		/// <param name="radius">Parameter of the slide trace.</param>
		/// <returns>Position.</returns>
		public abstract Vector GetPosition(double radius);

		/// <summary>
		/// Rounds the value by Step of the slider.
		/// </summary>
		/// <param name="value">A value.</param>
		/// <returns>The rounded value.</returns>
		protected double RoundValue(double value)
		{
			if (Step != 0)
			{
				// Steps are counted from the lower bound, which is the clamped result of
				// Int32.MinValue. Without a scale, the offset is Int32.MinValue itself. With min 3
				// and step 2, 6.2 rounds to 7. Math.Round sends exact midpoints to the even step
				// count.
				double offset = this.LimitedValue(Int32.MinValue);
				return Math.Round((value - offset) / Step, 0) * Step + offset;
			}
			return value;
		}
		#endregion
		#region expression
		/// <summary>
		/// Return a function by name.
		/// </summary>
		/// <param name="name">Name of a function.</param>
		/// <returns>A function.</returns>
		public override IFunction GetFunction(string name)
		{
			// Names match case-insensitively. Unknown names fall through to the base lookup.
			if (name.ToLower() == "r")
				return new RFunction(this);
			else if (name.ToLower() == "a")
				return new AFunction(this);

			return base.GetFunction (name);
		}

		/// <summary>
		/// Return an object by name.
		/// </summary>
		/// <param name="name">Name of an object.</param>
		/// <returns>An object.</returns>
		public override object GetObject(string name)
		{
			// "center" is GetPosition(0). Unknown names fall through to the base lookup.
			if (name.ToLower() == "hot")
				return Hot;
			else if (name.ToLower() == "pressed")
				return Pressed;
			else if (name.ToLower() == "center")
				return GetPosition(0);
			else if (name.ToLower() == "value")
				return Value;

			return base.GetObject (name);
		}

		private class RFunction : IFunction
		{
			private SliderBase slider = null;

			public RFunction(SliderBase slider)
			{
				if (slider == null)
					throw ExceptionBuilder.ArgumentNull("slider");
				this.slider = slider;
			}

			public object Evaluate(string name, params object[] prms)
			{
				// r(t) returns the trace position at t. r(value, scaleIndex) returns the scale
				// point for that value. Any other argument count throws.
				if (prms.Length == 1)
				{
					double param = (double)AtomExp.CastType(prms[0], typeof(double));
					return this.slider.GetPosition(param);
				}
				else if (prms.Length == 2)
				{
					double value = (double)AtomExp.CastType(prms[0], typeof(double));
					double scaleIndex = (double)AtomExp.CastType(prms[1], typeof(double));
					return this.slider.Scale.ValueToPoint(value, scaleIndex);
				}
				else
					throw ExceptionBuilder.ArrayLengthOutOfRange("prms", 1, 2);
			}
		}

		private class AFunction : IFunction
		{
			private SliderBase slider = null;

			public AFunction(SliderBase slider)
			{
				if (slider == null)
					throw ExceptionBuilder.ArgumentNull("slider");
				this.slider = slider;
			}

			public object Evaluate(string name, params object[] prms)
			{
				if (prms.Length != 0)
					throw ExceptionBuilder.ArrayHasInvalidLength("prms", 0);

				// The direction runs from GetPosition(1) to GetPosition(0), converted by
				// Vector.ToDegrees.
				return Vector.ToDegrees((slider.GetPosition(0) - 
					slider.GetPosition(1)).Rotation);
			}
		}        
		#endregion
	}
}
