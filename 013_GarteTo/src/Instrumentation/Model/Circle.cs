using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// A marker for CalculableAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	[ComVisible(true)]
	public sealed class CalculableAttribute : Attribute
	{
		/// <summary>
		/// Defaults to true, so a bare [Calculable] marks the property as calculable.
		/// </summary>
		private bool isCalculable = true;

		/// <summary>
		/// Creates a new instance with default value.
		/// </summary>
		public CalculableAttribute() : base()
		{
		}

		/// <summary>
		/// Creates a new instance of specified value.
		/// </summary>
		/// <param name="isCalculable">Determines whether the property is calculable.</param>
		public CalculableAttribute(bool isCalculable) : base()
		{
			this.isCalculable = isCalculable;
		}

		/// <summary>
		/// Determines whether the property is calculable.
		/// </summary>
		public bool IsCalculable
		{
			get { return isCalculable; }
		}

		/// <summary>
		/// Determines whether the value equals to default.
		/// </summary>
		/// <param name="obj">A value to test.</param>
		/// <returns>True if the value is default, otherwise false.</returns>
		public override bool Match(object obj)
		{
			// Only the flag is compared, so any two attributes with the same value match.
			if (!(obj is CalculableAttribute))
			{
				return false;
			}
			else
			{
				return (isCalculable == ((CalculableAttribute) obj).IsCalculable);
			}
		}

		/// <summary>
		/// A single shared instance is returned by Yes.
		/// </summary>
		private static CalculableAttribute yes = new CalculableAttribute(true);
		/// <summary>
		/// Gets a CalculableAttribute which specifies that the property is calculable.
		/// </summary>
		public static CalculableAttribute Yes 
		{
			get{return yes;}
		}
	}

	/// <summary>
	/// This is a circle with a specified parameters.
	/// </summary>
	[ToolboxImage(typeof(Circle))]
	[Designer(typeof(CircleDesigner), typeof(ElementDesigner))]
	[ComVisible(true)]
	public class Circle : Element
	{
		#region attributes
		private double radius = 0;
		[LocalizableDescription("Instrumentation.Model.Description", "Circle.Center", "The center position of the circle.")] 
		[Category("Geometry")]		
		[Calculable]
		[ControlPoint(PointMode.Move, true)]
		[XSerializable]
		public Vector Center
		{
			get
			{
				return center;
			}
			set
			{
				if (center != value)
				{
					this.center = value;
					// Center and Radius both shape the bounded box, so a real change recalculates
					// and repaints; assigning an equal value does nothing.
					this.Recalculate();
					this.Invalidate();
				}
			}
		}

		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Geometry")]		
		[DefaultValue(0.0d)]
		[LocalizableDescription("Instrumentation.Model.Description", "Circle.Radius", "Determines the radius of the circle.")] 
		[Calculable]
		[XSerializable]
		public double Radius
		{
			get
			{
				return radius;
			}
			set
			{
				// Negative radii throw. Zero is accepted and is the default.
				if (value<0)
				{	throw ExceptionBuilder.ArgumentNegative("value");}
				if (radius != value)
				{
					this.radius = value;
					this.Recalculate();
					this.Invalidate();
				}
			}
		}	
		#endregion
		#region variables
		private Vector center = Vector.Empty;
		#endregion

		#region painting
		/// <summary>
		/// Returns the value of the <see cref="VectorRectangle"/> that contains
		/// bounds of this element.
		/// </summary>
		/// <returns>The bounded box.</returns>
		/// <override></override>
		public override VectorRectangle GetBoundedBox()
		{
			// For center (10, 20) and radius 5 the box is (5, 15) with size 10 x 10.
			Vector center = this.Center;
			return new VectorRectangle(
				center.X - this.Radius, center.Y - this.Radius,
				2*this.Radius, 2*this.Radius);
		}
		/// <summary>
		/// Draws this element.
		/// </summary>
		/// <override></override>
		/// <param name="args">An arguments necessary to paint.  Contains <see cref="GarteTo.Framework.Drawing.OutputStream"/>. </param>
		/// <param name="fill">A color mode.</param>
		/// <param name="stroke">A pen.</param>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			// A radius of 1 or less is not painted at all. Hit testing below still accepts points
			// within such a radius.
			if (Math.Abs(Radius)>1) 
			{
				args.Stream.FillCircle(fill, Center, Math.Abs(Radius));
				args.Stream.DrawCircle(stroke, Center, Math.Abs(Radius));
			}
		}
		/// <summary>
		/// Determines whether a point belongs to this element.
		/// </summary>
		/// <override></override>
		/// <param name="point">The point to test.</param>
		/// <returns>True if a point belongs to this element, otherwise false.</returns>		
		public override bool GetHitTest(Vector point)
		{
            // Points exactly on the edge count as inside.
            return (point - Center).Abs() <= Radius;
		}
		#endregion
	}
}
