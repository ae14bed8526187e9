/*
 * Holds the center, radius and angle shared by circular elements and handles a change to any of
 * them the same way. A setter stores a new value only when it differs from the current one, then
 * calls Recalculate and Invalidate in that order. Radius rejects negative values, and Angle is
 * reduced to a bounded range before the comparison.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;

using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	#region CircularShape

	///<summary>
	///Represents the abstract circular shape element.
	///</summary>
	[Designer(typeof(CircularShapeDesigner), typeof(ElementDesigner))]
	[ComVisible(true)]
	public abstract class CircularShape: Element
	{
		
		#region Fields

		/// <summary>
		/// Center starts as Vector.Empty; radius and angle start at zero, which matches their
		/// DefaultValue attributes.
		/// </summary>
		private Vector center = Vector.Empty;
		private double radius;
		private double angle;

		#region Center
		
		///<summary>
		///The center position of the circle.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[Calculable]
		[XSerializable]
		[ControlPoint(PointMode.Move, true)]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "CircularShape.Center", "The center position of the circle.")]
		public Vector Center
		{
			get 
			{
				return center;
			}
        
			set 
			{
				// Assigning an equal vector returns without recalculating or invalidating.
				if (center != value)
				{			
					center = value;
					Recalculate();
					Invalidate();
				}				
			}
		}
		
        #endregion
		#region Radius
        
		///<summary>
		///Determines the radius of the circle.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[XSerializable]
		[Calculable]
		[DefaultValue(0d)]
		[LocalizableDescription("Instrumentation.Model.Description", "CircularShape.Radius", "Determines the radius of the circle.")]
		[Category("Geometry")]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		public double Radius
		{
			get 
			{
				return radius;
			}
        
			set 
			{
				// The check runs before any state changes, so a rejected value leaves the radius
				// untouched; zero is accepted.
				if (value < 0)
					throw ExceptionBuilder.ArgumentNegative("value");

				if (radius != value)
				{			
					radius = value;
					Recalculate();
					Invalidate();
				}				
			}
		}
        #endregion
		#region Angle

		///<summary>
		///Indicates angle of the shape.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[Category("Geometry")]
		[Calculable]
		[XSerializable]
		[DefaultValue(0d)]
		[LocalizableDescription("Instrumentation.Model.Description", "CircularShape.Angle", "Indicates angle of the shape.")]
		public double Angle
		{
			get 
			{
				return angle;
			}
			set 
			{
				// The remainder keeps the sign of the input, so results lie strictly between -360
				// and 360: 370.456 becomes 10.46, 720 becomes 0, and -30 stays -30. Rounding
				// happens before the comparison, so setting 10.461 when the angle is already 10.46
				// changes nothing.
				value = Math.Round(value % 360, 2);
				if (angle != value)
				{			
					angle = value;
					Recalculate();
					Invalidate();
				}	
			}
		}
		#endregion
		#endregion	

		///<summary>
		///Initializes new instance of the class.
		///</summary>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected CircularShape()
		{
		}
	}
	#endregion
}
