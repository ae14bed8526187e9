using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Html.Adapters;
using GarteTo.Reporting.Export.Tracing;

namespace GarteTo.Reporting.Export.Html
{
	/// <summary>
	/// Exported as a designer component. Options set here are read at export time; changes made
	/// during an export can affect the remaining pages.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(HtmlExportFilter))]
	[ComVisibleAttribute(true)]
	public class HtmlExportFilter : ExportFilter
	{
		#region External
		
		private ExportMode exportMode = ExportMode.Table;
		/// <summary>
		/// Gets or sets a value indicating how to export the document.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(ExportMode.Table)]
		public ExportMode ExportMode
		{
			get { return exportMode; }
			set { exportMode = value; }
		}

		private Formatting formatting = Formatting.Compact;
		/// <summary>
		/// Gets or sets a value indicating whether the output file should be formatted.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(Formatting.Compact)]
		public Formatting Formatting
		{
			get { return formatting; }
			set { formatting = value; }
		}
		
		private ImagesFormat imagesFormat = ImagesFormat.Gif;
		/// <summary>
		/// Gets or sets a value indicating how the images should be exported.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(ImagesFormat.Gif)]
		public ImagesFormat ImagesFormat
		{
			get { return imagesFormat; }
			set { imagesFormat = value; }
		}

		private int imagesResolution = 96;
		/// <summary>
		/// Gets or sets a value indicating a resolution at which images should be save.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(96)]
		public int ImagesResolution
		{
			get { return imagesResolution; }
			set { imagesResolution = value; }
		}

		private bool textObjectOnly;
		/// <summary>
		/// Gets or sets a value indicating whether only TextBox objects should be exported.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool TextObjectOnly
		{
			get { return textObjectOnly; }
			set { textObjectOnly = value; }
		}

		private bool insertHyperLinks = true;
		/// <summary>
		/// Gets or sets a value indicating whether the hypertext links should be inserted in the document.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(true)]
		public bool InsertHyperLinks
		{
			get { return insertHyperLinks; }
			set { insertHyperLinks = value; }
		}

		private bool replaceWhiteSpaceWithNBSP;
		/// <summary>
		/// Gets or sets a value indicating whether the white space should be replaced with &amp;nbsp;.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool ReplaceWhiteSpaceWithNBSP
		{
			get { return replaceWhiteSpaceWithNBSP; }
			set { replaceWhiteSpaceWithNBSP = value; }
		}

		private bool preserveLineBreaks = true;
		/// <summary>
		/// Gets or sets a value indicating whether the line bresk should be preserved.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(true)]
		public bool PreserveLineBreaks
		{
			get { return preserveLineBreaks; }
			set { preserveLineBreaks = value; }
		}

		private bool preserveBlankCells = true;
		/// <summary>
		/// Gets or sets a value indicating whether blank cells should be preserved.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(true)]
		public bool PreserveBlankCells
		{
			get { return preserveBlankCells; }
			set { preserveBlankCells = value; }
		}

		private bool preserveOriginalSizes = true;
		/// <summary>
		/// Gets or sets a value indicating whether the original sizes of objects should be preserved.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(true)]
		public bool PreserveOriginalSizes
		{
			get { return preserveOriginalSizes; }
			set { preserveOriginalSizes = value; }
		}

		private bool ignoreFonts = false;
		/// <summary>
		/// Gets or sets a value indicating whether the fonts should be ignored.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool IgnoreFonts
		{
			get { return ignoreFonts; }
			set { ignoreFonts = value; }
		}
		
		private bool ignoreFills = false;
		/// <summary>
		/// Gets or sets a value indicating whether the fills should be ignored.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool IgnoreFills
		{
			get { return ignoreFills; }
			set { ignoreFills = value; }
		}
		
		private bool ignoreBorders = false;
		/// <summary>
		/// Gets or sets a value indicating whether the borders of controls should be ignored
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool IgnoreBorders
		{
			get { return ignoreBorders; }
			set { ignoreBorders = value; }
		}

		private bool ignoreTextAlignment = false;
		/// <summary>
		/// Gets or sets a value indicating whether the text alighnment should be ignored.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(false)]
		public bool IgnoreTextAlignment
		{
			get { return ignoreTextAlignment; }
			set { ignoreTextAlignment = value; }
		}
		
		private ResultType resultType = ResultType.HtmlFile;
		/// <summary>
		/// Gets or sets a value indicating the type of result of the export.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(ResultType.HtmlFile)]
		public ResultType ResultType
		{
			get { return resultType; }
			set { resultType = value; }
		}

