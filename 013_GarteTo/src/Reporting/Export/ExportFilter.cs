using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;

using GarteTo.Framework;
using GarteTo.Reporting;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export
{
	/// <summary>
	/// А базовый класс для обработчиков экспорта, используемых в 'Repoprt Viewer'
	/// </summary>
	[NeedRegister]
	public abstract class ExportFilter : Component
	{
		private ExtraParameters		extraParameters	=	new ExtraParameters();
		private string				pagesRange		=	string.Empty;
		private static readonly ArrayList	exportFilters	=	new ArrayList();
		private static bool			isRegistered	=	false;
		/// <summary>
		/// Конструктор
		/// </summary>
		protected ExportFilter()
		{
		}

		#region Properties
		[Browsable(false)]
		public ExtraParameters ExtraParameters
		{
			get
			{
				return extraParameters;
			}
			set
			{
				extraParameters = value;
			}
		}
		/// <summary>
		/// Передает или получает диапазон печатаемых страниц
		/// </summary>
		[DefaultValue("")]
		[Category("Filter Options")]
		public string PagesRange 
		{
			get	
			{
				return pagesRange;
			}
			set	
			{
				pagesRange = value;
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Закрытый экспорт документа
		/// </summary>
		/// <param name="document">Документ для экспорта</param>
		/// <param name="fileName">Имя файла результата</param>
		protected abstract void ExportDocument(Document document, string fileName);

		/// <summary>
		/// Возвращает фабрику, создавшую данный экспорт
		/// </summary>
		/// <returns>Фабрика экспорта</returns>
		public abstract ExportFilterFactory GetFactory();

		/// <summary>
		/// Возвращает коллекцию выделенных страниц для печати
		/// </summary>
		/// <param name="pages">Коллекция страниц форматированного документа</param>
		/// <returns>коллекция выделенных страниц для печати</returns>
		public PageCollection SelectPages(PageCollection pages)
		{
			PageCollection selectPages = new PageCollection();
			try
			{
				// An empty range selects every page and returns the caller's own collection, not a
				// copy. A null range fails in Split and surfaces as InvalidFormat.
				if(PagesRange == "")
				{
					selectPages = pages;
					return selectPages;
				}
				string[] ranges = PagesRange.Split(new char[] {','});
				for(int rangeCounter = 0; rangeCounter < ranges.Length; rangeCounter++)
				{
					// Page numbers are 1-based, so "3" adds pages[2]. A repeated number adds the
					// same page again.
					if(ranges[rangeCounter].IndexOf("-") == -1)
						selectPages.Add(pages[Int32.Parse(ranges[rangeCounter].Trim()) - 1]);
					else
					{
						string[] pagesRange = ranges[rangeCounter].Split(new char[] {'-'});
						// An empty side means open-ended: "-3" is pages 1 to 3, and "5-" is page 5
						// to the last page.
						int first = pagesRange[0].Trim() == "" ? 1 : Int32.Parse(pagesRange[0].Trim());
						int last = pagesRange[1].Trim() == "" ? pages.Count : Int32.Parse(pagesRange[1].Trim());
						// Extra dashes, as in "1-2-3", are only rejected here, after the first two
						// parts have already parsed.
						if(last < first || pagesRange.Length > 2)
							throw ExceptionBuilder.InvalidFormat();
					
						for(int counter=first - 1; counter < last; counter++)
							selectPages.Add(pages[counter]);
					}
				}
			}
			catch(Exception e)
			{
				// ArgumentOutOfRangeException becomes PageNotFound. Anything else, including the
				// InvalidFormat thrown above and number parse errors, is rethrown as
				// InvalidFormat.
				if(e is ArgumentOutOfRangeException)
					throw ExceptionBuilder.PageNotFound();
				else
					throw ExceptionBuilder.InvalidFormat();
			}

			return selectPages;
		}

		/// <summary>
		/// Возвращает коллекцию параметров, составляющих параметры экспорта
		/// </summary>
		/// <returns>Коллекция строк</returns>
		public virtual StringCollection GetAvailableParametersNames()
		{
			return new StringCollection();
		}

		#endregion

		/// <summary>
		/// Закрытый экспорт документа
		/// </summary>
		/// <param name="document">Документ для экспорта</param>
		/// <param name="fileName">Имя файла результата</param>
		public void Export(Document document, string fileName)
		{
			// This overload always shows the options dialog.
			Export(document, fileName, true);
		}

		/// <summary>
		/// Закрытый экспорт документа
		/// </summary>
		/// <param name="document">Документ для экспорта</param>
		/// <param name="stream">Поток для сохранения</param>
		public void Export(Document document, Stream stream)
		{
			// Stream export goes straight to the override, with no dialog and no license check.
			// The base implementation throws NotSupportedException.
			ExportDocument(document, stream);
		}

		private void InitializeComponent()
		{
		}
		/// <summary>
		/// Закрытый экспорт документа
		/// </summary>
		/// <param name="document">Документ для экспорта</param>
		/// <param name="fileName">Имя файла результата</param>
		public void Export(Document document, string fileName, bool showDialog)
		{
		    // The license is checked before the dialog, so the express edition fails without ever
		    // showing options.
		    ValidateLicense();

			DialogResult res = DialogResult.OK; 
			if(showDialog)
				res = ShowDialog();
			// Any result other than OK ends the export without writing anything.
			if(res == DialogResult.OK)
				ExportDocument(document, fileName);
		}

	    private void ValidateLicense()
	    {
			if(GarteTo.Reporting.Licensing.ReportLicenseProvider.IsExpress)
				throw new LicenseException(this.GetType(), this, "Sorry, export filters is unavailable in express version.");		
	    }
    		

		/// <summary>
		/// Экспорт в поток
		/// </summary>
		/// <param name="document"></param>
		/// <param name="stream"></param>
		protected virtual void ExportDocument(Document document, Stream stream)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Выводит диалоговое окно с опциями экспорта
		/// </summary>
		/// <returns>Возвращает результат диалогового окна</returns>
		public virtual DialogResult ShowDialog()
		{
			DialogResult result = DialogResult.OK;
			using(DefaultOptionDialog dialog = new DefaultOptionDialog(this))
			{
				result = dialog.ShowDialog();
			}
			return result;
		}
		/// <summary>
		/// Запрашивает имя экспорта из фабрики
		/// </summary>
		/// <returns>Возвращает имя экспорта</returns>
		public string GetFilterName()
		{
			return GetFactory().GetFilterName();
		}
		/// <summary>
		/// Запрашивает формат экспорта из фабрики
		/// </summary>
		/// <returns>Возвращает формат экспорта</returns>
		public string GetFilterFormat()
		{
			return GetFactory().GetFilterFormat();
		}
		/// <summary>
		/// Запрашивает расширение файлов из фабрики
		/// </summary>
		/// <returns>Возвращает расширение файлов</returns>
		public string GetFilterFileExtension()
		{
			return GetFactory().GetFilterFileExtension();
		}
		/// <summary>
		/// возвращает список фабрик 
		/// </summary>
		public static ArrayList ExportFilters
		{
			// This is the shared list itself, so additions made through it skip the type check in
			// RegisterExportFilter.
			get{ return exportFilters;}
		}
		/// <summary>
		/// Регистрирует фабрику 
		/// </summary>
		/// <param name="factory"></param>
		public static void RegisterExportFilter(ExportFilterFactory factory)
		{
			// Duplicates are judged by runtime type. A later factory of an already listed type is
			// ignored, and the first one stays.
			foreach(ExportFilterFactory item in ExportFilters)
				if(item.GetType() == factory.GetType())
					return;

			ExportFilters.Add(factory);
		}
		/// <summary>
		/// Регистрирует стандартные фабрики
		/// </summary>
		public static void Register()
		{
			// The flag is read and set under the lock, so repeated or concurrent calls register
			// the standard factories only once. RegisterExportFilter itself takes no lock.
			lock (ExportFilters)
			{
				if(!isRegistered)
				{
					isRegistered = true;
					// The order of these calls becomes the order of ExportFilters.
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.GifExportFilterFactory.Factory);
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.JpgExportFilterFactory.Factory);
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.BitmapExportFilterFactory.Factory);
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.EmfExportFilterFactory.Factory);
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.TiffExportFilterFactory.Factory);
					RegisterExportFilter(GarteTo.Reporting.Export.Graph.PngExportFilterFactory.Factory);				
					// The other filters of this assembly register themselves when their class is first used.
					foreach (Type filter in new Type[] { typeof(Pdf.PdfExportFilter), typeof(Rtf.RtfExportFilter), typeof(Excel.ExcelExportFilter), typeof(ExcelXml.ExcelXmlExportFilter), typeof(Html.HtmlExportFilter) })
						System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(filter.TypeHandle);
				}
			}
		}
	}

    
    

}
