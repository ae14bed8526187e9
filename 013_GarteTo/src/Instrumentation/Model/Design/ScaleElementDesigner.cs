/*
 * Designer for elements placed along a scale. It exposes one control point at the scale's middle
 * value, and dragging that point sets the element's distance from the scale. Dragging out a new
 * element sets the distance as well.
 */
using System;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model.Design
{
	/// <summary>
	/// Дизайнер элементов шкалы, позволяющий изменять расстояние элемента от шкалы.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible( true )]
	public class ScaleElementDesigner : InstrumentationElementDesigner
	{
		/// <exclude/>
		public ScaleElement ScaleElement
		{
			get
			{
				return this.Element as ScaleElement;
			}
		}
		
		/// <exclude/>
		[ControlPoint ( PointMode.MovePoint, true )]
		public Vector DistancePoint
		{
			get
			{
				IScale scale = this.ScaleElement.Scale;
				if ( scale != null )
					return scale.ValueToPoint ( scale.PercentToValue ( 0.5 ), this.ScaleElement.Distance );
				return Vector.Empty;
			}
			set
			{
				IScale scale = this.ScaleElement.Scale;
				if ( scale != null )
				{
					// s and e are the mid-scale points at distances 0 and 1, so e is the outward
					// direction. The new distance is the length of the dragged offset projected
					// onto e. Its sign comes from which side of the perpendicular p90 the offset
					// falls on, so it can be negative.
					Vector s = scale.ValueToPoint ( scale.PercentToValue ( 0.5 ), 0 );
					Vector e = scale.ValueToPoint ( scale.PercentToValue ( 0.5 ), 1 ) - s;
					Vector h = value - s;
					Vector p = h.GetProjection( e, Vector.Empty );
					Vector p90 = e.GetPerpendicular();
					double shm = p90.X * h.Y - p90.Y * h.X;
					this.ScaleElement.Distance = p.Length * Math.Sign( shm );
				}
			}
		}

		/// <exclude/>
		public override void DragNew(Vector startPoint, Vector endPoint)
		{ 
			this.ScaleElement.Distance = (startPoint - endPoint).Length;
		}

		/// <exclude/>
		public override bool IsValidParent ( ICompositeElement parent )
		{
			return true;
		}
	}
}
