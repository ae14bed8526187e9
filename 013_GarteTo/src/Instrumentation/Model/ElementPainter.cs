using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Instrumentation.Model.Drawing;

namespace GarteTo.Instrumentation.Model
{
	/// <summary>
	/// Painting shared by the gauge elements and the chart elements that look like them: the value
	/// range of a scale element, and the painters of tanks and linear levels. A painter draws in
	/// a frame laid along the element: from StartPoint towards EndPoint, across it Width wide.
	/// </summary>
	[ComVisible(true)]
	public static class ElementPainter
	{
		private static double Resolve(SmartValue value, double autoValue, IScale scale)
		{
			switch (value.Kind)
			{
				case SmartValueKind.Auto:
					return autoValue;
				case SmartValueKind.Percent:
					return scale != null ? scale.PercentToValue(value.Value / 100.0) : autoValue;
				default:
					return value.Value;
			}
		}

		/// <summary>
		/// A smart value of the element's scale: Auto gives autoValue, a percent is taken along the scale.
		/// </summary>
		public static double GetSmartValue(SmartValue value, double autoValue, ScaleElement element)
		{
			return Resolve(value, autoValue, element.Scale);
		}

		/// <summary>
		/// The lowest value the element shows: its MinLimit, or the scale's minimum.
		/// </summary>
		public static double GetMinValue(ScaleElement element)
		{
			IScale scale = element.Scale;
			return Resolve(element.MinLimit, scale != null ? scale.Minimum : 0, scale);
		}

		/// <summary>
		/// The highest value the element shows: its MaxLimit, or the scale's maximum.
		/// </summary>
		public static double GetMaxValue(ScaleElement element)
		{
			IScale scale = element.Scale;
			return Resolve(element.MaxLimit, scale != null ? scale.Maximum : 0, scale);
		}

		/// <summary>
		/// The share of the element's range (min..max on the scale) up to the value, 0..1.
		/// </summary>
		private static double GetPortion(IScale scale, double min, double max, double value)
		{
			double p0 = scale.ValueToPercent(min);
			double p1 = scale.ValueToPercent(max);
			if (Math.Abs(p1 - p0) < 1e-12)
				return 0;
			return Math.Max(0, Math.Min(1, (scale.ValueToPercent(value) - p0) / (p1 - p0)));
		}

		private static void BeginFrame(GraphicStream stream, Vector startPoint, Vector endPoint)
		{
			stream.BeginGroup();
			using (Matrix matrix = new Matrix())
			{
				matrix.Translate((float)startPoint.X, (float)startPoint.Y);
				matrix.Rotate((float)Vector.ToDegrees((endPoint - startPoint).Rotation));
				stream.Transform(matrix);
			}
		}

		/// <summary>
		/// The glass of a tank with the liquid standing in it up to ValuePortion of its length.
		/// </summary>
		[ComVisible(true)]
		public class TankPainter
		{
			private Effect3D effect3D;
			private double depth;
			private Color liquidColor = Color.Lime;
			private Color tankColor = Color.Gainsboro;
			private Stroke stroke;
			private double tankWidth;
			private double width;
			private Vector startPoint;
			private Vector endPoint;
			private double valuePortion;

			public Effect3D Effect3D { get { return effect3D; } set { effect3D = value; } }

			/// <summary>
			/// The depth of the elliptic ends that give the tank its round look.
			/// </summary>
			public double Depth { get { return depth; } set { depth = value; } }

			public Color LiquidColor { get { return liquidColor; } set { liquidColor = value; } }

			public Color TankColor { get { return tankColor; } set { tankColor = value; } }

			public Stroke Stroke { get { return stroke; } set { stroke = value; } }

			/// <summary>
			/// The thickness of the glass: the liquid is this much narrower on each side.
			/// </summary>
			public double TankWidth { get { return tankWidth; } set { tankWidth = value; } }

			public double Width { get { return width; } set { width = value; } }

			public Vector StartPoint { get { return startPoint; } set { startPoint = value; } }

			public Vector EndPoint { get { return endPoint; } set { endPoint = value; } }

			public double ValuePortion { get { return valuePortion; } set { valuePortion = value; } }

