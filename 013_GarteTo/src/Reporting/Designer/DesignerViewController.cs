/*
 * Draws a report page in the designer and maps points and control bounds between screen and page
 * coordinates. Paint draws a drop shadow, a white page, an optional grid, the margin lines and the
 * page outlines, then has the page paint its controls. Origin (a screen offset) and the product
 * ScaleFactor * Zoom.Scale drive every coordinate conversion, the hit tests and the vertical
 * scrolling. The scroll code keeps a 4-unit gap above and below the page, so Origin.Y = 4 is the
 * top position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.View;

namespace GarteTo.Reporting.Designer
{
	internal class DesignerViewController : StandardViewController
	{
		private bool showObjectBounds = false;
		private int pageNumber = 0;

		#region Constructors

		public DesignerViewController(Document document) : base(document)
		{ 
		}

		#endregion

		#region Protected methods

		private void DrawMargins(Graphics g)
		{
			// The right and bottom lines are placed from Size, minus the margin, but run the
			// length of TemplateSize.
			using(Pen pen = new Pen(Color.Pink, 1 / g.DpiX))
			{
				g.DrawLine(pen, (float)CurrentPage.Margins.Left, 0, (float)CurrentPage.Margins.Left, (float)CurrentPage.TemplateSize.Height);
				g.DrawLine(pen, (float)(CurrentPage.Size.Width - CurrentPage.Margins.Right), 0, (float)(CurrentPage.Size.Width - CurrentPage.Margins.Right), (float)CurrentPage.TemplateSize.Height);
				g.DrawLine(pen, 0, (float)CurrentPage.Margins.Top, (float)CurrentPage.TemplateSize.Width, (float)CurrentPage.Margins.Top);
				g.DrawLine(pen, 0, (float)(CurrentPage.Size.Height - CurrentPage.Margins.Bottom), (float)CurrentPage.TemplateSize.Width, (float)(CurrentPage.Size.Height - CurrentPage.Margins.Bottom));
			}
		}

		private void DrawGrid(Graphics g)
		{
			double gridStep = Document.GridStep;

			using (Pen gridPen = new Pen(Color.Lavender, (1f/g.DpiX)))
			{
				// Both loops start at gridStep, so no grid line is drawn on the page edge.
				// GridStep must be positive for the loops to end.
				for (double i = gridStep; i < CurrentPage.TemplateSize.Width; i += gridStep)
					g.DrawLine(gridPen, (float)i, 0, (float)i, (float)CurrentPage.TemplateSize.Height);

				for (double i = gridStep; i < CurrentPage.TemplateSize.Height; i += gridStep)
					g.DrawLine(gridPen, 0, (float)i, (float)CurrentPage.TemplateSize.Width, (float)i);
			}
		}
		#endregion

		#region Overrides

		public override void Paint(Graphics g)
		{
			Page page = CurrentPage;

			if (page == null) return;
			// The container holds the unit and transforms set below. EndContainer puts them back,
			// so the caller's Graphics state is unchanged.
			GraphicsContainer container = g.BeginContainer();

			g.PageUnit = GraphicsUnit.Document;

			// Transforms are prepended, so page points are scaled by Zoom.Scale first and then
			// shifted by Origin / ScaleFactor. The shift is therefore not multiplied by the zoom.
			g.TranslateTransform((float)(Origin.X / ScaleFactor), (float)(Origin.Y / ScaleFactor));
			g.ScaleTransform((float)Zoom.Scale, (float)Zoom.Scale);

			Brush brush = Brushes.White;
			using (Pen blackPen = new Pen(Color.Black, (1f/g.DpiX)))
			{
				RectangleF pageBounds = (RectangleF)new VectorRectangle(page.Location, page.TemplateSize);

				// These modes are saved so that the high-quality settings used for the shadow do
				// not carry over to the grid, margins and controls.
				InterpolationMode im = g.InterpolationMode;
				SmoothingMode sm = g.SmoothingMode;

				// тень
				int shadowOffset = (int)Unit.Convert(5, Unit.Pixel, Unit.InternalUnit);

				// The shadow bitmap is the page size divided by the offset. For example, a
				// 2000-unit-wide page with an offset of 10 gives a bitmap 200 pixels wide.
				int shadowWidth = Convert.ToInt32(pageBounds.Width / shadowOffset);
				int shadowHeight = Convert.ToInt32(pageBounds.Height / shadowOffset);

				using (Bitmap shadow = new Bitmap(shadowWidth, shadowHeight))
				{
					using (Graphics shadowGraphics = Graphics.FromImage(shadow))
					{
						shadowGraphics.Clear(Color.Transparent);
						shadowGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
						shadowGraphics.SmoothingMode = SmoothingMode.AntiAlias;
						// A 1-pixel transparent border is left around the fill, so the stretched
						// bitmap fades at its edges under bicubic interpolation.
						shadowGraphics.FillRectangle(new SolidBrush(Color.FromArgb(100, Color.Black)), 1, 1, shadowWidth - 2, shadowHeight - 2);
					}

					int _shadowOffset = (int)Unit.Convert(5, Unit.Pixel, Unit.InternalUnit);
					int w = (int)pageBounds.Width + _shadowOffset*3;
					int h = (int)pageBounds.Height + _shadowOffset*3;

					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.SmoothingMode = SmoothingMode.AntiAlias;
						
					// The target rectangle starts one offset above and to the left of the page and
					// is 3 offsets larger than it. The shadow therefore extends 1 offset at the
					// top and left and 2 at the right and bottom. The white page drawn next covers
					// the middle.
					g.DrawImage(shadow, new Rectangle(-_shadowOffset, -_shadowOffset, w, h), 0, 0, shadow.Width, shadow.Height, GraphicsUnit.Pixel);
				}

				g.InterpolationMode = im;
				g.SmoothingMode = sm;

				g.FillRectangle(brush, 0, 0, pageBounds.Width, pageBounds.Height);


				if (Document.ShowGrid)
					DrawGrid(g);

				DrawMargins(g);

				// The first outline uses the page Bounds and the second uses TemplateSize. Both
				// are drawn at the container origin, so only pageBounds' size is used.
				g.DrawRectangle(blackPen, 0, 0, (float)CurrentPage.Bounds.Width, (float)CurrentPage.Bounds.Height);
				g.DrawRectangle(blackPen, 0, 0, (float)pageBounds.Width, (float)pageBounds.Height);

				// The page gets an empty clip rectangle and the current ShowObjectBounds flag.
				page.Paint(new PaintArguments(g, (VectorRectangle)Rectangle.Empty, ShowObjectBounds));

				g.EndContainer(container);
			}
		}
		#endregion

		#region Properties

		public bool ShowObjectBounds
		{
			get	{ return showObjectBounds; }
			set 
			{ 
				// Invalidate is called only when the value changes, so setting the same value
				// causes no repaint.
				if (showObjectBounds != value)
				{
					showObjectBounds = value;
					Invalidate();
				}
			}
		}

		public override int PageNumber
		{
			get	{ return pageNumber; }
			set 
			{
				if (pageNumber != value)
				{
					pageNumber = value;
					Invalidate();
				}
			}
		}
		#endregion

		protected override Vector VisibleAreaSize
		{
			get 
			{ 
				// With no current page the scrollable area is empty.
				if (CurrentPage != null)
					return CurrentPage.TemplateSize;
				else
					return Vector.Empty;
			}
		}
      
		protected override Vector VisibleAreaSizeToScreen
		{
			get 
			{
				return Size2Screen(VisibleAreaSize);
			}
		}

		/// <summary>
		/// ShowObjectBounds is not copied, so the clone starts with it off.
		/// </summary>
		public override ViewController Clone()
		{
			DesignerViewController dvc = new DesignerViewController(Document);
			dvc.ClientSize = ClientSize;
			dvc.PageNumber = PageNumber;
			dvc.Zoom = Zoom;
			dvc.Origin = Origin;

			return dvc;
		}

		/// <summary>
		/// Equal controllers always return the same hash, as Equals requires, but every instance
		/// returns the same value.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		public override bool Equals(object o)
		{
			if (o is DesignerViewController)
			{
				DesignerViewController ctrl = o as DesignerViewController;
				// ClientSize and ShowObjectBounds take no part in equality.
				return (ctrl.Zoom.Scale == Zoom.Scale 
					&& ctrl.Zoom.Mode == Zoom.Mode
					&& ctrl.Origin == Origin
					&& ctrl.PageNumber == PageNumber
					&& ctrl.Document == Document);
			}
			else
				return false;
		}
      
		public override Vector ScreenToPage(Vector point)
		{
			Vector result = point;
			result -= Origin;
			// Inverse of PointToScreen. With Origin (10,4) and ScaleFactor * Zoom.Scale = 2,
			// screen point (30,24) becomes (20,20) / 2 = (10,10).
			result /= ScaleFactor * Zoom.Scale;
			

			return result; 
		}

		public override Vector PointToScreen(Vector point)
		{
			Vector result = point;
			result *= ScaleFactor * Zoom.Scale;
			result += Origin;

			return result;
		}

		public override VectorRectangle ObjectBounds2Screen(ReportControl control)
		{
			if (control == null)
				throw ExceptionBuilder.ArgumentNull("control");
				
			// Bounds are available only for the current page or for controls that lie on it.
			// Anything else throws.
			if (control is Page && control != CurrentPage)
				throw ReportingExceptionBuilder.CanNotFindBoundsInvisibleControl("control");
				
			if (!(control is Page) && control.Page != CurrentPage)
				throw ReportingExceptionBuilder.CanNotFindBoundsInvisibleControl("control");
			
			// This uses the same mapping as PointToScreen, applied to both the corner and the
			// size.
			VectorRectangle r = control.PageBounds;
			r.Location = r.Location * (ScaleFactor * Zoom.Scale);
			r.Size = r.Size * (ScaleFactor * Zoom.Scale);
			r.Location += Origin;

			return r;
		}

		public Vector Point2Page(Vector point)
		{
			return (point - Origin) / ScaleFactor / Zoom.Scale;
		}

		public override ReportControl GetObjectAt(Point point)
		{
			return CurrentPage.ControlAt(Point2Page(point));
		}

		public override List<ReportControl> GetObjectsAt(Point point)
		{
			List<ReportControl> list = new List<ReportControl>();
			GetControlsAtPoint(CurrentPage, list, Point2Page(point));
			return list;
		}

		public override bool IsVisible(ReportControl control)
		{
			// This early return gives false instead of the exception ObjectBounds2Screen would
			// throw for a control on another page.
			if (control.Page != CurrentPage)
				return false;

			VectorRectangle r = ObjectBounds2Screen(control);
			VectorRectangle r2 = new VectorRectangle(new Vector(0, 0), ClientSize);
			// The control is visible when its screen rectangle overlaps the client area at all.
			return !(r2 & r).IsEmpty;
		}

		public override void EnsureVisible(ReportControl control, bool alignTop)
		{
			// This writes the field directly, so the PageNumber setter's Invalidate does not run.
			// MakeVisible then scrolls to the control.
			if (control.Page != CurrentPage) 
				pageNumber = Document.Pages.IndexOf(control.Page);

			MakeVisible(control, alignTop);
		}

		#region Scroll support

		#region Vertical ScrollBar Support

		public override bool VScrollBarActive
		{
			// The bar is active when the page is taller than the client area minus the 4-unit gap,
			// or when the client height is zero or less.
			get { return (ClientSize.Height - 4 < VisibleAreaSizeToScreen.Height) || (ClientSize.Height <= 0); }
		}

		private double GetVScrollK()
		{
			// Ratio of scrollbar units to Origin units. With a client height of 400 and a page
			// height of 1000 on screen, k = 400 / 608 ≈ 0.658.
			return Math.Max(((double)ClientSize.Height) / (double)(VisibleAreaSizeToScreen.Height - ClientSize.Height + 8), 0);
		} 
	
		public override double VScrollBarMaximum
		{
			get { return VScrollBarActive ? ClientSize.Height : 0; }
		}

		public override double VScrollBarLarge
		{
			get { return VScrollBarActive ? ClientSize.Height * GetVScrollK() : 1; }
		}

		public override double VScrollBarSmall
		{
			get { return VScrollBarActive ? GetVScrollK() : 1;  }
		}

		public override double VScrollBarPosition
		{
			get
			{
				// With the figures above, Origin.Y = 4 gives 0. PageEnd's Origin.Y = -604 gives
				// 608 * 0.658 = 400, the maximum, so positions run from 0 to ClientSize.Height.
				return VScrollBarActive ? Math.Max((4 - Origin.Y) * GetVScrollK(), 0) : 0;
			}
			set
			{ 
				if (!VScrollBarActive)
					return;

				if (value < 0) value = 0;
				if (value > VScrollBarMaximum) value = VScrollBarMaximum;
				// Inverse of the getter, after the value is clamped to 0..VScrollBarMaximum.
				Origin = new Vector(Origin.X, 4 - value / GetVScrollK()); 
			}
		}


		#endregion

		#region PageScroll support

		private void PageScroll(bool flag, int step)
		{
			if (flag)
			{
				BeginUpdate();
				try
				{
				// When moving up, the page shifts down by ClientSize.Height / step until Origin.Y
				// reaches 4, after which it snaps to the top. The try/finally ensures EndUpdate
				// runs even if setting Origin throws.
				if (Origin.Y < 4) 
					Origin = Origin + new Vector(0, (int)(ClientSize.Height / step)); else PageHome();
				} 
				finally
				{
					EndUpdate();
				}
			}
			else 
			{
				BeginUpdate();
				try
				{
				// When moving down, the page shifts up until Origin.Y reaches PageEnd's position,
				// after which it snaps to the end.
				if (Origin.Y + 4 > ClientSize.Height - VisibleAreaSizeToScreen.Height) 
					Origin = Origin - new Vector(0, (int)(ClientSize.Height / step)); else PageEnd(); 
				}
				finally
				{
					EndUpdate();
				}
			}
		}

		public override void PageUp()
		{
			PageScroll(true, 1);
		}

		public override void PageDown()
		{
			PageScroll(false, 1);
		}

		public override void PageHome()
		{
			Origin = new Vector(Origin.X, 4);
		}

		public override void PageEnd()
		{
			// Puts the page bottom 4 units above the client bottom.
			Origin = new Vector(Origin.X, ClientSize.Height - 4 - VisibleAreaSizeToScreen.Height);
		}
		#endregion

		public override void MouseWheel(bool upDownFlag)
		{
			// Step 8 moves the view by an eighth of the client height per wheel notch.
			PageScroll(upDownFlag, 8);
		}
		#endregion //Scroll support 
	}
}
