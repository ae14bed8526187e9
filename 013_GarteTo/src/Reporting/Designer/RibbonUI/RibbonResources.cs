// The ribbon designer's images by name: blank placeholders (16x16, 24x24 or 32x32 as each
// name says).
using System.Collections.Generic;
using System.Drawing;

namespace GarteTo.Reporting.Designer.RibbonUI
{
	/// <summary>
	/// The images of the ribbon designer. Each one is blank, made once and kept by name.
	/// </summary>
	internal static class RibbonResources
	{
		private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();
		private static Icon icon;

		private static Bitmap Blank(string name)
		{
			lock (images)
			{
				Bitmap image;
				if (!images.TryGetValue(name, out image))
				{
					int size = name.EndsWith("32") ? 32 : name.EndsWith("24") ? 24 : 16;
					image = new Bitmap(size, size);
					images[name] = image;
				}
				return image;
			}
		}

		internal static Icon RSS_icon
		{
			get
			{
				if (icon == null)
					icon = Icon.FromHandle(Blank("RSS_icon").GetHicon());
				return icon;
			}
		}

		internal static Bitmap AlignContentBottomCenter16 { get { return Blank("AlignContentBottomCenter16"); } }

		internal static Bitmap AlignContentBottomLeft16 { get { return Blank("AlignContentBottomLeft16"); } }

		internal static Bitmap AlignContentBottomRight16 { get { return Blank("AlignContentBottomRight16"); } }

		internal static Bitmap AlignContentMiddleCenter16 { get { return Blank("AlignContentMiddleCenter16"); } }

		internal static Bitmap AlignContentMiddleLeft16 { get { return Blank("AlignContentMiddleLeft16"); } }

		internal static Bitmap AlignContentMiddleRight16 { get { return Blank("AlignContentMiddleRight16"); } }

		internal static Bitmap AlignContentRotate32 { get { return Blank("AlignContentRotate32"); } }

		internal static Bitmap AlignContentTopCenter16 { get { return Blank("AlignContentTopCenter16"); } }

		internal static Bitmap AlignContentTopLeft16 { get { return Blank("AlignContentTopLeft16"); } }

		internal static Bitmap AlignContentTopRight16 { get { return Blank("AlignContentTopRight16"); } }

		internal static Bitmap Alignment16 { get { return Blank("Alignment16"); } }

		internal static Bitmap AppButton24 { get { return Blank("AppButton24"); } }

		internal static Bitmap AutoLayoutBands16 { get { return Blank("AutoLayoutBands16"); } }

		internal static Bitmap BarCodeSettings16 { get { return Blank("BarCodeSettings16"); } }

		internal static Bitmap BarColor16 { get { return Blank("BarColor16"); } }

		internal static Bitmap BarColor32 { get { return Blank("BarColor32"); } }

		internal static Bitmap BindingScriptEditor16 { get { return Blank("BindingScriptEditor16"); } }

		internal static Bitmap BlankImage32 { get { return Blank("BlankImage32"); } }

		internal static Bitmap BorderAll16 { get { return Blank("BorderAll16"); } }

		internal static Bitmap BorderFill16 { get { return Blank("BorderFill16"); } }

		internal static Bitmap BorderFill32 { get { return Blank("BorderFill32"); } }

		internal static Bitmap BorderMargins16 { get { return Blank("BorderMargins16"); } }

		internal static Bitmap BorderMargins32 { get { return Blank("BorderMargins32"); } }

		internal static Bitmap ClipboardCopy16 { get { return Blank("ClipboardCopy16"); } }

		internal static Bitmap ClipboardCut16 { get { return Blank("ClipboardCut16"); } }

		internal static Bitmap ClipboardDelete16 { get { return Blank("ClipboardDelete16"); } }

		internal static Bitmap ClipboardPaste32 { get { return Blank("ClipboardPaste32"); } }

		internal static Bitmap ContentSettings16 { get { return Blank("ContentSettings16"); } }

		internal static Bitmap DocumentNew16 { get { return Blank("DocumentNew16"); } }

		internal static Bitmap DocumentNew32 { get { return Blank("DocumentNew32"); } }

		internal static Bitmap DocumentOpen16 { get { return Blank("DocumentOpen16"); } }

		internal static Bitmap DocumentOpen32 { get { return Blank("DocumentOpen32"); } }

		internal static Bitmap DocumentPreview16 { get { return Blank("DocumentPreview16"); } }

		internal static Bitmap DocumentSave16 { get { return Blank("DocumentSave16"); } }

		internal static Bitmap DocumentSave32 { get { return Blank("DocumentSave32"); } }

		internal static Bitmap DocumentSaveAs32 { get { return Blank("DocumentSaveAs32"); } }

		internal static Bitmap EditRedo16 { get { return Blank("EditRedo16"); } }

