// Stand-in for the report engine's lost resource images: the assembly shipped no .resx, so
// every image is a blank 16x16 placeholder.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace GarteTo.Reporting.Properties
{
	/// <summary>
	/// The images of the viewer and editors. Each one is blank, made once and kept by name.
	/// </summary>
	internal static class Resources
	{
		private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("GarteTo.Reporting.Properties.Resources", typeof(Resources).Assembly);
				return resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		private static Bitmap Blank(string name)
		{
			lock (images)
			{
				Bitmap image;
				if (!images.TryGetValue(name, out image))
				{
					image = new Bitmap(16, 16);
					images[name] = image;
				}
				return image;
			}
		}

		internal static Bitmap ActualSize { get { return Blank("ActualSize"); } }

		internal static Bitmap Bindings { get { return Blank("Bindings"); } }

		internal static Bitmap ContinuedPageMode { get { return Blank("ContinuedPageMode"); } }

		internal static Bitmap Copyfrommaster { get { return Blank("Copyfrommaster"); } }

		internal static Bitmap DynamicZoom { get { return Blank("DynamicZoom"); } }

		internal static Bitmap EditReport { get { return Blank("EditReport"); } }

		internal static Bitmap Export { get { return Blank("Export"); } }

		internal static Bitmap Find { get { return Blank("Find"); } }

		internal static Bitmap FitToPageWidth { get { return Blank("FitToPageWidth"); } }

		internal static Bitmap FitWholePage { get { return Blank("FitWholePage"); } }

		internal static Bitmap GotoFirstPage { get { return Blank("GotoFirstPage"); } }

		internal static Bitmap GotoLastPage { get { return Blank("GotoLastPage"); } }

		internal static Bitmap GotoNextPage { get { return Blank("GotoNextPage"); } }

		internal static Bitmap GotoPreviewsPage { get { return Blank("GotoPreviewsPage"); } }

		internal static Bitmap MoveBackward { get { return Blank("MoveBackward"); } }

		internal static Bitmap MoveForward { get { return Blank("MoveForward"); } }

		internal static Bitmap Open { get { return Blank("Open"); } }

		internal static Bitmap PanTool { get { return Blank("PanTool"); } }

		internal static Bitmap Print { get { return Blank("Print"); } }

		internal static Bitmap Refresh { get { return Blank("Refresh"); } }

		internal static Bitmap RegionZoom { get { return Blank("RegionZoom"); } }

		internal static Bitmap Save { get { return Blank("Save"); } }

		internal static Bitmap ShowContent { get { return Blank("ShowContent"); } }

		internal static Bitmap SinglePageMode { get { return Blank("SinglePageMode"); } }

		internal static Bitmap ZoomIn { get { return Blank("ZoomIn"); } }

		internal static Bitmap ZoomOut { get { return Blank("ZoomOut"); } }

		internal static Bitmap bold { get { return Blank("bold"); } }

		internal static Bitmap br { get { return Blank("br"); } }

		internal static Bitmap centeralign { get { return Blank("centeralign"); } }

		internal static Bitmap color { get { return Blank("color"); } }

		internal static Bitmap down { get { return Blank("down"); } }

		internal static Bitmap font { get { return Blank("font"); } }

		internal static Bitmap italic { get { return Blank("italic"); } }

		internal static Bitmap justifyalign { get { return Blank("justifyalign"); } }

		internal static Bitmap leftalign { get { return Blank("leftalign"); } }

		internal static Bitmap plus { get { return Blank("plus"); } }

		internal static Bitmap rightalign { get { return Blank("rightalign"); } }

		internal static Bitmap rss_template { get { return Blank("rss_template"); } }

		internal static Bitmap substract { get { return Blank("substract"); } }

		internal static Bitmap underline { get { return Blank("underline"); } }

		internal static Bitmap up { get { return Blank("up"); } }

		internal static Bitmap whitespace { get { return Blank("whitespace"); } }
	}
}
