using System;

namespace GarteTo.Charts
{
	using Framework.Drawing;
	using Framework.Model;

	using Instrumentation.Model;
	using System.Drawing.Drawing2D;
	using System.Drawing;

	/// <summary>
	/// Элемент визуализации, служащий для построения сплайнов.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SplineElement : 
		Element
	{
		#region Initialization
		private Vector[] points = new Vector[0];

		/// <summary>
		/// Инициализирует новый элемент.
		/// </summary>
		/// <param name="points">Точки, через которые строится сплайн.</param>
		public SplineElement(Vector[] points) : base()
		{
			// A null argument keeps the empty array, so points is never null.
			if(points != null)
				this.points = points;
		}

		/// <summary>
		/// Инициализирует новый элемент.
		/// </summary>
		public SplineElement() : this(new Vector[0])
		{
		}
		#endregion Initialization

		private System.Drawing.Drawing2D.GraphicsPath CreateGraphicsPath()
		{
			int nPoints = points.Length;
			System.Drawing.PointF[] list = new System.Drawing.PointF[points.Length];
			for (int k = 0; k < nPoints; k++)
				list[k] = points[k];

			System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();
			gPath.AddCurve(list);

			return gPath;
		}

		/// <summary>
		/// Возвращает признак попадания по точке.
		/// </summary>
		/// <param name="point">Точка, для которой выполняется проверка попадания.</param>
		/// <returns>Признак попадания в указанную точку.</returns>
		public override bool GetHitTest(Vector point)
		{
			// Чтобы была возможность попадания быстрей пере строить.
			double wd = 7;
			// The hit band is at least 7 units wide, so a thin spline can still be clicked. A
			// wider stroke widens the band to match.
			if (Stroke != null)
				wd = Math.Max(Stroke.Width, wd);

			Stroke pen = new SimpleStroke();
			pen.Width = wd;

			using(GraphicsPath path = CreateGraphicsPath())
			{
				using(Pen _pen = pen.CreatePen())
				{
					// This tests the band around the curve line, not any area the curve encloses.
					return path.IsOutlineVisible(point, _pen);
				}
			}
		}

		/// <summary>
		/// При переопределении в производном классе выполняет саму логику рисования.
		/// </summary>
		/// <param name="args">Аргументы рисования.</param>
		/// <param name="fill">Текущие настройки заливки.</param>
		/// <param name="stroke">Текущий пунктиры контура.</param>
		public override void OnPaint(PaintArguments args, Fill fill, Stroke stroke)
		{
			// The fill argument is ignored. Only the stroke is drawn along the open curve.
			using (GraphicsPath gPath = CreateGraphicsPath())
			{
				args.Stream.DrawGraphicsPath(stroke, gPath);
			}
		}
	}
}
