using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model.Design;




namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Represents the needle.
	/// </summary>
	/// <group>Instrumentation/Line</group>
	/// <group>Instrumentation/Needle</group>
	[ToolboxImage(typeof(Needle))]
	[ComVisible(true)]
	public class Needle: LineElement
	{
		#region Fields
		#region StartWidth

		///<summary>
		///Determines the width of the needle start point.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[Category("Geometry")]
		[DefaultValue(50d)]
		[Calculable]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "Needle.StartWidth", "Determines the width of the needle start point.")]
		public double StartWidth
		{
			get 
			{
				return startWidth;
			}

			set 
			{
				if (startWidth != value)
				{
					startWidth = value;
					Recalculate();
					Invalidate();
				}				
			}
		}

		#endregion
		#region EndWidth

		///<summary>
		///Determines the width of the needle end point.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[Category ("Geometry")]
		[DefaultValue(0)]
		[Calculable]
		[XSerializable]
		[TypeConverter(typeof(MeasuredDoubleConverter))]
		[LocalizableDescription("Instrumentation.Model.Description", "Needle.EndWidth", "Determines the width of the needle end point.")]
		public double EndWidth
		{
			get 
			{
				return endWidth;
			}

			set 
			{
				if (endWidth != value)
				{
					endWidth = value;
					Recalculate();
					Invalidate();
				}				
			}
		}
		#endregion
		#region ShowMode

		///<summary>
		///Indicates mode used to display the needle.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[Category("Geometry")]
		[XSerializable]
		[DefaultValue(ShowMode.ShowBoth)]
		[LocalizableDescription("Instrumentation.Model.Description", "Needle.ShowMode", "Indicates mode used to display the needle.")]
		public ShowMode ShowMode
		{
			get 
			{
				return showMode;
			}

			set 
			{
				if (showMode != value)
				{
					showMode = value;
					Invalidate();
				}				
			}
		}

		#endregion

		#region NeedlePoints

		///<summary>
		///Determines the intermediate points of the needle.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[XSerializable]
		[Category("Geometry")]
		[LocalizableDescription("Instrumentation.Model.Description", "Needle.NeedlePoints", "Determines the intermediate points of the needle.")]
		public NeedlePointCollection NeedlePoints
		{
			get 
			{
				return needlePoints;
			}
		}
		#endregion
		#endregion
		#region Methods
		#region GetVector

		///<summary>
		///Returns coordinates of vector in space.
		///</summary>
		///<param name="portion">Position of point on line</param>
		///<param name="width">A width of point on line</param>
		///<param name="showMode">Mode of point draw.</param>
		///<returns>Coordinates of vector in space.</returns>
		///<category>Geometry</category>
		///<language>C#</language>
		private Vector GetVector(double portion, double width, ShowMode showMode)
		{	
			switch(showMode)
			{
				case ShowMode.ShowLeft:
					// Moves the axis point at portion by half the width, perpendicular to
					// StartPoint - EndPoint. ShowLeft adds the offset and ShowRigth subtracts it.
					// For start (0,0), end (100,0), portion 0.5 and width 10, the axis point is
					// (50,0) and the two sides lie 5 units off on opposite sides.
					return StartPoint + (EndPoint-StartPoint) * portion + Vector.FromPolar(width / 2, (StartPoint - EndPoint).Rotation - Math.PI / 2);
				case ShowMode.ShowRigth:
					return StartPoint + (EndPoint-StartPoint) * portion - Vector.FromPolar(width / 2, (StartPoint - EndPoint).Rotation - Math.PI / 2);
				default:
					return StartPoint + (EndPoint-StartPoint) * portion - Vector.FromPolar(width / 2, (StartPoint - EndPoint).Rotation - Math.PI / 2);			
			}			
		}

		///<summary>
		///Returns coordinates of point in space.
		///</summary>
		///<param name="point">The point of needle</param>
		///<param name="showMode">Mode of point draw.</param>
		///<returns>Coordinates of point in space.</returns>
		///<category>Geometry</category>
		///<language>C#</language>
		private Vector GetVector(NeedlePoint point, ShowMode showMode)
		{
			return GetVector(point.Portion, point.Width, showMode);
		}

		///<summary>
		///Returns coordinates of vectors in space.
		///</summary>
		///<returns>Coordinates of vectors in space.</returns>
		///<category>Geometry</category>
		///<language>C#</language>
		private Vector[] GetVectors()
		{
			ArrayList points = new ArrayList();
			

			// Single-sided outlines begin and end on the axis itself, so the polygon closes along
			// the center line. That gives n + 4 points for n needle points.
			if(ShowMode != ShowMode.ShowBoth)
			{
				points.Add(StartPoint);
				points.Add(GetVector(0, StartWidth, ShowMode));
			}
			else
				points.Add(GetVector(0, StartWidth, ShowMode.ShowLeft));
			
			// Points are used in collection order, not sorted by Portion. The collection must be
			// ordered by Portion for the outline not to fold back.
			for(int i = 0; i < NeedlePoints.Count; i++)
			{
				if(ShowMode != ShowMode.ShowBoth)
					points.Add(GetVector(NeedlePoints[i], ShowMode));
				else
					points.Add(GetVector(NeedlePoints[i], ShowMode.ShowLeft));	
			}

			// The left side runs from start to end and the right side returns in reverse, forming
			// one closed polygon. That gives 2n + 4 points for n needle points.
			if(ShowMode == ShowMode.ShowBoth)
			{				
				points.Add(GetVector(1, EndWidth, ShowMode.ShowLeft));
				points.Add(GetVector(1, EndWidth, ShowMode.ShowRigth));

				for(int i = NeedlePoints.Count - 1; i >= 0; i--)
					points.Add(GetVector(NeedlePoints[i], ShowMode.ShowRigth));

				points.Add(GetVector(0, StartWidth, ShowMode.ShowRigth));
			}
			else
			{
				points.Add(GetVector(1, EndWidth, ShowMode));
				points.Add(EndPoint);
			}			

			Vector[] vectors = new Vector[points.Count];
			for(int i = 0; i < points.Count; i++)
				vectors[i] = (Vector)points[i];

			return vectors;
		}

		#endregion
		#endregion
		#region Overrides
		#region OnPaint

		///<summary>
		///Paints the line using the specified painter.
		///</summary>
		///<param name="args">The paint arguments of the line.</param>
		///<param name="fill">A brush for filling this.</param>
		///<param name="stroke">A pen for stroking this.</param>
		///<category>Behaviour</category>
		///<language>C#</language>
		public override void OnPaint(
			PaintArguments args,
			Fill fill,
			Stroke stroke)
		{
			// Needles shorter than 0.1 are not painted, since their direction is not defined by
			// such close end points.
			if ((StartPoint - EndPoint).Abs() > 0.1)
			{
				Vector[] vectors = GetVectors();

				args.Stream.FillPolygon(fill, vectors);
				args.Stream.DrawPolygon(stroke, vectors);
			}
		}

		///<summary>
		///Returns the value indicating whether the specified point belongs to this element,
		///i.e. a user clicks on the element with a mouse cursor.
		///</summary>
		///<param name="point">The point which should be an end point.</param>
		///<returns>True if the point is an end point of this hit test element, false otherwise.</returns>
		///<category>Behaviour</category>
		///<language>C#</language>
		public override bool GetHitTest(Vector point)
		{
			// The box test runs first, and the polygon test only for points inside the box. Both
			// rebuild the outline through GetVectors.
			return GetBoundedBox().Contains(point) && GeometryUtilities.IsIncludePoint(GetVectors(), point);
		}

		#endregion

		///<summary>
		///Returns the minimal rectangle which includes this element.
		///</summary>
		///<returns>The minimal rectangle which includes this element.</returns>
		///<category>Behaviour</category>
		///<language>C#</language>
		public override VectorRectangle GetBoundedBox()
		{
			// The box is built from the full outline, so widths and intermediate points are
			// included, not only the two end points.
			return GeometryUtilities.GetPolygonBox(GetVectors());
		}

		#endregion
		#region Variables

		/// <summary>
		/// Matches DefaultValue(50) on StartWidth.
		/// </summary>
		private double startWidth = 50;		
		private double endWidth;
		private ShowMode showMode;
		private NeedlePointCollection needlePoints = new NeedlePointCollection();
		#endregion
	}
}
