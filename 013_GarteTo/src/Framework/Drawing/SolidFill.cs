using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Fills with one colour.
	/// </summary>
	[ComVisible(true)]
	public class SolidFill : Fill
	{
		private Color color = Color.Black;

		public SolidFill()
		{
		}

		[DesignConstructor]
		public SolidFill(Color color)
		{
			this.color = color;
		}

		[LocalizableDescription("Framework.Desriptions", "SolidFill.Color", "Indicates the fill color.")]
		[XSerializable]
		[DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get { return color; }
			set
			{
				CheckMutable();
				color = value;
			}
		}

		public override Brush CreateBrush(VectorRectangle rect)
		{
			return new SolidBrush(color);
		}

		public override Color GetReplaceColor()
		{
			return color;
		}

		public override object Clone()
		{
			return new SolidFill(color);
		}

		public override bool Equals(object obj)
		{
			if(obj == null || obj.GetType() != GetType())
				return false;
			return ((SolidFill)obj).Color.ToArgb() == color.ToArgb();
		}

		public override int GetHashCode()
		{
			return color.ToArgb();
		}
	}

	/// <summary>
	/// A linear gradient between two colours at an angle (degrees).
	/// </summary>
	[ComVisible(true)]
	public class LinearGradientFill : Fill
	{
		private Color startColor = Color.Black;
		private Color endColor = Color.White;
		private double angle;

		public LinearGradientFill()
		{
		}

		[DesignConstructor]
		public LinearGradientFill(Color startColor, Color endColor, double angle)
		{
			this.startColor = startColor;
			this.endColor = endColor;
			this.angle = angle;
		}

		[LocalizableDescription("Framework.Desriptions", "LinearGradientFill.StartColor", "Indicates the start color.")]
		[XSerializable]
		[DefaultValue(typeof(Color), "Black")]
		public Color StartColor
		{
			get { return startColor; }
			set { CheckMutable(); startColor = value; }
		}

		[LocalizableDescription("Framework.Desriptions", "LinearGradientFill.EndColor", "Indicates the end color.")]
		[XSerializable]
		[DefaultValue(typeof(Color), "White")]
		public Color EndColor
		{
			get { return endColor; }
			set { CheckMutable(); endColor = value; }
		}

		[LocalizableDescription("Framework.Desriptions", "LinearGradientFill.Angle", "Indicates the gradient angle.")]
		[XSerializable]
		[DefaultValue(0.0)]
		public double Angle
		{
			get { return angle; }
			set { CheckMutable(); angle = value; }
		}

		[Browsable(false)]
		public GradientColorCollection Colors
		{
			get
			{
				GradientColorCollection colors = new GradientColorCollection();
				colors.Add(new GradientColor(startColor, 0.0));
				colors.Add(new GradientColor(endColor, 1.0));
				return colors;
			}
		}

		public override Brush CreateBrush(VectorRectangle rect)
		{
			rect = rect.GetPositiveRectangle();
			if(rect.Width <= 0 || rect.Height <= 0)
				return null;
			return new System.Drawing.Drawing2D.LinearGradientBrush((RectangleF)rect, startColor, endColor, (float)angle, true);
		}

		public override Color GetReplaceColor()
		{
			return GraphicsUtilites.MiddleColor(startColor, endColor);
		}

		public override object Clone()
		{
			return new LinearGradientFill(startColor, endColor, angle);
		}

		public override bool Equals(object obj)
		{
			if(obj == null || obj.GetType() != GetType())
				return false;
			LinearGradientFill other = (LinearGradientFill)obj;
			return other.startColor.ToArgb() == startColor.ToArgb() && other.endColor.ToArgb() == endColor.ToArgb() && other.angle == angle;
		}

		public override int GetHashCode()
		{
			return startColor.ToArgb() ^ (endColor.ToArgb() * 31) ^ (angle == 0 ? 0 : angle.GetHashCode());
		}
	}

	/// <summary>
	/// A linear gradient through several colours, each at its portion (0..1) of the way.
	/// </summary>
	[ComVisible(true)]
	public class MultiGradientFill : Fill
	{
		private GradientColorCollection colors = new GradientColorCollection();
		private double angle;

		public MultiGradientFill()
		{
		}

		public MultiGradientFill(double angle)
		{
			this.angle = angle;
		}

		[LocalizableDescription("Framework.Desriptions", "MultiGradientFill.Colors", "Indicates the gradient colors.")]
		[XSerializable]
		public GradientColorCollection Colors
		{
			get { return colors; }
		}

		[LocalizableDescription("Framework.Desriptions", "MultiGradientFill.Angle", "Indicates the gradient angle.")]
		[XSerializable]
		[DefaultValue(0.0)]
		public double Angle
		{
			get { return angle; }
			set { CheckMutable(); angle = value; }
		}

		public override Brush CreateBrush(VectorRectangle rect)
		{
			rect = rect.GetPositiveRectangle();
			if(rect.Width <= 0 || rect.Height <= 0 || colors.Count == 0)
				return null;
			if(colors.Count == 1)
				return new SolidBrush(colors[0].Color);
			GradientColorCollection sorted = new GradientColorCollection();
			foreach(GradientColor c in colors)
				sorted.Add(c);
			Fill.Utilities.SortColorsByPortion(sorted);
			System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(
				(RectangleF)rect, sorted[0].Color, sorted[sorted.Count - 1].Color, (float)angle, true);
			System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(sorted.Count + 2);
			blend.Colors[0] = sorted[0].Color;
			blend.Positions[0] = 0;
			for(int i = 0; i < sorted.Count; i++)
			{
				blend.Colors[i + 1] = sorted[i].Color;
				blend.Positions[i + 1] = (float)Math.Max(0, Math.Min(1, sorted[i].Portion));
			}
			blend.Colors[sorted.Count + 1] = sorted[sorted.Count - 1].Color;
			blend.Positions[sorted.Count + 1] = 1;
			brush.InterpolationColors = blend;
			return brush;
		}

		public override Color GetReplaceColor()
		{
			if(colors.Count == 0)
				return Color.Transparent;
			int a = 0, r = 0, g = 0, b = 0;
			foreach(GradientColor c in colors)
			{
				a += c.Color.A; r += c.Color.R; g += c.Color.G; b += c.Color.B;
			}
			int n = colors.Count;
			return Color.FromArgb(a / n, r / n, g / n, b / n);
		}

		public override object Clone()
		{
			MultiGradientFill clone = new MultiGradientFill(angle);
			foreach(GradientColor c in colors)
				clone.Colors.Add(new GradientColor(c.Color, c.Portion));
			return clone;
		}

		public override bool Equals(object obj)
		{
			if(obj == null || obj.GetType() != GetType())
				return false;
			MultiGradientFill other = (MultiGradientFill)obj;
			if(other.angle != angle || other.colors.Count != colors.Count)
				return false;
			for(int i = 0; i < colors.Count; i++)
				if(other.colors[i].Color.ToArgb() != colors[i].Color.ToArgb() || other.colors[i].Portion != colors[i].Portion)
					return false;
			return true;
		}

		public override int GetHashCode()
		{
			return colors.Count ^ (angle == 0 ? 0 : angle.GetHashCode());
		}
	}

	/// <summary>
	/// The colours of a gradient.
	/// </summary>
	[ComVisible(true)]
	public class GradientColorCollection : System.Collections.CollectionBase
	{
		public GradientColor this[int index]
		{
			get { return (GradientColor)List[index]; }
			set { List[index] = value; }
		}

		public int Add(GradientColor color)
		{
			return List.Add(color);
		}

		public void Insert(int index, GradientColor color)
		{
			List.Insert(index, color);
		}

		public void Remove(GradientColor color)
		{
			List.Remove(color);
		}

		public bool Contains(GradientColor color)
		{
			return List.Contains(color);
		}
	}

	/// <summary>
	/// A stroke that draws nothing.
	/// </summary>
	[ComVisible(true)]
	public class EmptyStroke : Stroke
	{
		public override Pen CreatePen()
		{
			return new Pen(Color.Transparent, 0);
		}

		[Browsable(false)]
		public override double Width
		{
			get { return 0; }
			set { }
		}

		public override object Clone()
		{
			return new EmptyStroke();
		}

		public override bool Equals(object obj)
		{
			return obj is EmptyStroke;
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
