/*
 * Supplies one shared factory that creates GIF export filters and reports their format name and
 * file extension.
 */
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Export.Graph
{
	/// <summary>
	/// Предоставляет фабрику фильтров, записывающих Gif-файлы
	/// </summary> 
	public class GifExportFilterFactory: ExportFilterFactory
	{
		/// <summary>
		/// Private, so instances come only from Factory, which creates one on first read and
		/// returns that one afterwards.
		/// </summary>
		private GifExportFilterFactory()
		{
		}
		private static GifExportFilterFactory factory;
		public static GifExportFilterFactory Factory
		{
			get
			{ 
				if (factory == null) factory = new GifExportFilterFactory();
				return factory;
			}
		}
		

		public override ExportFilter CreateFilter()
		{
			return new GifExportFilter();
		}
		
		public override string GetFilterFormat()
		{
			return "GIF";
		}
		
		public override string GetFilterFileExtension()
		{
			return "gif";
		}
	}

}
