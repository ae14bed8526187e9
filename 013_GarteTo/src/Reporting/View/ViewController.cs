/*
 * Abstract base for document view controllers: it defines the view operations a host calls
 * (painting, hit testing, scrolling, zooming, paging) and owns the document reference. It also
 * holds a screen DPI read once per process and an invalidation scheme in which Invalidate raises
 * NeedInvalidate at once, or only once when the outermost EndUpdate runs if BeginUpdate calls are
 * open. Sync copies client size, page and zoom from another controller inside one such block.
 */
using System;
using System.Collections.Generic;

using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using System.Drawing;

namespace GarteTo.Reporting.View
{
	internal abstract class ViewController
	{
		public const int MinMargin = 4;
		/// <summary>
		/// Scroll small step divisor and the zoom limits that derived controllers clamp to.
		/// </summary>
		public const int WheelStep = 2 * MinMargin;
		public const float MaxZoom = 100;
		public const float MinZoom = 0.1F;

        private static double screenDPI;

        private Document document;

        EventHandler needInvalidate;
        int updateCount;
        bool needInvalidateOnEndUpdate;

		public abstract Size ClientSize { get; set; }
		public abstract int PageNumber { get; set; }
		public abstract Zoom Zoom { get; set; }
		public abstract void Paint(Graphics g);

		public abstract VectorRectangle ObjectBounds2Screen(ReportControl control);
		public abstract Vector PointToScreen(Vector point);

		public abstract ReportControl GetObjectAt(Point point);

		public abstract void PanView(double dx, double dy);
		public abstract bool IsVisible(ReportControl control);
		public abstract void EnsureVisible(ReportControl control, bool alignTop);

		public abstract ViewController Clone();

		public abstract bool HScrollBarActive { get; }
		public abstract double HScrollBarMaximum { get; }
		public abstract double HScrollBarLarge { get; }
		public abstract double HScrollBarSmall { get; }
		public abstract double HScrollBarPosition { get; set; }

		public abstract bool VScrollBarActive { get; }
		public abstract double VScrollBarMaximum { get; }
		public abstract double VScrollBarLarge { get; }
		public abstract double VScrollBarSmall { get; }
		public abstract double VScrollBarPosition { get; set; }

		public abstract void ChangeZoom(Point center, double scale);
		public abstract void ZoomWindow(Rectangle rect);
		public abstract void ZoomIn(Point center);
		public abstract void ZoomOut(Point center);

		public abstract void PageDown();
		public abstract void PageUp();
		public abstract void PageHome();
		public abstract void PageEnd();
		public abstract void MouseWheel(Boolean upDownFlag);

        /// <summary>
        /// Starts from 96 DPI and replaces it with the screen's horizontal DPI when a screen
        /// Graphics can be created; any failure keeps 96.
        /// </summary>
        static ViewController()
        {
            screenDPI = 96;
            try
            {
                using (Graphics grfx = Graphics.FromHwnd(IntPtr.Zero))
                {
                    screenDPI = grfx.DpiX;
                }
            }
            catch
            {
            }
        }

        public ViewController(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// The copies run inside one update block so the three property changes produce at most one
        /// invalidation, after ClientSize and PageNumber are set and before the final Zoom takes
        /// effect.
        /// </summary>
        public void Sync(ViewController prevController)
        {
            this.BeginUpdate();

            try
            {
                this.ClientSize = prevController.ClientSize;
                this.PageNumber = prevController.PageNumber;
                this.Zoom = prevController.Zoom;
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public static double ScreenDPI
        {
            get { return screenDPI; }
        }

        /// <summary>
        /// Screen DPI divided by 300: 0.32 at 96 DPI, 0.48 at 144 DPI.
        /// </summary>
        public static double ScaleFactor
        {
            get { return screenDPI / 300.0; }
        }


        public Document Document
        {
            get { return document; }
        }

        public event EventHandler NeedInvalidate
        {
            add    { needInvalidate += value; }
            remove { needInvalidate -= value; }
        }

        public virtual Vector ScreenToPage(Vector point)
        {
            return new Vector();
        }

        /// <summary>
        /// The base returns null, so callers of the base behavior get no list at all.
        /// </summary>
        public virtual List<ReportControl> GetObjectsAt(Point point)
        {
            return null;
        }

        /// <summary>
        /// Nesting counter; each BeginUpdate needs a matching EndUpdate, and invalidations stay
        /// pending while it is above zero.
        /// </summary>
        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            updateCount--;

            // Only the outermost EndUpdate fires, and only when an invalidation was requested
            // meanwhile, so many changes cost one event.
            if (updateCount == 0 && needInvalidateOnEndUpdate)
            {
                needInvalidateOnEndUpdate = false;
                OnNeedInvalidate();
            }
        }

        public void Invalidate()
        {
            // The flag is set first so that inside an update block the request is remembered for
            // EndUpdate; outside one it is cleared and handled at once.
            needInvalidateOnEndUpdate = true;

            if (updateCount == 0)
            {
                needInvalidateOnEndUpdate = false;
                OnNeedInvalidate();
            }
        }

        /// <summary>
        /// Overrides run their own recalculation before calling this, so subscribers see up-to-date
        /// state.
        /// </summary>
        protected virtual void OnNeedInvalidate()
        {
            if (needInvalidate != null)
            {
                needInvalidate(this, EventArgs.Empty);
            }
        }

        public void EnsureVisible(ReportControl control)
        {
            EnsureVisible(control, false);
        }

        public void ZoomIn()
        {
            // Zooms about the client center, using integer halves of the width and height.
            ZoomIn(new Point(ClientSize.Width / 2, ClientSize.Height / 2));
        }

        public void ZoomOut()
        {
            ZoomOut(new Point(ClientSize.Width / 2, ClientSize.Height / 2));
        }
    }
}
