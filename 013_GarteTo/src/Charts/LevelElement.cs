/*
 * Holds the geometry and appearance of one linear level bar, such as a thermometer-style gauge,
 * and paints it through two LinearLevelPainter instances. OnPaint copies the shared geometry, fill
 * and stroke into both painters, plus each painter's own LevelProperties. The inactive painter is
 * always drawn over the full length first, then the active painter at ValuePortion on top of it.
 * GetHitTest rebuilds the unrotated outline from StartPoint and rotates the tested point back into
 * that frame. ActiveLevel and InactiveLevel must be assigned before painting, and InactiveLevel
 * also before hit-testing.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel.Design;
using GarteTo.Instrumentation.Model.Drawing;
using GarteTo.Framework;
using static GarteTo.Instrumentation.Model.ElementPainter;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Licensing;

namespace GarteTo.Charts
{
	#region LevelElement
	internal class LevelElement: 
		Instrumentation.Model.Element
	{
		#region Иерархия
		/// <summary>
		/// OnPaint reads this directly and takes divisions, caps, colours and colour sections from
		/// it for the filled part.
		/// </summary>
		private LevelSeriesView.LevelProperties activeLevel;
		public LevelSeriesView.LevelProperties ActiveLevel
		{
			get { return activeLevel; }
			set{ activeLevel = value; }
		}

		/// <summary>
		/// Supplies the background part's appearance; its start and end caps are also used to build
		/// the hit-test outline.
		/// </summary>
		private LevelSeriesView.LevelProperties inactiveLevel; 

		public LevelSeriesView.LevelProperties InactiveLevel
		{
			get { return inactiveLevel; }
			set { inactiveLevel = value; }
		}
		#endregion Иерархия

		#region Points
		/// <summary>
		/// Together with StartPoint this sets the bar's axis: its length is the distance between
		/// the points and its angle is the rotation of EndPoint minus StartPoint.
		/// </summary>
		private Vector endPoint = Vector.Empty;
		public Vector EndPoint
		{
			get{ return this.endPoint; }
			set{ this.endPoint = value; }
		}

		private Vector startPoint = Vector.Empty;
		public Vector StartPoint
		{
			get{ return this.startPoint; }
			set{ this.startPoint = value; }
		}
		#endregion Points

		#region Characteristics
		/// <summary>
		/// This value is passed only to the active painter; the inactive painter is always set to
		/// 1.
		/// </summary>
		private double valuePortion;
		public double ValuePortion 
		{
			get{ return valuePortion; }
			set{ valuePortion = value; }
		}

		private double width;
		public double Width 
		{
			get{ return this.width; }
			set{ this.width = value; }
		}
		private bool showAsThermometer;
		public bool ShowAsThermometer 
		{
			get{ return showAsThermometer; }
			set{ showAsThermometer = value; }
		}
		private double pocketRadius;
		public double PocketRadius 
		{
			get{ return pocketRadius; }
			set{ pocketRadius = value; }
		}
		#endregion Characteristics

		#region Paint
		/// <summary>
		/// The painters are rebuilt on every paint, so changes to this element or to either
		/// LevelProperties show up on the next repaint.
		/// </summary>
		public override void OnPaint(PaintArguments args)
		{
			base.OnPaint (args);

			// Подготавливаем окрашиватели для активного
			// и не активного областей рисования. Окрашиватель
			// работает только с одним значением, поэтому 
			// приходится делать два окрашивателя
			LinearLevelPainter active = new LinearLevelPainter();
			LinearLevelPainter inactive = new LinearLevelPainter();

			active.Divisions = ActiveLevel.Divisions;
			active.DivisionsStroke = ActiveLevel.DivisionsStroke;
			active.Effect3D = this.ActiveLevel.Effect3D;
			active.EndCap = this.ActiveLevel.EndCap;
			active.EndColor = this.ActiveLevel.EndColor;
			active.Fill = Fill;
			active.PocketRadius = PocketRadius;
			active.ShowAsThermometer = ShowAsThermometer;
			active.Smooth = Smooth;
			active.StartCap = this.ActiveLevel.StartCap;
			active.StartColor = this.ActiveLevel.StartColor;
			active.Stroke = Stroke;
			active.Width = Width;
			active.EndPoint = EndPoint;
			active.StartPoint = StartPoint;
			active.ValuePortion = ValuePortion;
			// Clearing first makes the painter hold exactly the level's colour sections, in their
			// order, with no leftovers.
			active.Colors.Clear();
			foreach (ColorSection color in ActiveLevel.Colors)
				active.Colors.Add(color);

			inactive.Divisions = InactiveLevel.Divisions;
			inactive.DivisionsStroke = InactiveLevel.DivisionsStroke;
			inactive.Effect3D = this.InactiveLevel.Effect3D;
			inactive.EndCap = this.InactiveLevel.EndCap;
			inactive.EndColor = this.InactiveLevel.EndColor;
			inactive.Fill = Fill;
			inactive.PocketRadius = PocketRadius;
			inactive.ShowAsThermometer = ShowAsThermometer;
			inactive.Smooth = Smooth;
			inactive.StartCap = this.InactiveLevel.StartCap;
			inactive.StartColor = this.InactiveLevel.StartColor;
			inactive.Stroke = Stroke;
			inactive.Width = Width;
			inactive.EndPoint = EndPoint;
			inactive.StartPoint = StartPoint;
			inactive.ValuePortion = 1;
			// Нам необходимо закрасить всё рисуемое поле, поэтому ставим 
			// эту величину в единицу.
			inactive.Colors.Clear();
			foreach (ColorSection color in InactiveLevel.Colors)
				inactive.Colors.Add(color);

			// Выполняем окраску.
			inactive.DrawLinearLevel(args.Stream);
			// The active painter is drawn after the inactive one so the value part overlays the
			// full-length background.
			active.DrawLinearLevel(args.Stream);
		}
		#endregion Paint

		#region GetHitTest
		/// <summary>
		/// Returns true when the point lies inside the bar's outline, caps included.
		/// </summary>
		public override bool GetHitTest(Vector point)
		{
			// Расстояние между точками
			Vector v = this.StartPoint - this.EndPoint;
			double length = v.Length;
			// Coincident or nearly coincident end points, for example both at (10,10), give no
			// usable direction, so nothing can be hit.
			if (Math.Abs(length) <= 0.0001)
				return false;

			// The outline is built along an unrotated axis starting at StartPoint, with the full
			// length and the inactive caps.
			System.Drawing.Drawing2D.GraphicsPath path = 
				LinearLevelPainter.GetWholePath(0, Width, StartPoint, length, 
				ShowAsThermometer, ShowAsThermometer, 
				InactiveLevel.StartCap, InactiveLevel.EndCap);

			// The using block disposes of the GDI+ path after the single visibility test.
			using(path)
			{
				// Необходимо повернуть проверяемую точку, поскольку путь
				// строится без поворота
				return path.IsVisible(
					GeometryUtilities.RotateVector(point, StartPoint, -(this.EndPoint - this.StartPoint).Rotation));
			}
		}
		#endregion GetHitTest
	}
	#endregion LevelElement
} // GarteTo.Charts
