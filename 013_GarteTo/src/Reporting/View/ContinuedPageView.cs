/*
 * Lays out every page of a document in one vertical strip. Each page is centred on the widest
 * page, and pages are separated by a fixed gap in screen units. Page sizes are gathered once at
 * construction. Scrolling, page numbering, painting and hit testing all work from Origin, the
 * screen position of the strip's top-left corner. Each one walks the pages in order and adds each
 * page's scaled height plus the gap, so they all agree on where each page sits.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.View
{
    internal class ContinuedPageView : StandardViewController
    {
        #region Public Properties
        protected override Vector VisibleAreaSize { get { return wSize; } }
        protected override Vector VisibleAreaSizeToScreen
        {
            get
            {
                // Adds one gap per page, so three pages add 3 * 4 = 12 screen units to the scaled
                // strip height.
                return Size2Screen(VisibleAreaSize) + new Vector(0, 
                    pageGap * (Document.Pages.Count - 1) + pageGap);
            }
        }
        protected override Vector MaxPageSize { get { return mSize; } }
        
        public override double VScrollBarMaximum
        {
            get { return VScrollBarActive ? VisibleAreaSizeToScreen.Height : 0; }
        }
        
        public override double VScrollBarLarge { get { return ClientSize.Height * GetVScrollK(); } }
        public override double VScrollBarSmall { get { return ClientSize.Height / 8; } }
        public override double VScrollBarPosition
        {
            // At the top Origin.Y equals pageGap, so the position is the distance scrolled past
            // that point, scaled by GetVScrollK.
            get { return VScrollBarActive ? (pageGap - Origin.Y) * GetVScrollK() : 0; }
            set
            {
                if (!VScrollBarActive)
                    return;

                if (value < 0)
                    value = 0;
                if (value > VScrollBarMaximum)
                    value = VScrollBarMaximum;
                // Inverts the getter after clamping: a position of 0 puts Origin.Y back at
                // pageGap, leaving one gap above the first page.
                Origin = new Vector(Origin.X, pageGap - value / GetVScrollK());
            }
        }
        public override int PageNumber
        {
            get
            {
                // The current page is the one under the centre of the client area.
                VectorRectangle rect = new VectorRectangle(new Vector(0,0),
                    (Vector)ClientSize);

                return PageNumberByPoint(rect.Center);
            }
            set
            {
                if (PageNumber == value)
                    return;

                // Sums the scaled heights and gaps of the pages before the target, then places the
                // target's top pageGap below the client top. For example, value 2 with scaled
                // heights 100 and 120 gives dy = 228 and Origin.Y = -224.
                double dy = 0;
                for (int i = 0; i < value; i ++)
                    dy += Size2Screen(Document.Pages[i].Size).Height + pageGap;

                Origin = new Vector(Origin.X, -dy + pageGap);
            }
        }
        #endregion

        #region Construction

        public ContinuedPageView(Document document) : base(document)
        {
            this.CalculateWholeSize();
        }

        
        #endregion

		public override ViewController Clone()
		{
			// The constructor recomputes the sizes, and copying client size, zoom and origin makes
			// the clone show the same region.
			ContinuedPageView view = new ContinuedPageView(Document);
			view.ClientSize = this.ClientSize;
			view.Zoom = this.Zoom;
			view.Origin = this.Origin;

			return view;
		}


		/// <summary>
		/// A constant hash stays consistent with Equals, which compares zoom and origin, and these
		/// can change after the view is stored.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		public override bool Equals(object o)
		{
			if (!(o is ContinuedPageView))
				return false;
			ContinuedPageView view = o as ContinuedPageView;

			// Client size is not compared, so two views of different window sizes can be equal.
			return view.Zoom.Scale == this.Zoom.Scale && 
				view.Zoom.Mode == this.Zoom.Mode &&
				view.Origin == this.Origin &&  
				view.Document == this.Document;
		}


        /// <summary>
        /// wSize takes the widest width and the sum of all heights without gaps. mSize takes the
        /// largest width and the largest height separately. For example, pages 210x297 and 297x210
        /// give wSize (297, 507) and mSize (297, 297).
        /// </summary>
        private void CalculateWholeSize()
        {
            wSize = new Vector(0, 0);
            mSize = new Vector(0, 0);
            foreach (Page page in Document.Pages)
            {
                wSize.X = Math.Max(wSize.X, page.Size.X);
                wSize.Y += page.Size.Y;
                mSize.X = Math.Max(mSize.X, page.Size.X);
                mSize.Y = Math.Max(mSize.Y, page.Size.Y);
            }
        }

        public override void Paint(Graphics g)
        {
            Vector origin = this.Origin;
            VectorRectangle clientScreen = new VectorRectangle(0, 0, ClientSize.Width, ClientSize.Height);
            foreach (Page page in Document.Pages)
            {
                // The centring offset is half the gap between the widest page width and this
                // page's width, in page units.
                double x = (VisibleAreaSize.Width - page.Size.Width) / 2;
                VectorRectangle pageBoundsOnScreen = new VectorRectangle(origin + Size2Screen(new Vector(x, 0)), Size2Screen(page.Size));

                // рисуем только то, что видно
                if ((clientScreen & pageBoundsOnScreen).IsEmpty == false)
                {
                    // The container restores the unit and transforms afterwards, so each page
                    // starts from the caller's graphics state.
                    GraphicsContainer container = g.BeginContainer();
                    g.PageUnit = GraphicsUnit.Document;

                    // The screen origin is converted with ScaleFactor before zoom is applied. The
                    // later centring translation is in page units, so it is scaled by zoom.
                    g.TranslateTransform((float)(origin.X / ScaleFactor), (float)(origin.Y / ScaleFactor));
                    g.ScaleTransform((float)this.Zoom.Scale, (float)this.Zoom.Scale);
                    g.TranslateTransform((float)x, 0);

                    Brush brush = Brushes.White;
                    Pen pen = new Pen(Color.Black, 1 / g.DpiX);

                    RectangleF rc = (RectangleF)page.Bounds;
                    g.FillRectangle(brush, 0, 0, rc.Width, rc.Height);
                    g.DrawRectangle(pen, 0, 0, rc.Width, rc.Height);
                    page.Paint(new PaintArguments(g, (VectorRectangle)Rectangle.Empty));

                    pen.Dispose();

                    g.EndContainer(container);
                }
                // Advances for every page, drawn or not, so later pages keep their place in the
                // strip.
                origin.Y += pageBoundsOnScreen.Height + pageGap;
            }
        }

        public override bool VScrollBarActive
        {
            get
            {
                // ClientSize - размер клиентской части контрола, а
                // VisibleAreaSizeToScreen - размер клиентской части контрола + размер зазоров
                // между листов + зазор в начале и конце отчет (pageGap/2)
                return ClientSize.Height - pageGap < this.VisibleAreaSizeToScreen.Y && ClientSize.Height > 0;
            }
        }

        /// <summary>
        /// Maps the scrollable range, which is the strip height minus the client height plus two
        /// gaps, onto the scrollbar maximum. It is 0 while the scrollbar is inactive, and the
        /// result is never negative.
        /// </summary>
        private double GetVScrollK()
        {
            return Math.Max(VScrollBarMaximum / (this.VisibleAreaSizeToScreen.Height - ClientSize.Height + 2 * pageGap), 0);
        }

        #region Page/Object Coordinates
        /// <summary>
        /// Repeats the layout walk from Paint, so the rectangle matches where the page was drawn. A
        /// page not in the document gives an empty rectangle.
        /// </summary>
        public VectorRectangle PageBoundsToScreen(Page page)
        {
            VectorRectangle rect;
            Vector origin = this.Origin;

            foreach(Page p in Document.Pages)
            {
                double x = (VisibleAreaSize.Width - p.Size.Width) / 2;
                rect = new VectorRectangle(origin + Size2Screen(new Vector(x, 0)), Size2Screen(p.Size));

                if (p == page)
                    return rect;
                origin.Y += rect.Height + pageGap;
            }

            return new VectorRectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Returns the page before the first page whose top is below the point, so a point in a gap
        /// belongs to the page above. Points above the strip give 0, and points past the last top
        /// give the last page.
        /// </summary>
        private int PageNumberByPoint(Vector point)
        {
            Vector origin = this.Origin;

            foreach(Page page in Document.Pages)
            {
                VectorRectangle bounds = new VectorRectangle(origin, Size2Screen(page.Size));
                if (point.Y < bounds.Top)
                    return Math.Max(Document.Pages.IndexOf(page) - 1, 0);
                origin.Y += bounds.Height + pageGap;
            }
            return Document.Pages.Count - 1;
        }
        
        public override Vector PointToScreen(Vector point)
        {
            return Size2Screen(point);
        }

        public override VectorRectangle ObjectBounds2Screen(ReportControl control)
        {
            if (control == null)
                throw ExceptionBuilder.ArgumentNull("control");

            if (control is Page)
                return PageBoundsToScreen(control as Page);

            // Scales the page-relative bounds to screen, then shifts them by the screen location
            // of the control's page.
            VectorRectangle bounds = (VectorRectangle) control.PageBounds;
            bounds.Size = Size2Screen(bounds.Size);
            bounds.Location = Size2Screen(bounds.Location);
            bounds.Location += PageBoundsToScreen(control.Page).Location;
            return bounds;
        }

        private Vector Point2Page(Vector point, Page page)
        {
            // Reverses the screen mapping: subtracts the page's screen location, then divides by
            // ScaleFactor and zoom.
            return (point - PageBoundsToScreen(page).Location) / ScaleFactor / this.Zoom.Scale;
        }

        private Page GetPageAt(Point point)
        {
            // Because PageNumberByPoint clamps, a point outside the strip still resolves to the
            // first or last page.
            return Document.Pages[PageNumberByPoint((Vector)point)];
        }
        
        public override ReportControl GetObjectAt(Point point)
        {
            Page page = GetPageAt(point);
            PointF pp = (PointF)Point2Page((Vector)point, page);
            return page.ControlAt(pp);
        }

        public override System.Collections.Generic.List<ReportControl> GetObjectsAt(Point point)
        {
            System.Collections.Generic.List<ReportControl> lst = new System.Collections.Generic.List<ReportControl>();
            Page page = GetPageAt(point);
            GetControlsAtPoint(page, lst, Point2Page((Vector)point, page));
            return lst;
        }

        public override bool IsVisible(ReportControl control)
        {
            VectorRectangle rect = ObjectBounds2Screen(control);
            VectorRectangle r2 = new VectorRectangle(new Vector(0, 0), (Vector)ClientSize);
            return (r2 & rect).IsEmpty == false;
        }
        
        public override void EnsureVisible(ReportControl control, bool alignTop)
        {
            MakeVisible(control, alignTop);
        }
        #endregion
        
        #region Scrolling
        protected override int GapHeight(Point center)
        {
            // Counts one gap for each page above the page at the point. For example, a centre on
            // index 2 gives 8.
            return PageNumberByPoint((Vector)center) * pageGap;
        }

        public override void PageUp()
        {
            // Each step moves 90% of the client height, so a tenth of the previous view stays
            // visible.
            Origin += new Vector(0, ClientSize.Height * 9 / 10);
        }

        public override void PageDown()
        {
            Origin -= new Vector(0, ClientSize.Height * 9 / 10);
        }

        public override void PageHome()
        {
            // Places the current page's top pageGap below the client top.
            Origin -= new Vector(0, PageBoundsToScreen(CurrentPage).Top - pageGap);
        }

        public override void PageEnd()
        {
            // Places the current page's bottom pageGap above the client bottom.
            Origin -= new Vector(0, PageBoundsToScreen(CurrentPage).Bottom - ClientSize.Height + pageGap);
        }

        public override void MouseWheel(bool upDownFlag)
        {
            // A true flag scrolls up by an eighth of the client height, the same step as
            // VScrollBarSmall.
            if (upDownFlag)
                Origin += new Vector(0, ClientSize.Height / 8);
            else
             	Origin -= new Vector(0, ClientSize.Height / 8);
        }
        #endregion
        
        #region Fields
        private Vector wSize = new Vector(0, 0);        // размер окна на экране
        private Vector mSize = new Vector(0, 0);        // максимальная ширина, высота страницы

        /// <summary>
        /// The gap is added to scaled heights, so it stays the same at every zoom.
        /// </summary>
        private const int pageGap = 4;      // зазор между страницами
        #endregion
  
    }
}
