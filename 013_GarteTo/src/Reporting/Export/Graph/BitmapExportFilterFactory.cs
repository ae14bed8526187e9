namespace GarteTo.Reporting.Export.Graph {
	/// <summary>
	/// Implements the factory for the factory of <see cref="BitmapExportFilter" /> object.
	/// </summary>
	public class BitmapExportFilterFactory : ExportFilterFactory {
		/// <summary>
		/// The private constructor means instances come only from Factory.
		/// </summary>
		private BitmapExportFilterFactory() { }

		private static BitmapExportFilterFactory factory;

		/// <summary>
		/// Gets the factory object.
		/// </summary>
		public static BitmapExportFilterFactory Factory {
			get {
				// The factory is created on first access and reused afterwards. There is no lock
				// around the creation.
				if (factory == null) {
					factory = new BitmapExportFilterFactory();
				}
				return factory;
			}
		}

		/// <summary>
		/// Creates the <see cref="BitmapExportFilter" /> object object.
		/// </summary>
		/// <returns><see cref="ExportFilter" /> object.</returns>
		public override ExportFilter CreateFilter() {
			return new BitmapExportFilter();
		}

		/// <summary>
		/// Gets the filter format.
		/// </summary>
		/// <returns>Format.</returns>
		public override string GetFilterFormat() {
			// This is the format name, in upper case.
			return "BMP";
		}

		/// <summary>
		/// Gets the filter file extension.
		/// </summary>
		/// <returns>Extension string.</returns>
		public override string GetFilterFileExtension() {
			// This is the extension without a leading dot.
			return "bmp";
		}
	}
}
