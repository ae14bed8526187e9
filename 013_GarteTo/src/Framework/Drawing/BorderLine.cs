/*
 * Describes a border line as a small value of style, color and width, compares two such values
 * field by field, and turns one into a GDI+ Pen. Attributes attach a type converter and
 * property-grid editors so the value can be edited at design time. The Pen overloads share one set
 * of rules: a None style gives no pen, a zero width falls back to one unit, and the dash pattern
 * is set on the pen after it is built.
 */
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Localization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
  [TypeConverter(typeof (BorderLineConverter))]
  [ComVisible(true)]
  [Editor(typeof (BorderLineEditor), typeof (UITypeEditor))]
  public struct BorderLine
  {
    private double width;
    private Color color;
    private LineStyle style;

    public BorderLine(LineStyle style, Color color, double width)
    {
      this.style = style;
      this.color = color;
      this.width = width;
    }

    public override int GetHashCode()
    {
      return 0;
    }

    /// <summary>
    /// Equal only to another boxed BorderLine whose color, style and width all match exactly; any
    /// other object, including null, gives false.
    /// </summary>
    public override bool Equals(object o)
    {
      if (!(o is BorderLine))
        return false;
      BorderLine borderLine = (BorderLine) o;
      if (borderLine.Color == this.Color && borderLine.Style == this.Style)
        return borderLine.Width == this.Width;
      return false;
    }

    [LocalizableDescription("Framework.Desriptions", "BorderLine.Width", "Indicates the line width. The value must be positive only")]
    public double Width
    {
      get
      {
        return this.width;
      }
      set
      {
        this.width = value;
      }
    }

    [LocalizableDescription("Framework.Desriptions", "BorderLine.Color", "Indicates the line color.")]
    public Color Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }

    [Editor(typeof (LineStyleEditor), typeof (UITypeEditor))]
    [LocalizableDescription("Framework.Desriptions", "BorderLine.Style", "Determines the line style.")]
    public LineStyle Style
    {
      get
      {
        return this.style;
      }
      set
      {
        this.style = value;
      }
    }

    /// <summary>
    /// Same as the unit overload, using Unit.Point.
    /// </summary>
    public Pen CreatePen()
    {
      return this.CreatePen(Unit.Point);
    }

    /// <summary>
    /// Returns null for LineStyle.None, so callers must check before drawing. The width is
    /// multiplied by unit.K, and a width of 0 is treated as 1, so it gives a pen of width unit.K.
    /// The caller owns the returned pen and must dispose it.
    /// </summary>
    public Pen CreatePen(Unit unit)
    {
      if (this.style == LineStyle.None)
        return null;
      Pen pen = this.width != 0.0 ? new Pen(this.color, (float) (this.width * unit.K)) : new Pen(this.color, (float) (1.0 * unit.K));
      BorderLine.SetPenLineStyle(this.style, pen);
      return pen;
    }

    /// <summary>
    /// A nonzero width is used without unit.K and capped at maxWidth: width 3 with maxWidth 2 gives
    /// a pen 2 wide, and width 1.5 stays 1.5. Only the zero-width fallback is scaled, to unit.K.
    /// </summary>
    public Pen CreatePen(Unit unit, int maxWidth)
    {
      if (this.style == LineStyle.None)
        return null;
      Pen pen = this.width != 0.0 ? new Pen(this.color, this.width < (double) maxWidth ? (float) this.width : (float) maxWidth) : new Pen(this.color, (float) (1.0 * unit.K));
      BorderLine.SetPenLineStyle(this.style, pen);
      return pen;
    }

    /// <summary>
    /// Solid and None leave the pen's default dash style untouched; each other style maps to the
    /// DashStyle of the same name.
    /// </summary>
    private static void SetPenLineStyle(LineStyle newStyle, Pen currentPen)
    {
      switch (newStyle)
      {
        case LineStyle.Solid:
        case LineStyle.None:
          break;
        case LineStyle.Dot:
          currentPen.DashStyle = DashStyle.Dot;
          break;
        case LineStyle.Dash:
          currentPen.DashStyle = DashStyle.Dash;
          break;
        case LineStyle.DashDot:
          currentPen.DashStyle = DashStyle.DashDot;
          break;
        case LineStyle.DashDotDot:
          currentPen.DashStyle = DashStyle.DashDotDot;
          break;
      }
    }

    public override string ToString()
    {
      return this.GetType().Name;
    }

    public static bool operator ==(BorderLine line1, BorderLine line2)
    {
      if (line1.Style == line2.Style && line1.Width == line2.Width)
        return line1.Color == line2.Color;
      return false;
    }

    public static bool operator !=(BorderLine line1, BorderLine line2)
    {
      if (line1.Style == line2.Style && line1.Width == line2.Width)
        return !(line1.Color == line2.Color);
      return true;
    }
  }
}
