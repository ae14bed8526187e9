using System;
using System.Windows.Forms;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.DOM;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Drawing;
using System.Collections.Generic;

namespace GarteTo.Reporting.View
{
	/// <summary>
	/// Вид в котором одновременно отображена только одна страница
	/// </summary>
    internal class SinglePageView : StandardViewController
    {

        /// <summary>
        /// Index into Document.Pages of the page being shown.
        /// </summary>
        int pageNumber;

        /// <summary>
        /// Создает новый объект
        /// </summary>
        /// <param name="document">Документ</param>
        public SinglePageView(Document document)
            : base(document)
        {
        }

        /// <summary>
        /// Нарисовать страницу
        /// </summary>
        /// <param name="g">Графика для рисования</param>
        public override void Paint(Graphics g)
        {
            Page page = this.CurrentPage;
            if (page == null)
                return;

            // Visible area in page units: both leftTop and size are divided by ScaleFactor and
            // Zoom.Scale, matching Point2Page.
            Vector leftTop = Point2Page(new Vector(0, 0));                
            Vector size = new Vector(this.ClientSize) / ScaleFactor;

            VectorRectangle clipRect = new VectorRectangle(leftTop, size/Zoom.Scale);

            // Ending the container restores the unit and transforms, so the caller's Graphics is
            // left as it was.
            GraphicsContainer container = g.BeginContainer();

            g.PageUnit = GraphicsUnit.Document;
            g.TranslateTransform((float)(Origin.X / ScaleFactor),
                (float)(Origin.Y / ScaleFactor));
            g.ScaleTransform((float)Zoom.Scale, (float)Zoom.Scale);

            Brush brush = Brushes.White;
            using (Pen pen = new Pen(Color.Black, 1.0f / g.DpiX))
            {
                RectangleF pageBounds = page.Bounds;
                // The white background is filled before page content so controls draw over it.
                g.FillRectangle(brush, 0, 0, pageBounds.Width, pageBounds.Height);
                g.DrawRectangle(pen, 0, 0, pageBounds.Width, pageBounds.Height);
                page.Paint(new PaintArguments(g, clipRect));
            }

            g.EndContainer(container);
        }