		internal static Bitmap EditUndo16 { get { return Blank("EditUndo16"); } }

		internal static Bitmap Font16 { get { return Blank("Font16"); } }

		internal static Bitmap FontBold16 { get { return Blank("FontBold16"); } }

		internal static Bitmap FontClearFormat16 { get { return Blank("FontClearFormat16"); } }

		internal static Bitmap FontFontSizeDecrease16 { get { return Blank("FontFontSizeDecrease16"); } }

		internal static Bitmap FontFontSizeIncrease16 { get { return Blank("FontFontSizeIncrease16"); } }

		internal static Bitmap FontItalic16 { get { return Blank("FontItalic16"); } }

		internal static Bitmap FontTextColor16 { get { return Blank("FontTextColor16"); } }

		internal static Bitmap FontUnderline16 { get { return Blank("FontUnderline16"); } }

		internal static Bitmap FormatCurrency16 { get { return Blank("FormatCurrency16"); } }

		internal static Bitmap FormatNumeral16 { get { return Blank("FormatNumeral16"); } }

		internal static Bitmap FormatPercent16 { get { return Blank("FormatPercent16"); } }

		internal static Bitmap Help16 { get { return Blank("Help16"); } }

		internal static Bitmap InsertAdvancedText16 { get { return Blank("InsertAdvancedText16"); } }

		internal static Bitmap InsertBandContainer16 { get { return Blank("InsertBandContainer16"); } }

		internal static Bitmap InsertBarCode16 { get { return Blank("InsertBarCode16"); } }

		internal static Bitmap InsertChart16 { get { return Blank("InsertChart16"); } }

		internal static Bitmap InsertContent16 { get { return Blank("InsertContent16"); } }

		internal static Bitmap InsertCrossBand16 { get { return Blank("InsertCrossBand16"); } }

		internal static Bitmap InsertDataBand16 { get { return Blank("InsertDataBand16"); } }

		internal static Bitmap InsertDetail16 { get { return Blank("InsertDetail16"); } }

		internal static Bitmap InsertFooter16 { get { return Blank("InsertFooter16"); } }

		internal static Bitmap InsertGroupBand16 { get { return Blank("InsertGroupBand16"); } }

		internal static Bitmap InsertGroupFooter16 { get { return Blank("InsertGroupFooter16"); } }

		internal static Bitmap InsertGroupHeader16 { get { return Blank("InsertGroupHeader16"); } }

		internal static Bitmap InsertHeader16 { get { return Blank("InsertHeader16"); } }

		internal static Bitmap InsertNewPage16 { get { return Blank("InsertNewPage16"); } }

		internal static Bitmap InsertNewPage32 { get { return Blank("InsertNewPage32"); } }

		internal static Bitmap InsertPageFooter16 { get { return Blank("InsertPageFooter16"); } }

		internal static Bitmap InsertPageHeader16 { get { return Blank("InsertPageHeader16"); } }

		internal static Bitmap InsertPageOverlay16 { get { return Blank("InsertPageOverlay16"); } }

		internal static Bitmap InsertPicture16 { get { return Blank("InsertPicture16"); } }

		internal static Bitmap InsertPicture32 { get { return Blank("InsertPicture32"); } }

		internal static Bitmap InsertPivotTable16 { get { return Blank("InsertPivotTable16"); } }

		internal static Bitmap InsertRichText16 { get { return Blank("InsertRichText16"); } }

		internal static Bitmap InsertShapes16 { get { return Blank("InsertShapes16"); } }

		internal static Bitmap InsertSideBySide16 { get { return Blank("InsertSideBySide16"); } }

		internal static Bitmap InsertSubReport16 { get { return Blank("InsertSubReport16"); } }

		internal static Bitmap InsertTextBox16 { get { return Blank("InsertTextBox16"); } }

		internal static Bitmap InsertWidget16 { get { return Blank("InsertWidget16"); } }

		internal static Bitmap InsertWindowsControl16 { get { return Blank("InsertWindowsControl16"); } }

		internal static Bitmap InsertZipCode16 { get { return Blank("InsertZipCode16"); } }

		internal static Bitmap LayoutAlign16 { get { return Blank("LayoutAlign16"); } }

		internal static Bitmap LayoutAlign32 { get { return Blank("LayoutAlign32"); } }

		internal static Bitmap LayoutBringToFront16 { get { return Blank("LayoutBringToFront16"); } }

		internal static Bitmap LayoutMoveBack16 { get { return Blank("LayoutMoveBack16"); } }

		internal static Bitmap LayoutMoveBack32 { get { return Blank("LayoutMoveBack32"); } }

		internal static Bitmap LayoutMoveForward16 { get { return Blank("LayoutMoveForward16"); } }

