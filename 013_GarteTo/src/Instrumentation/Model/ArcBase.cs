using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using GarteTo.Instrumentation.Model.Design;


using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents an arc shape.
	/// </summary>
	[Designer(typeof(ArcBaseDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Arc))]
	[ComVisible(true)]
	public abstract class ArcBase : RectangleElement
	{
		double sweepAngle = 360;
		double startAngle;

		/// <summary>
		/// Gets or sets the angle in degrees measured clockwise from the x-axis to the starting point of the arc.
		/// </summary>
		/// <value>The start angle.</value>
		/// <remarks>Default value is 0.</remarks>
		[XSerializable]
		[DefaultValue(0d)]
		[LocalizableDescription("Instrumentation.Model.Description", "ArcBase.StartAngle", "Determines the angle in degrees measured clockwise from the x-axis to the starting point of the arc.")]
		[Category("Geometry")]
		[Calculable]
		public double StartAngle
		{
			get { return startAngle; }
			set
			{
				// Wraps any angle into the 0..360 range and rounds it to two decimals. For
				// example, -30 gives 330 and 725 gives 5.
				value = Math.Round((value % 360 + 360) % 360, 2);
				// Recalculate and Invalidate run only when the normalized value changes, so
				// setting an equivalent angle such as 370 over 10 does not trigger a redraw.
				if (startAngle != value)
				{
					startAngle = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle in degrees measured clockwise from the <see cref='P:GarteTo.Instrumentation.Model.ArcBase.StartAngle'/> property to ending point of the arc.
		/// </summary>
		/// <value>The sweep angle.</value>
		/// <remarks>Default value is 360.</remarks>
		[XSerializable]
		[DefaultValue(360d)]
		[LocalizableDescription("Instrumentation.Model.Description", "ArcBase.SweepAngle", "Determines the angle in degrees measured clockwise from the StartAngle parameter to ending point of the arc.")]
		[Category("Geometry")]
		[Calculable]
		public double SweepAngle
		{
			get { return sweepAngle; }
			set
			{
				// The sweep keeps its sign because C# % follows the dividend. For example, 370
				// gives 10 and -450 gives -90. Zero stays 0, while any nonzero multiple of 360
				// (720, -360) becomes a full 360 circle.
				if (value % 360 != 0 || value == 0)
					value = Math.Round(value % 360, 2);
				else
					value = 360;
				if (sweepAngle != value)
				{
					sweepAngle = value;
					Recalculate();
					Invalidate();
				}
			}
		}

		#region Painting

		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			VectorRectangle bounds = Bounds;
			VectorRectangle newBounds = new VectorRectangle(bounds.Location, this.Size);
			VectorRectangle drawBounds = newBounds.GetPositiveRectangle();
			args.Stream.DrawArc(stroke, drawBounds.Location, drawBounds.Size,
				StartAngle, SweepAngle);
		}

		/// <summary>
		/// Determines whether the point is near the arc.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>
		/// 	<c>true</c> if the specified point is near the arc; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetHitTest(Vector point)
		{
			// The tolerance is at least 5 units and widens for thick strokes. For example, a
			// stroke width of 12 gives 12 / 2 + 1 = 7.
			double hitTestTolerance = 5.0;
			if (Stroke != null)
				hitTestTolerance = Math.Max(hitTestTolerance, Stroke.Width / 2.0 + 1.0);
			// Hit testing uses the same StartAngle and SweepAngle as drawing, so what is drawn and
			// what can be clicked stay in step.
			return GeometryUtilities.IsPieIncludePoint(point, Bounds, Angle, StartAngle, SweepAngle,
				hitTestTolerance);
		}

		#endregion
	}
}
