/*
 * Fill that builds a GDI+ PathGradientBrush over a GraphicsPath from a sorted list of color stops,
 * padded with transparent at both ends. The brush's center point and focus scales come from the
 * rectangle passed to CreateBrush, so one fill adapts to each target. Clone copies the path and
 * every stop, and Equals compares stops by ARGB and portion. GetReplaceColor averages the stops
 * into a single solid color.
 */
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace GarteTo.Instrumentation.Model.Drawing
{
    class BevelPathEffectFill : Fill
    {

        /// <summary>
        /// Shared by reference through the Path property; Equals compares this reference, not the
        /// path's points.
        /// </summary>
        GraphicsPath path;
        GradientColorCollection colors = new GradientColorCollection();

        

        public BevelPathEffectFill() { }

        public GradientColorCollection Colors
        {
            get { return colors; }
        }


        public GraphicsPath Path
        {
            get
            {
                return path;
            }
            set
            {
                if (path != value)
                {
                    path = value;
                }
            }
        }
        
        public override System.Drawing.Brush CreateBrush(VectorRectangle rect)
        {
            // Returns null instead of a brush for an empty rectangle, no stops or no path, so
            // callers must handle null.
            if (rect.Width <= 0 || rect.Height <= 0 || Colors.Count == 0 || Path == null) return null;
            PathGradientBrush pathBrush = new PathGradientBrush(Path);
            
            pathBrush.WrapMode = WrapMode.Clamp;
            pathBrush.CenterPoint = new PointF((float)rect.CenterX, (float)rect.CenterY);
            // Two extra slots hold transparent stops at positions 0 and 1, which
            // InterpolationColors requires as its first and last positions. Stops of red at 0.3
            // and blue at 0.7 give positions 0, 0.3, 0.7, 1 with colors transparent, red, blue,
            // transparent.
            ColorBlend brendar = new ColorBlend(Colors.Count + 2);
            // Stops are sorted first because blend positions must rise from 0 to 1.
            Utilities.SortColorsByPortion(Colors);
            int i;
            brendar.Positions[0] = 0;
            brendar.Colors[0] = Color.Transparent;
            for (i = 0; i < Colors.Count; i++)
            {
                
                brendar.Positions[i + 1] = (float)Colors[i].Portion;
                brendar.Colors[i + 1] = Colors[i].Color;
            }
            brendar.Positions[Colors.Count + 1] = 1;
            brendar.Colors[Colors.Count +1] = Color.Transparent;
            
            pathBrush.InterpolationColors = brendar;
            float XScale = 0;
            float YScale = 0;
            // Only the longer side's ratio is used. A 200 by 100 rectangle gives YScale 0.5 and
            // XScale 0, so FocusScales becomes (0.5, 0); a square gives 0 for both.
            if (rect.Width > rect.Height)
            {
                YScale = (float)(1 - rect.Height / rect.Width);
            }
            else
            {
                XScale = (float)(1 - rect.Width / rect.Height);
            }
            pathBrush.FocusScales = new PointF(YScale, XScale);
            
            return pathBrush;

 
        }

        public override object Clone()
        {
            BevelPathEffectFill fill = new BevelPathEffectFill();
            fill.Path = Path == null ? null : (GraphicsPath)Path.Clone();
            foreach (GradientColor gColor in Colors)
            {
                fill.Colors.Add(new GradientColor(gColor.Color, gColor.Portion));
            }
            return fill;
        }

        public override Color GetReplaceColor()
        {
            // Averages each channel over all stops and truncates: red (255,255,0,0) and blue
            // (255,0,0,255) give (255,127,0,127). With no stops it returns Gray.
            double tA = 0;
            double tR = 0;
            double tB = 0;
            double tG = 0;
            foreach (GradientColor c in Colors)
            {
                tA += c.Color.A;
                tR += c.Color.R;
                tG += c.Color.G;
                tB += c.Color.B;
 
            }
            if (Colors.Count != 0)
            {
                tA = tA / Colors.Count;
                tR = tR / Colors.Count;
                tG = tG / Colors.Count;
                tB = tB / Colors.Count;
                return Color.FromArgb((int)tA, (int)tR, (int)tG, (int)tB);
            }
            else
                return Color.Gray;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;

            BevelPathEffectFill other = (BevelPathEffectFill)obj;

            if (other.colors.Count != colors.Count || other.Path != Path) return false;

            for (int i = 0; i < other.colors.Count; i++)
            {
                Color color = other.colors[i].Color;
                if ((color.ToArgb() != colors[i].Color.ToArgb()) || (other.colors[i].Portion != colors[i].Portion))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


    }
}
