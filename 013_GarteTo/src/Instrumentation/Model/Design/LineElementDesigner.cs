using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model.Viewing;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Designer for the <see cref="LineElement"/> instrument element.
	/// </summary>
	[ComVisible(true)]
	[GarteTo.Framework.ExcludeDocumentation]
	public class LineElementDesigner : InstrumentationElementDesigner
	{
		#region Properties

		/// <summary>
		/// The line element of the designer.
		/// </summary>
	    public LineElement LineElement
	    {
	        get { return Element as LineElement; }
	    }
		#endregion

		#region Methods

		/// <summary>
		/// Set the position of the line element.
		/// </summary>
		/// <param name="startPoint">Start point of the line element.</param>
		/// <param name="endPoint">End point of the line element.</param>
		public override void DragNew(Vector startPoint, Vector endPoint)
		{
			LineElement.StartPoint = startPoint;
			LineElement.EndPoint = endPoint;
		}

		/// <summary>
		/// Paint the selected line element.
		/// </summary>
		/// <param name="stream">Graphic stream.</param>
		/// <param name="view">View, coordinate system of which supported by the designer.</param>
		public override void PaintAdornments(GraphicStream stream, View view)
		{
			const double arrowLength = 35;
			SimpleStroke adornerStrocke = new SimpleStroke(LineStyle.Solid, System.Drawing.Color.Blue, 1);
			
			Vector startView = view.ToView(LineElement, LineElement.StartPoint);
			Vector endView = view.ToView(LineElement, LineElement.EndPoint);
			// dx is used only for its direction. Its length is reset to arrowLength before it is
			// added to the view points.
			Vector dx = LineElement.EndPoint - LineElement.StartPoint;
			
			stream.BeginGroup();
			dx.Length = arrowLength;
			// Both arrows point from the start toward the end, so together they mark the line's
			// direction.
			DrawArrow(stream, adornerStrocke, startView, startView + dx);
			DrawArrow(stream, adornerStrocke, endView - dx, endView);
			stream.EndGroup();
			// Base adornments are drawn after the arrows, so they appear on top.
			base.PaintAdornments(stream, view);
		}

		#endregion
	}
}
