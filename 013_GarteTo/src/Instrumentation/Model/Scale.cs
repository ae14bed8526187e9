using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Geometry;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Instrumentation.Model.Drawing;



namespace GarteTo.Instrumentation.Model
{
	///<summary>
	///Represents a scale.
	///</summary>
	///<involves>Instrumentation.Model.ITrajectory</involves>
	///<group>Instrumentation/Composite</group>
	///<group>Instrumentation/Scale</group>
	[Designer(typeof(ScaleDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Scale))]
	[ComVisible(true)]
	public class Scale : Composite, IScale
	{
		/*
		Public members
		*/

		///<summary>
		///Initializes new instance of a scale.
		///</summary>
		public Scale() 
		{
		}




		/*
		Private variables
		*/

		#region Variables

		private Colorizer colorizer = null;


		private double minimum = 0;
		private double maximum = 100;
		private bool reverse = false;

		#endregion




		#region Element overrides

		/*
		Avoid unnecessary customization in the ElementDesigner
		*/
		[Browsable(false)]
		public string Style
		{
			// Always null, and the setter ignores assignments, so this value is never stored.
			// Smooth, Fill and Stroke below follow the same rule with false and null.
			get 
			{
				return null;
			}

			set 
			{}
		}

		[Browsable(false)]
		public bool Smooth
		{
			get 
			{
				return false;
			}

			set 
			{}
		}

		[Browsable(false)]
		public Fill Fill
		{
			get 
			{
				return null;
			}

			set 
			{}
		}

		[Browsable(false)]
		public Stroke Stroke
		{
			get 
			{
				return null;
			}

			set 
			{}
		}

		#endregion



		#region IScale Members

		///<summary>
		///Gets or sets the specific colorizer. If null, colorizer from parent element is applied.
		///If no colorizer is found, the default colorizer is used.
		///</summary>
		///<category>Appearance</category>
		///<remark>
		///All elements can be colorized using color mappers. The fill and stroke are obtained in the following way:
		///<list type="number">
		///<item><description>If the Colorizer property isn't assigned, the color mapper for the element
		///is obtained from the parent element. If found, the color mapper is used for fill and stroke colorizing.</description></item>
		///<item><description>If the Colorizer property of the parent element isn't assigned, too,
		///the default rule is applied - the base element style and the specified fill and stroke are used.</description></item>
		///<item><description>If the Colorizer property of the element is assigned, it is used for the fill and stroke corlorizing.
		///If the ColorMapper for the element type is not found, the default rule is applied.</description></item>
		///</list>
		///</remark>
		///<language>C#</language>
		[LocalizableDescription("Instrumentation.Model.Description", "Scale.Colorizer", "Determines colors used to display the scale.")]
		[XSerializable]
		[Category ("Appearance")]
		[DefaultValue(null)]
		public Colorizer Colorizer
		{
			get 
			{
				return colorizer;
			}

			set 
			{
				if (colorizer != value)
				{
                    colorizer = value; 
                    Invalidate();
				}
			}
		}



		/// <summary>
		/// Gets the trajectory that is binded to the scale.
		/// </summary>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		[Browsable(false)]
		public ITrajectory Trajectory
		{
			get 
			{ 
				// Null when the parent is not a trajectory. ValueToPoint then returns Vector.Empty
				// and PointToValue returns NaN.
				return Parent as ITrajectory;
			}
		}

		///<summary>
		///Gets or sets the scale minimum value.
		///</summary>
		///<category>Data</category>
		///<remark>
		///This value is used when the scale values are displayed as a text (see IndicatorText, IndicatorScale)
		///and when transforming values to points and vice versa.
		///</remark>
		///<example>Suppose that your scale values are represented with real data, thus, 
		///the scale Minimum and Maximum values are 0.0 and 6.28. As you are drawing a circle scale,
		///you need to arrange translation from real values to points and vice versa.
		///The Minimum and Maximum are exactly the properties that allow you to do that.
		///</example>
		///<language>C#</language>
		[LocalizableDescription("Instrumentation.Model.Description", "Scale.Minimum", "Indicates the scale minimum value.")]
		[Category("Data")]
		[XSerializable]
		[DefaultValue(0d)]
		[Calculable]
		public double Minimum
		{
			get 
			{
				return minimum;
			}

			set 
			{
				if (minimum != value)
				{
					minimum = value;

					// Direct child scale elements drop their measures before Recalculate runs, so
					// the realignment does not start from measures taken for the old range.
					ResetIScaleElements();
					Recalculate();
					Invalidate();
				}	
			}
		}

