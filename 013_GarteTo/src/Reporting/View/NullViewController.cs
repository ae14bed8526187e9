/*
 * Stands in as a view controller when there is no report: it paints a localized "No report"
 * message centred in its client area and otherwise answers with neutral values. Page number and
 * zoom setters discard what they are given, both scroll bars report as inactive with zero ranges,
 * and hit testing finds nothing. The only state is clientSize, and changing it invalidates the
 * view so the message is centred again. ObjectBounds2Screen is the one member that throws instead
 * of returning a neutral value.
 */
using System.Drawing;
using System.Collections.Generic;

using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.View
{
    /// <summary>
    /// <para lang="en">
    /// <para>Does nothing.</para>
    /// 
    /// <para>It draws blank page.</para>
    /// </para>
    /// 
    /// <para lang="ru">
    /// <para>Ничего не делает</para>
    /// 
    /// Отображает пустую страницу.
    /// </para>
    /// </summary>
    internal class NullViewController : ViewController
    {
		private Size clientSize;

		public NullViewController(): base(null)
		{
		}

        /// <summary>
        /// <para lang="en">Paints null view controller.</para>
        /// <para lang="ru">Отрисовывает null view controller.</para>
        /// </summary>
        /// <param name="g">
        /// <para lang="en">The <see cref="Graphics"/> to draw.</para>
        /// <para lang="ru">Устройство отображения.</para>
        /// </param>
        public override void Paint(Graphics g)
        {
            // A new font and format are made on each paint and disposed at the end of it.
            using (Font fnt = new Font("Arial", 12))
            {
                using (StringFormat fmt = new StringFormat()) 
                {
                    // Centring both ways puts the text in the middle of the rectangle from (0,0)
                    // of ClientSize; with a 400x300 client the text is centred at (200,150).
                    fmt.Alignment = StringAlignment.Center;
                    fmt.LineAlignment = StringAlignment.Center;
                    g.DrawString(
                        Language.CurrentLanguage.GetString("Reporting.View", "Noreport", "No report"), 
                        fnt, 
                        SystemBrushes.ActiveCaptionText, 
                        new RectangleF(new Point(0, 0), this.ClientSize), 
                        fmt
                        );
                }
            }
        }

		public override Size ClientSize
		{
			get
			{
				return clientSize;
			}
			set 
			{
				// Only a real change invalidates, so setting the same size again causes no
				// repaint.
				if (clientSize != value)
				{
					clientSize = value;
					Invalidate();
				}
			}
		}

		public override int PageNumber
		{
			get
			{
				// Always page 0; the setter drops the value, so paging calls have no effect.
				return 0;
			}
			set
			{
				
				//ignore
			}
		}

		public override Zoom Zoom
		{
			get
			{
				// A new WholePage zoom is returned on each read, and any assigned zoom is ignored.
				return new Zoom(ZoomMode.WholePage);
			}
			set
			{
				//ignore
			}
		}

		public override void PanView(double dx, double dy)
		{
			//ignore
		}

        public override ViewController Clone()
        {
            // The clone starts with an empty ClientSize, because the size is not copied.
            return new NullViewController();
        }

        /// <summary>
        /// Equality ignores clientSize, so any two instances are equal; the constant hash keeps
        /// GetHashCode consistent with that.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object o)
        {
            return o is NullViewController; 
        }

        #region Methods to find object

        public override Vector PointToScreen(Vector point)
        {
            // Every point maps to the origin.
            return new Vector(0, 0);
        }

        public override VectorRectangle ObjectBounds2Screen(ReportControl control)
        {
            // Unlike the other lookups, this throws instead of returning an empty result.
            throw ReportingExceptionBuilder.OperationIsNotSupported("NullViewController");
        }

        public override List<ReportControl> GetObjectsAt(Point point)
        {
            // Returns null, not an empty list, so callers have to handle null.
            return null;
        }

        public override ReportControl GetObjectAt(Point point)
		{
			return null;
		}

        public override bool IsVisible(ReportControl control)
        {
            return false;
        }

        #endregion

        #region IScrollableController Members

        public override void EnsureVisible(ReportControl control, bool alignTop)
        {
        }

        /// <summary>
        /// Both bars report inactive, with zero maximum, steps and position; the position setters
        /// ignore their values.
        /// </summary>
        public override bool HScrollBarActive
        {
            get { return false; }
        }

        public override double HScrollBarMaximum
        {
            get { return 0; }
        }

        public override double HScrollBarLarge
        {
            get { return 0; }
        }

        public override double HScrollBarSmall
        {
            get { return 0; }
        }

        public override double HScrollBarPosition
        {
            get { return 0; }
            set { }
        }

        public override bool VScrollBarActive
        {
            get { return false; }
        }

        public override double VScrollBarMaximum
        {
            get { return 0; }
        }

        public override double VScrollBarLarge
        {
            get { return 0; }
        }

        public override double VScrollBarSmall
        {
            get { return 0; }
        }

        public override double VScrollBarPosition
        {
            get { return 0; }
            set { }
        }

        #endregion

        #region IZoomableController Members

        /// <summary>
        /// Zoom and paging commands do nothing, so Zoom stays WholePage and PageNumber stays 0.
        /// </summary>
        public override void ChangeZoom(Point center, double scale)
        {
        }

        public override void ZoomWindow(Rectangle rect)
        {
        }

        public override void ZoomIn(Point center)
        {
        }
        public override void ZoomOut(Point center)
        {
        }

        #endregion

        #region ISteppable Members

        public override void PageDown()
        {
        }

        public override void PageUp()
        {
        }

        public override void PageHome()
        {
        }

        public override void PageEnd()
        {
        }

        #endregion

        public override void MouseWheel(bool upDownFlag)
        {
        }
    }
};
