using System.Security.Permissions;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;

namespace GarteTo.Charts
{
	/// <summary>
	/// Represents a segment, defined by two points.
	/// </summary>
	[ComVisible(true)]
	public struct Segment
	{
		#region Fields

		/// <summary>
		/// Empty is the only instance with IsEmpty true. default(Segment) has IsEmpty false and
		/// default points, so it does not equal Empty.
		/// </summary>
		private static Segment		emptySegment	= new Segment(true);
		private bool				isEmpty;
		private Vector				startPoint;
		private Vector				endPoint;

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating is the current instance is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return isEmpty;}
		}		
		
		/// <summary>
		/// Gets the first point of segment.
		/// </summary>
		public Vector StartPoint
		{
			get { return startPoint;}
		}

		/// <summary>
		/// Gets the second point of segment.
		/// </summary>
		public Vector EndPoint
		{
			get { return endPoint;}
		}

		/// <summary>
		/// Gets the coordinate of the center point.
		/// </summary>
		public Vector CenterPoint
		{
			get
			{
				// The midpoint: (0, 0) and (4, 2) give (2, 1).
				return (StartPoint + EndPoint) / 2; 
			}
		}

		/// <summary>
		/// Gets the empty <see cref="Segment"/> instance.
		/// </summary>
		public static Segment Empty
		{
			get { return emptySegment; }
		}

		#endregion
 
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Segment"/> struct.
		/// </summary>
		/// <param name="startPoint">The start point of <see cref="Segment"/>.</param>
		/// <param name="endPoint">The end point of <see cref="Segment"/>.</param>
		public Segment(Vector startPoint, Vector endPoint)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			// A segment whose two points are equal is still not empty.
			this.isEmpty = false;
		}
		
		private Segment(bool isEmpty)
		{
			this.isEmpty = isEmpty;
			this.endPoint = Vector.Empty;
			this.startPoint = Vector.Empty;
		}

		#endregion

	}
}