		///<summary>
		///Gets or sets the scale maximum value.
		///</summary>
		///<category>Data</category>
		///<remark>
		///This value is used when the scale values are displayed as a text (see IndicatorText, IndicatorScale)
		///and when transforming values to points and vice versa.
		///</remark>
		///<example>Suppose that your scale values are represented with real data, thus, 
		///the scale Minimum and Maximum values are 0.0 and 6.28. As you are drawing a circle scale,
		///you need to arrange translation from real values to points and vice versa.
		///The Minimum and Maximum are exactly the properties that allow you to do that.
		///</example>
		///<language>C#</language>
		[LocalizableDescription("Instrumentation.Model.Description", "Scale.Maximum", "Indicates the scale maximum value.")]
		[Category("Data")]
		[XSerializable]
		[DefaultValue(100d)]
		[Calculable]
		public double Maximum
		{
			get 
			{
				return maximum;
			}

			set 
			{
				if (maximum != value)
				{
					maximum = value;

					ResetIScaleElements();
					Recalculate();
					Invalidate();
				}	
			}
		}



		///<summary>
		///Indicates whether the scale values are reversed.
		///</summary>
		///<remark>
		///For example, if Reverse is false, then Minimum equals 0, Maximum equals 200; 
		///if Reverse is true, then Minimum equals 200, Maximum equals 0.
		///This value is used when the scale values are displayed as a text (see IndicatorText, IndicatorScale)
		///and when transforming values to points and vice versa.
		///</remark>
		///<category>Behaviour</category>
		///<language>C#</language>
		[LocalizableDescription("Instrumentation.Model.Description", "Scale.Reverse", "Indicates the scale reverse.")]
		[Category("Behaviour")]
		[XSerializable]
		[DefaultValue(false)]
		public bool Reverse
		{
			get 
			{
				return reverse;
			}

			set 
			{
				if (reverse != value)
				{
					reverse = value;
					
					ResetIScaleElements();
					Recalculate();
					Invalidate();
				}	
			}
		}



		///<summary>
		///Translates the percent value to the scale value.
		///</summary>
		///<param name="percent">The percent value to be translated.</param>
		///<returns>The translated scale value.</returns>
		///<language>C#</language>
		public double PercentToValue(double percent) 
		{
			// With Reverse the two ends swap. For Minimum 0 and Maximum 200, percent 0.25 gives
			// 50, or 150 when reversed. Percent is not clamped, so values outside 0..1 extrapolate
			// past the ends.
			double min = Reverse ? Maximum : Minimum;
			double max = Reverse ? Minimum : Maximum; 

			return min + percent * (max - min);
		}

		///<summary>
		///Translates the scale value to percent value.
		///</summary>
		///<param name="value">The scale value to be translated.</param>
		///<returns>The translated percent value.</returns>
		///<language>C#</language>
		public double ValueToPercent(double value) 
		{
			double min = Reverse ? Maximum : Minimum;
			double max = Reverse ? Minimum : Maximum; 

			// This is the inverse of PercentToValue. On 0..200, value 50 gives 0.25, or 0.75 when
			// reversed. When Minimum equals Maximum the double division gives NaN or infinity
			// instead of throwing.
			return (value - min) / (max - min);
		}

		private double LogValueToPercent(double value)
		{
			double min = Reverse ? Maximum : Minimum;
			double max = Reverse ? Minimum : Maximum; 

			// Logarithmic mapping. On 1..1000, value 10 gives 1/3. Both ends and the value must be
			// positive, because Log10 of zero is -Infinity and Log10 of a negative number is NaN.
			double lmin = Math.Log10(min);
			double lmax = Math.Log10(max);

			double lvalue = Math.Log10(value);

			return (lvalue - lmin) / (lmax - lmin);
		}

		private double PercentToLogValue(double percent)
		{
			double min = Reverse ? Maximum : Minimum;
			double max = Reverse ? Minimum : Maximum; 

			double lmin = Math.Log10(min);
			double lmax = Math.Log10(max);

			// This is the inverse of LogValueToPercent. On 1..100, percent 0.5 gives 10 to the
			// power 1, which is 10.
			double lvalue = percent * (lmax - lmin) + lmin;

			return Math.Pow(10, lvalue);
		}

		///<summary>
		///Translates the scale value to the point within the scale canvas.
		///</summary>
		///<param name="value">The value to translate.</param>
		///<param name="radius">The radius of the scale element which the point to attach to.</param>
		///<returns>The calculated point.</returns>
		///<remark>
		///This method uses the Minimum and the Maximum for value calculating.
		///</remark>
		///<language>C#</language>
		public Vector ValueToPoint(double value, double radius)
		{
			ITrajectory trajectory = Trajectory;
			if (trajectory == null)
				return Vector.Empty;
			else
				return trajectory.PercentToPoint(ValueToPercent(value), radius);
		}

		///<summary>
		///Translates the point within the scale canvas to the value.
		///</summary>
		///<param name="point">The point within the scale canvas.</param>
		///<returns>The calculated value.</returns>
		///<remark>
		///This method uses the Minimum and the Maximum for value calculating.
		///</remark>
		///<language>C#</language>
		public double PointToValue(Vector point) 
		{
			ITrajectory trajectory = Trajectory;
			if (trajectory == null)
				return double.NaN;
			else
				return PercentToValue(trajectory.PointToPercent(point));
		}