		internal static Bitmap LayoutMoveForward32 { get { return Blank("LayoutMoveForward32"); } }

		internal static Bitmap LayoutSendToBack16 { get { return Blank("LayoutSendToBack16"); } }

		internal static Bitmap LayoutSize32 { get { return Blank("LayoutSize32"); } }

		internal static Bitmap LayoutSizeSameHeight16 { get { return Blank("LayoutSizeSameHeight16"); } }

		internal static Bitmap LayoutSizeSameSize16 { get { return Blank("LayoutSizeSameSize16"); } }

		internal static Bitmap LayoutSizeSameWidth16 { get { return Blank("LayoutSizeSameWidth16"); } }

		internal static Bitmap LayoutSizeToGrid32 { get { return Blank("LayoutSizeToGrid32"); } }

		internal static Bitmap PageMargins32 { get { return Blank("PageMargins32"); } }

		internal static Bitmap PageOrientation32 { get { return Blank("PageOrientation32"); } }

		internal static Bitmap PageOrientationLandscape32 { get { return Blank("PageOrientationLandscape32"); } }

		internal static Bitmap PageOrientationPortrait32 { get { return Blank("PageOrientationPortrait32"); } }

		internal static Bitmap PageSize32 { get { return Blank("PageSize32"); } }

		internal static Bitmap Parameters16 { get { return Blank("Parameters16"); } }

		internal static Bitmap Parameters32 { get { return Blank("Parameters32"); } }

		internal static Bitmap Render16 { get { return Blank("Render16"); } }

		internal static Bitmap ScriptCheck16 { get { return Blank("ScriptCheck16"); } }

		internal static Bitmap SelectLanguage16 { get { return Blank("SelectLanguage16"); } }

		internal static Bitmap SelectLanguage32 { get { return Blank("SelectLanguage32"); } }

		internal static Bitmap SelectionSelect16 { get { return Blank("SelectionSelect16"); } }

		internal static Bitmap SelectionSelectAll16 { get { return Blank("SelectionSelectAll16"); } }

		internal static Bitmap ShowBounds16 { get { return Blank("ShowBounds16"); } }

		internal static Bitmap ShowHideGroup16 { get { return Blank("ShowHideGroup16"); } }

		internal static Bitmap ShowRuler16 { get { return Blank("ShowRuler16"); } }

		internal static Bitmap ShowShowGrid16 { get { return Blank("ShowShowGrid16"); } }

		internal static Bitmap ShowSnapToGrid16 { get { return Blank("ShowSnapToGrid16"); } }

		internal static Bitmap SizeMode16 { get { return Blank("SizeMode16"); } }

		internal static Bitmap SizeMode32 { get { return Blank("SizeMode32"); } }

		internal static Bitmap StyleEditor16 { get { return Blank("StyleEditor16"); } }

		internal static Bitmap StyleEditor32 { get { return Blank("StyleEditor32"); } }

		internal static Bitmap StyleGallery16 { get { return Blank("StyleGallery16"); } }

		internal static Bitmap StyleGallery32 { get { return Blank("StyleGallery32"); } }

		internal static Bitmap TextFill16 { get { return Blank("TextFill16"); } }

		internal static Bitmap TextFormat16 { get { return Blank("TextFormat16"); } }

		internal static Bitmap WindowsDatasSource16 { get { return Blank("WindowsDatasSource16"); } }

		internal static Bitmap WindowsDocumentTree16 { get { return Blank("WindowsDocumentTree16"); } }

		internal static Bitmap WindowsErrorList16 { get { return Blank("WindowsErrorList16"); } }

		internal static Bitmap WindowsProperties16 { get { return Blank("WindowsProperties16"); } }

		internal static Bitmap ZoomActualSize16 { get { return Blank("ZoomActualSize16"); } }

		internal static Bitmap ZoomActualSize32 { get { return Blank("ZoomActualSize32"); } }

		internal static Bitmap ZoomFitToPageWidth16 { get { return Blank("ZoomFitToPageWidth16"); } }

		internal static Bitmap ZoomFitToWholePage16 { get { return Blank("ZoomFitToWholePage16"); } }

		internal static Bitmap ZoomPan16 { get { return Blank("ZoomPan16"); } }

		internal static Bitmap ZoomRegionZoom16 { get { return Blank("ZoomRegionZoom16"); } }

		internal static Bitmap ZoomZoom32 { get { return Blank("ZoomZoom32"); } }

		internal static Bitmap ZoomZoomDynamic16 { get { return Blank("ZoomZoomDynamic16"); } }

		internal static Bitmap ZoomZoomIn16 { get { return Blank("ZoomZoomIn16"); } }

		internal static Bitmap ZoomZoomOut16 { get { return Blank("ZoomZoomOut16"); } }
	}
}
