using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.Rtf
{
    /// <summary>
    /// Ńďĺöčôč÷ĺńęŕ˙ ôŕáđčęŕ äë˙ ýęńďîđňŕ ń Rtf
    /// </summary>
    [ComVisible(true)]
    public class RtfExportFilterFactory : ExportFilterFactory
    {
        #region Singleton 

        /// <summary>
        /// Created on first access to Factory and then reused.
        /// </summary>
        private static RtfExportFilterFactory factory;

        /// <summary>
        /// Ô˙áđč÷íűé ěĺňîä
        /// </summary>
        public static RtfExportFilterFactory Factory
        {
            get
            {
                if (factory == null) factory = new RtfExportFilterFactory();
                return factory;
            }
        }


        #endregion

        /// <summary>
        /// Ńîçäŕňü ôčëüňđ ýęńďîđňŕ
        /// </summary>
        /// <returns></returns>
        public override ExportFilter CreateFilter()
        {
            // Each call returns a new filter.
            return new RtfExportFilter();
        }

        public override string GetFilterName()
        {
            return "Rtf export filter";
        }

        /// <summary>
        /// Ďîëó÷čňü ôîđěŕň ôŕéëŕ
        /// </summary>
        /// <returns></returns>
        public override string GetFilterFormat()
        {
            return "Rtf";
        }

        /// <summary>
        /// Ďîëó÷čňü đŕńřčđĺíčĺ ôŕéëŕ 
        /// </summary>
        /// <returns></returns>
        public override string GetFilterFileExtension()
        {
            // The extension has no leading dot.
            return "rtf";
        }
    }
}