		///<summary>
		///Converts the specified value to a double value.
		///</summary>
		///<param name="value">The value which should be concerted.</param>
		///<returns>The converted (into double) value.</returns>
		///<language>C#</language>
		public double FromRealValue(object value)
		{
			// Unboxing cast, so the value must be a boxed double. A boxed int throws
			// InvalidCastException and null throws NullReferenceException.
			return (double)value;
		}



		///<summary>
		///Converts the specified double value to the scale real value.
		///</summary>
		///<param name="value">The specified double value.</param>
		///<returns>The converted value.</returns>
		///<language>C#</language>
		public object ToRealValue(double value)
		{
			// Boxes the double, so it round-trips with FromRealValue.
			return value;
		}

		#endregion

		#region IDiscreteScaleProvider Members

		///<summary>
		///Indicates whether the scale is discrete.
		///</summary>
		///<language>C#</language>
		[Browsable(false)]
		public bool IsDiscrete
		{
			get
			{
				return false;
			}
		}


		///<summary>
		///Gets the count of possible values.
		///</summary>
		///<returns>The count of possible values.</returns>
		///<language>C#</language>
		public int GetDiscreteValuesCount()
		{
			return 0;
		}

		///<summary>
		///Gets the possible value of the scale.
		///</summary>
		///<param name="index">The index of the value.</param>
		///<returns>The scale value.</returns>
		///<language>C#</language>
		public object GetDiscreteValue(int index)
		{
			return null;
		}

		#endregion
		///<summary>
		///Gets the value by the name.
		///</summary>
		///<param name="name">The name of the value.</param>
		///<returns>The property value.</returns>
		///<remark>
		///You should redefine this method to provide native access from a formula to the specific property of this component (control).
		///For example, if you have a pie diagram every sector of which has 'Value' and 'Color' proeprties,
		///you should redefine the method so the following construction is correct: "mySector.Value * 2". (C#).
		///</remark>
		///<language>C#</language>
		public override object GetObject(string name)
		{
			// The match ignores case, so formulas may write Maximum or maximum. Other names go to
			// the base lookup, and a null name throws here.
			if (name.ToLower() == "maximum")
				return Maximum;
			else if (name.ToLower() == "minimum")
				return Minimum;
			else
				return base.GetObject(name);
		}

		/// <summary>
		/// Calculates the scale.
		/// </summary>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		protected override void Calculate()
		{
			base.Calculate();
			// Without a trajectory, elements are aligned around distance 0.
			double startDistance = 0;
			ITrajectory trajectory = Trajectory;
			if (trajectory != null)
				startDistance = trajectory.StartDistance;

			AlignScaleElements(this, startDistance);
		}


		#region ScaleElements alignment

		private static void CollectScaleElements(ArrayList result, ElementCollection elements)
		{
			// Depth-first walk in tree order. Hidden elements and elements docked None are
			// skipped, but their children are still visited.
			foreach (Element element in elements)
			{
				IScaleElement scaleElement = element as IScaleElement;
				if (scaleElement != null && scaleElement.Visible && scaleElement.Dock != ScaleDocking.None)
					result.Add(scaleElement);
				Composite composite = element as Composite;
				if (composite != null && composite.Elements.Count > 0)
				    CollectScaleElements(result, composite.Elements);
			}
		}


		internal static void AlignScaleElements(IScale scale, double startDistance)
		{
			ArrayList elements = new ArrayList();
			// The scale must be a Composite, or reading Elements fails.
			CollectScaleElements(elements, (scale as Composite).Elements);
			// First pass. Each center-docked element is centered on the baseline, and the largest
			// one sets the band the other groups start from. Sizes 10 and 6 start at -5 and -3,
			// and maxCenterSize becomes 10.
			double maxCenterSize = 0.0;
			foreach (IScaleElement element in elements)
				if (element.Dock == ScaleDocking.Center)
				{
					double size = element.GetSize();
					maxCenterSize = Math.Max(maxCenterSize, size);
					element.SetStartDistance(-size / 2 + startDistance);
				}

			// Second pass, in collection order. Outside elements stack outward from the band edge
			// and inside elements stack inward. With startDistance 0 and a center band of 10, an
			// outside element with padding 2 and size 4 starts at 7 and moves the offset to 11. An
			// inside element with the same values starts at -11.
			double outSideOfs = maxCenterSize / 2;
			double inSideOfs = maxCenterSize / 2;
			foreach (IScaleElement element in elements)
				if (element.Dock == ScaleDocking.Outside)
				{
					element.SetStartDistance(outSideOfs + element.Padding + startDistance);
					outSideOfs += (element.Padding + element.GetSize());
				}
				else if (element.Dock == ScaleDocking.Inside)
				{
					double size = element.GetSize();
					element.SetStartDistance(-inSideOfs - element.Padding - size + startDistance);
					inSideOfs += (element.Padding + size);
				}
		}


		#endregion


		private void ResetIScaleElements()
		{
			// Visits direct children only. Elements nested in composites keep their measures.
			foreach (Element el in Elements)
			{
				IScaleElement element = el as IScaleElement;
				if (element != null)
					element.ResetMeasure();
			}
		}
	}
}