		/// <summary>
		/// Coordinate tolerance, in Unit.InternalUnit, handed to the table tracer in Table and
		/// per-page modes; Tiling never reads it.
		/// </summary>
		private int accuracy = 10;
		/// <summary>
		/// Gets or sets a value indicating a coordinate accuracy during tracing to vector cells. 
		/// The accuracy is measured in Unit.InternalUnit unit.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(10)]
		public int Accuracy
		{
			get { return accuracy; }
			set { accuracy = value; }
		}

		
		#endregion
		#region Constructor

		public HtmlExportFilter()
		{
		}

		/// <summary>
		/// Adding the filter to the container lets the designer own it and dispose it with the
		/// form.
		/// </summary>
		public HtmlExportFilter(IContainer container)
		{
			container.Add(this);
		}
		
		#endregion
		#region Inherited

		/// <summary>
		/// Returns the filter factory.
		/// </summary>
		/// <returns></returns>
		public override ExportFilterFactory GetFactory()
		{
			return HtmlExportFilterFactory.Factory;
		}

		#endregion
		#region Layout format

		private HtmlTable table;
		
		/// <summary>
		/// Support specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		private bool SupportControl(ReportControl control)
		{
			if(control is Shape && ((Shape)control).ShapeStyle is RectangleShape)
				return true;
			if (control.GetType() != typeof(TextBox) && TextObjectOnly)
				return false;
			return true;
		}

		/// <summary>
		/// Only in Table mode. A control whose name starts with "BACKGROUND", in any case, and that
		/// lies on the first selected page becomes the table background. In other modes, or once
		/// the table is cleared, the callback does nothing.
		/// </summary>
		private void RenderControl(ReportControl control)
		{
			if (table != null && control.Name.ToUpper().IndexOf("BACKGROUND") == 0 && 
				table.PageCollection != null && table.PageCollection.Count > 0 && 
				ExportMode == ExportMode.Table && 
				table.PageCollection[0].Controls.IndexOf(control) != -1)
				table.SetBackground(control);
		}

		/// <summary>
		/// Adapters are rebuilt on every export, so adapters registered since the last export take
		/// effect. Tiling writes one div per page. Table traces all selected pages into one table
		/// and saves it once. Any other mode reuses one HtmlTable, rendering and saving it once per
		/// page.
		/// </summary>
		public void Export(Document document, IHtmlContext context)
		{
			CreateAdapters();
			WriteBeginDocument(document, context);
			if (ExportMode == ExportMode.Tiling)
			{
				foreach (Page page in SelectPages(document.Pages))
					RenderPage(page, context);
			}
			else
			{
				table = new HtmlTable(document.Title);
				table.Tracer.Accuracy = Accuracy;
				TableTracer.SupportControlCallback supportControlCallback = new TableTracer.SupportControlCallback(SupportControl);
				TableTracer.RenderControlCallback renderControlCallback = new TableTracer.RenderControlCallback(RenderControl);
				if (this.ExportMode == ExportMode.Table)
				{
					table.Render(this.SelectPages(document.Pages), supportControlCallback, renderControlCallback);
					table.Save(context);
				}
				else
				{
					foreach (Page page in SelectPages(document.Pages))
					{
						table.Render(page, supportControlCallback, renderControlCallback);
						table.Save(context);
					}
				}
				// Clearing the table makes RenderControl a no-op outside an export.
				table = null;
			}
			WriteEndDocument(context);
		}

		/// <summary>
		/// Controls with no adapter anywhere up their type chain are skipped silently.
		/// </summary>
		private void RenderPage(Page page, IHtmlContext context)
		{
            VectorRectangle rect = page.GetInternalRectangle();
			context.Writer.WriteBeginTag("div");
			// render the page's rectangle
			context.Writer.WriteAttribute("style", 
				"width:" + context.FormatUnits(rect.Width) + 
				";height:" + context.FormatUnits(rect.Height) + 
				";page-break-after:always;position:relative;background-color:white");
			context.Writer.Write('>');
			context.WriteLine();
			context.IncIndent();
			foreach (ReportControl control in page.Controls)
			{
				if (!SupportControl(control))
					continue;
				HtmlAdapter adapter = context.Filter.FindAdapter(control.GetType());
				if (adapter != null)
					adapter.RenderSpan(control, context);
			}
			context.DecIndent();
			context.Writer.WriteEndTag("div");
		}

		#endregion
		#region Save
		
		/// <summary>
		/// The caller owns the stream: it is flushed at the end but never closed here.
		/// </summary>
		protected override void ExportDocument(Document document, Stream stream)
		{
			IHtmlContext context = new HtmlContext(stream, this);
			Export(document, context);
		}

		/// <summary>
		/// The writer is opened from a file name here, so it is closed here.
		/// </summary>
		protected override void ExportDocument(Document document, string fileName)
		{
			IHtmlContext context = new HtmlContext(fileName, this);
			Export(document, context);
			context.Writer.Close();		
		}
		
		#endregion
		#region Document generation
		
