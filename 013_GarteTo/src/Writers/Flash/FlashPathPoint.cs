using System;
using System.Runtime.InteropServices;
using System.Drawing;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Flash {
    /// <summary>
    /// Provide path point.
    /// </summary>	
	[ComVisible(true)]
	public struct FlashPathPoint {
		/// <summary>
		/// MovePoint holds an absolute position. Line and Bezier points hold an offset from the
		/// previous point, as FlashPath builds them.
		/// </summary>
		private FlashVector point;
		private FlashPointType type;
		
		/// <summary>
		/// Create new path point with exact point and <see cref="GarteTo.Writers.Flash.FlashPointType"/>
		/// </summary>
		/// <param name="point">Point coords.</param>
		/// <param name="type">Bezier curve point or straight line.</param>
		public FlashPathPoint(FlashVector point, FlashPointType type) {
			this.point = point;
			this.type = type;
		}
		
		/// <summary>
		/// Get point.
		/// </summary>
		public FlashVector Point {
			get { 
				return point;
			}			
		}
		
		/// <summary>
		/// Get <see cref="GarteTo.Writers.Flash.FlashPointType"/>.
		/// </summary>
		public FlashPointType Type {
			get {
				return type;
			}
		}		
	}
}
