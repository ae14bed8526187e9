/*
 * Designs a guide as a straight segment from StartPoint to EndPoint. A new guide is created by
 * dragging, drawn as a red dashed line with a highlight stroke over it, and picked when a click
 * lands near that segment.
 */
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Geometry;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents a designer of guide 
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class GuideDesigner: CompositeDesigner
	{
		/// <summary>
		/// Gets the guide
		/// </summary>
		public Guide Guide
		{
			get { return Element as Guide; }
		}
		/// <summary>
		/// Drags the new
		/// </summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		public override void DragNew(Vector startPoint, Vector endPoint)
		{
			// A new guide spans exactly from the press point to the release point.
			Guide.StartPoint = startPoint;
			Guide.EndPoint = endPoint;
		}

        protected override void PaintContent(PaintArguments args, bool highlight)
		{
			SimpleStroke stroke = new SimpleStroke(LineStyle.Dash, Color.Red, 1);
			args.Stream.DrawLine(stroke, Guide.StartPoint, Guide.EndPoint);
			if (highlight)
			{
				args.Stream.DrawLine(GetHighlightStroke(), Guide.StartPoint, Guide.EndPoint);
			}
		}

		public override bool GetElementHitTest(Vector position, View view)
		{
			// The view position is first mapped into the guide's own coordinates, then accepted
			// when it lies within the highlight stroke width of the segment.
			return GeometryUtilities.IsLineIncludePoint(
				view.ToElement(Guide, position),
				Guide.StartPoint, Guide.EndPoint,
				InstrumentationElementDesigner.GetHighlighStrokeWidth());
		}

		#region Ctor
		public GuideDesigner()
		{
		}
		#endregion
	}
}
