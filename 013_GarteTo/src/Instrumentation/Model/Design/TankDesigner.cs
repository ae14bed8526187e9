/*
 * Designer for Tank elements: when the element is highlighted, it redraws the tank's outline with
 * the highlight fill by reusing the tank's own painter.
 */
using GarteTo.Framework.Drawing;
using static GarteTo.Instrumentation.Model.ElementPainter;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Geometry;
 
namespace GarteTo.Instrumentation.Model.Design
{
    /// <exclude/>
#pragma warning disable 1591
    [GarteTo.Framework.ExcludeDocumentation]
    public class TankDesigner : ScaleElementDesigner
    {
        Tank Tank
        {
            get { return this.Element as Tank; }
        }

        protected override void PaintContent(PaintArguments args, bool highlight)
        {
            // Nothing is painted when the element is not highlighted.
            if (highlight)
            {
                GraphicStream stream = args.Stream;
                GarteTo.Framework.Drawing.Fill fill = GetHighlightFill();
                TankPainter painter = TankPainter.CreateTankPainter(this.Tank);
                // CreateTankPainter can return null for a tank it has no painter for; the
                // highlight is then skipped.
                if (painter != null)
                    painter.DrawTank(stream, fill);
            }
        }
    }
#pragma warning restore 1591
}