			/// <summary>
			/// The painter of a gauge tank laid along its scale from its lowest to its highest value;
			/// null without a scale.
			/// </summary>
			public static TankPainter CreateTankPainter(Tank tank)
			{
				IScale scale = tank.Scale;
				if (scale == null)
					return null;
				double min = GetMinValue(tank);
				double max = GetMaxValue(tank);
				double value = Math.Min(max, GetSmartValue(tank.Value, max, tank));
				TankPainter painter = new TankPainter();
				painter.Effect3D = tank.Effect3D;
				painter.Depth = tank.Depth;
				painter.LiquidColor = tank.LiquidColor;
				painter.TankColor = tank.TankColor;
				painter.Stroke = tank.Stroke;
				painter.TankWidth = tank.TankWidth;
				painter.Width = tank.Width;
				painter.StartPoint = scale.ValueToPoint(min, tank.Distance);
				painter.EndPoint = scale.ValueToPoint(max, tank.Distance);
				painter.ValuePortion = GetPortion(scale, min, max, value);
				return painter;
			}

			/// <summary>
			/// The outline of a tank laid from startPoint along +X: a body width wide with an
			/// elliptic bottom depth deep and, when closed, an elliptic top too.
			/// </summary>
			public static GraphicsPath GetTankGraphicsPath(Vector startPoint, double length, double width, double depth, bool closed)
			{
				GraphicsPath path = new GraphicsPath();
				float x = (float)startPoint.X;
				float y = (float)(startPoint.Y - width / 2);
				float l = (float)Math.Max(0, length);
				float w = (float)width;
				float d = (float)Math.Max(0, depth);
				if (d > 0)
				{
					path.AddArc(x - d / 2, y, d, w, 90, 180);
					path.AddLine(x, y, x + l, y);
					if (closed)
						path.AddArc(x + l - d / 2, y, d, w, 270, 180);
					else
						path.AddLine(x + l, y, x + l, y + w);
					path.AddLine(x + l, y + w, x, y + w);
				}
				else
					path.AddRectangle(new RectangleF(x, y, l, w));
				path.CloseFigure();
				return path;
			}

			public void DrawTank(GraphicStream stream)
			{
				DrawTank(stream, null);
			}

			/// <summary>
			/// With a fill (highlighting) only the outline is filled with it.
			/// </summary>
			public void DrawTank(GraphicStream stream, Fill fill)
			{
				double length = (endPoint - startPoint).Length;
				if (length < 0.0001)
					return;
				BeginFrame(stream, startPoint, endPoint);
				try
				{
					using (GraphicsPath glass = GetTankGraphicsPath(Vector.Empty, length, width, depth, true))
					{
						if (fill != null)
						{
							stream.FillPath(fill, glass);
							return;
						}
						stream.FillPath(new SolidFill(tankColor), glass);
						double liquidWidth = Math.Max(0, width - 2 * tankWidth);
						double liquidLength = length * Math.Max(0, Math.Min(1, valuePortion));
						if (liquidWidth > 0 && liquidLength > 0)
						{
							using (GraphicsPath liquid = GetTankGraphicsPath(Vector.Empty, liquidLength, liquidWidth, depth * liquidWidth / Math.Max(width, 1e-9), false))
							{
								stream.FillPath(new SolidFill(liquidColor), liquid);
							}
						}
						if (effect3D == Effect3D.Raised)
							stream.FillPath(GetShadeFill(), glass, new VectorRectangle(0, -width / 2, length, width));
						if (stroke != null)
							stream.DrawGraphicsPath(stroke, glass);
					}
				}
				finally
				{
					stream.EndGroup();
				}
			}
		}

		/// <summary>
		/// Light along the middle of a round body, dark at its edges (across the frame).
		/// </summary>
		private static Fill GetShadeFill()
		{
			MultiGradientFill shade = new MultiGradientFill(90);
			shade.Colors.Add(new GradientColor(Color.FromArgb(100, 0, 0, 0), 0));
			shade.Colors.Add(new GradientColor(Color.FromArgb(90, 255, 255, 255), 0.3));
			shade.Colors.Add(new GradientColor(Color.FromArgb(0, 0, 0, 0), 0.5));
			shade.Colors.Add(new GradientColor(Color.FromArgb(100, 0, 0, 0), 1));
			return shade;
		}

