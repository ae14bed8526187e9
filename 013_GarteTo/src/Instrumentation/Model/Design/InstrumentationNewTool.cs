using System;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Model;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Framework.Geometry;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GarteTo.Instrumentation.Model.Design
{
    /// <summary>
    /// Provides functionality for adding new <see cref="Element"/> to the <see cref="Document"/>.
    /// </summary>
    [ComVisible(true)]
    [ExcludeDocumentation]
    public class InstrumentationNewTool : NewElementTool
    {
        /// <summary>Initializes a new instance of <see cref="InstrumentationNewTool"/> class.</summary>
        /// <param name="manager">One of the <see cref="ViewManager"/> classes instance to handle.</param>
        /// <param name="elementType">Type of <see cref="Element"/> being handled.</param>
        public InstrumentationNewTool(ViewManager manager, Type elementType) : base(manager, elementType)
        {
        }

        /// <summary>
        /// Gets the <see cref="Instrument"/>.
        /// </summary>
        protected Instrument Instrument
        {
            get
            {
                // Null when the view does not show an element or that element is not an
                // Instrument; Paint then skips the instrument overlay.
                if (Manager.View is ElementView)
                    return (Manager.View as ElementView).Element as Instrument;
                else
                    return null;
            }
        }

        /// <summary>
        /// Raises the <see cref="ViewManager.MouseDown"/> event.
        /// </summary>
        /// <param name="args"><see cref="MouseArguments"/> object containing event arguments.</param>
        public override void MouseDown(MouseArguments args)
        {
            // Other buttons are not passed to the base tool, so only a left press starts placing
            // an element.
            if (args.Button == MouseButtons.Left)
                base.MouseDown(args);
        }

        /// <summary>
        /// Renders the <see cref="ViewManager"/> content.
        /// </summary>
        /// <param name="args">A <see cref="PaintArguments"/> object containing event data.</param>
        public override void Paint(PaintArguments args)
        {
            // Base painting comes first so the instrument designer's drawing lands on top of it.
            base.Paint(args);
            IElementDesignerHost host = (IElementDesignerHost)Manager.GetService(typeof(IElementDesignerHost));
            // If either the host service or the instrument is missing, the overlay is skipped.
            if (host != null && Instrument != null)
                (host.GetDesigner(Instrument) as InstrumentationElementDesigner).Paint(args, Manager.View, false);
        }
    }
}
