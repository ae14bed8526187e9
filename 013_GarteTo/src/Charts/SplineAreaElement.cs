using GarteTo.Instrumentation.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GarteTo.Charts
{	
	/// <summary>
	/// Области между сплайном и осью обозначающие значения.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SplineAreaElement : Element
	{
		/// <summary>
		/// Создает объект SplineAreaElement.
		/// </summary>
		/// <param name="points">значения серии.</param>
		/// <param name="startPoint">точка начала.</param>
		/// <param name="endPoint">точка конца.</param>
		public SplineAreaElement(Vector[] points, Vector startPoint, Vector endPoint)
		{
			// A null points array keeps the empty default, and the start and end points are then
			// also left as Vector.Empty.
			if (points != null)
			{
				this.points = points;
				this.startPoint = startPoint;
				this.endPoint = endPoint;
			}
		}

		/// <summary>
		/// Создает объект GraphicsPath. Нужен для разделения кода.
		/// </summary>
		/// <returns>GraphicsPath</returns>
		private GraphicsPath CreateGraphicsPath()
		{
			int length = points.Length;
			PointF[] pts = new PointF[points.Length];
			for (int i = 0; i < length; i++)
			{
				pts[i] = (PointF)points[i];
			}
			GraphicsPath testPath = new GraphicsPath();
			// The path runs start point → first value, a spline through the values, then last
			// value → end point. FillPath and IsVisible treat this open figure as closed back to
			// the start.
			if (pts.Length > 0)
			{
				testPath.AddLine((PointF)startPoint, pts[0]);
			}
			if (pts.Length > 1)
			{
				testPath.AddCurve(pts);
			}
			if (pts.Length > 0)
			{
				testPath.AddLine(pts[pts.Length - 1], (PointF)endPoint);
			}
			return testPath;
		}

		/// <summary>
		/// Выполняет анализ попадания точки в рассматриваемый элемент. См. класс Element.
		/// </summary>
		public override bool GetHitTest(Vector point)
		{
			// A point counts as a hit anywhere inside the filled area, not only on the outline. A
			// new path is built and disposed on each test.
			using (GraphicsPath testPath = CreateGraphicsPath())
			{
				return testPath.IsVisible((PointF)point);
			}
		}
		///<summary>
		/// Вызывается методом Paint для выполнения отрисовки этого элемента.
		///</summary>
		///<param name="args">Параметры отрисовки.
		///</param>
		///<param name="fill">Заливка.
		///</param>
		///<param name="stroke">Обводка.
		///</param>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			using (GraphicsPath path = CreateGraphicsPath())
			{
				args.Stream.FillPath(fill, path);
				args.Stream.DrawGraphicsPath(stroke, path);
			}
		}
		
		#region Attributes
		/// <summary>Точки серии см. конструктор</summary>
		private Vector[] points = new Vector[0];

		/// <summary>Точка начала области.</summary>
		private Vector startPoint = Vector.Empty;

		/// <summary>Точка конца области.</summary>
		private Vector endPoint = Vector.Empty;
		#endregion
	}
}
