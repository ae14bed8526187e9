using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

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
	#region LineElement

	///<summary>
	///Represents the abstract line element.
	///</summary>
	///<group>Instrumentation/Line</group>
	[Designer(typeof(LineElementDesigner), typeof(ElementDesigner))]
	[ToolboxImage(typeof(Line))]
	[ComVisible(true)]
	public abstract class LineElement: Element
	{
		#region Fields

		private Vector startPoint;
		private Vector endPoint;

		#region StartPoint

		/// <summary>
		/// The position of the start point of the line.
		/// </summary>
		/// <category>Geometry</category>
		/// <language>C#</language>
		[Calculable]
		[XSerializable]
		[Category("Geometry")]
		[ControlPoint(PointMode.MovePoint, true)]
		[LocalizableDescription("Instrumentation.Model.Description", "LineElement.StartPoint", "The position of the start point of the line.")]
		public Vector StartPoint
		{
			get 
			{
				return startPoint;
			}
        
			set 
			{
				if (startPoint != value)
				{			
					startPoint = value;
					Recalculate();
					Invalidate();
				}				
			}
		}
		
        #endregion
		#region EndPoint

		///<summary>
		///The position of the end point of the line.
		///</summary>
		///<category>Geometry</category>
		///<language>C#</language>
		[XSerializable]
		[Calculable]
		[LocalizableDescription("Instrumentation.Model.Description", "LineElement.EndPoint", "The position of the end point of the line.")]
		[Category("Geometry")]
		[ControlPoint(PointMode.MovePoint, true)]
		public Vector EndPoint
		{
			get 
			{
				return endPoint;
			}
        
			set 
			{
				if (endPoint != value)
				{			
					endPoint = value;
					Recalculate();
					Invalidate();
				}				
			}
		}

		#endregion
		#endregion

		#region Protected Members

		///<summary>
		///Substitutes the IsIncludePoint from GeometryUtilities.
		///</summary>
		///<category>Behaviour</category>
		///<language>C#</language>
		protected bool IsIncludePoint(
			Vector point,
			Vector sPoint,
			Vector ePoint)
		{
			// Hit tolerance is at least 5 and widens to half the stroke width plus one. A stroke
			// width of 20 gives 11.
			double LayerWidth = 5;
			if (Stroke != null)
				LayerWidth = Math.Max(LayerWidth, Stroke.Width / 2 + 1);

			return GeometryUtilities.IsLineIncludePoint(point, sPoint, ePoint, LayerWidth);

		}

		/// <summary>
		/// Returns the minimal rectangle which includes this element.
		/// </summary>
		/// <returns>The minimal rectangle which includes this element.</returns>
		/// <category>Behaviour</category>
		/// <language>C#</language>
		public override VectorRectangle GetBoundedBox()
		{
			// The size EndPoint - StartPoint may be negative on either axis. GetPositiveRectangle
			// is applied before the box is returned.
			return new VectorRectangle(StartPoint, EndPoint - StartPoint).GetPositiveRectangle();
		}

		#endregion
	}

	#endregion
}
