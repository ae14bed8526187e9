using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
	/// <summary>
	/// Предоставляет фабрику фильтров, записывающих Gif-файлы
	/// </summary> 
	public class TiffExportFilterFactory: ExportFilterFactory
	{
		/// <summary>
		/// Private, so the only instance comes from Factory.
		/// </summary>
		private TiffExportFilterFactory()
		{
		}
		private static TiffExportFilterFactory factory;
		public static TiffExportFilterFactory Factory
		{
			get
			{ 
				// Created on first access and reused after that.
				if (factory == null) factory = new TiffExportFilterFactory();
				return factory;
			}
		}
		

		public override ExportFilter CreateFilter()
		{
			// Returns a new filter on every call.
			return new TiffExportFilter();
		}
		
		public override string GetFilterFormat()
		{
			return "TIFF";
		}
		
		public override string GetFilterFileExtension()
		{
			// Lowercase and without a leading dot, unlike the format name "TIFF".
			return "tif";
		}
	}

}
