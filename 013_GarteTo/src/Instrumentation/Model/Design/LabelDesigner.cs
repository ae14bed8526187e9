/*
 * Designs a Label. New labels start with a black solid fill and the text "Label". After the base
 * content is painted, a gray dotted frame is drawn around the label's bounds, rotated with the
 * element when its Angle is nonzero.
 */
#region Using directives

using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Geometry;
#endregion

namespace GarteTo.Instrumentation.Model.Design
{
    [ExcludeDocumentation]		// The documentation must be hidden
    [ComVisible(true)]
    public class LabelDesigner: SpecificRecangleDesigner
    {
        #region Properties
        Label Label
        {
            get { return Element as Label; }
        }
        #endregion Properties

        #region Methods
        public override void InitNew()
        {
            base.InitNew();
            Label.Fill = new SolidFill(Color.Black);
            Label.Text = "Label";
        }

        protected override void PaintContent(PaintArguments args, bool highlight)
        {
            base.PaintContent(args, highlight);
            RectangleElement re = Element as RectangleElement;
            if (re == null) return;
            VectorRectangle rect = re.Bounds;
            // A RectangleElement with zero width or height gets no frame; the later 0.001 check
            // also skips near-zero sizes.
            if (rect.Width == 0 || rect.Height == 0) return;

            args.Stream.BeginGroup();
            if (re.Angle != 0)
            {
                // The transform is applied inside the group so the frame follows the element's
                // rotation.
                args.Stream.Transform(re.TransformMatrix);
            }
            if (rect.Size.Width > 0.001 && rect.Size.Height > 0.001)
            {
                args.Stream.DrawRectangle(new SimpleStroke(LineStyle.Dot, Color.Gray, 1), Label.Bounds);
            }
            args.Stream.EndGroup();
        }
        #endregion Methods
    }
}
