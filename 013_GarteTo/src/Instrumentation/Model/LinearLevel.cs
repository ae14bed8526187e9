/*
 * Models a level bar drawn along a scale, like a thermometer column, and holds its appearance
 * settings. Each appearance setter stores a changed value, then calls Recalculate and Invalidate
 * so the element rebuilds and repaints, while an equal value does nothing. Painting is handed to a
 * painter built from this element. Hit testing rebuilds the same outline through the painter's
 * shared path helper and tests the point in the bar's own frame. Both the fill helper and hit
 * testing depend on Scale, and they return null or false when it is null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.InteropServices;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Localization;

using GarteTo.Instrumentation.Model.Design;


namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// Represents element that allows to draw linear level similar to thermometer.
    /// </summary>

    [Designer(typeof(LinearLevelDesigner), typeof(ElementDesigner))]
    [ToolboxImage(typeof(LinearLevel))]
    [ComVisible(true)]
    public class LinearLevel : LevelBase
    {
        private Effect3D effect3D;
        /// <summary>
        /// These initial values match the DefaultValue attributes on Width, StartCap, EndCap,
        /// PocketRadius and ShowAsThermometer, so a new element reports those properties as
        /// unchanged.
        /// </summary>
        private double width = 31.25;
        private CapStyle startCap = CapStyle.Rounded;
        private CapStyle endCap = CapStyle.Rounded;
        private double pocketRadius = 37.5;
        private bool showAsThermometer = false;

        /// <summary>
        /// Gets or sets whether 3d effects are used.
        /// </summary>
        [XSerializable]
        [Calculable]
        [DefaultValue(Effect3D.Raised)]
        [Category("Appearance")]
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.Effect3D",
            "Indicates whether 3d effects are used.")]
        public Effect3D Effect3D
        {
            get { return effect3D; }
            set
            {
                // Comparing first skips recalculation and repainting when the value is unchanged.
                // Recalculate runs before Invalidate so the repaint follows the recalculation.
                if (effect3D != value)
                {
                    effect3D = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the width for LinearLevel.
        /// </summary>
        [Category("Appearance")]
        [Calculable]
        [DefaultValue(31.25)]
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.Width", "The width for LinearLevel.")]
        [XSerializable]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        public double Width
        {
            get { return width; }
            set
            {
                // There is no range check here, so a negative width is stored as given, and
                // GetSize reports its absolute value.
                if (width != value)
                {
                    width = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of a cap in the start point.
        /// </summary>
        [Calculable]
        [DefaultValue(CapStyle.Rounded)]
        [Category("Appearance")]
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.StartCap",
            "Determines style of a cap in the start point.")]
        [XSerializable]
        public CapStyle StartCap
        {
            get { return startCap; }
            set
            {
                // The cap styles are part of the outline that the painter and GetHitTest build, so
                // changing either cap recalculates and repaints like the other appearance setters.
                if (startCap != value)
                {
                    startCap = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of a cap in the end point.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(CapStyle.Rounded)]
        [XSerializable]
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.EndCap",
            "Determines style of a cap in the end point.")]
        [Calculable]
        public CapStyle EndCap
        {
            get { return endCap; }
            set
            {
                if (endCap != value)
                {
                    endCap = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the element will be drawn in the form of a thermometer.
        /// </summary>
        [XSerializable]
        [Calculable]
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.ShowAsThermometer",
            "Indicates whether the element will be drawn in the form of a thermometer.")]
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool ShowAsThermometer
        {
            get { return showAsThermometer; }
            set
            {
                // Toggling the thermometer form also changes hit testing, because GetHitTest
                // passes ShowAsThermometer to the path builder and accepts an empty bar while it
                // is set.
                if (showAsThermometer != value)
                {
                    showAsThermometer = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the thermometer pocket radius.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "LinearLevel.PocketRadius",
            "Determines the thermometer pocket radius.")]
        [XSerializable]
        [DefaultValue(37.5)]
        [Calculable]
        [Category("Appearance")]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        public double PocketRadius
        {
            get { return pocketRadius; }
            set
            {
                // Negative values are silently ignored and the previous radius is kept, so the
                // radius never drops below zero. For example, setting -5 on a new element leaves
                // 37.5 in place.
                if (value >= 0 && pocketRadius != value)
                {
                    pocketRadius = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public override double GetSize()
        {
            // Uses the absolute value, so a Width of -31.25 gives a size of 31.25.
            return Math.Abs(Width);
        }

        /// <summary>
        /// Builds a partly transparent gradient overlay for the 3D look, or returns null when there
        /// is no scale or Effect3D is Flat.
        /// </summary>
        private Fill CreateTransparentFill()
        {
            IScale scale = Scale;

            if ((scale != null) && (Effect3D != Effect3D.Flat))
            {
                MultiGradientFill fill = new MultiGradientFill();
                // The gradient direction follows the scale: the points for 0% and 100% at this
                // element's Distance give a vector whose Rotation picks the fill angle.
                Vector v1 = scale.ValueToPoint(scale.PercentToValue(0), Distance);
                Vector v2 = scale.ValueToPoint(scale.PercentToValue(1), Distance);
                Vector dv = v2 - v1;
                double angle = dv.Rotation;
                // A Rotation in the half-open range [0.78539816339744828, 3.9269908169872414)
                // selects 270, and any other value, such as a rotation of 0, selects 90, so the
                // shading flips with the scale's direction.
                if ((angle < 3.9269908169872414) && (angle >= 0.78539816339744828))
                    fill.Angle = 270;
                else
                    fill.Angle = 90;

                // Raised uses four stops at offsets 0, 0.25, 0.5 and 1, mixing alpha 128, 0 and
                // 100. Any other non-Flat effect uses six stops from 0 to 1, all with alpha 128 of
                // 255, so the base fill shows through.
                if (Effect3D == Effect3D.Raised)
                {
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 0, 0, 0), 0));      // 128 00 00 00
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 255, 255, 255), 0.25)); // 128 ff ff ff
                    fill.Colors.Add(new GradientColor(Color.FromArgb(0, 0, 0, 0), 0.5));      // 000 00 00 00
                    fill.Colors.Add(new GradientColor(Color.FromArgb(100, 0, 0, 0), 1));      // 100 00 00 00
                }
                else
                {
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 153, 153, 153), 0));      // 128 99 99 99
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 51, 51, 51), 0.13));      // 128 33 33 33 
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 0, 0, 0), 0.43));          // 128 00 00 00
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 0, 0, 0), 0.55));      // 128 00 00 00
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 178, 178, 178), 0.9));    // 128 b2 b2 b2 
                    fill.Colors.Add(new GradientColor(Color.FromArgb(128, 76, 76, 76), 1));      // 128 4c 4c 4c
                }


                return fill;
            }
            else
                return null;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public override void OnPaint(PaintArguments args)
        {
            // The painter factory may return null, and in that case nothing is drawn.
            ElementPainter.LinearLevelPainter painter = ElementPainter.LinearLevelPainter.CreateLinearLevelPainter(this);
            if (painter != null)
                painter.DrawLinearLevel(args.Stream);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public override bool GetHitTest(Vector point)
        {
            // Without a scale the level has no position, so it is never hit.
            IScale scale = Scale;

            if (scale != null)
            {
                double minValue = GetMinValue();
                double maxValue = GetMaxValue();
                // Resolves the smart Value against maxValue and caps the result at maxValue, so an
                // overfull level tests the same as a full one.
                double drawValue = Math.Min(maxValue, GetSmartValue(Value, maxValue));

                // v0 and v1 are the scale's start and end points at this element's Distance. The
                // bar length is the full scale length times the fraction for drawValue, so a
                // 200-unit scale at 25% gives 50.
                Vector v0 = scale.ValueToPoint(minValue, Distance);
                Vector v1 = scale.ValueToPoint(maxValue, Distance);
                Vector dv = v0 - v1;
                double linearLevelLength = dv.Length * scale.ValueToPercent(drawValue);
                // A near-zero length means an empty bar with nothing to hit, unless the
                // thermometer pocket is shown, since the pocket is present even at zero.
                double eps = 0.0001;
                // The path is laid out in a frame aligned with the scale and starting at v0, so
                // the point is rotated about v0 by minus the scale's direction before IsVisible.
                // The using block disposes the GDI+ path.
                if (Math.Abs(linearLevelLength) > eps || ShowAsThermometer)
                    using (GraphicsPath path = ElementPainter.LinearLevelPainter.GetWholePath(PocketRadius, Width, v0, linearLevelLength,
                        ShowAsThermometer, ShowAsThermometer, StartCap, EndCap))
                        return path.IsVisible(GeometryUtilities.RotateVector(point, v0, -(v1 - v0).Rotation));
            }
            // Reached when there is no scale, or when the bar is empty and not drawn as a
            // thermometer.
            return false;
        }
    }
}
