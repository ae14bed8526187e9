/*
 * Designer for LinearLevel elements that draws a highlight of the level's shape using the
 * designer's highlight fill and stroke. When highlight is false, this override draws nothing.
 */
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Instrumentation.Model.Drawing;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <summary>
    /// Defines design capabilities for <see cref="GarteTo.Instrumentation.Model.LinearLevel"/> element.
    /// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
    public class LinearLevelDesigner : ScaleElementDesigner
    {
		LinearLevel LinearLevel
		{
			get
			{
				// Null if the designed element is not a LinearLevel.
				return Element as LinearLevel;
			}
		}

		protected override void PaintContent(PaintArguments args, bool highlight)
		{
			if (highlight)
			{
				Fill fill = GetHighlightFill();
				Stroke stroke = GetHighlightStroke();
				ElementPainter.LinearLevelPainter painter = ElementPainter.LinearLevelPainter.CreateLinearLevelPainter(LinearLevel);
				// The painter factory can return null, in which case no highlight is drawn.
				if (painter != null)
					painter.DrawLinearLevel(args.Stream, fill, stroke);
			}
		}
	}
}
