using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using View = GarteTo.Framework.Model.Viewing.View;
using GarteTo.Framework.Model.Design;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Represents a designer of circle
	/// </summary>
	[GarteTo.Framework.ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class CircleDesigner: InstrumentationElementDesigner
	{
		/// <summary>
		/// Gets the circle.
		/// </summary>
		public Circle Circle
		{
			get { return Element as Circle; }
		}

		/// <summary>
		/// Gets or sets the right radius point right.
		/// </summary>
		[ControlPoint(PointMode.SizeWE, false)]
		public Vector RadiusPointRight
		{
			get { return Circle.Center + new Vector(Circle.Radius, 0); }
			set
			{ 
				Circle.Radius = (value - Circle.Center).Abs(); 
			}
		}
		
		/// <summary>
		/// Drags drawn circle
		/// </summary>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		public override void DragNew(Vector startPoint, Vector endPoint)
		{
			Circle.Center = startPoint;
			// Worked example: a drag from (0,0) to (3,4) gives centre (0,0) and radius 5.
			Circle.Radius = (startPoint - endPoint).Length;
		}

		/// <summary>
		/// Paints the adornments.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="view">The view.</param>
		public override void PaintAdornments(GraphicStream stream, View view)
		{
			// The centre handle goes in its own group, drawn before the base adornments.
			stream.BeginGroup();
			Vector pos = view.ToView(Circle, Circle.Center);
			DrawMovingPoint(stream, pos);
			stream.EndGroup();
			base.PaintAdornments(stream, view);
		}

		
		#region Ctor
		public CircleDesigner()
		{
		}
		#endregion
	}
}
