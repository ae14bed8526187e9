/*
 * Star shape built on Polygon. It replaces only GetVertex, doubling the vertex count and
 * alternating between the outer Radius and InternalRadius. Polygon's painting, bounds and hit
 * testing therefore all use the star outline.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using GarteTo.Framework;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Geometry;
using GarteTo.Instrumentation.Model.Design;

#endregion

namespace GarteTo.Instrumentation.Model
{
    /// <summary>
    /// A polygon for Drawing stars.
    /// </summary>
    /// <para lang="us">
    /// <img src="Model_GdiPlus50.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Star.jpg">
    /// </para>
    /// <para lang="us">
    /// <img src="Model_Document/Silverlight_Star100.jpg">
    /// </para>
    /// <para lang="koi8-r">
    /// <img src="Model_Document/Silverlight_Star200.jpg">
    /// </para>
    [ToolboxImage(typeof(Star))]
    [Designer(typeof(StarDesigner), typeof(ElementDesigner))]
    [ComVisible(true)]
    public class Star: Polygon
    {
        #region Member Variables
        /// <summary>
        /// Defaults to 0, which puts every inner vertex at Center; the setter rejects negative
        /// values.
        /// </summary>
        double internalRadius;
        #endregion Member Variables

        #region Properties
        /// <summary>
        /// Determines internal radius of the star.
        /// </summary>
        [Category("Geometry")]
        [LocalizableDescription("Instrumentation.Model.Description", "Star.InternalRadius", "Determines the internal radius of the star.")]
        [TypeConverter(typeof(MeasuredDoubleConverter))]
        [DefaultValue(0.0)]
        [XSerializable]
        [Calculable]
        public double InternalRadius
        {
            get { return internalRadius; }
            set
            {
                if (value < 0) throw ExceptionBuilder.ArgumentNegative("value");
                if (internalRadius != value)
                {
                    internalRadius = value;
					Recalculate();
					Invalidate();
				}
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns array of the vertecies.
        /// </summary>
        /// <returns>array of the vertecies.</returns>
        protected override Vector[] GetVertex()
        {
            // Each side needs one outer and one inner point, so Sides 5 gives 10 vertices spaced
            // 36 degrees apart.
            int sides = Sides * 2;
            double internalAngle = Math.PI * 2 / sides;
            Vector[] vertex = new Vector[sides];

            for (int i = 0; i < sides; i++)
            {
                // Even indices use the outer Radius and odd ones use InternalRadius. With Sides 5
                // and Angle 0, vertex 0 is outer at -90 degrees and vertex 1 is inner at -54.
                double radius = i % 2 == 0 ? Radius : InternalRadius;
                vertex[i] = Vector.FromPolar(radius, internalAngle * i - Math.PI / 2 + Vector.ToRadians(Angle)) + Center;
            }
            return vertex;
        }
        #endregion
    }
}