        /// <summary>
        /// Номер текущей страницы
        /// </summary>
        public override int PageNumber
        {
            get
            {
                return pageNumber;
            }
            set
            {
                // Repaints only on an actual change.
                if (pageNumber != value)
                {
                    pageNumber = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Размер отображаемой области
        /// </summary>
        protected override Vector VisibleAreaSize
        {
            get
            {
                return this.CurrentPage.Size;
            }
        }

        /// <summary>
        /// Возвращает размер области, в которой рисуется объект с учетом масштаба 
        /// </summary>
        protected override Vector VisibleAreaSizeToScreen
        {
            get
            {
                return Size2Screen(this.CurrentPage.Size);
            }
        }

        /// <summary>
        /// Квлонирует вид
        /// </summary>
        /// <returns>Копия вида</returns>
        public override ViewController Clone()
        {
            SinglePageView result = new SinglePageView(Document);
            result.ClientSize = this.ClientSize;
            result.PageNumber = this.PageNumber;
            result.Zoom = this.Zoom;
            result.Origin = this.Origin;
            return result;
        }

        /// <summary>
        /// Получить хэш-код
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode()
        {
            // A constant hash stays consistent with Equals, which compares mutable state; every
            // view lands in one hash bucket.
            return 0;
        }

        /// <summary>
        /// Сравнивает этот вид с другим видом
        /// </summary>
        /// <param name="o">Вид</param>
        /// <returns>Результат сравнения</returns>
        public override bool Equals(object o)
        {
            if (!(o is SinglePageView))
                return false;
            SinglePageView view = o as SinglePageView;
            // ClientSize is not compared, so views that differ only in window size are equal.
            return view.Zoom.Scale == this.Zoom.Scale && view.Zoom.Mode == this.Zoom.Mode &&
                view.Origin == this.Origin && view.PageNumber == this.PageNumber && view.Document == this.Document;
        }

        /// <summary>
        /// Переводит точку из логических координат в экранные
        /// </summary>
        /// <param name="point">Точка в логических координатах</param>
        /// <returns>Точка в экранных координатах</returns>
        public override Vector PointToScreen(Vector point)
        {
            Vector screenPoint = point;

            // With ScaleFactor * Zoom.Scale = 2 and Origin (5, 4), point (10, 20) maps to (25,
            // 44); Point2Page reverses this.
            screenPoint *= ScaleFactor * this.Zoom.Scale;  // переводим в экранные единицы с учетом масштаба
            screenPoint += Origin;         // смещаем на координату начала координат

            return screenPoint;
        }

		/// <summary>
		/// Возвращает координаты на экране объекта. Если страница объекта не
		/// активна, сгенерирует исключение
		/// </summary>
		/// <param name="control">Объект</param>
		/// <returns>Координаты</returns>
		public override VectorRectangle ObjectBounds2Screen(ReportControl control)
		{
			if (control == null)
				throw GarteTo.Framework.ExceptionBuilder.ArgumentNull("control");

			// A page is matched against the current page itself, any other control by its owning
			// page; either throws when off the current page.
			if (control is Page && control != this.CurrentPage)
				throw ReportingExceptionBuilder.CanNotFindBoundsInvisibleControl("control");
			if (!(control is Page) && control.Page != this.CurrentPage)
				throw ReportingExceptionBuilder.CanNotFindBoundsInvisibleControl("control");

			VectorRectangle res = ((ReportControl)control).PageBounds;
			// переводим из миллиметров в пиксели
			res.Location *= ScaleFactor * this.Zoom.Scale;  
			res.Size *= ScaleFactor * this.Zoom.Scale; 
			// смещаем на координату начала координат
			res.Location += Origin;          

			return res;
		}

        /// <summary>
        /// Переводит точку из экранных координат в координаты в указанном объекте
        /// </summary>
        /// <param name="point">Точка в экранных координатах</param>
        /// <returns>Точка в координатах объекта</returns>
        public Vector Point2Page(Vector point)
        {
            return (point - Origin) / ViewController.ScaleFactor / Zoom.Scale ;
        }

        /// <summary>
        /// Находит объект находящийся внутри точки, экранные координаты которой заданы
        /// </summary>
        /// <param name="point">Точка в экранных координатах</param>
        /// <returns>Объект в заданной точке, или null, если такого объекта нет</returns>
        public override ReportControl GetObjectAt(System.Drawing.Point point)
        {
            return CurrentPage.ControlAt(Point2Page(point));
        }

		/// <summary>
		/// Находит объекты находящиеся внутри точки, экранные координаты которой заданы
		/// </summary>
		/// <param name="point">Точка в экранных координатах</param>
		/// <returns>Объекты в заданной точке</returns>
		public override List<ReportControl> GetObjectsAt(System.Drawing.Point point)
		{
			List<ReportControl> list = new List<ReportControl>();
			GetControlsAtPoint(CurrentPage, list, Point2Page(point));
			return list;
		}

        /// <summary>
        /// Проверяет виден ли указанный объект на экране
        /// </summary>
        /// <param name="control">Объект</param>
        /// <returns>Результат проверки - true, если виден</returns>
        public override bool IsVisible(ReportControl control)
        {
            // Checked first so ObjectBounds2Screen never throws here for controls on other pages.
            if (control.Page != CurrentPage)
                return false;
            VectorRectangle controlBounds = ObjectBounds2Screen(control);
			VectorRectangle screenBounds = new VectorRectangle(new Vector(0, 0), ClientSize);
            VectorRectangle visibleRect = screenBounds & controlBounds;

            return !(visibleRect.IsEmpty);
        }

		/// <summary>
		/// Обеспечивает видимость объекта. Если объект не виден, то начало вида смещается так, чтобы объект стал виден
		/// </summary>
		/// <param name="control">Объект</param>
		/// <param name="alignTop">Показывать ли объект вверху экрана</param>
		public override void EnsureVisible(ReportControl control, bool alignTop)
		{
			// Sets the field directly, bypassing the PageNumber setter and its Invalidate.
			if (control.Page != CurrentPage)
				this.pageNumber = this.Document.Pages.IndexOf(control.Page);
			MakeVisible(control, alignTop);
		}

		/// <summary>
		/// Показывает, отображается ли на экране вертикальный скролл-бар
		/// </summary>
		public override bool VScrollBarActive
		{
			get
			{
				// Active with more than one page, or when the only page is taller than the client
				// area.
				return Document.Pages.Count > 1 || VScrollPage();  
			}
		}

        /// <summary>
        /// Проверяет не является ли скроллинг по одной странице
        /// </summary>
        /// <returns>результат проверки</returns>
		private bool VScrollPage()
		{
			// True when the current page does not fit in the client height less 4 px, e.g. client
			// 600 and page 700 give true. Then scrollbar units are pixels scaled by GetVScrollK;
			// otherwise one unit per page.
			return !( ClientSize.Height - 4 >= Size2Screen( CurrentPage.Size ).Y  );
		}

		/// <summary>
		/// Высота указанного количества страниц на экране в пикселах
		/// </summary>
		/// <param name="pageNum">Количество страниц</param>
		/// <returns>Высота в пикселах</returns>
		private double PagesHeight( int pageNum )
		{
			double res = 0;
			for( int i = 0; i < pageNum; i++ )
				res +=Size2Screen( Document.Pages[i].Size ).Height + 8.0d - ClientSize.Height + 1;
			
			return res;
		}

		/// <summary>
		/// Коэффициент пересчета из пикселов в единицы скроллбара
		/// </summary>
		private double GetVScrollK()
		{
			// Scrollbar units per pixel of overflow: two pages of 409 in a 600 px client give 601
			// * 2 / 818, about 1.47.
			return ( ClientSize.Height + 1 ) * Document.Pages.Count / ( PagesHeight( Document.Pages.Count ) );
		}

		/// <summary>
		/// Максимальное значение скроллинга по вертикали
		/// </summary>
		public override double VScrollBarMaximum
		{
			get
			{
				if( VScrollPage() )
					return PagesHeight( Document.Pages.Count ) * GetVScrollK();
				else
					return Document.Pages.Count - 1;
			}
		}

		/// <summary>
		/// Размер большого скачка для вертикального скроллинга 
		/// </summary>
		public override double VScrollBarLarge
		{
			get
			{
				if( VScrollPage() )
					return( ClientSize.Height + 1 ) * GetVScrollK();
				else
					return 1;
				
			}
		}

		/// <summary>
		/// Размер малого скачка для вертикального скроллинга 
		/// </summary>
		public override double VScrollBarSmall
		{
			get 
			{
				if( VScrollPage() )
					return GetVScrollK();
				else
					return 1;
			}
		}

        /// <summary>
        /// Возвращает или задает позицию скроллинга по вертикали
        /// </summary>
		public override double VScrollBarPosition
		{
			get
			{
				if (VScrollBarActive)
				{
					if( VScrollPage() )
					{
						double pagesHeight = PagesHeight( PageNumber );
						// Origin.Y is 4 at a page's top and falls as it scrolls down, so the
						// offset is the overflow of earlier pages plus the distance scrolled
						// within this one.
						return ( pagesHeight + 4 - Origin.Y)* GetVScrollK();
					}
					else
						return PageNumber;
				}
				else
					return 0; 
			}
			set
			{
				if (VScrollBarActive)
				{
					// Clamped to 0..VScrollBarMaximum before use.
					if (value < 0)
						value = 0;
					if (value > VScrollBarMaximum) 
						value = VScrollBarMaximum;
					// Origin and PageNumber change inside one BeginUpdate/EndUpdate pair;
					// EndUpdate runs even on exception.
					BeginUpdate();
					try
					{
						if( VScrollPage() )
						{
							double offs = value / GetVScrollK();
							double pagesHeight = 0;
							// This local hides the field; the field changes only through the
							// PageNumber assignment after the loop.
							int pageNumber = 0;
							foreach( Page page in Document.Pages )
							{
								Vector pageHeight = Size2Screen( page.Size );
                                double h = pageHeight.Height + 8.0d - this.ClientSize.Height + 1;
                                // Stops at the first page whose accumulated overflow reaches the
                                // offset; the last page is never passed, so larger offsets stay on
                                // it.
                                if( pagesHeight + h - offs >= 0)
									break;
                                else if (pageNumber < Document.Pages.Count - 1 )
                                {
									pagesHeight +=  h;
									pageNumber++;
								}
							}
							Origin = new Vector( Origin.X, 4 + pagesHeight - offs );
							PageNumber = pageNumber;
						}else
							PageNumber = (int)(value);
					}finally
					{
						EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Листает страницу
		/// </summary>
		/// <param name="flag">Листать ли вверх</param>
		/// <param name="step">Шаг</param>
		private void PageScroll(bool flag, float step)
		{
			BeginUpdate();
			try
			{
				// flag true scrolls up. The step divides the client height: 0.9 moves 667 px in a
				// 600 px client, the wheel's 8 moves 75 px.
				if (flag)
				{
					Vector pageHeight = Size2Screen(CurrentPage.Size);
					double height = pageHeight.Height;
					// Scrolls within the page only when it is below its top position of 4 and
					// taller than the client; otherwise goes to the end of the previous page, or
					// the top of the first. The early return still reaches EndUpdate.
					if (Origin.Y < 4)
					{
						if (ClientSize.Height < height)
						{
							Origin += new Vector(0, ClientSize.Height / step);
							return;
						}
					}
					if (PageNumber > 0)
					{
						PageNumber--;
						this.PageEnd();
					}
					else
						PageHome();
				}
				else
				{
					Vector pageHeight = Size2Screen(CurrentPage.Size);
					double height = pageHeight.Height;
					// True while the page bottom has not reached the PageEnd position, Origin.Y =
					// ClientSize.Height - 4 - height.
					if ((Origin.Y + 4) > ClientSize.Height - height)
					{
						Origin -= new Vector(0, ClientSize.Height / step);
					}
					else
					{
						if (PageNumber < Document.Pages.Count - 1)
						{
							PageNumber++;
							PageHome();
						}
						else
							PageEnd();
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}
        /// <summary>
        /// Перемещение по странице вверх
        /// </summary>
		public override void PageUp()
		{
            PageScroll(true, 0.9f);
		}
		/// <summary>
		/// Перемещение по странице вниз
		/// </summary>
		public override void PageDown()
		{
            PageScroll(false, 0.9f);
		}
        /// <summary>
        /// Перемещение к началу страницы
        /// </summary>
		public override void PageHome()
		{
            // Leaves a 4 px gap above the page.
            Origin = new Vector( Origin.X, 4 );
		}

        /// <summary>
        /// Перемещение к концу страницы
        /// </summary>
		public override void PageEnd()
		{
            Vector pageHeight = Size2Screen( CurrentPage.Size );
            double height = pageHeight.Height;
            // Puts the page bottom 4 px above the client bottom: client 600, page 1000 gives
            // Origin.Y = -404.
            Origin = new Vector(Origin.X, ClientSize.Height - 4 - height);
        }

        /// <summary>
        /// Перемещение по колесу мыши
        /// </summary>
        /// <param name="upDownFlag">Направление прокручивания колеса</param>
		public override void MouseWheel( bool upDownFlag )
		{
			PageScroll( upDownFlag, 8f );
		}

	}
}
