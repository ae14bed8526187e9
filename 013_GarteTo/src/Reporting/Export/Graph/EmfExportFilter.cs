/*
 * Supplies the EMF option for graph export. A single shared factory is created on first access. It
 * reports the format name and file extension and creates new filters. Each filter returns that
 * same shared factory.
 */
using System.Drawing;
using System.ComponentModel;

namespace GarteTo.Reporting.Export.Graph
{
    public class EmfExportFilterFactory : ExportFilterFactory
    {
        #region Construction
        
        private static EmfExportFilterFactory factory;

        private EmfExportFilterFactory()
        {
        }
        
        #endregion

        #region Public Properties

        public static EmfExportFilterFactory Factory
        {
            get
            {
                // The instance is built on the first read and reused by later reads.
                if (factory == null)
                    factory = new EmfExportFilterFactory();
                return factory;
            }
        }

        #endregion

        #region Methods

        public override ExportFilter CreateFilter()
        {
            return new EmfExportFilter();
        }
        
        public override string GetFilterFormat()
        {
            return "Emf";
        }
        
        public override string GetFilterFileExtension()
        {
            return "emf";
        }
        
        #endregion
    }

    [ToolboxBitmap(typeof(EmfExportFilter))]
    public class EmfExportFilter : VectorImageExportFilter
    {
        public EmfExportFilter()
        {
        
        }
        
        /// <summary>
        /// Adds the new filter to the given designer container so the container holds and tracks
        /// it.
        /// </summary>
        public EmfExportFilter(IContainer container)
        {
            container.Add(this);
        }
        
        public override ExportFilterFactory GetFactory()
        {
            return EmfExportFilterFactory.Factory;
        }
    }
}
