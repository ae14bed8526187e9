/*
 * Shared zoom, origin and horizontal scrolling logic for views that show a document scaled onto a
 * client area. The zoom is stored as a mode plus a scale; in the page-width and whole-page modes
 * the scale is recomputed from the client size on every invalidation. Every state change goes
 * through Invalidate, and the overridden OnNeedInvalidate recalculates the zoom and then the
 * origin before raising the repaint event, so the origin is re-centered or clamped after each
 * change. Subclasses supply the visible area size in document and screen units, the page number
 * and the vertical scroll logic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using GarteTo.Reporting.Components;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.View
{
	internal abstract class StandardViewController : ViewController
	{
		/// <summary>
		/// Client area size in screen pixels; the zoom and origin calculations all derive from it.
		/// </summary>
		private Size clientSize;

		private ZoomMode zoomMode = ZoomMode.PageWidth;
		private double zoomScale = 1;

		/// <summary>
		/// Screen position of the document's top-left corner; starts one margin in from the client
		/// corner.
		/// </summary>
		private Vector origin = new Vector(MinMargin, MinMargin);

		public StandardViewController(Document document)
            : base(document)
		{
		}

        /// <summary>
        /// Null when there are no pages or PageNumber is past the last page, so callers must handle
        /// a missing page.
        /// </summary>
        protected Page CurrentPage
		{
			get
			{
				if (Document.Pages != null
					&& Document.Pages.Count != 0
					&& Document.Pages.Count > PageNumber)
				{
					return Document.Pages[PageNumber];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Falls back to the visible area when there is no current page; whole-page zoom fits this
		/// size.
		/// </summary>
		protected virtual Vector MaxPageSize
		{
			get { return CurrentPage != null ? CurrentPage.Size : VisibleAreaSize; }
		}

		public override Size ClientSize
		{
			get { return clientSize; }
			set
			{
				if (clientSize != value)
				{
					clientSize = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// A change is detected when the mode differs, or in Scale mode when the scale differs; in
		/// the fit modes the incoming scale is ignored because CalculateZoom recomputes it on
		/// invalidation.
		/// </summary>
		public override Zoom Zoom
		{
			get { return new Zoom(zoomMode, zoomScale); }
			set
			{
				if (zoomMode != value.Mode || 
					zoomMode == ZoomMode.Scale && zoomScale != value.Scale)
				{
					zoomMode = value.Mode;
					if (zoomMode == ZoomMode.Scale)
					{
						ChangeZoomScale(value.Scale);
					}
					Invalidate();
				}
			}
		}

		public Vector Origin
		{
			get { return origin; }
			set 
			{
				if (origin != value)
				{
					origin = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The shift is applied unconditionally; the invalidation then runs CalculateOrigin, which
		/// may re-center or clamp it.
		/// </summary>
		public override void PanView(double dx, double dy)
		{
			origin += new Vector(dx, dy);
			Invalidate();
		}

		//.............................................................

		protected void MakeVisible(ReportControl control, Boolean alignTop)
		{
			// The update block merges both Origin assignments into one invalidation at EndUpdate,
			// where CalculateOrigin can still adjust the final origin.
			Vector newOrigin = this.Origin;
			BeginUpdate();
			try
			{
				VectorRectangle bounds = this.ObjectBounds2Screen(control);
				VectorRectangle clientBounds = new VectorRectangle(new Vector(0, 0), (Vector)this.ClientSize);

				// Each overflow past an edge moves the origin by exactly that amount, e.g. a
				// bottom at 650 in a 600-high client lifts the view by 50.
				if (bounds.Bottom > clientBounds.Bottom)
				{
					newOrigin.Y -= bounds.Bottom - clientBounds.Bottom;
				}
                if (bounds.Right > clientBounds.Right)
                {
                    newOrigin.X -= bounds.Right - clientBounds.Right;
                }

                bounds = this.ObjectBounds2Screen(control);
                if (bounds.Top < clientBounds.Top)
				{
					newOrigin.Y -= bounds.Top - clientBounds.Top;
				}
				if (bounds.Left < clientBounds.Left)
				{
					newOrigin.X -= bounds.Left - clientBounds.Left;
				}
				
				this.Origin = newOrigin;

				bounds = this.ObjectBounds2Screen(control);
				// With alignTop the control's top is placed one margin below the client top and
				// the view is pushed back to the left margin.
				if (alignTop)
				{
					newOrigin.Y -= bounds.Top - MinMargin;
					newOrigin.X = MinMargin;
				}
				
				this.Origin = newOrigin;
			}
			finally
			{
				this.EndUpdate();
			}
		}

		public Vector Size2Screen(Vector size)
		{
			// Document size to screen pixels: at 96 DPI (ScaleFactor 0.32) and zoom 2, a width of
			// 1000 becomes 640.
			return size * ScaleFactor * Zoom.Scale;
		}

		private void CalculateOrigin()
		{
			// Content narrower than the client is centered: client 1000 and content 600 give X =
			// 500 - 300 = 200. Otherwise X is clamped between client - margin - content and
			// MinMargin, e.g. client 500 and content 1000 allow -504 to 4.
			if (this.ClientSize.Width - MinMargin > VisibleAreaSizeToScreen.X)
			{
				origin.X = ClientSize.Width / 2 - VisibleAreaSizeToScreen.X / 2;
			}
			else
			{
				origin.X = System.Math.Min(MinMargin, this.Origin.X);
				origin.X = System.Math.Max(ClientSize.Width - MinMargin - VisibleAreaSizeToScreen.X,
					this.Origin.X);
			}

			if (this.ClientSize.Height - MinMargin > VisibleAreaSizeToScreen.Y)
			{
				origin.Y = ClientSize.Height / 2 - VisibleAreaSizeToScreen.Y / 2;
			}
			else
			{
				origin.Y = System.Math.Min(MinMargin, this.Origin.Y);
				origin.Y = System.Math.Max(ClientSize.Height - MinMargin - VisibleAreaSizeToScreen.Y,
					this.Origin.Y);
			}
		}

		private void CalculateZoom()
		{
			switch (zoomMode)
			{
				case ZoomMode.PageWidth:
					// Fits the visible width within the margins: at ScaleFactor 0.32, client width
					// 808 and area width 2500 give 800 / 2500 / 0.32 = 1. The result is then
					// clamped to MinZoom..MaxZoom.
					ChangeZoomScale((ClientSize.Width - 2 * MinMargin) / VisibleAreaSize.Width /
						ScaleFactor);
					break;
				case ZoomMode.WholePage:
					ChangeZoomScale(Math.Min(
						(ClientSize.Width - 2 * MinMargin) / MaxPageSize.Width / ScaleFactor,
						(ClientSize.Height - 2 * MinMargin) / MaxPageSize.Height / ScaleFactor));
					break;
				default:
					break;
			}

			if (zoomScale < MinZoom)
			{
				zoomScale = MinZoom;
			}
			if (zoomScale > MaxZoom)
			{
				zoomScale = MaxZoom;
			}
		}

		/// <summary>
		/// Zoom must be computed before the origin because centering and clamping use the scaled
		/// content size.
		/// </summary>
		protected override void OnNeedInvalidate()
		{
			this.CalculateZoom();
			this.CalculateOrigin();
			base.OnNeedInvalidate();
		}

		public override bool HScrollBarActive
		{
			get { return ClientSize.Width - MinMargin < VisibleAreaSizeToScreen.X && ClientSize.Width > 0; }
		}

		public override double HScrollBarMaximum
		{
			get
			{
				if (HScrollBarActive)
				{
					return ClientSize.Width;
				}
				else
				{
					return 0;
				}
			}
		}

		private double GetHScrollK()
		{
			// Maps the origin's travel onto 0..client width: client 500, content 1000 give K = 500
			// / 508, so origin 4 is position 0 and origin -504 is position 500.
			return System.Math.Max(this.ClientSize.Width / (VisibleAreaSizeToScreen.Width - ClientSize.Width + 2 * MinMargin), 0);
		}

		public override double HScrollBarLarge
		{
			get { return ClientSize.Width * GetHScrollK(); }
		}

		public override double HScrollBarSmall
		{
			get { return ClientSize.Width / WheelStep; }
		}

		public override double HScrollBarPosition
		{
			get
			{
				if (HScrollBarActive)
				{
					return (MinMargin - origin.X) * GetHScrollK();
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if (HScrollBarActive)
				{
					if (value < 0)
					{
						value = 0;
					}
					if (value > HScrollBarMaximum)
					{
						value = HScrollBarMaximum;
					}
					// The position is clamped to 0..maximum and converted back through the same K
					// to an origin.
					Origin = new Vector(MinMargin - value / GetHScrollK(), Origin.Y);
				}
			}
		}

		protected virtual int GapHeight(Point center)
		{
			return 0;
		}

		/// <summary>
		/// Fit modes anchor the rescale at the top-left margin point.
		/// </summary>
		private void ChangeZoomScale(double newZoomScale)
		{
			ChangeZoomScale(new Point(MinMargin, MinMargin), newZoomScale);
		}

		/// <summary>
		/// Keeps the screen point under center fixed: origin' = center - (center - origin) * new /
		/// old, e.g. center 100, origin 4, scale 1 to 2 gives -92. Zoom.Scale is read before
		/// zoomScale is replaced, and the gap height is added and removed around the rescale.
		/// </summary>
		protected virtual void ChangeZoomScale(Point center, double newZoomScale)
		{
			int gapHeight = GapHeight(center);
			origin.Y += gapHeight;
			origin = (Vector)center
				- (new Vector(center) - Origin) * (newZoomScale / Zoom.Scale);
			zoomScale = newZoomScale;
			origin.Y -= gapHeight;
		}

		public override void ChangeZoom(Point center, double scale)
		{
			zoomMode = ZoomMode.Scale;
			ChangeZoomScale(center, scale);
			Invalidate();
		}

		public override void ZoomWindow(Rectangle rect)
		{
			int gapHeight = GapHeight((Point)new VectorRectangle(rect).Center);
			// The larger of the width and height ratios makes the whole rectangle fit: a 200x100
			// rectangle in an 800x600 client gives 0.25, i.e. four times the zoom. It is capped so
			// the result never exceeds MaxZoom.
			double scaleFactor = Math.Max(rect.Width / (double)ClientSize.Width,
				rect.Height / (double)ClientSize.Height);
			if (Zoom.Scale / scaleFactor > MaxZoom)
			{
				scaleFactor = Zoom.Scale / MaxZoom;
			}
			origin.Y += gapHeight;
			// Shifts and rescales the origin so the rectangle's center lands at the client center.
			origin = (origin - new Vector(rect.Location)) / scaleFactor
				+ (Vector)ClientSize / 2 - (Vector)rect.Size / 2 / scaleFactor;
			origin.Y -= gapHeight;
			zoomMode = ZoomMode.Scale;
			zoomScale = this.Zoom.Scale / scaleFactor;
			Invalidate();
		}

		/// <summary>
		/// Depth-first search that appends matches in place; a container is tested against its
		/// bounds stretched 45 units upward and added before its children. Its children are
		/// searched with the point moved into the container's local coordinates.
		/// </summary>
		internal void GetControlsAtPoint(IContainerControl containerControl, List<ReportControl> lst, Vector pt)
		{
			foreach(ReportControl control in containerControl.Controls)
			{
				if(!(control is IContainerControl))
				{
					if (control.ControlAt((PointF)pt) != null)
					{
						lst.Add(control);
					}
				}
				else
				{
					IContainerControl container = control as IContainerControl;
					VectorRectangle bounds = control.Bounds;
					bounds.Y -= 45;
					bounds.Height += 45;
					PointF p = new PointF((float)(pt.X - control.Location.X), (float)(pt.Y - control.Location.Y));

					if (bounds.Contains(pt))
					{
						lst.Add(control);
					}

					if (container != null)
					{
						GetControlsAtPoint(container, lst, (Vector)p);
					}
				}
			}
		}

		public override void ZoomIn(Point center)
		{
			// One step multiplies the scale by 1.1 or 0.9, so zooming in and then out gives 0.99
			// of the start, not the start itself.
			ChangeZoom(center, Zoom.Scale * 1.1f);
		}

		public override void ZoomOut(Point center)
		{
			ChangeZoom(center, Zoom.Scale * 0.9f);
		}

		protected abstract Vector VisibleAreaSize { get; }
		protected abstract Vector VisibleAreaSizeToScreen { get; }
	}
}
