using System.Drawing;
using GarteTo.Framework.Drawing;
using Xunit;

namespace Tests.EngineFramework
{
	/// <summary>
	/// The engine paints through GDIPlusStream in its internal unit (1/300 inch) on a 96-dpi
	/// bitmap, at the places Vector, VectorRectangle and Unit compute.
	/// </summary>
	public class DrawingTests
	{
		private static Bitmap NewBitmap()
		{
			Bitmap bitmap = new Bitmap(200, 200);
			bitmap.SetResolution(96, 96);
			using(Graphics g = Graphics.FromImage(bitmap))
				g.Clear(Color.White);
			return bitmap;
		}

		private static double Inches(double value)
		{
			return Unit.Convert(value, Unit.Inch, Unit.InternalUnit);
		}

		[Fact]
		public void GDIPlusStream_PaintsFillsLinesAndTextWhereUnitsPlaceThem()
		{
			using(Bitmap bitmap = NewBitmap())
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					GraphicStream stream = new GDIPlusStream(g);
					// A one-inch square half an inch from the corner: pixels 48..144 at 96 dpi.
					VectorRectangle square = new VectorRectangle(new Vector(Inches(0.5), Inches(0.5)), new Vector(Inches(1), Inches(1)));
					stream.FillRectangle(new SolidFill(Color.Red), square);
					// A blue line from the square's center, one inch long, turned 90 degrees: it runs down.
					Vector end = square.Center + Vector.FromPolar(Inches(1), Vector.ToRadians(90));
					stream.DrawLine(new SimpleStroke(LineStyle.Solid, Color.Blue, 3), square.Center, end);
					using(Font font = new FontDescriptor("Arial", 20).GetFont())
						stream.DrawText("W", font, new SolidFill(Color.Black),
							new VectorRectangle(0, Inches(1.6), Inches(0.5), Inches(0.4)), ContentAlignment.MiddleCenter);
				}
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(60, 60).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 150).ToArgb());
				// Below the square the line goes on to y = 96 + 96 = 192 at x = 96.
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(96, 170).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(120, 170).ToArgb());
				bool textPainted = false;
				for(int x = 0; x < 48; x++)
					for(int y = 154; y < 192; y++)
						textPainted |= bitmap.GetPixel(x, y).R < 128;
				Assert.True(textPainted);
			}
		}

		[Fact]
		public void GroupWithTransformAndClipIsUndoneAtItsEnd()
		{
			using(Bitmap bitmap = NewBitmap())
			{
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					GraphicStream stream = new GDIPlusStream(g);
					stream.BeginGroup();
					using(System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix())
					{
						m.Translate((float)Inches(1), 0);
						stream.Transform(m);
					}
					stream.ClipRectangle(new VectorRectangle(0, 0, Inches(0.25), Inches(2)));
					stream.FillRectangle(Color.Green, new VectorRectangle(0, 0, Inches(0.5), Inches(0.5)));
					stream.EndGroup();
					stream.FillRectangle(Color.Black, new VectorRectangle(0, Inches(1), Inches(0.25), Inches(0.25)));
				}
				// Translated by an inch and clipped to the first quarter inch of the moved space.
				Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(100, 10).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(130, 10).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(10, 100).ToArgb());
			}
		}

		[Fact]
		public void LineShapeRunsDownOrUpToTheRightAsItsKindSays()
		{
			foreach(LineDirection kind in new LineDirection[] { LineDirection.RightDown, LineDirection.RightUp })
				using(Bitmap bitmap = NewBitmap())
				{
					LineShape line = new LineShape();
					line.LineKind = kind;
					using(Graphics g = Graphics.FromImage(bitmap))
						// The one-inch square at half an inch: pixels 48..144.
						line.DrawShape(new GDIPlusStream(g), new SimpleStroke(LineStyle.Solid, Color.Blue, 3),
							new VectorRectangle(new Vector(Inches(0.5), Inches(0.5)), new Vector(Inches(1), Inches(1))));
					bool down = kind == LineDirection.RightDown;
					// Near the left edge the line is at the top when it runs down, at the bottom when it runs up.
					Assert.Equal(down, bitmap.GetPixel(60, 60).B > 200 && bitmap.GetPixel(60, 60).R < 100);
					Assert.Equal(!down, bitmap.GetPixel(60, 132).B > 200 && bitmap.GetPixel(60, 132).R < 100);
				}
		}

		[Fact]
		public void UnitsConvertThroughTheirLengthInInches()
		{
			Assert.Equal(25.4, Unit.Convert(1, Unit.Inch, Unit.Millimeter), 9);
			Assert.Equal(300, Unit.Convert(1, Unit.Inch, Unit.InternalUnit), 9);
			Assert.Equal(72, Unit.Convert(2.54, Unit.Centimeter, Unit.Point), 9);
			Assert.Equal(96, Unit.Convert(72, Unit.Point, Unit.Pixel), 9);
			Assert.Same(Unit.Millimeter, Unit.FromName("mm"));
			Assert.Same(Unit.Centimeter, Unit.FromName("centimeter"));
			Assert.Null(Unit.FromName("furlong"));
			Vector v = new Vector(1, 2).ConvertUnits(Unit.Inch, Unit.Millimeter);
			Assert.Equal(new Vector(25.4, 50.8), v);
		}

		[Fact]
		public void VectorArithmeticAndRotation()
		{
			Vector v = new Vector(3, 4);
			Assert.Equal(5, v.Length, 9);
			Assert.Equal(new Vector(4, 6), v + new Vector(1, 2));
			Assert.Equal(new Vector(1.5, 2), v / 2);
			Assert.Equal(new Vector(-3, -4), -v);
			Vector turned = new Vector(1, 0).Rotate(Vector.ToRadians(90));
			Assert.Equal(0, turned.X, 9);
			Assert.Equal(1, turned.Y, 9);
			Assert.Equal(90, Vector.ToDegrees(turned.Rotation), 9);
			v.Rotation = 0;
			Assert.Equal(new Vector(5, 0), v);
			Vector p = Vector.FromPolar(2, Vector.ToRadians(180));
			Assert.Equal(-2, p.X, 9);
			Assert.Equal(new Vector(2, 0), new Vector(2, 5).GetProjection(new Vector(1, 0)));
			Assert.Equal(new Vector(1.5, -2), Vector.Parse("1.5; -2"));
		}

		[Fact]
		public void RectangleEdgesIntersectionAndUnion()
		{
			VectorRectangle r = new VectorRectangle(10, 20, -4, 6);
			VectorRectangle p = r.GetPositiveRectangle();
			Assert.Equal(new VectorRectangle(6, 20, 4, 6), p);
			Assert.Equal(new Vector(10, 26), p.BottomRight);
			Assert.Equal(new Vector(8, 23), p.Center);
			Assert.True(p.Contains(new Vector(7, 21)));
			Assert.False(p.Contains(new Vector(11, 21)));
			VectorRectangle other = new VectorRectangle(8, 22, 10, 10);
			Assert.Equal(new VectorRectangle(8, 22, 2, 4), p & other);
			Assert.Equal(VectorRectangle.Empty, p & new VectorRectangle(100, 100, 1, 1));
			Assert.Equal(new VectorRectangle(6, 20, 12, 12), VectorRectangle.Union(p, other));
			Assert.Equal(new VectorRectangle(7, 21, 2, 4), p.Shrink(1));
			Assert.Equal(new VectorRectangle(5, 19, 6, 8), p.Expand(1));
		}
	}
}