		/// <summary>
		/// A bar filled up to ValuePortion of its length in the colours of the scale range (StartColor
		/// to EndColor, or the colour sections), divided into Divisions parts, with a thermometer
		/// pocket at its start when asked.
		/// </summary>
		[ComVisible(true)]
		public class LinearLevelPainter
		{
			private int divisions;
			private Stroke divisionsStroke;
			private Effect3D effect3D;
			private CapStyle startCap = CapStyle.Rounded;
			private CapStyle endCap = CapStyle.Rounded;
			private Color startColor = Color.Lime;
			private Color endColor = Color.Lime;
			private Fill fill;
			private double pocketRadius;
			private bool showAsThermometer;
			private bool smooth;
			private Stroke stroke;
			private double width;
			private Vector startPoint;
			private Vector endPoint;
			private double valuePortion;
			private ColorSectionCollection colors = new ColorSectionCollection();

			public int Divisions { get { return divisions; } set { divisions = value; } }

			public Stroke DivisionsStroke { get { return divisionsStroke; } set { divisionsStroke = value; } }

			public Effect3D Effect3D { get { return effect3D; } set { effect3D = value; } }

			public CapStyle StartCap { get { return startCap; } set { startCap = value; } }

			public CapStyle EndCap { get { return endCap; } set { endCap = value; } }

			public Color StartColor { get { return startColor; } set { startColor = value; } }

			public Color EndColor { get { return endColor; } set { endColor = value; } }

			/// <summary>
			/// The background of the whole bar, under the level.
			/// </summary>
			public Fill Fill { get { return fill; } set { fill = value; } }

			public double PocketRadius { get { return pocketRadius; } set { pocketRadius = value; } }

			public bool ShowAsThermometer { get { return showAsThermometer; } set { showAsThermometer = value; } }

			/// <summary>
			/// Whether the colours blend from one section to the next or change in steps.
			/// </summary>
			public bool Smooth { get { return smooth; } set { smooth = value; } }

			public Stroke Stroke { get { return stroke; } set { stroke = value; } }

			public double Width { get { return width; } set { width = value; } }

			public Vector StartPoint { get { return startPoint; } set { startPoint = value; } }

			public Vector EndPoint { get { return endPoint; } set { endPoint = value; } }

			public double ValuePortion { get { return valuePortion; } set { valuePortion = value; } }

			public ColorSectionCollection Colors { get { return colors; } }

			/// <summary>
			/// The painter of a gauge linear level laid along its scale from its lowest to its
			/// highest value; null without a scale.
			/// </summary>
			public static LinearLevelPainter CreateLinearLevelPainter(LinearLevel level)
			{
				IScale scale = level.Scale;
				if (scale == null)
					return null;
				double min = GetMinValue(level);
				double max = GetMaxValue(level);
				double value = Math.Min(max, GetSmartValue(level.Value, max, level));
				LinearLevelPainter painter = new LinearLevelPainter();
				painter.Divisions = level.Divisions;
				painter.DivisionsStroke = level.DivisionsStroke;
				painter.Effect3D = level.Effect3D;
				painter.StartCap = level.StartCap;
				painter.EndCap = level.EndCap;
				painter.StartColor = level.StartColor;
				painter.EndColor = level.EndColor;
				painter.Fill = level.Fill;
				painter.PocketRadius = level.PocketRadius;
				painter.ShowAsThermometer = level.ShowAsThermometer;
				painter.Smooth = level.Smooth;
				painter.Stroke = level.Stroke;
				painter.Width = level.Width;
				painter.StartPoint = scale.ValueToPoint(min, level.Distance);
				painter.EndPoint = scale.ValueToPoint(max, level.Distance);
				painter.ValuePortion = GetPortion(scale, min, max, value);
				foreach (ColorSection color in level.Colors)
					painter.Colors.Add(color);
				return painter;
			}

