using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Export
{
	/// <summary>
	/// TIFF variant of ImageExport. It supplies only the file filter, the description and the image
	/// format. Sizing by pixel size or by resolution and scale comes from the base constructors.
	/// </summary>
	[ComVisible(true)]
	public class TiffExport : ImageExport
	{
		/// <summary>
		/// Creates the <see cref="TiffExport"/> instance.
		/// </summary>
		public TiffExport() {}

		/// <summary>
		/// Creates the <see cref="TiffExport"/> instance and initializes the <see cref="Size"/> property.
		/// </summary>
		/// <param name="size">(new <see cref = "Size"/> value).</param>
		/// <remarks> You have to assign value to property <see cref = "Size"/> to activate it explicitly.</remarks>   		
		public TiffExport(Vector size):base(size) {}

		/// <summary>
		/// Creates the <see cref="TiffExport"/> instance and initializes both <see cref="Resolution"/> and <see cref="Scale"/> properties.
		/// </summary>
		/// <param name="resolution">Image resolution in dpi. New value for a <see cref="Resolution"/> property.</param>
		/// <param name="scale">New value for a <see cref="Scale"/> property.</param>
		/// <remarks> You have to assign value to a property <see cref = "Resolution"/> or <see cref = "Scale"/> to activate it explicitly.</remarks>   		
		public TiffExport(int resolution, double scale):base(resolution, scale) {}

		/// <summary>
		/// Creates the <see cref="TiffExport"/> instance and initializes the <see cref="Resolution"/> property.
		/// </summary>
		/// <param name="resolution">New <see cref = "Resolution"/> value.</param>
		/// <remarks> You have to assign value to a property <see cref = "Resolution"/> to activate it explicitly.</remarks>   						
		public TiffExport(int resolution):base(resolution) {}

		/// <summary>
		/// Creates the <see cref="TiffExport"/> instance and initializes the <see cref="Scale"/> property.
		/// </summary>
		/// <param name="scale">New <see cref = "Scale"/> value.</param>
		/// <remarks> You have to assign value to a property <see cref = "Scale"/> to activate it explicitly.</remarks>   						
		public TiffExport(double scale):base(scale) {}
		
		/// <summary>
		/// Returns the filter for files that has Tiff format.
		/// </summary>
		public override string Filter
		{
			get
			{
				// Joined with "|" because a file dialog filter is a flat list of
				// description|pattern pairs. This gives "TIFF files (*.tiff)|*.tiff|" followed by
				// the all-files pair. The localized text must keep exactly one "|" separator.
				return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "TiffFilesFilter", "TIFF files (*.tiff)|*.tiff") 
					+ "|" + GetAllFilesFilter();
			}
		}

		/// <summary>
		/// Returns Tiff format description.
		/// </summary>
		public override string Description
		{
			get
			{
				return Language.CurrentLanguage.GetString("GarteTo.Framework.Export", "TiffFormat", "TIFF - Tagged Image File Format");
			}
		}

		/// <summary>
		/// Returns the <see cref = "ImageFormat"/> Tiff instance.
		/// </summary>
		/// <returns>The Tiff image format.</returns>
		protected override ImageFormat GetImageFormat()
		{
			// This is the only member that sets TIFF apart from the other ImageExport formats
			// shown here.
			return ImageFormat.Tiff;
		}
	}
}
