/*
 * Draws an element view and, on top of it, a red dashed rectangle from the origin that shows the
 * size of the hosting control.
 */
using System.Windows.Forms;
using System.Drawing;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Drawing;


namespace GarteTo.Instrumentation.Windows.Forms.Design
{
	[GarteTo.Framework.ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
	public class InstrumentView : ElementView
	{
		public InstrumentView(IElement element, ViewManager manager)
            : base(element, manager)
		{
		}

		Vector controlSize = Vector.Empty;
        [System.ComponentModel.Browsable(false)]
		public Vector ControlSize
		{
			get { return controlSize; }
			set
			{
				// Repainting is requested only when the size actually changes and a manager is
				// attached.
				if (controlSize != value)
				{
					controlSize = value;
					if (Manager != null)
					{
						Manager.Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Paints content by specified graphics surface.
		/// </summary>
		/// <param name="args">The args.</param>
		public override void PaintContent(PaintArguments args)
		{
			base.PaintContent(args);

			// Converts from screen to document units: if DocumentDPI is twice ScreenDPI, a 200×100
			// control draws as 400×200.
			Vector size = ControlSize * DocumentDPI / ScreenDPI;

			args.Stream.DrawRectangle(new SimpleStroke(LineStyle.Dash, Color.Red, 1),
				new VectorRectangle(Vector.Empty, size));
		}
	}
}
