/*
 * Regular polygon shape: Sides vertices at equal angles on a circle of Radius around Center,
 * rotated by Angle. GetVertex is the single source of geometry. Painting, the bounding box and hit
 * testing all call it, so a subclass that overrides it, as Star does, changes all three.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;

#endregion

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// A symetric figure whose corners are all the same distance from its center.
    /// </summary>
    /// <para lang="us">
    /// <img src="Model_GdiPlus49.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Polygon.jpg">
    /// </para>
    /// <para lang="us">
    /// <img src="Model_Document/Silverlight_Polygon100.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Polygon200.jpg">
    /// </para>
    [ToolboxImage(typeof(Polygon))]
    [Designer(typeof(PolygonDesigner), typeof(ElementDesigner))]
    [ComVisible(true)]
    public class Polygon: CircularShape
    {
        #region Member Variables

        /// <summary>
        /// Starts at 1, which gives a single vertex; the setter rejects zero and negative values.
        /// </summary>
        int sides = 1;
        #endregion Member Variables

        #region Properties
        /// <summary>
        /// Determines count of the sides of the polygon.
        /// </summary>
        [LocalizableDescription("Instrumentation.Model.Description", "Polygon.Sides", "Determines edge count of the polygon.")]
        [Category("Geometry")]
        [DefaultValue(1)]
        [XSerializable]
        [Calculable]
        public int Sides
        {
            get { return sides; }
            set
            {
                if (value <= 0)
                    throw ExceptionBuilder.ArgumentNegativeOrZero("value");
                if (sides != value)
                {
                    sides = value;
                    Recalculate();
                    Invalidate();
                }
            }
        }        
        #endregion

        #region Methods
        /// <summary>
        /// Returns array of the vertecies.
        /// </summary>
        /// <returns>array of the vertecies.</returns>
        protected virtual Vector[] GetVertex()
        {
            // Angle step in radians is 2π divided by Sides, so 4 sides step by 90 degrees.
            double internalAngle = Math.PI * 2 / Sides;
            Vector[] vertex = new Vector[Sides];
            for (int i = 0; i < Sides; i++)
            {
                // The first vertex sits at -π/2 plus Angle (converted from degrees), and each
                // later one advances by the step. With 4 sides and Angle 0, the vertices lie at
                // -90, 0, 90 and 180 degrees around Center.
                vertex[i] = Vector.FromPolar(Radius, internalAngle * i - Math.PI / 2 + Vector.ToRadians(Angle)) + Center;
            }
            return vertex;
        }

        public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
        {
            Vector[] vertex = GetVertex();
            // Fill goes first so the outline is drawn over it.
            args.Stream.FillPolygon(fill, vertex);
            args.Stream.DrawPolygon(stroke, vertex);
        }

        public override VectorRectangle GetBoundedBox()
        {
            return GeometryUtilities.GetPolygonBox(GetVertex());
        }

        public override bool GetHitTest(Vector point)
        {
            // Tests the point against the same vertex list that is painted.
            return GeometryUtilities.IsIncludePoint(GetVertex(), point);
        }
        #endregion
    }
}
