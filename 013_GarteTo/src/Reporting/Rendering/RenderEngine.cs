/*
 * Turns a report template into a production document, either synchronously through RenderDocument
 * or on a worker thread through StartRender. Each run prepares a serialized copy of the template,
 * or of a master report plus its content report. It then compiles scripts, builds the data
 * managers and calls the template's RenderInstance. While rendering runs, the engine supplies the
 * page, cross-page and column transitions, along with caret, used-height and used-width state.
 * Pages live in a grid of rows (pageIndex) by cross pages (crossIndex), and a Bookmark can save
 * and restore a position in that grid. A stack of entered data bands answers group and total
 * queries and receives new-page and new-column notifications. Double-pass documents render twice;
 * the second pass knows the total page count and can compare page heights with the first pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;

using DBN = GarteTo.Reporting.DOM;
using System.IO;
using GarteTo.Reporting.Components;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Data;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Rendering
{
	/// <summary>
	/// Forms documents.
	/// </summary>
	public class RenderEngine : IDisposable
	{
		#region Контекст документа
		/// <summary>
		/// Grid of pages indexed [pageIndex, crossIndex]. Each row is a PageInfoCollection of cross
		/// pages, and productionPageInfo points at the current cell.
		/// </summary>
		private CrossPageCollection layoutPages = new CrossPageCollection();
		IResolveDataSource resolveDataSource;
		/// <summary>
		/// Style name prefix for each template: "Master" for a master report, and "St1", "St2"… for
		/// sub-reports in load order. Documents not listed get no prefix.
		/// </summary>
		Dictionary<DBN.Document, string> stylePrefixes = new Dictionary<DBN.Document,string>();
		
		/// <summary>
		/// When SubReportTemplate is set, it takes precedence over the main template in Parameters.
		/// </summary>
		internal Page SubReportPage;
		internal Document SubReportTemplate;

		/// <summary>
		/// Cache of cloned, compiled sub-report templates keyed by name, filled by GetTemplate.
		/// </summary>
		Hashtable templates = new Hashtable();

		IRenderSite site;
		IResolveSubReport resolveSubReport;
		
		Document templateDocument;
		Document productionDocument;

		Page templatePage;
		PageInfo productionPageInfo;

		/// <summary>
		/// Horizontal space used on the current page. RenderPage, NewCrossPage and ResetCross reset
		/// it to 0.
		/// </summary>
		double usedWidth;

		Vector caret = new Vector(0, 0);
		// есть ли содержимое в текущей странице или колонке 
		// оптимизация: нет смысла создавать новую страницу только потому, что текущая пуста
		bool isClearPage = false;
		bool isClearColumn = false;

		ObjectPointerCollection objects;
		object scriptInstance;

		/// <summary>
		/// columnNumber is 1-based. columnStart is the used height at which the column block began,
		/// and columnDX is the horizontal offset of the current column.
		/// </summary>
		int columnNumber = 0;
		int columnsCount = 0;
		double columnsGap = 0;
		double columnStart = 0;
		double columnDX = 0;
		/// <summary>
		/// pageNumber is the current page's number. pageCount grows only in the first pass; in the
		/// second pass it holds the first pass's total. renderedPageCount counts pages created in
		/// the current pass.
		/// </summary>
		int pageNumber = 0;
		int pageCount = 0;
		int renderedPageCount = 0;
		int lineNumber = 0;
		string productName = "Report Sharp-Shooter";
		DateTime renderTime;

		/// <summary>
		/// True only during the second pass of a DoublePass document.
		/// </summary>
		bool isDoublePass;

		bool isResetUsedHeight = false;

		/// <summary>
		/// Set by CancelRender and reset by PrepareRender. It is acted on only where CheckCancel is
		/// called.
		/// </summary>
		bool cancelFlag = false;
		Thread thread;
		/// <summary>
		/// Current column (crossIndex) and row (pageIndex) in layoutPages.
		/// </summary>
		int crossIndex = 0;
		int pageIndex = 0;
		int stylePrefixCount = 0;

		internal bool isFirstPageInstance;

		/// <summary>
		/// Base class handed to ScriptGenerator for every compiled script. It must be set before
		/// CompileScripts runs to take effect.
		/// </summary>
		internal Type reportScriptBaseType = typeof(ReportScriptBase);

		#endregion

		/// <summary>
		/// Subscribes to the site's CancelRender event, so a cancel requested by the site sets the
		/// same flag as CancelRender. Both the site and the resolvers may be null.
		/// </summary>
		public RenderEngine(IRenderSite renderSite, IResolveSubReport resolveSubReport, IResolveDataSource resolveDataSource)
		{
			this.resolveDataSource = resolveDataSource;
			this.site = renderSite;
			if (site != null) site.CancelRender += new EventHandler(site_CancelRender);
			this.resolveSubReport = resolveSubReport;
		}
		public RenderEngine(IRenderSite renderSite, IResolveSubReport resolveSubReport)
            : this(renderSite, resolveSubReport, null)
		{
		}

		/// <summary>
		/// Returns null until PrepareRender has set a template.
		/// </summary>
		public ParameterCollection Parameters
		{
			get
			{
				if (SubReportTemplate != null) return SubReportTemplate.Parameters;
				if (templateDocument != null) return templateDocument.Parameters;
				return null;
			}
		}
		public IRenderSite Site
		{
			get { return site; }
		}

		#region Document

		public Document TemplateDocument
		{
			get { return templateDocument; }
		}

		public Document ProductionDocument
		{
			get { return productionDocument; }
			internal set { productionDocument = value; }
		}
		#endregion Document

		#region Page
		public Page TemplatePage
		{
			get { return templatePage; }

			set { templatePage = value; }
		}

		/// <summary>
		/// Throws InvalidState while no page is current, for example before the first page or right
		/// after InitState.
		/// </summary>
		public Page ProductionPage
		{
			get
			{
				if (productionPageInfo == null) throw ExceptionBuilder.InvalidState();
				return productionPageInfo.Page;
			}
		}

		/// <summary>
		/// With no current page, the getter returns an empty rectangle and the setter is ignored.
		/// </summary>
		public VectorRectangle PageRenderArea
		{
			get
			{
				if (productionPageInfo == null) return new VectorRectangle();
				return productionPageInfo.PageRenderArea;
			}
			set
			{
				if (productionPageInfo != null) productionPageInfo.PageRenderArea = value;
			}
		}

		/// <summary>
		/// Gets and sets position of the caret on the page.
		/// </summary>
		public Vector Caret
		{
			get { return caret; }
			set { caret = value; }
		}

		public bool IsClearPage
		{
			get { return isClearPage; }
			set { isClearPage = value; }
		}

		public bool IsClearColumn
		{
			get { return isClearColumn; }
			set { isClearColumn = value; }
		}
		#endregion Page

		/// <summary>
		/// With no current page, the getter returns 0 and the setter throws.
		/// </summary>
		public double UsedHeight
		{
			get
			{
				if (productionPageInfo == null) return 0;
				return productionPageInfo.UsedHeight;
			}
			set
			{
				if (productionPageInfo == null) throw ExceptionBuilder.InvalidState();
				productionPageInfo.UsedHeight = value;
			}
		}

		/// <summary>
		/// Example: a render area 270 high with 100 used gives 170.
		/// </summary>
		public double FreeHeight
		{
			get { return PageRenderArea.Height - UsedHeight; }
		}


		public double UsedWidth
		{
			get { return usedWidth; }
			set { usedWidth = value; }
		}

		/// <summary>
		/// Reads the current page's render area directly, so a current page must exist.
		/// </summary>
		public double FreeWidth
		{
			get { return productionPageInfo.PageRenderArea.Width - usedWidth; }
		}

		/// <summary>
		/// Passed to script instance creation and to the data source resolver, so it must be
		/// assigned before rendering starts.
		/// </summary>
		public ObjectPointerCollection Objects
		{
			get { return objects; }
			set { objects = value; }
		}
		public object ScriptInstance
		{
			get { return scriptInstance; }
		}

		public int ColumnNumber
		{
			get { return columnNumber; }
			set { columnNumber = value; }
		}

		public int ColumnsCount
		{
			get { return columnsCount; }
			set { columnsCount = value; }
		}

		public double ColumnsGap
		{
			get { return columnsGap; }
			set { columnsGap = value; }
		}
		public double ColumnStart
		{
			get { return columnStart; }
			set { columnStart = value; }
		}
		public double ColumnDX
		{
			get { return columnDX; }
			set { columnDX = value; }
		}

		public int PageNumber
		{
			get { return pageNumber; }
			set { pageNumber = value; }
		}

		/// <summary>
		/// During the first pass this is the number of pages created so far. During the second pass
		/// it is the first pass's total.
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		/// Gets and sets number of current detail band iteraion.
		/// </summary>
		public int LineNumber
		{
			get { return lineNumber; }
			set { lineNumber = value; }
		}

		/// <summary>
		/// Gets the time the process of rendering has been started.
		/// </summary>
		public DateTime Now
		{
			get { return renderTime; }
		}
		public bool IsDoublePass
		{
			get
			{
				return isDoublePass;
			}
		}

		/// <summary>
		/// Сброс флага о том что надо очистить высоту в DetailHeader 
		/// </summary>
		internal bool IsResetUsedHeight
		{
			get
			{
				return isResetUsedHeight;
			}
			set { isResetUsedHeight = value; }
		}

		/// <summary>
		/// Requires a current page.
		/// </summary>
		public Bookmark RememberPosition()
		{
			return RememberPosition(productionPageInfo);
		}

		/// <summary>
		/// Captures the page, its number, the used height and both grid indexes, which is
		/// everything RestorePosition needs.
		/// </summary>
		Bookmark RememberPosition(PageInfo pageInfo)
		{
			return new Bookmark(pageInfo.Page, pageInfo.PageNumber, UsedHeight, pageIndex, crossIndex);
		}

		/// <summary>
		/// The page is made current first, because the UsedHeight setter writes into the current
		/// page.
		/// </summary>
		public void RestorePosition(Bookmark bookmark)
		{
			this.productionPageInfo = layoutPages[bookmark.PageIndex, bookmark.CrossIndex];
			UsedHeight = bookmark.UsedHeight;
			PageNumber = bookmark.PageNumber;
			this.pageIndex = bookmark.PageIndex;
			this.crossIndex = bookmark.CrossIndex;
		}

		/// <summary>
		/// Called for each new physical page. The page number comes from renderedPageCount, so the
		/// third page created in a pass gets 3. The page is stored in the grid cell at the current
		/// row and cross index.
		/// </summary>
		public void RenderPage(Page page)
		{
			CheckCancel();
			if (!IsDoublePass) pageCount++;
			renderedPageCount++;
			PageNumber = renderedPageCount;
			productionDocument.Pages.Add(page);
			UsedWidth = 0;
			isFirstPageInstance = false;
			isClearPage = true;
			this.Caret = new Vector(0, 0);
			PageInfo pageInfo = new PageInfo(page, PageNumber, 0, page.GetInternalRectangle());
			AddPage(pageInfo, pageIndex, crossIndex);
		}

		/// <summary>
		/// Places pageInfo at [row, column]. Each missing column before it is filled by rendering
		/// the template page, whose own RenderPage stores that page in the gap.
		/// </summary>
		void AddPage(PageInfo pageInfo, int row, int column)
		{
			PageInfoCollection rowPages = null;
			if (row < layoutPages.Count)
				rowPages = layoutPages[row];
			else
			{
				rowPages = new PageInfoCollection();
				layoutPages.Add(rowPages);
				// A newly created row becomes the current row.
				this.pageIndex = row;
			}

			if (column < rowPages.Count)
			{
				// If the cell is already filled, that page becomes current and pageInfo is not
				// stored in the grid.
				productionPageInfo = rowPages[column];
			}
			else
			{
				// Fills each missing earlier column. The template page's render re-enters
				// RenderPage and AddPage with column i, which appends itself. The guard appends
				// the current page only if that nested call did not fill slot i. Example: a row
				// with 1 page and column 3 renders columns 1 and 2, and pageInfo then lands at
				// index 3.
				for (int i = rowPages.Count; i < column; i++)
				{
					this.crossIndex = i;
					TemplatePage.RenderInstance();
					if (rowPages.Count == i) rowPages.Add(productionPageInfo);
				}

				this.crossIndex = column;
			}

			// After any gap filling, Count equals column, so pageInfo is appended and becomes
			// current.
			if (column == rowPages.Count)
			{
				productionPageInfo = pageInfo;
				rowPages.Add(productionPageInfo);
			}
		}

		Document tmpTemplate;

		/// <summary>
		/// The template is passed to the worker thread through tmpTemplate. Errors are shown in a
		/// message box, and completion is reported through site.DocumentCompleted.
		/// </summary>
		public void StartRender(Document template)
		{
			tmpTemplate = template;
			thread = new Thread(SafetyInternalRenderDocument);
			thread.Start();
		}

		/// <summary>
		/// Runs on the calling thread and lets exceptions propagate. It returns whatever production
		/// document the rendering code assigned through the internal setter, or null if none was
		/// assigned.
		/// </summary>
		public Document RenderDocument(Document template)
		{
			tmpTemplate = template;
			UnsafetyInternalRenderDocument();
			return productionDocument;
		}


		/// <summary>
		/// Only sets the flag. Rendering stops at the next CheckCancel, which this class calls in
		/// RenderPage, NextPage and NextCrossPage.
		/// </summary>
		public void CancelRender()
		{
			cancelFlag = true;
		}
		private void site_CancelRender(object sender, EventArgs e)
		{
			CancelRender();
		}
		public void CheckCancel()
		{
			if (cancelFlag) throw ReportingExceptionBuilder.RenderingCanceledByUser();
		}

		/// <summary>
		/// Used heights recorded at each first-pass page transition, read back by PageNumber - 1
		/// during the second pass.
		/// </summary>
		List<Double> firstPassPageHeight;

		#region Метод InitColumnState

		/// <summary>
		/// Begins a column block at the current used height, with column 1 marked empty.
		/// </summary>
		public void InitColumnState(int columnDX, int columnsCount, double columnsGap)
		{
			ColumnDX = columnDX;
			ColumnsCount = columnsCount;
			ColumnsGap = columnsGap;
			ColumnStart = UsedHeight;
			ColumnNumber = 1;
			IsClearColumn = true;
		}
		#endregion Метод InitColumnState


		#region Контекст документа

		internal string GetStylePrefix(Document document)
		{
			if (stylePrefixes.ContainsKey(document)) return stylePrefixes[document];
			return string.Empty;
		}
		#endregion Контекст документа


		#region Методы статической инициализации

		/// <summary>
		/// With a master report, the master (already cloned and compiled by GetTemplate) becomes
		/// the rendered template. Its "St n" prefix is replaced by "Master". The content report is
		/// cloned, linked to the master and kept for GetContentReport. Without a master, the
		/// template is cloned so rendering works on a serialized copy rather than the caller's
		/// instance.
		/// </summary>
		void PrepareRender(Document template)
		{
			if (template != null && template.MasterReport != null &&
				template.MasterReport.Length > 0)
			{
				Document masterDocument = GetTemplate(template.MasterReport);
				if (masterDocument != null)
				{
					templateDocument = masterDocument;
					stylePrefixes[templateDocument] = "Master";

					contentReportTemplate = CloneTemplate(template);
					contentReportTemplate.MasterReportInstance = masterDocument;
					if (contentReportTemplate != null)
					{
						OnGetTemplateParameters(new GetReportParameterEventArgs(contentReportTemplate.Name, contentReportTemplate.Parameters));
					}
				}
				else
					Handle(ReportingExceptionBuilder.MasterReportIsNull());
			}
			else
			{
				templateDocument = CloneTemplate(template);
				if (templateDocument != null)
					OnGetTemplateParameters(new GetReportParameterEventArgs(templateDocument.Name, templateDocument.Parameters));

			}

			if (templateDocument != null) templateDocument.Engine = this;
			// Cleared here so a cancel from a previous run does not abort this one.
			cancelFlag = false;
		}

		public event GetReportParameterEventHandler GetReportParameter;
		/// <summary>
		/// Lets subscribers fill template parameters before any rendering.
		/// </summary>
		private void OnGetTemplateParameters(GetReportParameterEventArgs args)
		{
			if (GetReportParameter != null) GetReportParameter(this, args);
		}

		Document contentReportTemplate;
		internal Document ContentReportTemplate
		{
			get { return contentReportTemplate; }
		}

		/// <summary>
		/// Compiles scripts and copies styles on every call, and returns null when there is no
		/// master report. Compiling replaces scriptInstance.
		/// </summary>
		internal Document GetContentReport()
		{
			Document template = null;
			if (contentReportTemplate != null)
			{
				template = contentReportTemplate;
				CompileScripts(template, template.Name);
				ResolveStyleSheets(template);
			}

			return template;
		}

		#endregion Методы статической инициализации


		#region Методы

		/// <summary>
		/// Resets counters, grid indexes, the current page and the production document, and sets up
		/// a column layout with no columns. It runs before each pass.
		/// </summary>
		void InitState()
		{
			pageNumber = 0;
			renderedPageCount = 0;
			pageCount = 0;
			usedWidth = 0;

			templatePage = null;
			productionPageInfo = null;
			productionDocument = null;

			isClearPage = true;

			crossIndex = 0;
			pageIndex = 0;

			InitColumnState(0, 0, 0);
		}

		/// <summary>
		/// Deep copy made by serializing to a string and reading the result back.
		/// </summary>
		Document CloneTemplate(Document source)
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				XSerializationManager.Write(source, stringWriter);
				using (StringReader stringReader = new StringReader(stringWriter.GetStringBuilder().ToString()))
				{
					return (Document)XSerializationManager.Read(stringReader);
				}
			}
		}

		/// <summary>
		/// Requires productionDocument to be set.
		/// </summary>
		void OutPagesProgress()
		{
			string state = Language.CurrentLanguage.GetString("Reporting.Rendering", "RenderingDocument", "Rendering document");
			string subState = Language.CurrentLanguage.GetString("Reporting.Rendering", "PageRenderPattern", "{0} pages generated", productionDocument.Pages.Count.ToString());
			SiteProgressShow(state, subState);
		}
		void SiteProgressStart()
		{
			if (site != null)
			{
				site.ProgressStart();
			}
		}
		void SiteProgressShow(string state, string substate)
		{
			if (site != null)
			{
				site.ShowProgress(state, substate);
			}
		}
		void SiteProgressEnd()
		{
			if (site != null)
			{
				site.ProgressEnd();
			}
		}

		#endregion Методы

		/// <summary>
		/// On a cache miss, the sub-report is resolved, cloned and compiled, and its parameters are
		/// requested from its own source or from this engine's event. It is then cached and given
		/// the next "St" prefix. Returns null when there is no resolver or the name does not
		/// resolve.
		/// </summary>
		internal Document GetTemplate(string templateName)
		{
			Document document = (Document)templates[templateName];
			if (document == null && resolveSubReport != null)
			{

				DOM.Document subTemplate = resolveSubReport.GetSubReportTemplate(templateName);
				if (subTemplate != null)
				{
					document = CloneTemplate(subTemplate);
					CompileScripts(document, templateName);
					IReportSource subReportSource = resolveSubReport.GetSubReportSource(templateName);
					if (subReportSource != null)
						subReportSource.OnGetReportParameter(new GetReportParameterEventArgs(document.Name, document.Parameters));
					else
						OnGetTemplateParameters(new GetReportParameterEventArgs(document.Name, document.Parameters));
					templates[templateName] = document;
					stylePrefixes.Add(document, "St" + (++stylePrefixCount));
				}
			}
			return document;
		}

		/// <summary>
		/// Copies each style into the production style sheet under its prefixed name, for example
		/// "St1.Header". A name that already exists is kept, so the first copy wins.
		/// </summary>
		internal void ResolveStyleSheets(Document template)
		{
			if (template != null && template.StyleSheet != null && ProductionDocument != null)
			{
				string stylePrefix = GetStylePrefix(template);
				foreach (Style style in template.StyleSheet.Styles)
				{
					string styleName = style.Name;
					if (stylePrefix != string.Empty) styleName = stylePrefix + "." + style.Name;
					if (ProductionDocument.StyleSheet.Styles[styleName] == null)
					{
						Style resolvedStyle = (Style)style.Clone();
						resolvedStyle.Name = styleName;
						ProductionDocument.StyleSheet.Styles.Add(resolvedStyle);
					}
				}
			}
		}

		internal void CompileScripts(Document templateDocument)
		{
			CompileScripts(templateDocument, "");
		}

		/// <summary>
		/// The script class name is templateName plus "Document", for example "Invoice" becomes
		/// "InvoiceDocument"; the main template uses an empty name. Generation or compile errors
		/// are shown on the site and then rethrown. scriptInstance is overwritten, so the most
		/// recently compiled template's instance is the current one.
		/// </summary>
		internal void CompileScripts(Document templateDocument, string templateName)
		{
			templateDocument.Engine = this;

			string state	= Language.CurrentLanguage.GetString("Reporting.Rendering", "PrepareScripts", "Prepare scripts");
			this.SiteProgressShow(state, "");

			string scriptClassName = templateName;
			if (scriptClassName.Length > 0) scriptClassName += "Document";
			ScriptGenerator generator = new ScriptGenerator(templateDocument, scriptClassName);
			generator.ReportScriptBaseType = this.reportScriptBaseType;
			try
			{
				generator.GenerateScript();

				state = Language.CurrentLanguage.GetString("Reporting.Rendering", "CompilingScripts", "Compiling scripts");
				this.SiteProgressShow(state, "");
				generator.CompileScript();
			}
			catch (Exception e)
			{
				if (site != null) site.ShowError(e);
				throw;
			}
			state = Language.CurrentLanguage.GetString("Reporting.Rendering", "InitializingScripts", "Initializing scripts");
			this.SiteProgressShow(state, "");

			scriptInstance = generator.CreateScriptInstance(objects, this);
		}

		/// <summary>
		/// Entry point of the worker thread. Failures end in a message box. The finally block ends
		/// progress and reports the document even after a failure.
		/// </summary>
		private void SafetyInternalRenderDocument()
		{
			try
			{
				InternalRenderDocument();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				
			}
			finally
			{
				SiteProgressEnd();
				if (site != null) site.DocumentCompleted(productionDocument);
			}
		}
		/// <summary>
		/// Exceptions reach RenderDocument's caller after the finally block has notified the site.
		/// </summary>
		private void UnsafetyInternalRenderDocument()
		{
			try
			{
				InternalRenderDocument();
			}
			catch (Exception e)
			{
				throw e;

			}
			finally
			{
				SiteProgressEnd();
				if (site != null) site.DocumentCompleted(productionDocument);
			}
		}

		private void InternalRenderDocument()
		{
			firstPassPageHeight = new List<Double>();
			try
			{
				PrepareRender(tmpTemplate);
				SiteProgressStart();
				renderTime = DateTime.Now;

				string state = Language.CurrentLanguage.GetString("Reporting.Rendering", "InitializingRenderEngine", "Initializing render engine");
				SiteProgressShow(state, "");


				productionDocument = null;
				Document renderedDocument = null;

				if (templateDocument != null)
				{
					CompileScripts(templateDocument);

					state = Language.CurrentLanguage.GetString("Reporting.Rendering", "RenderingDocument", "Rendering document");
					SiteProgressShow(state, "");
					dataSourceManager = new CompositeDataSourceManager(new DataSourceResolver(Objects, resolveDataSource), TemplateDocument);
					dataNavigationManager = new DataNavigationManager(dataSourceManager);
					isDoublePass = false;
					InitState();
					// The grid is emptied before the first pass so pages from an earlier run are
					// not reused.
					layoutPages.Clear();
					renderedDocument = templateDocument.RenderInstance();
					
					// The second pass uses a fresh grid, and running aggregates on every page are
					// cleared so totals do not accumulate across passes. The first pass's page
					// count is assigned after InitState, because InitState zeroes it. Example: 12
					// first-pass pages keep PageCount at 12 throughout the second pass.
					if (templateDocument.DoublePass)
					{
						layoutPages = new CrossPageCollection();
						isDoublePass = true;
						foreach (Page page in templateDocument.Pages)
						{
							ClearRunningAggregates(page);
						}
						
						state = Language.CurrentLanguage.GetString("Reporting.Rendering", "InitializingSecondPass", "Initializing second pass");
						SiteProgressShow(state, "");
						int pagecount = renderedDocument.Pages.Count;
						InitState();
						this.pageCount = pagecount;
						
						renderedDocument = templateDocument.RenderInstance();
					}
				}
			}
			catch (ReportingExceptionBuilder.CancelRenderException)
			{
				// A cancel is reported to the site and not rethrown.
				if (site != null) site.NotifyCancelRendering();
			}
			catch (Exception exc)
			{
				if (site == null)
					throw exc;
				else
				{
					// Other exceptions are rethrown unless a site exists and reports that it
					// handled them.
					if (!site.HandleRenderingException(exc))
						throw exc;
				}
			}
		}

		/// <summary>
		/// Walks container controls recursively and clears every AggregatesRegularBand found.
		/// </summary>
		void ClearRunningAggregates(DBN.ContainerControl control)
		{
			if (control is AggregatesRegularBand)
				((AggregatesRegularBand)control).ClearRunningAggregates();
			foreach (ReportControl reportControl in control.Controls)
			{
				if (reportControl is DBN.ContainerControl)
					ClearRunningAggregates((DBN.ContainerControl)reportControl);
			}
		}

		#region Переходы между страницами

		/// <summary>
		/// Records or checks the page height before moving to the next row.
		/// </summary>
		internal void NextPage()
		{
			CheckCancel();
			CheckPageLength();
			pageIndex++;
		}
		/// <summary>
		/// First pass: the used height is appended. Second pass: if InvalidRenderLength is
		/// ThrowException, the height is compared with the first-pass entry at PageNumber - 1; a
		/// missing entry gives -1 and does not match. Example: 250 in the first pass and 251 in the
		/// second throws.
		/// </summary>
		void CheckPageLength()
		{
			if (!IsDoublePass)
				firstPassPageHeight.Add(this.UsedHeight);
			else
			{
				if (this.TemplateDocument.InvalidRenderLength != InvalidRenderLength.ThrowException)
					return;
				double h = -1;
				if (PageNumber - 1 >= 0 && PageNumber - 1 < firstPassPageHeight.Count)
					h = firstPassPageHeight[PageNumber - 1];
				if (h != this.UsedHeight)
					throw ReportingExceptionBuilder.DiferentRenderLengthOnDoublePass();
			}
		}
		internal void NextCrossPage()
		{
			CheckCancel();
			CheckPageLength();
			crossIndex++;
		}

		IDataSourceManager dataSourceManager;
		internal IDataSourceManager DataSourceManager
		{
			get { return dataSourceManager; }
		}
		DataNavigationManager dataNavigationManager;
		public DataNavigationManager DataNavigationManager
		{
			get { return dataNavigationManager; }
		}

		/// <summary>
		/// An existing cell becomes current. If IsResetUsedHeight is set, it is treated as a fresh
		/// page: height zeroed, page number incremented and bands notified. A missing cell is
		/// created by rendering the template page (through RenderPage and AddPage) until Count
		/// exceeds column. In that case multi-column layout restarts at column 1 and bands are
		/// notified after each render.
		/// </summary>
		void SetPage(int row, int column)
		{
			PageInfoCollection rowPages = null;
			if (row < layoutPages.Count)
				rowPages = layoutPages[row];
			else
			{
				rowPages = new PageInfoCollection();
				layoutPages.Add(rowPages);
			}

			if (column < rowPages.Count)
			{
				productionPageInfo = rowPages[column];
				if (IsResetUsedHeight)
				{
					UsedHeight = 0;
					repeatedHeadersHeight = 0;
					PageNumber += 1;
					foreach (DataBandBase bandsStack1 in bandsStack)
					{
						bandsStack1.OnNewPage();
					}
				}
			}
			else
			{
				for (int i = rowPages.Count; i <= column && rowPages.Count <= column; i++)
				{
					if (ColumnsCount > 1)
					{
						columnNumber = 1;
						ColumnStart = 0;
						ColumnDX = CalculateColumnDX();
					}
					repeatedHeadersHeight = 0;
					TemplatePage.RenderInstance();
					foreach (DataBandBase bandsStack1 in bandsStack)
					{
						bandsStack1.OnNewPage();
					}
				}
			}
		}

		/// <summary>
		/// When the current page is still empty, no page is added, which avoids blank pages. With
		/// resetHeight, content starts below the repeated headers. Progress is reported in both
		/// cases.
		/// </summary>
		internal void NewPage(bool resetHeight)
		{

			if (!isClearPage)
			{
				NextPage();
				SetPage(pageIndex, crossIndex);

				if (resetHeight)
				{
					UsedHeight = repeatedHeadersHeight;

				}
			}
			OutPagesProgress();
		}

		public void NewPage()
		{
			NewPage(false);
		}

		/// <summary>
		/// The cross page keeps the current vertical position, and only the width is reset.
		/// </summary>
		public void NewCrossPage()
		{
			if (!isClearPage)
			{
				NextCrossPage();
				double usedHeight = UsedHeight;
				SetPage(pageIndex, crossIndex);
				UsedHeight = usedHeight;
				UsedWidth = 0;
			}
			OutPagesProgress();
		}

		/// <summary>
		/// Returns to the first cross page of the current row.
		/// </summary>
		public void ResetCross()
		{
			crossIndex = 0;
			SetPage(pageIndex, crossIndex);
			UsedWidth = 0;
		}
		#endregion Переходы между страницами

		#region Переходы между колонками
		/// <summary>
		/// Example: width 200, gap 10 and 3 columns give (200 - 20) / 3 = 60 per column, so column
		/// 3 is offset 2 × 70 = 140.
		/// </summary>
		double CalculateColumnDX()
		{
			VectorRectangle pageRenderArea = PageRenderArea;
			double columnWidth = (pageRenderArea.Width - ColumnsGap * (ColumnsCount - 1)) / ColumnsCount;
			return (ColumnNumber - 1) * (columnWidth + ColumnsGap);
		}

		/// <summary>
		/// Acts only with more than one column and a non-empty current column. After the last
		/// column, a new page starts and the columns begin ColumnStart below the page's starting
		/// height.
		/// </summary>
		public void NewColumn()
		{
			if (ColumnsCount > 1 && !isClearColumn)
			{
				if (ColumnNumber < ColumnsCount)
				{
					ColumnNumber++;
					UsedHeight = ColumnStart;
				}
				else
				{
					NewPage();
					UsedHeight += ColumnStart;
				}
				ColumnDX = CalculateColumnDX();
				isClearColumn = true;
				foreach (DataBandBase band in bandsStack)
				{
					band.OnNewColumn();
				}
			}
		}
		#endregion Переходы между колонками

		#region Graphics

		Bitmap tempBmp;
		Graphics tempGraphics;
		
		/// <summary>
		/// Метод возвращает временный объект Graphics. Это нужно для расчета эффективных границ
		/// </summary>
		public Graphics GetGraphics()
		{
			if (tempGraphics == null)
			{
				tempBmp = new Bitmap(8, 8);
				tempGraphics = Graphics.FromImage(tempBmp);
				// Document units are 1/300 inch. The bitmap and graphics are created once and
				// reused until Dispose.
				tempGraphics.PageUnit = GraphicsUnit.Document;
			}
			return tempGraphics;
		}
		#endregion Graphics

		/// <summary>
		/// Bands currently being rendered, innermost last.
		/// </summary>
		List<DataBandBase> bandsStack = new List<DataBandBase>();



		internal void BandEnter(GarteTo.Reporting.DOM.DataBandBase band)
		{
			bandsStack.Add(band);
		}
		internal void BandLeave(GarteTo.Reporting.DOM.DataBandBase band)
		{
			bandsStack.Remove(band);
		}

		/// <summary>
		/// Returns the group only when the innermost band is a group band, and null otherwise. An
		/// empty stack throws.
		/// </summary>
		public Object GetCurrentGroup()
		{
			if (bandsStack.Count == 0) throw new Exception("Invalid state");
			GarteTo.Reporting.DOM.GroupBand group = bandsStack[bandsStack.Count - 1] as DBN.GroupBand;
			if (group != null)
			{
				return group.Group;
			}

			return null;
		}


		/// <summary>
		/// Asks the innermost band, and throws when no band is active.
		/// </summary>
		public double GetTotal(string name)
		{
			if (bandsStack.Count == 0) throw new Exception("Invalid state");
			return bandsStack[bandsStack.Count - 1].GetTotal(name);
		}
		
		public double GetRunningTotal(string name)
		{
			if (bandsStack.Count == 0) throw new Exception("Invalid state");
			return bandsStack[bandsStack.Count - 1].GetRunningTotal(name);
		}


		/// <summary>
		/// Without a site, the exception is ignored.
		/// </summary>
		public void Handle(Exception e)
		{
			if (site != null) Site.HandleException(e);
		}

		#region IDisposable

		/// <summary>
		/// Releases only the measuring bitmap and graphics.
		/// </summary>
		public void Dispose()
		{
			if (tempGraphics != null)
			{
				tempGraphics.Dispose();
				tempGraphics = null;
			}
			if (tempBmp != null)
			{
				tempBmp.Dispose();
				tempBmp = null;
			}
		}
		#endregion IDisposable
		/// <summary>
		/// Moves to the given cross page within the current row.
		/// </summary>
		internal void ResetCrossToLastLine(int lastCrossPage)
		{
			this.crossIndex = lastCrossPage;
			SetPage(pageIndex, crossIndex);
		}

		/// <summary>
		/// Does nothing when no band is active.
		/// </summary>
		internal void EnsurePageAggregate()
		{
			if (this.bandsStack.Count > 0)
			{
				DataBandBase lastBand = bandsStack[bandsStack.Count - 1];
				lastBand.EnsurePageAggregates();
			}
		}

		/// <summary>
		/// Height of the headers repeated at the top of a page. NewPage(true) starts content below
		/// it, and SetPage zeroes it on each fresh page.
		/// </summary>
		internal double repeatedHeadersHeight = 0;
	}
}
