using System.Runtime.InteropServices;
using System.IO;
using System.Xml; 
using System.Text;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing;
using GarteTo.Writers.Svg;

namespace GarteTo.Framework.Export
{
	/// <summary>
	/// The class provides methods for exporting content to the Svg format.
	/// </summary>	   
	[ComVisible(true)]
	public class SVGExport : Export
	{
		/// <summary>
		/// Returns the filter for files that has Svg format
		/// </summary>
		public override string Filter 
		{ 
			get 
			{ 
                // The result is a "description|pattern" pair followed by the all-files pair. If no
                // translation exists, the English default is used.
                return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "SvgFilesFilter", "SVG files (*.svg)|*.svg") +
                "|" + GetAllFilesFilter();
			} 

		}


		/// <summary>
		/// Returns Svg format description.
		/// </summary>
		public override string Description 
		{
			get
			{
				return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "SvgFormat", "SVG - Scalable Vector Graphics");
			}
		}
		
        /// <summary>
        /// Saves content to the stream as Svg format.
        /// </summary>
        /// <param name="stream">Stream to save.</param>
        /// <param name="paintMethod">Method that paints the content.</param>
        /// <param name="size">Size of the content.</param>
		public override void Save(Stream stream, PaintCallBack paintMethod, Vector size)
		{
            XmlWriter xmlStream = new XmlTextWriter(stream, Encoding.UTF8);
            GraphicStream svgStream = new SVGStream(xmlStream, size);
            paintMethod(svgStream);
            // Flush the SVG writer first so its output reaches the XML writer before that writer
            // flushes to the stream. Neither writer is closed, so the caller keeps ownership of
            // the stream.
            svgStream.Flush();
			xmlStream.Flush();
		}
	}
}
