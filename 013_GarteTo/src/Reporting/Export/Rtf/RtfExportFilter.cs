using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Rtf.Adapters;
using GarteTo.Reporting.Export.Tracing;

namespace GarteTo.Reporting.Export.Rtf
{
	/// <summary>
	/// Provides methods and properties to export pages to the  
	/// Documents for Microsoft Office Word format.
	/// </summary>
	[ToolboxBitmap(typeof(RtfExportFilter))]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RtfExportFilter : ExportFilter
	{
		private RtfFile file;

		private static Hashtable AdaptersTypes = new Hashtable();
		/// <summary>
		/// Default maximum rounding error in pixels. It must match the DefaultValue attribute on
		/// Accuracy, or the designer will not treat the default as unchanged.
		/// </summary>
		private float accuracy = 10f;
		/// <summary>
		/// Default JPEG quality. It must match the DefaultValue attribute on JpegQuality.
		/// </summary>
		private int jpegQuality = 75;
		private Hashtable Adapters = new Hashtable();

		/// <summary>
		/// Initializes a new instance of the <see cref="GarteTo.Reporting.Export.Rtf.RtfExportFilter"/>
		/// class.
		/// </summary>
		public RtfExportFilter()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GarteTo.Reporting.Export.Rtf.RtfExportFilter"/>
		/// class with the specified container.
		/// </summary>
		/// <param name="container">
		/// The <see cref="IContainer"/> for the <see cref="GarteTo.Reporting.Export.Rtf.RtfExportFilter"/>.
		/// </param>
		public RtfExportFilter(IContainer container) 
		{
			container.Add(this);
		}

		/// <summary>
		/// Runs once, before the filter is first used. It adds the factory to the shared filter
		/// list and binds the built-in control types to their adapters.
		/// </summary>
		static RtfExportFilter()
		{
			ExportFilter.ExportFilters.Add(RtfExportFilterFactory.Factory);

			lock (AdaptersTypes)
			{
				// Binding ReportControl catches every control that has no more specific binding,
				// because FindAdapter walks up base types. Such controls are drawn as images.
				RegisterAdapter(typeof(ReportControl), typeof(ReportControlRtfAdapter));

				RegisterAdapter(typeof(DOM.TextBox), typeof(TextBoxRtfAdapter));
				RegisterAdapter(typeof(AdvancedText), typeof(AdvancedTextRtfAdapter));
				RegisterAdapter(typeof(Picture), typeof(PictureRtfAdapter));
			}
		}

		/// <summary>
		/// Retrieves the <see cref="ExportFilterFactory"/>, responsible for
		/// creating the <see cref="GarteTo.Reporting.Export.Rtf.RtfExportFilter"/> export filter.
		/// </summary>
		/// <returns>
		/// The <see cref="ExportFilterFactory"/> object, repsponsible
		/// for creating the <see cref="GarteTo.Reporting.Export.Rtf.RtfExportFilter"/> export filter.
		/// </returns>
		public override ExportFilterFactory GetFactory()
		{
			return RtfExportFilterFactory.Factory;
		}

		/// <summary>
		/// Gets or sets the maximum error between the original values of
		/// coordinates and sizes and their values being rounded off.
		/// The maximum error is measured in pixels.
		/// </summary>
		[Category("Filter Options")]
		[DefaultValue(10f)]
		public float Accuracy
		{
			get { return accuracy; }
			set { accuracy = value; }
		}

		/// <summary>
		/// Gets or sets the quality of images that are exported in JPEG format.
		/// The value ranges from 1 (the lowest quality) to 100 
		/// (the highest quality).
		/// </summary>
		[DefaultValue(75), Category("Filter Options")]
		public int JpegQuality
		{
			get { return jpegQuality; }
			set { jpegQuality = value; }
		}

		/// <summary>
		/// Each export builds a new RtfFile and new adapter instances, so nothing from an earlier
		/// export carries over. The options are copied onto the file before Render is called.
		/// </summary>
		private void ExportDocument(Document document)
		{
			file = new RtfFile(this);
			CreateAdapters();

			file.Title = document.Title;
			file.Accuracy = Accuracy;
			file.JpegQuality = JpegQuality;

			file.Render(SelectPages(document.Pages), new TableTracer.RenderControlCallback(RenderControl));
		}

		protected override void ExportDocument(Document document, Stream stream)
		{
			ExportDocument(document);
			// Save writes only what the private ExportDocument has just built, so rendering must
			// come first.
			file.Save(stream);
		}

		protected override void ExportDocument(Document document, string fileName)
		{
			ExportDocument(document);
			file.Save(fileName);
		}

		private void RenderControl(ReportControl control)
		{
			// A control becomes the background only if its name starts with "BACKGROUND" in any
			// letter case and it sits directly on the first page. For example, "BackgroundImage"
			// qualifies but "PageBackground" does not. The control is still passed to its adapter
			// afterwards.
			if (file != null &&
				control.Name.ToUpper().IndexOf("BACKGROUND") == 0 &&
				file.PageCollection != null &&
				file.PageCollection.Count > 0 &&
				file.PageCollection[0].Controls.IndexOf(control) != -1)
			{
				file.SetBackground(control);
			}
			RtfAdapter adapter = FindAdapter(control.GetType());
			// A control whose type chain has no binding is skipped.
			if (adapter != null) adapter.Render(control, file);
		}

		/// <summary>
		/// Displays all options that are available for this export filter.
		/// </summary>
		/// <returns>
		/// The <see cref="DialogResult"/> object that represents the result
		/// of the dialog box execution.
		/// </returns>
		public override DialogResult ShowDialog()
		{
			RtfOptionsDialog od = new RtfOptionsDialog(this);
			return od.ShowDialog();
		}

		/// <summary>
		/// Binds the specified control type to the specified
		/// <see cref="RtfAdapter"/> type.
		/// </summary>
		/// <param name="controlType">
		/// The <see cref="Type"/> of the <see cref="ReportControl"/>
		/// needed to be bind.
		/// </param>
		/// <param name="adapterType">
		/// The <see cref="RtfAdapter"/> type that is used to bind the specified
		/// control to.
		/// </param>
		public static void RegisterAdapter(Type controlType, Type adapterType)
		{
			// Removing first makes a second registration replace the first one. Hashtable.Add
			// throws on a duplicate key, and removing a missing key does nothing.
			AdaptersTypes.Remove(controlType);
			AdaptersTypes.Add(controlType, adapterType);
		}

		/// <summary>
		/// Finds an <see cref="RtfAdapter"/> object responsible for the
		/// specified type of the <see cref="ReportControl"/> object.
		/// </summary>
		/// <param name="type">
		/// The type of <see cref="ReportControl"/> the method is to find
		/// an Adapter for.
		/// </param>
		/// <returns>
		/// The <see cref="RtfAdapter"/> object responsible for
		/// the <see cref="ReportControl"/> of the specified type.
		/// </returns>
		public RtfAdapter FindAdapter(Type type)
		{
			// Returns the adapter bound to the nearest type, starting at the exact type and moving
			// up. A class derived from DOM.TextBox gets TextBoxRtfAdapter, not the ReportControl
			// adapter.
			while (type != typeof(object))
			{
				if (Adapters.ContainsKey(type)) return (RtfAdapter)Adapters[type];
				type = type.BaseType;
			}
			return null;
		}

		private void CreateAdapters()
		{
			// Clearing first lets one filter export more than once and pick up adapters registered
			// since the last export.
			Adapters.Clear();
			foreach (Type controlType in AdaptersTypes.Keys)
			{
				// Every adapter type needs a public parameterless constructor, or
				// Activator.CreateInstance throws.
				RtfAdapter adapter = (RtfAdapter)Activator.CreateInstance((Type)AdaptersTypes[controlType]);
				Adapters.Add(controlType, adapter);
			}
		}
	}
}
