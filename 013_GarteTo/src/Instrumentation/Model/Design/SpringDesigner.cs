/*
 * Designer for spring elements that adds a draggable control point for the spring's amplitude. The
 * getter places the point at a coil peak beside the line, and the setter turns a dragged position
 * back into a signed amplitude.
 */
using GarteTo.Framework.Drawing;
using System;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Designer for the <see cref="Spring"/> instrument element.
	/// </summary>
	[ComVisible(true)]
	[GarteTo.Framework.ExcludeDocumentation]
	public class SpringDesigner : LineElementDesigner
	{
		#region Properties
		
		/// <summary>
		/// The spring element of the designer.
		/// </summary>
		public Spring Spring
		{
			get { return Element as Spring; }
		}

		/// <summary>
		/// Amplitude point of the spring line.
		/// </summary>
		[ControlPoint(PointMode.MovePoint, false)]
		public Vector AmplitudePoint
		{
			get 
			{
				Vector startToEndDV = Spring.EndPoint - Spring.StartPoint;
				Vector perpend = startToEndDV.GetPerpendicular();
				
				perpend.Length = Spring.Amplitude;
				// Chooses coil ceil(CoilsCount/2). For 5 coils this gives 3, so the point lies at
				// (3 − 0.5)/5, half the line, on the positive side because 3 is odd.
				int fakeCorrect = Spring.CoilsCount / 2 + Spring.CoilsCount % 2;
				startToEndDV.Length = startToEndDV.Length * (fakeCorrect - 0.5) / Spring.CoilsCount;

				return Spring.StartPoint + startToEndDV + perpend * (fakeCorrect % 2 == 1 ? 1 : -1);
			}
			set 
			{
				Vector projection = value.GetProjection(Spring.StartPoint, Spring.EndPoint);
				Vector startToProj = projection - value;
				Vector mainLineDir = Spring.StartPoint - Spring.EndPoint;
				// The sign of this cross product tells which side of the line the dragged point is
				// on, and that side sets the amplitude's sign.
				double z = startToProj.X*mainLineDir.Y - startToProj.Y*mainLineDir.X;
				Spring.Amplitude = startToProj.Length*Math.Sign(z);
			}
		}

		#endregion
    }
}
