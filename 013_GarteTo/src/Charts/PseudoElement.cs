using GarteTo.Charts.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Instrumentation.Model;

using GarteTo.Framework.Model;

namespace GarteTo.Charts
{
    /// <summary>
    /// Base class for psedo elements
    /// </summary>
    [ComVisible(true)]
    public abstract class PseudoElement: Element
    {
        private Color color = Color.Transparent;
        private Stroke stroke = Stroke.Empty;
        private VectorRectangle area = VectorRectangle.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PseudoElement"/> class.
        /// </summary>
        protected PseudoElement()
        {
        }

        public Color Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }

        public VectorRectangle Area
        {
            get
            {
                return area;
            }

            set
            {
                area = value;
            }
        }

        /// <summary>
        /// This always returns a solid fill of Color, built anew on each read. Assigned values are
        /// discarded.
        /// </summary>
        public Fill Fill
        {
            get
            {
                return new SolidFill(Color);
            }
            set
            {
            }
        }

        /// <summary>
		/// Gets the color of the fill modified by the given factor.
        /// </summary>
        /// <param name="fill">The fill.</param>
        /// <param name="k">The k.</param>
        protected Color GetModifiedColor(Fill fill, double k)
        {
            Color modifiedColor = Color.Transparent;
            // A null fill gives Transparent.
            if(fill != null)
            {
                Color color = fill.GetReplaceColor();
                modifiedColor = GetModifiedColor(color, k);
            }
            return modifiedColor;
        }

        /// <summary>
        /// Channels are scaled and truncated, so k of 0.5 turns (200, 100, 50) into (100, 50, 25).
        /// Alpha is taken from this element's Color, not from the argument. A k above 1 can push a
        /// channel past 255, which FromArgb rejects.
        /// </summary>
        protected Color GetModifiedColor(Color color, double k)
        {
			return Color.FromArgb(Color.A,
				(int)((color.R) * k),
				(int)((color.G) * k),
				(int)((color.B) * k));
        }

        /// <summary>
		/// Gets the argument modified stroke with specific color.
        /// </summary>
        /// <param name="stroke">The stroke.</param>
        /// <param name="k">The k.</param>
        protected Stroke GetModifiedStroke(Stroke stroke, double k)
        {
            Stroke modifiedStroke = stroke;
            // Only a SimpleStroke is recoloured; any other stroke is returned as the same
            // instance.
            if (stroke is SimpleStroke)
            {
                SimpleStroke simpleStroke = (SimpleStroke)stroke;
                modifiedStroke = new SimpleStroke(simpleStroke.Style, GetModifiedColor(simpleStroke.Color, k), simpleStroke.Width);
            }
            return modifiedStroke;
        }
    }
}
