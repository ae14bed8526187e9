/*
 * Draws a ring of evenly spaced radial notch marks around the shape's Center, each running from
 * radius Radius − Length out to Radius, with the first one at Angle. The parameterless OnPaint
 * builds two solid strokes from LightColor and DarkColor, swapping them for the Lowered style, and
 * hands them to the overload that walks the ring. Setters store a changed value and invalidate,
 * and Length and Width also recalculate. The inherited Fill and Stroke are hidden and inert,
 * because notches draw only with the two derived strokes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    ///  ласс, представл¤ющий фигуру закраины циферборта.
    /// </summary>
	[ToolboxImage(typeof(CircularNotches))]
	[Designer(typeof(CircularNotchesDesigner), typeof(ElementDesigner))]
	[ComVisible(true)]
	public class CircularNotches : CircularShape
	{
        /// <summary>
        ///  онструктор класса.
        /// </summary>
		public CircularNotches() { }

        private Color lightColor = SystemColors.ControlLightLight;
        /// <summary>
        /// ÷вет света.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.LightColor", "Determines the light color of the notches.")]
        [XSerializable]
        [Calculable]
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

        private Color darkColor = SystemColors.ControlDark;
        /// <summary>
        /// ÷вет тени.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.DarkColor", "Determines the dark color of the notches.")]
        [XSerializable]
        [Calculable]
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
		/// Hidden from the property grid. Reads through this type always return null, and any value
		/// set is discarded.
		/// </summary>
		[Browsable(false)]
		public new Fill Fill
		{
			get { return null; }
			set {}
		}

        /// <summary>
        /// Same as Fill: reads through this type return null and writes are ignored.
        /// </summary>
        [Browsable(false)]
        public new Stroke Stroke
        {
            get { return null; }
            set { }
        }

		private int count = 0;
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.Count", "Determines the count of the notches.")]
		[XSerializable]
		[Calculable]
		[Category("Geometry")]
		[DefaultValue(0)]
		public int Count
		{
			get { return count; }
			set
			{
				// A negative count throws before anything changes. Zero is allowed and draws
				// nothing (see OnPaint).
				if (value < 0)
					throw ExceptionBuilder.ArgumentNegative("value");
				if (count != value)
				{
					count = value;
					Invalidate();
				}
			}
		}

		private double length = 0;
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.Length", "Determines the length of the notches.")]
        [XSerializable]
		[Calculable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Geometry")]
		[DefaultValue(0d)]
		public double Length
		{
			get { return length; }
			set
			{
				// Length sets how far inward from Radius each notch starts. A change recalculates
				// before invalidating, unlike the color and style setters.
				if (length != value)
				{
					length = value;
                    Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The same value sets both the thickness given to each stroke and, in the raised and
		/// lowered styles, the perpendicular offset of the two lines.
		/// </summary>
		private double width = 3.124;
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.Width", "Determines the width of the notches.")]
		[XSerializable]
		[Calculable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[Category("Geometry")]
		[DefaultValue(3.124)]
		public double Width
		{
			get { return width; }
			set
			{
				if (width != value)
				{
					width = value;
                    Recalculate();
					Invalidate();
				}
			}
		}

        private NotchesStyle notchesStyle = NotchesStyle.Raised;
        [LocalizableDescription("Instrumentation.Model.Description", "CircularNotches.NotchesStyle", "Indicates the style of the notches.")]
        [XSerializable]
        [Category("Appearance")]
        [DefaultValue(NotchesStyle.Raised)]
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

		public virtual void OnPaint(PaintArguments args, Stroke lightStroke, Stroke darkStroke)
		{
			// Angle between neighbouring notches; Count 12 gives π/6 (30°). With Count 0 the
			// division yields infinity, but the loop below never runs, so nothing is drawn.
			double step = 2 * Math.PI / Count;
			
			// Both ends of the first notch are polar offsets from Center at Angle: the inner end
			// at Radius − Length and the outer end at Radius. For example, Radius 100 and Length
			// 10 give a notch from 90 to 100.
			Vector startVector = Vector.FromPolar(Radius - Length, Vector.ToRadians(Angle));
			Vector endVector = Vector.FromPolar(Radius, Vector.ToRadians(Angle));

			for (int i = 0; i < Count; ++i)
			{
				Vector start = Center + startVector;
				Vector end = Center + endVector;
                // Flat draws a single line with the dark stroke only. OnPaint(args) swaps colors
                // only for Lowered, so Flat notches always use DarkColor.
                if (NotchesStyle == NotchesStyle.Flat)
				    args.Stream.DrawLine(darkStroke, start, end);
                else
                {
                    // Half the notch width, a distance despite the name. perAngle is that length
                    // turned 90° from the notch direction, so the two lines sit one on each side
                    // of the notch axis.
                    double deltaAngle = width / 2.0;
                    Vector angle = end - start;
                    Vector perAngle = Vector.FromPolar(deltaAngle, angle.Rotation + Vector.ToRadians(90));
                    // Which side is lit depends on the notch direction. Rotations from π/4 to 5π/4
                    // put the light stroke on the +90° side and the dark stroke on the other side;
                    // all other rotations swap them.
                    if (angle.Rotation >= Math.PI / 4 && angle.Rotation <= 5 * Math.PI / 4)
                        args.Stream.DrawLine(lightStroke, start + perAngle, end + perAngle);
                    else
                        args.Stream.DrawLine(darkStroke, start + perAngle, end + perAngle);

                    if (angle.Rotation >= Math.PI / 4 && angle.Rotation <= 5 * Math.PI / 4)
                        args.Stream.DrawLine(darkStroke, start - perAngle, end - perAngle);
                    else
                        args.Stream.DrawLine(lightStroke, start - perAngle, end - perAngle);
                }
                
				// Rotating both vectors by the same step keeps every notch radial and evenly
				// spaced.
				startVector.Rotation += step;
				endVector.Rotation += step;
			}
		}

		public override void OnPaint(PaintArguments args)
		{
            Color lightColor = this.lightColor;
            Color darkColor = this.darkColor;

            // Lowered only swaps the two local colors, which inverts which side of each notch
            // looks lit. The fields themselves stay unchanged.
            if (NotchesStyle == NotchesStyle.Lowered)
            {
                lightColor = darkColor;
                darkColor = this.lightColor;
            }

            Stroke lightStroke = new SimpleStroke(LineStyle.Solid, lightColor, width);
            Stroke darkStroke = new SimpleStroke(LineStyle.Solid, darkColor, width);
            OnPaint(args, lightStroke, darkStroke);
		}

		public override VectorRectangle GetBoundedBox()
		{
			// A square of side 2·Radius centred on Center. For example, Radius 50 at (100,100)
			// gives corner (50,50) and size 100×100.
			Vector size = new Vector((Radius * 2), (Radius * 2));
			return new VectorRectangle(Center - size/2, size);
		}

		public override bool GetHitTest(Vector point)
		{
			return base.GetHitTest(point);
		}
	}
}
