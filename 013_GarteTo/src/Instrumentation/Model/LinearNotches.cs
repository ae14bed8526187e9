using System;
using System.ComponentModel;
using System.Drawing;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Geometry;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents a linear notches.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[Designer(typeof(LineElementDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(LinearNotches))]
	public class LinearNotches : LineElement
	{
		/// <summary>
		/// Stroke width shared by the light and dark lines. The paint overload offsets each line by
		/// half its stroke width, so this value also sets how far apart the two lines of a notch
		/// sit.
		/// </summary>
		const double Resolution = 1.5;

		private Color lightColor = SystemColors.ControlLightLight;
		private Color darkColor = SystemColors.ControlDark;
		private int count = 5;
		private double width = 50;
		private NotchesStyle notchesStyle = NotchesStyle.Raised;

		/// <summary>
		/// Gets or sets the color of the light line of this linear notches.
		/// </summary>
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "LinearNotches.LightColor", "Determines the light color of the notches.")]
		[XSerializable]
		[Category("Appearance")]
		public Color LightColor
		{
			get { return lightColor; }
			set
			{
				if (lightColor != value)
				{
					lightColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the dark line of this linear notches.
		/// </summary>
		[LocalizableDescription("Instrumentation.Model.Description", "LinearNotches.DarkColor", "Determines the dark color of the notches.")]
		[Calculable]
		[XSerializable]
		[Category("Appearance")]
		public Color DarkColor
		{
			get { return darkColor; }
			set
			{
				if (darkColor != value)
				{
					darkColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the count of the notches.
		/// </summary>
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "LinearNotches.Count", "Determines the line count of the notches.")]
		[XSerializable]
		[DefaultValue(5)]
		[Category("Geometry")]
		public int Count
		{
			get { return count; }
			set
			{
				// Zero is ignored so that the step Width / Count in OnPaint never divides by zero.
				// A negative count is stored, and the paint loop then draws nothing.
				if (count != value && value != 0)
				{
					count = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the style of the notches.
		/// </summary>
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "LinearNotches.NotchesStyle", "Indicates the style of the notches.")]
		[XSerializable]
		[DefaultValue(NotchesStyle.Raised)]
		[Category("Geometry")]
		public NotchesStyle NotchesStyle
		{
			get { return notchesStyle; }
			set
			{
				if (notchesStyle != value)
				{
					notchesStyle = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the  notches.
		/// </summary>
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "LinearNotches.Width", "Determines the width of the notches.")]
		[XSerializable]
		[DefaultValue(50d)]
		[Category("Geometry")]
		public double Width
		{
			get { return width; }
			set
			{
				if (width != value)
				{
					width = value;
					// Width is the only property here that changes the bounding box, so it alone
					// asks for a recalculation before repainting.
					this.Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns the angle of the perpendicular to the notches.
		/// </summary>
		private double Angle
		{
			// Direction of the segment turned by 90 degrees, so the notches are spread across the
			// line rather than along it.
			get { return (EndPoint - StartPoint).Rotation + Vector.ToRadians(90); }
		}

		/// <summary>
		/// Use to draw the linear notches.
		/// </summary>
		/// <param name="args">Paint arguments.</param>
		/// <param name="lightStroke">Stroke for draw light line.</param>
		/// <param name="darkStroke">Stroke for draw dark line.</param>
		public virtual void OnPaint(PaintArguments args, Stroke lightStroke, Stroke darkStroke)
		{
			// The notches are spaced evenly across Width and centred on the segment. With Width 50
			// and Count 5, step is 10, and the notch offsets are 20, 10, 0, -10 and -20. The light
			// line sits half its stroke width to one side of each offset and the dark line half
			// its width to the other, so the two lines touch.
			double step = Width / Count;
			for (int i = 0; i < Count; i++)
			{
				Vector vect = (StartPoint - Vector.FromPolar(step * i, Angle)) +
					Vector.FromPolar((Width - step)/ 2 - lightStroke.Width / 2, Angle);
				Vector vect1 = (EndPoint - Vector.FromPolar(step * i, Angle)) +	Vector.FromPolar((Width - step) / 2 - lightStroke.Width / 2, Angle);
				args.Stream.DrawLine(lightStroke, vect, vect1);

				vect = (StartPoint - Vector.FromPolar(step * i, Angle)) + Vector.FromPolar((Width - step) / 2 + darkStroke.Width / 2, Angle);
				vect1 = (EndPoint - Vector.FromPolar(step * i, Angle)) + Vector.FromPolar((Width - step) / 2 + darkStroke.Width / 2, Angle);
				args.Stream.DrawLine(darkStroke, vect, vect1);
			}
		}

		/// <summary>
		/// Use to draw the linear notches.
		/// </summary>
		/// <param name="args">Paint arguments.</param>
		public override void OnPaint(PaintArguments args)
		{
			Color lightColor = this.LightColor;
			Color darkColor = this.DarkColor;

			switch (NotchesStyle)
			{
				case NotchesStyle.Raised:
					// Raised and Lowered use opposite colour assignments. Within each style, a
					// segment whose direction lies between 45 and 225 degrees has its colours
					// swapped, so which side is light depends on the segment's direction as well
					// as the style.
					if (Vector.ToRadians(45) <= (EndPoint - StartPoint).Rotation && (EndPoint - StartPoint).Rotation <= Vector.ToRadians(225))
					{
						darkColor = this.LightColor;
						lightColor = this.DarkColor;
					}
					else
					{
						lightColor = this.LightColor;
						darkColor = this.DarkColor;
					}

					break;
				case NotchesStyle.Lowered:
					if (Vector.ToRadians(45) <= (EndPoint - StartPoint).Rotation && (EndPoint - StartPoint).Rotation <= Vector.ToRadians(225))
					{
						lightColor = this.LightColor;
						darkColor = this.DarkColor;
					}
					else
					{
						darkColor = this.LightColor;
						lightColor = this.DarkColor;
					}

					break;
			}
			// Both strokes are always solid and Resolution wide, whatever the element's Stroke
			// would otherwise be.
			Stroke lightStroke = new SimpleStroke(LineStyle.Solid, lightColor, Resolution);
			Stroke darkStroke = new SimpleStroke(LineStyle.Solid, darkColor, Resolution);

			this.OnPaint(args, lightStroke, darkStroke);
		}

		/// <summary>
		/// Gets or sets the stroke of this element.
		/// </summary>
		[Browsable(false)]
		[ExcludeDocumentation]
		public new Stroke Stroke
		{
			// Painting uses only LightColor and DarkColor, so the inherited Stroke and Fill are
			// hidden, always read as null, and discard assignments.
			get { return null; }
			set {}
		}
		
		/// <summary>
		/// Gets or sets the fill of this element.
		/// </summary>
		[Browsable(false)]
		[ExcludeDocumentation]
		public new Fill Fill
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Rotates the point and StartPoint about EndPoint so that the segment becomes vertical. A
		/// hit needs the point's Y within the segment length of both ends and its X within Width /
		/// 2 of the axis.
		/// </summary>
		public override bool GetHitTest(Vector point)
		{
			double vecAngle = Vector.ToRadians(90);
			Vector distancevector = EndPoint - StartPoint;
			double rotateangle = vecAngle - distancevector.Rotation;
			Vector pointvect = GeometryUtilities.RotateVector(point, EndPoint, rotateangle);
			Vector startpointvect = GeometryUtilities.RotateVector(StartPoint, EndPoint, rotateangle);
			Vector vect = EndPoint - StartPoint;
			double nDistance = vect.Length;
			if (Math.Abs(pointvect.Y - startpointvect.Y) <= nDistance && Math.Abs(pointvect.Y - EndPoint.Y) <= nDistance
				&& pointvect.X >= EndPoint.X - Width / 2 && pointvect.X <= EndPoint.X + Width / 2)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Box around the band of notches: the segment widened by Width / 2 on each side along its
		/// perpendicular.
		/// </summary>
		public override VectorRectangle GetBoundedBox()
		{
			Vector vect = EndPoint - StartPoint;
			Vector vect2 = vect.GetPerpendicular();
			vect2.Length = Width / 2;
			return GeometryUtilities.GetPolygonBox(new Vector[] { StartPoint + vect2, StartPoint - vect2, EndPoint - vect2, EndPoint + vect2 });
		}
	}
}
