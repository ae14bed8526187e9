/*
 * A line element draws one stroke between its start and end points, hides the inherited fill, and
 * derives hit tests and its bounding box from those same two points.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the line element.
	/// </summary>
	/// <remarks><para>The <c>Line</c> class describes a line that has two <c>ElementPoint</c>s.</para>
	/// </remarks>
	[ToolboxImage(typeof(GarteTo.Instrumentation.Model.Line))]
	[ComVisible(true)]
	public class Line : LineElement
	{
		/// <exclude/>
		[ExcludeDocumentation]
		[Browsable(false)]
		public new Fill Fill
		{
			// Reads give null and writes are dropped; OnPaint also ignores its fill argument.
			get { return null; }
			set { }
		}

		public override void OnPaint(GarteTo.Framework.Model.PaintArguments args, Fill fill, Stroke stroke)
		{
			args.Stream.DrawLine(stroke, StartPoint, EndPoint);
		}

		public override bool GetHitTest(Vector point)
		{
			return IsIncludePoint(point, StartPoint, EndPoint);
		}

		public override VectorRectangle GetBoundedBox()
		{
			// End minus start can be negative, so the box is normalized to a positive size.
			return new VectorRectangle(StartPoint, EndPoint - StartPoint).GetPositiveRectangle();
		}
	}
}
