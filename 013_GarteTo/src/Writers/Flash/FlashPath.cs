/*
 * Holds a Flash drawing path as a list of FlashPathPoint items. The first item is an absolute
 * MovePoint, and later line and curve points are offsets from the point before them. Both
 * point-based constructors convert their input to this relative form and then call Validate.
 * Validate requires a leading move, checks that Bezier points come in pairs and may add a closing
 * line. Cubic curves from a GraphicsPath become chains of quadratic pieces and lines by recursive
 * tangent subdivision, each piece stored as a control point followed by an anchor. Because this is
 * a struct over an ArrayList, copies share one list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Flash {
    /// <summary>
    /// Provide path.
    /// </summary>	
	[ComVisible(true)]
	public struct FlashPath {
		/// <summary>
		/// Number of equal parameter intervals that each cubic curve is split into before
		/// subdivision.
		/// </summary>
		private static readonly int segments = 4;
		/// <summary>
		/// Subdivision depth limit; a piece that goes past it becomes a straight line.
		/// </summary>
		private static readonly int maxRecurs = 10;
		
		private ArrayList data;
		
		/// <summary>
		/// Get path length.
		/// </summary>
		public int PathLength {
			get {
				return data.Count;
			}
		}
		
		/// <summary>
		/// Get path length in records.
		/// </summary>
		public int RecordsLength {
			// Counts each Bezier pair as one record, so a move, one curve pair and a line give 3.
			get {
				
				int result = 0;
				int length = data.Count;
				
				for (int i = 0; i < length; i++) {
					
					FlashPathPoint item = Get(i);
					
					if (item.Type == FlashPointType.Bezier) {
						// items cubic bezier wi 3 iterator! 
						i++;
						result++;
					} else {
						result++;
					}
				}
				
				return result;
			}
		}
		
		/// <summary>
		/// Get bool value indicates that path is closed.
		/// </summary>
		public bool IsClose {
			// Sums the offsets that follow the leading move points; the path counts as closed when
			// they cancel to zero.
			get {
				
				int length = data.Count;
				// closed paths need to start with first move point!
				int index = 0; 
				FlashPathPoint begin = Get(index);
				while (begin.Type == FlashPointType.MovePoint) {
					index++;
					begin = Get(index);
				}
				
				FlashVector vect = FlashVector.Empty;
				
				for (int i = index; i < length; i++) {
					FlashPathPoint item = Get(i);
					if (item.Type != FlashPointType.MovePoint) {
						vect+= Get(i).Point;
					}									
				}
				
				return (vect.IsEmpty) ? true : false;
			}
		}	
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GarteTo.Writers.Flash.FlashPath"/> structure based
		/// on a exact points and exact types.
		/// </summary>
		/// <param name="points">An array of <see cref="GarteTo.Framework.Drawing.Vector"/> that represent
		/// points for path.</param>
		/// <param name="types">An array of Byte for creating path.</param>
		public FlashPath(Vector[] points, FlashPointType[] types) {
									
			if (points == null) {
				throw ExceptionBuilder.ArgumentNull("points");
			}
			if (types == null) {
				throw ExceptionBuilder.ArgumentNull("types");
			}
			if (points.Length == 0) {
				throw ExceptionBuilder.ArrayEmpty("points");
			}
			if (points.Length != types.Length) {
				throw ExceptionBuilder.ArrayHasInvalidLength ("types", points.Length);
			}

			int pointCount = points.Length;			
			data		   = new ArrayList(pointCount);
			
			// A first point that is not a move keeps its absolute value, and Validate then rejects
			// it.
			Vector prevPoint = points[0];
			for (int i = 0; i < pointCount; i++) {
				if (types[i] == FlashPointType.MovePoint) {
					data.Add(new FlashPathPoint(new FlashVector(points[i]),FlashPointType.MovePoint));
				} else {
					if (i > 0) {
						// Non-move points become differences from the previous input point. Points
						// (0,0), (10,0), (10,5) give a move to (0,0), then (10,0), then (0,5).
						prevPoint = points[i] - points[i - 1];
					}
					data.Add(new FlashPathPoint(new FlashVector(prevPoint), types[i]));
				}
			}
			
			Validate();
		}
		
		/// <summary>
		/// Initializa new instance of <see cref="GarteTo.Writers.Flash.FlashPath"/> structure with
		/// exact capacity.
		/// </summary>
		/// <param name="capacity">Path capacity.</param>
		public FlashPath(int capacity) {
			data = new ArrayList(capacity);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GarteTo.Writers.Flash.FlashPath"/> structure based
		/// on a exact <see cref="System.Drawing.Drawing2D.GraphicsPath"/>.
		/// </summary>
		/// <param name="path">The  <see cref="System.Drawing.Drawing2D.GraphicsPath"/> to create new <see cref="GarteTo.Writers.Flash.FlashPath"/>.</param>
		public FlashPath(System.Drawing.Drawing2D.GraphicsPath path) {
			// A null or empty path gives an empty list and skips Validate.
			if (path == null || path.PointCount == 0) {
				data = new ArrayList(0);
				return;
			}
								
			int pointCount					= path.PointCount;
			data							= new ArrayList(pointCount);
			
			PointF[] points					= path.PathPoints;
			byte[] types					= path.PathTypes;
			// End of the previous segment, starting at the origin; line and curve offsets are
			// taken from this point.
			PointF begin					= new PointF();
			
			// begin of figure
			int oldIndex					= -1;
			
			for(int pathIterator = 0; pathIterator < pointCount; ) {
				
				// Only the low three type bits choose the segment kind; the close flag is checked
				// separately below.
				switch(types[pathIterator] % 8) {
					case (int)PathPointType.Start:
						Add(new FlashPathPoint(new FlashVector(points[pathIterator]), FlashPointType.MovePoint));
						// Stores the index before the start point, so oldIndex + 1 names the
						// subpath's first point when it closes.
						oldIndex = pathIterator - 1;
						break;
					case (int)PathPointType.Line:
						Add(new FlashPathPoint(new FlashVector(points[pathIterator]) - new FlashVector(begin), 
											   FlashPointType.LinePoint));
						break;
					// A cubic segment uses three consecutive points, all offset from the same
					// begin point, and the iterator stops on the curve's end point.
					case (int)PathPointType.Bezier:
						FlashVector controlPoint1 = new FlashVector(points[pathIterator]) - new FlashVector(begin);
						pathIterator++;
						if(types[pathIterator] % 8 != (int)PathPointType.Bezier) {
							throw FlashExceptionBuilder.UnknownGraphicsPathStructure("path");
						}
						FlashVector controlPoint2 =  new FlashVector(points[pathIterator]) - new FlashVector(begin);
						pathIterator++;
						if(types[pathIterator] % 8 != (int)PathPointType.Bezier) {
							throw FlashExceptionBuilder.UnknownGraphicsPathStructure("path");
						}
						FlashVector endPoint = new FlashVector(points[pathIterator]) - new FlashVector(begin);
						
						// A zero first control point, or a second control point equal to the end
						// point, is emitted as a line; this also keeps ApproxCubicBezier's
						// argument checks from throwing.
						if ((controlPoint1 == FlashVector.Empty) || (controlPoint2 == endPoint)) {
							Add(new FlashPathPoint(endPoint, FlashPointType.LinePoint));
						} else {
							Add(ApproxCubicBezier(controlPoint1, controlPoint2, endPoint));
						}
						break;
					default:
						throw FlashExceptionBuilder.UnknownGraphicsPathStructure("path");
				}
				// Every segment kind ends here, so the next offset is taken from this point.
				begin = points[pathIterator];
				if((types[pathIterator] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath){
					// Closing adds a line back to the subpath's first point, which is the most
					// recent start point.
					Add(new FlashPathPoint(new FlashVector(points[oldIndex + 1]) - new FlashVector(begin), FlashPointType.LinePoint));
					oldIndex = pathIterator;
				}
				// next pathIterator
				pathIterator++;
			}
			Validate();
		}
		
		/// <summary>
		/// Get <see cref="GarteTo.Writers.Flash.FlashPathPoint"/> by index.
		/// </summary>
		/// <param name="index">Row index.</param>
		/// <returns>Return <see cref="GarteTo.Writers.Flash.FlashPathPoint"/>.</returns>
		public FlashPathPoint Get(int index) {
			return (FlashPathPoint)data[index];
		}
		
		/// <summary>
		/// Set <see cref="GarteTo.Writers.Flash.FlashPathPoint"/> by exact index.
		/// </summary>
		/// <param name="index">Rec index.</param>
		/// <param name="insert">Path point to add.</param>
		public void Set(int index, FlashPathPoint insert) {
			data[index] = insert;
		}
		
		/// <summary>
		/// Throws unless the first point is a move and each Bezier point is followed by another. It
		/// then closes the path when the offsets after the leading moves sum to less than 10 in |x|
		/// + |y|, by inserting the negated sum at the end.
		/// </summary>
		private void Validate() {
			FlashPathPoint begin = Get(0);
			if (begin.Type != FlashPointType.MovePoint) {
				throw FlashExceptionBuilder.FirstPointMustBeMoveToPoint ();
			}
			// validate cubic bezier points;
			int length = data.Count;
			for (int i = 0; i < length; i++) {
				FlashPathPoint item = Get(i);
				if(item.Type == FlashPointType.Bezier) {
					// The pre-increment skips the partner point, so pairs are checked in step:
					// Bezier, Bezier, Line passes, while Bezier, Line throws.
					if (++i == length || Get(i).Type != FlashPointType.Bezier) {
						throw FlashExceptionBuilder.InvalidDefineBezierCurve();
					}
				}
			}
			
			int index = 0; // begin of point that need to closed.
			FlashPathPoint start = Get(index);
			while (start.Type == FlashPointType.MovePoint) {
				index++;
				start = Get(index);
			}
			
			FlashVector vect = FlashVector.Empty;
			
			int i2;
			for (i2 = index; i2 < length; i2++) {
				FlashPathPoint item = Get(i2);
				if (item.Type != FlashPointType.MovePoint) {
					vect+= Get(i2).Point;
				}									
			}
			
			// With offsets (10,0), (0,5), (-8,-4) the sum is (2,1), so a line of (-2,-1) is added;
			// a sum of (20,0) leaves the path open.
			if (System.Math.Abs(vect.X) + System.Math.Abs(vect.Y) < 10) {
				data.Insert (i2, new FlashPathPoint(-vect, FlashPointType.LinePoint));
			}			
		}	
		
		
		/// <summary>
		/// Appends every point of another path as it is, without converting offsets.
		/// </summary>
		private void Add(FlashPath plus) {
			for (int i = 0; i < plus.PathLength; i++) {
				Add(plus.Get(i));
			}
		}
		
		private void Add(FlashPathPoint plus) {
			data.Add(plus);
		}
		
		/// <summary>
		/// Curve points are relative to the curve start, which acts as the origin. The curve is cut
		/// at u = 0, 0.25, 0.5, 0.75 and 1, each interval is approximated, and the absolute results
		/// are then turned into offsets from point to point.
		/// </summary>
		private FlashPath ApproxCubicBezier(FlashVector control1, 
											FlashVector control2, 
											FlashVector anchor) {
			
			
			if(control1 == FlashVector.Empty) {
				throw ExceptionBuilder.ArgumentEqual("control1", FlashVector.Empty.ToString());
			}
			if(control2 == anchor) {
				throw ExceptionBuilder.ArgumentEqual("control2", anchor);
			}			 
				
						
			FlashPath result = new FlashPath(2 * segments);		
				
			double deltaU = 1.0 / segments;
			
			// The starting tangent passes through the origin along control1, the direction of the
			// derivative 3*control1 at t = 0.
			PointTangent Tu1 = new PointTangent(FlashVector.Empty, control1);
			for (int i = 0; i < segments; i++) {

				PointTangent Tu2 = GetCubicTangent(control1, control2, anchor, (i + 1)*deltaU);					
				result.Add(SliceCubicBezierSegment(control1, control2, anchor, 
					i*deltaU, (i+1)*deltaU,	
					Tu1, Tu2, 0));
				// Each interval's end tangent is reused as the next interval's start, so
				// neighbouring pieces meet at the same point.
				Tu1 = Tu2;
			}

			// set distances between two points					
			int Len1 = result.PathLength;
			FlashPath Tresult = new FlashPath(Len1);
			FlashVector Pold = FlashVector.Empty;
				
			// Every point, control or anchor, becomes an offset from the point before it. After an
			// anchor at (2,0), an absolute control (4,4) and anchor (10,6) become (2,4) and (6,2).
			for (int i = 0; i < Len1; i++) {
				FlashPathPoint Pathitem = result.Get(i);
				Tresult.Add(new FlashPathPoint(Pathitem.Point - Pold, Pathitem.Type));
				Pold = Pathitem.Point;
			}
			return Tresult;				
		}
		
		/// <summary>
		/// Returns one or two points for the parameter interval u1 to u2, relative to the curve
		/// start. The tangent lines at the two ends may cross no farther from either end than the
		/// ends are from each other. In that case the crossing becomes the quadratic control point;
		/// otherwise the interval is halved and each half is handled recursively.
		/// </summary>
		private FlashPath SliceCubicBezierSegment(
			FlashVector control1, FlashVector control2, FlashVector anchor,
			double u1, double u2,
			PointTangent Tu1, PointTangent Tu2, int recurs)
			
		{
			FlashPath path = new FlashPath(2);
			
			// Depth cap: at most 11 levels of halving, so one interval gives at most 2048 pieces.
			if(recurs > maxRecurs) {
				path.Add(new FlashPathPoint(Tu2.Point, FlashPointType.LinePoint));
				return path;
			}				
			FlashVector intersection = Tu1.GetCross(Tu2);
			double distance = Tu1.Point.Distance(Tu2.Point);
			if((Tu1.HasCross(Tu2)) && (Tu1.Point.Distance(intersection) <= distance) && 
				(Tu2.Point.Distance(intersection) <= distance)) {
				// A crossing at the origin or on the end point, or an end point at the origin,
				// falls back to a line.
				if ((intersection == FlashVector.Empty) || (intersection == Tu2.Point) || (Tu2.Point == FlashVector.Empty)) {
					path.Add(new FlashPathPoint(Tu2.Point, FlashPointType.LinePoint));
				} else {
					path.Add(new FlashPathPoint(intersection, FlashPointType.Bezier));
					path.Add(new FlashPathPoint(Tu2.Point, FlashPointType.Bezier));
				}
			} else {
				// Halves in parameter space, so 0.25 to 0.5 splits at 0.375, and both halves share
				// the tangent computed at that midpoint.
				double middle = (u1 + u2) / 2.0;
				PointTangent Tmiddle = GetCubicTangent(control1, control2, anchor, middle);
				path.Add(SliceCubicBezierSegment(
					control1, control2, anchor,
					u1, middle, 
					Tu1, Tmiddle, recurs + 1));
				path.Add(SliceCubicBezierSegment(
					control1, control2, anchor,
					middle, u2, 
					Tmiddle, Tu2, recurs + 1));
			}
			return path;
		}
		
		#region static privates
		
		/// <summary>
		/// Evaluates the curve point and its derivative at t; the coordinates are truncated to long
		/// and the derivatives stay double.
		/// </summary>
		private static PointTangent GetCubicTangent(FlashVector control1, 
													  FlashVector control2, 
													  FlashVector anchor, 
													  double t) {
			
			FlashVector point = new FlashVector((long)GetCubicPoint(control1.X, control2.X, anchor.X, t), 
				(long)GetCubicPoint(control1.Y, control2.Y, anchor.Y, t));			
			
			double k = GetCubicDerivative (control1.X, control2.X, anchor.X, t);
			double b = GetCubicDerivative (control1.Y, control2.Y, anchor.Y, t);
			
			return new PointTangent(point, k, b);
		}

		/// <summary>
		/// The cubic Bezier polynomial with its start at zero, 3c1 t(1-t)^2 + 3c2 t^2(1-t) + a t^3,
		/// expanded. For c1 = 3, c2 = 6, a = 9 at t = 0.5: TX0 = 9, TX1 = 0, TX2 = 0, which gives
		/// 4.5.
		/// </summary>
		private static double GetCubicPoint (double c1, double c2, double anchor, double t) {
			double TX0 = 3 * c1;
			double TX1 = 3 * (c2 - c1) - TX0;
			double TX2 = anchor - TX1 - TX0;
			return TX2 * t * t * t + TX1 * t * t + TX0 * t;
		}
		
		/// <summary>
		/// Derivative of the same polynomial: at t = 0 it is 3*c1, and at t = 1 it is 3*(a - c2).
		/// </summary>
		private static double GetCubicDerivative (double c1, double c2, double anchor, double t) {
			double TX0 = 3 * c1;
			double TX1 = 3 * (c2 - c1) - TX0;
			double TX2 = anchor - TX1 - TX0;
			return 3 * TX2 * t * t + 2 * TX1 * t + TX0;
		}
		#endregion
	}
}
