/*
 * Hands out PNG export filters through one lazily created factory instance, which names the format
 * "PNG" and the file extension "png".
 */
namespace GarteTo.Reporting.Export.Graph 
{
    public class PngExportFilterFactory : ExportFilterFactory
    {
        private static PngExportFilterFactory factory;
        private PngExportFilterFactory() { }
        public static PngExportFilterFactory Factory
        {
            get 
            {
                // The instance is created on first access and reused afterwards.
                if (factory == null) 
                {
                    factory = new PngExportFilterFactory();
                }

                return factory;
            }
        }

        public override ExportFilter CreateFilter()
        {
            // Each call returns a new filter.
            return new PngExportFilter();
        }

        public override string GetFilterFormat()
        {
            return "PNG";
        }

        public override string GetFilterFileExtension()
        {
            return "png";
        }
    }
}
