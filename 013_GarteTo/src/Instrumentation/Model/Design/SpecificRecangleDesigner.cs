/*
 * Paints the design-time highlight for a rectangle element. When highlighting is on and the
 * element is a RectangleElement with nonzero bounds, it fills and outlines those bounds with the
 * highlight fill and stroke, rotated by the element's matrix when it has an angle.
 */
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SpecificRecangleDesigner : RectangleElementDesigner
	{
		private RectangleElement RectangleElement
		{
			get { return Element as RectangleElement; }
		}

		protected override void PaintContent(PaintArguments args, bool highlight)
		{
			if (highlight)
			{
				RectangleElement element = RectangleElement;
				if (element != null)
				{
					VectorRectangle bounds = element.Bounds;
					if (bounds.Width != 0 && bounds.Height != 0)
					{
						args.Stream.BeginGroup();

						if (element.Angle != 0)
							args.Stream.Transform(element.TransformMatrix);

						Vector size = bounds.Size;
						// Bounds that are nonzero but tiny, such as 0.0005 wide, pass the check
						// above but are not drawn.
						if (size.Width > 1.0E-3 && bounds.Size.Height > 1.0E-3)
						{
							args.Stream.FillRectangle(GetHighlightFill(), bounds);
							args.Stream.DrawRectangle(GetHighlightStroke(), bounds);
						}

						// Runs whether or not the rectangle was drawn, so the BeginGroup above is
						// always closed.
						args.Stream.EndGroup();
					}
				}
			}
		}
	}
}