			/// <summary>
			/// The outline of a bar laid from startPoint along +X, length long and width wide, with
			/// rounded or flat ends and, when asked, a round pocket of pocketRadius at its start.
			/// </summary>
			public static GraphicsPath GetWholePath(double pocketRadius, double width, Vector startPoint, double length, bool startPocket, bool showPocket, CapStyle startCap, CapStyle endCap)
			{
				GraphicsPath path = new GraphicsPath(FillMode.Winding);
				float x = (float)startPoint.X;
				float w = (float)Math.Abs(width);
				float y = (float)startPoint.Y - w / 2;
				float l = (float)Math.Max(0, length);
				if (l > 0)
				{
					path.StartFigure();
					if (startCap == CapStyle.Rounded && !startPocket)
						path.AddArc(x - w / 2, y, w, w, 90, 180);
					else
						path.AddLine(x, y + w, x, y);
					if (endCap == CapStyle.Rounded)
						path.AddArc(x + l - w / 2, y, w, w, 270, 180);
					else
					{
						path.AddLine(x, y, x + l, y);
						path.AddLine(x + l, y, x + l, y + w);
					}
					path.CloseFigure();
				}
				if (startPocket && showPocket && pocketRadius > 0)
				{
					float r = (float)pocketRadius;
					path.AddEllipse(x - r, (float)startPoint.Y - r, 2 * r, 2 * r);
				}
				return path;
			}

			private Fill GetLevelFill()
			{
				if (colors.Count == 0)
				{
					MultiGradientFill gradient = new MultiGradientFill(0);
					gradient.Colors.Add(new GradientColor(startColor, 0));
					gradient.Colors.Add(new GradientColor(endColor, 1));
					return gradient;
				}
				MultiGradientFill sections = new MultiGradientFill(0);
				double portion = 0;
				foreach (ColorSection section in colors)
				{
					if (!smooth)
						sections.Colors.Add(new GradientColor(section.Color, portion));
					portion = Math.Min(1, portion + section.Portion);
					sections.Colors.Add(new GradientColor(section.Color, portion));
				}
				return sections;
			}

			public void DrawLinearLevel(GraphicStream stream)
			{
				DrawLinearLevel(stream, null, null);
			}

			/// <summary>
			/// With a fill and stroke (highlighting) only the level's outline is drawn with them.
			/// </summary>
			public void DrawLinearLevel(GraphicStream stream, Fill highlightFill, Stroke highlightStroke)
			{
				double length = (endPoint - startPoint).Length;
				double levelLength = length * Math.Max(0, Math.Min(1, valuePortion));
				if (length < 0.0001 && !showAsThermometer)
					return;
				BeginFrame(stream, startPoint, endPoint);
				try
				{
					VectorRectangle whole = new VectorRectangle(0, -width / 2, length, width);
					using (GraphicsPath level = GetWholePath(pocketRadius, width, Vector.Empty, levelLength, showAsThermometer, showAsThermometer, startCap, endCap))
					{
						if (highlightFill != null || highlightStroke != null)
						{
							if (highlightFill != null)
								stream.FillPath(highlightFill, level);
							if (highlightStroke != null)
								stream.DrawGraphicsPath(highlightStroke, level);
							return;
						}
						if (fill != null)
							stream.FillRectangle(fill, whole);
						// The pocket holds the colour of the lowest value; the gradient runs along the bar only.
						if (showAsThermometer && pocketRadius > 0)
							stream.FillCircle(new SolidFill(colors.Count > 0 ? colors[0].Color : startColor), Vector.Empty, pocketRadius);
						using (GraphicsPath bar = GetWholePath(pocketRadius, width, Vector.Empty, levelLength, showAsThermometer, false, startCap, endCap))
							stream.FillPath(GetLevelFill(), bar, whole);
						if (effect3D == Effect3D.Raised)
							stream.FillPath(GetShadeFill(), level, whole);
						if (divisions > 1 && divisionsStroke != null)
						{
							for (int i = 1; i < divisions; i++)
							{
								double x = length * i / divisions;
								if (x < levelLength)
									stream.DrawLine(divisionsStroke, new Vector(x, -width / 2), new Vector(x, width / 2));
							}
						}
						if (stroke != null)
							stream.DrawGraphicsPath(stroke, level);
					}
				}
				finally
				{
					stream.EndGroup();
				}
			}
		}
	}
}
