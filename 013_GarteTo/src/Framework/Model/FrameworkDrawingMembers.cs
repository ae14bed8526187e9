using System.Drawing;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Members of Vector and GraphicStream that the gauges and charts call and GarteTo.dll does not
	/// hold; an instance member of the same form takes precedence over these.
	/// </summary>
	internal static class FrameworkDrawingMembers
	{
		/// <summary>
		/// The length of the vector.
		/// </summary>
		public static double Abs(this Vector v)
		{
			return v.Length;
		}

		/// <summary>
		/// The foot of this point on the line through the two points.
		/// </summary>
		public static Vector GetProjection(this Vector point, Vector startPoint, Vector endPoint)
		{
			return startPoint + (point - startPoint).GetProjection(endPoint - startPoint);
		}

		/// <summary>
		/// Draws the text centered on the point, turned by the angle; size is its measured size.
		/// </summary>
		public static void DrawText(this GraphicStream stream, string text, FontDescriptor font, Fill fill, Vector center, double angle, Vector size)
		{
			stream.DrawText(text, font, fill, center, angle);
		}

		public static void DrawText(this GraphicStream stream, string text, FontDescriptor font, Color color, Vector center, double angle, Vector size)
		{
			stream.DrawText(text, font, new SolidFill(color), center, angle);
		}

		public static void FillCircle(this GraphicStream stream, Color color, Vector center, double radius)
		{
			stream.FillCircle(new SolidFill(color), center, radius);
		}

		public static void DrawCircle(this GraphicStream stream, Color color, Vector center, double radius)
		{
			stream.DrawCircle(new SimpleStroke(LineStyle.Solid, color, 1), center, radius);
		}
	}
}
