// The report engine's images by name: blank 16x16 placeholders.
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

		internal static Bitmap AddPage { get { return Blank("AddPage"); } }

		internal static Bitmap AlignObject { get { return Blank("AlignObject"); } }

		internal static Bitmap Border { get { return Blank("Border"); } }

		internal static Bitmap BringToFront { get { return Blank("BringToFront"); } }

		internal static Bitmap CheckScript { get { return Blank("CheckScript"); } }

		internal static Bitmap Copy { get { return Blank("Copy"); } }

		internal static Bitmap Cut { get { return Blank("Cut"); } }

		internal static Bitmap DataSources { get { return Blank("DataSources"); } }

		internal static Bitmap Delete { get { return Blank("Delete"); } }

		internal static Bitmap DeletePage { get { return Blank("DeletePage"); } }

		internal static Bitmap DocumentProperties { get { return Blank("DocumentProperties"); } }

		internal static Bitmap LayoutBands { get { return Blank("LayoutBands"); } }

		internal static Bitmap MoveToBack { get { return Blank("MoveToBack"); } }

		internal static Bitmap MoveToForward { get { return Blank("MoveToForward"); } }

		internal static Bitmap New { get { return Blank("New"); } }

		internal static Bitmap ObjectBounds { get { return Blank("ObjectBounds"); } }

		internal static Bitmap PageProperties { get { return Blank("PageProperties"); } }

		internal static Bitmap Paste { get { return Blank("Paste"); } }

		internal static Bitmap PreviewReport { get { return Blank("PreviewReport"); } }

		internal static Bitmap Redo { get { return Blank("Redo"); } }

		internal static Bitmap ScriptEditor { get { return Blank("ScriptEditor"); } }

		internal static Bitmap SelectTool { get { return Blank("SelectTool"); } }

		internal static Bitmap SendToBack { get { return Blank("SendToBack"); } }

		internal static Bitmap ShowGrid { get { return Blank("ShowGrid"); } }

		internal static Bitmap ShowRulers { get { return Blank("ShowRulers"); } }

		internal static Bitmap SnapToGrid { get { return Blank("SnapToGrid"); } }

		internal static Bitmap Undo { get { return Blank("Undo"); } }

		internal static Bitmap backFill { get { return Blank("backFill"); } }

		internal static Bitmap blank { get { return Blank("blank"); } }

		internal static Bitmap bottomAlign { get { return Blank("bottomAlign"); } }

		internal static Bitmap left { get { return Blank("left"); } }

		internal static Bitmap marginsEditor { get { return Blank("marginsEditor"); } }

		internal static Bitmap midleAlign { get { return Blank("midleAlign"); } }

		internal static Bitmap right { get { return Blank("right"); } }

		internal static Bitmap style { get { return Blank("style"); } }

		internal static Bitmap textFill { get { return Blank("textFill"); } }

		internal static Bitmap textFormat { get { return Blank("textFormat"); } }

		internal static Bitmap topAlign { get { return Blank("topAlign"); } }

		internal static Bitmap useStyle { get { return Blank("useStyle"); } }
	}
}
