/*
 * Draws a rectangle element whose corners are quarter-circle arcs of a settable radius. At draw
 * time the radius is clamped to half the smaller side of the rectangle taken from the bounds. Four
 * arcs and four straight edges are then added in turn to one GraphicsPath, which is filled and
 * then stroked through the paint stream.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// The Rectangle with rounded corners.
	/// </summary>
	[ToolboxImage(typeof(RoundedRectangle))]	
	[ComVisible(true)]
	public class RoundedRectangle : RectangleElement
	{
		/// <summary>
		/// Creates new instance.
		/// </summary>
		public RoundedRectangle()
		{
		}

		/// <summary>
		/// Determines the radius of the rounded corner.
		/// </summary>
		[Category("Geometry"),
		Calculable,
		TypeConverter(typeof(MeasuredDoubleConverter)),
		DefaultValue(50.0), 
		LocalizableDescription("Instrumentation.Model.Description", "RoundedRectangle.Radius", "Determines the radius of the rounded corner."),
		XSerializable]
		public double Radius
		{
			get
			{
				return radius;
			}
			set
			{
				// Zero, negative or unchanged values are ignored without error, so the stored
				// radius stays positive; a change repaints through Invalidate but does not call
				// Recalculate.
				if (value>0 && radius!=value)
				{
					radius = value;
					this.Invalidate();
				}
			}
		}		
		#region variables
		private double radius = 50;
		#endregion

		#region drawing
		/// <summary>
		/// Draws this element.
		/// </summary>
		/// <override></override>
		/// <param name="args">An arguments necessary to paint.  Contains <see cref="GarteTo.Framework.Drawing.OutputStream"/>. </param>
		/// <param name="fill">A color mode.</param>
		/// <param name="stroke">A pen.</param>
		protected override void DrawContent(PaintArguments args, Fill fill, Stroke stroke)
		{
			double rad = Radius;
			VectorRectangle bounds = this.Bounds;
			VectorRectangle rect = bounds.GetPositiveRectangle();

			// Clamping keeps opposite corner arcs from overlapping: with radius 50, width 60 and
			// height 200, rad becomes 30; with width 300 and height 40, it becomes 20.
			if (rect.Width < 2*rad)
				rad = rect.Width/2.0;
			if (rect.Height < 2*rad)
				rad = rect.Height/2.0;

			GraphicsPath path = new GraphicsPath();
			// Area is the bounding square of one corner circle, with side 2*rad; it is moved to
			// each corner before that corner's arc is added.
			RectangleF area = new RectangleF((float)rect.Left, (float)rect.Top, 
				(float)rad*2, (float)rad*2);

			// topleft
			path.AddArc(area, 180, 90);
			path.AddLine((float)(rect.Left + rad), (float)rect.Top, 
				(float)(rect.Right - rad), (float)rect.Top);

			// topright
			area.Location = new PointF((float)(rect.Right-2*rad),(float)rect.Top);
			// Each arc sweeps 90 degrees from its start angle (180, -90, 0, 90), covering the
			// top-left, top-right, bottom-right and bottom-left corners in turn.
			path.AddArc(area, -90, 90);
			path.AddLine((float)rect.Right, (float)(rect.Top + rad),
				(float)rect.Right, (float)(rect.Bottom -rad));

			// bottomright
			area.Location = new PointF((float)(rect.Right-2*rad), 
				(float)(rect.Bottom-2*rad));
			path.AddArc(area,0,90);
			path.AddLine((float)(rect.Left + rad), (float)rect.Bottom, 
				(float)(rect. Right - rad), (float)rect.Bottom);

			// bottomleft
			area.Location = new PointF((float)rect.Left, (float)(rect.Bottom-2*rad));
			path.AddArc(area,90,90);		
			path.AddLine((float)rect.Left, (float)(rect.Top + rad), 
				(float)rect.Left, (float)(rect.Bottom-rad));
			
			// The fill comes before the stroke, so the outline is drawn over the filled interior.
			args.Stream.FillPath(fill, path);
			args.Stream.DrawGraphicsPath(stroke, path);
		}
		#endregion
	}
}
