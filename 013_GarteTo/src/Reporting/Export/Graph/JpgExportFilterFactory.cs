using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
	/// <summary>
	/// Предоставляет фабрику фильтров, записывающих Gif-файлы
	/// </summary> 
	public class JpgExportFilterFactory: ExportFilterFactory
	{
		/// <summary>
		/// Private, so the only instance comes from Factory.
		/// </summary>
		private JpgExportFilterFactory()
		{
		}
		private static JpgExportFilterFactory factory;
		public static JpgExportFilterFactory Factory
		{
			get
			{ 
				// Created on first access and reused after that.
				if (factory == null) factory = new JpgExportFilterFactory();
				return factory;
			}
		}
		

		public override ExportFilter CreateFilter()
		{
			// Returns a new filter on every call.
			return new JpgExportFilter();
		}
		
		public override string GetFilterFormat()
		{
			return "JPEG";
		}
		
		public override string GetFilterFileExtension()
		{
			// Lowercase and without a leading dot, unlike the format name "JPEG".
			return "jpg";
		}
	}

}