		/// <summary>
		/// The html, head and body wrappers are written only for ResultType.HtmlFile; any other
		/// result is a bare fragment. The two IncIndent calls here must stay matched by the two
		/// DecIndent calls in WriteEndDocument.
		/// </summary>
		private void WriteBeginDocument(Document document, IHtmlContext context)
		{
			if (ResultType == ResultType.HtmlFile)
			{
				context.Writer.WriteFullBeginTag("html");
				context.WriteLine();
				context.IncIndent();
				WriteHeader(document, context);
				context.Writer.WriteFullBeginTag("body");
				context.WriteLine();
				context.IncIndent();
			}
		}

		private void WriteEndDocument(IHtmlContext context)
		{
			if (ResultType == ResultType.HtmlFile)
			{
				context.DecIndent();
				context.Writer.WriteEndTag("body");
				context.WriteLine();
				context.DecIndent();
				context.Writer.WriteEndTag("html");
			}
			context.Writer.Flush();
		}
		
		private void WriteHeader(Document document, IHtmlContext context)
		{
			if (ResultType == ResultType.HtmlFile)
			{
				context.Writer.WriteFullBeginTag("head");
				context.WriteLine();
				context.IncIndent();
				context.Writer.WriteFullBeginTag("title");
				context.Writer.Write(document.Title);
				context.Writer.WriteEndTag("title");
				context.WriteLine();
				context.Writer.WriteBeginTag("meta");
				context.Writer.WriteAttribute("http-equiv", "Content-Type");
				context.Writer.WriteAttribute("content", "text/html;");
				context.Writer.WriteAttribute("charset", "UTF-8");
				context.Writer.Write('>');
				context.WriteLine();
				context.Writer.WriteBeginTag("meta");
				context.Writer.WriteAttribute("name", "ProgId");
				context.Writer.WriteAttribute("content", "ReportSharpShooter");
				context.Writer.Write('>');
				context.WriteLine();
				context.Writer.WriteBeginTag("meta");
				context.Writer.WriteAttribute("name", "Generator");
				context.Writer.WriteAttribute("content", "ReportSharpShooter");
				context.Writer.Write('>');
				context.WriteLine();
				context.Writer.WriteBeginTag("meta");
				context.Writer.WriteAttribute("name", "Originator");
				context.Writer.WriteAttribute("content", "ReportSharpShooter");
				context.Writer.Write('>');
				context.WriteLine();
				context.DecIndent();
				context.Writer.WriteEndTag("head");
				context.WriteLine();
			}
		}

		#endregion
		#region ShowDialog

		public override System.Windows.Forms.DialogResult ShowDialog()
		{
			HtmlOptionsDialog f = new HtmlOptionsDialog(this);
			System.Windows.Forms.DialogResult result = f.ShowDialog();
			return result;
		}

		#endregion
		#region Adapters
		
		private static Hashtable AdaptersTypes = new Hashtable();

		/// <summary>
		/// Remove before Add, so registering a control type again replaces its adapter instead of
		/// throwing on a duplicate key.
		/// </summary>
		public static void RegisterAdapter(Type controlType, Type adapterType)
		{
			AdaptersTypes.Remove(controlType);
			AdaptersTypes.Add(controlType, adapterType);
		}

		/// <summary>
		/// Runs once per AppDomain, on first use of the type. The ReportControl entry is the
		/// catch-all for every control type derived from it.
		/// </summary>
		static HtmlExportFilter()
		{
            ExportFilters.Add(HtmlExportFilterFactory.Factory);

			lock (AdaptersTypes)
			{
				RegisterAdapter(typeof(ReportControl), typeof(ReportControlHtmlAdapter));
				RegisterAdapter(typeof(TextBox), typeof(TextBoxHtmlAdapter));
				RegisterAdapter(typeof(Shape), typeof(ShapeHtmlAdapter));
				RegisterAdapter(typeof(Box), typeof(BoxHtmlAdapter));
				RegisterAdapter(typeof(AdvancedText), typeof(AdvancedTextHtmlAdapter));
			}
		}
		
		private Hashtable Adapters = new Hashtable();
		
		/// <summary>
		/// Walks up the base types and returns the nearest registered one. A TextBox subclass with
		/// no entry of its own gets the TextBox adapter. Returns null only for types outside every
		/// registered hierarchy.
		/// </summary>
		public HtmlAdapter FindAdapter(Type type)
		{
			while (type != typeof(object))
			{
				if (Adapters.ContainsKey(type))
					return (HtmlAdapter)Adapters[type];
				type = type.BaseType;
			}
			return null;
		}

		private void CreateAdapters()
		{
			Adapters.Clear();
			foreach (Type type in AdaptersTypes.Keys)
			{
				HtmlAdapter adapter = (HtmlAdapter)Activator.CreateInstance((Type)AdaptersTypes[type]);
				Adapters.Add(type, adapter);
			}
		}

		#endregion
	}
}
