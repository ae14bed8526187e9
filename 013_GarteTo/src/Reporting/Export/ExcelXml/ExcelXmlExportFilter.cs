/*
 * Exports a report document as an Excel XML workbook in two passes over the same pages. The first
 * pass gives ExcelXmlFile the bounds of every page and control so it can build the column and row
 * grid. After EndMatrix, the second pass lets a per-type adapter fill the cells. Adapter types
 * live in a static, locked map, and each export builds fresh adapter instances from it.
 */
using System;
using System.Collections;
using GarteTo.Reporting.DOM;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GarteTo.Reporting.Export.ExcelXml.Adapters;
using System.Runtime.InteropServices;

namespace GarteTo.Reporting.Export.ExcelXml
{
	/// <summary>
    /// Фильтр экспорта в Excel XML 2003+.
    /// </summary>
	[ComVisible(true)]
	[ToolboxBitmap(typeof(ExcelXmlExportFilter))]
    public class ExcelXmlExportFilter : ExportFilter
	{
		/// <summary>
		/// Maps control type to adapter type and is shared by all filter instances. Every access
		/// takes a lock on it.
		/// </summary>
		private static Hashtable AdaptersTypes = new Hashtable();

        /// <summary>
        /// Holds adapter instances built from AdaptersTypes and read by FindAdapter. It is static,
        /// so each export replaces it as a whole.
        /// </summary>
        private static Hashtable Adapters = new Hashtable();		
		
        /// <summary>
        /// Создает новый экземпляр ExcelXmlExportFilter.
        /// </summary>
		public ExcelXmlExportFilter()
		{
		}
		
        /// <summary>
        /// Creates an instance of ExcelXmlExportFilter class.
        /// </summary>
        /// <param name="container">Parent container.</param>
        public ExcelXmlExportFilter(IContainer container)
        {
            // Adds the filter to the container; a null container throws here.
            container.Add(this);
        }
		
		/// <summary>
		/// Runs once before the type is first used, so the factory is added to the shared filter
		/// list once.
		/// </summary>
		static ExcelXmlExportFilter()
        {
			ExportFilter.ExportFilters.Add(ExcelXmlExportFilterFactory.Factory);
			lock (AdaptersTypes)
            {
                // This entry is the fallback: FindAdapter reaches it for any control type without
                // a closer registration, and its adapter renders nothing.
                RegisterAdapter(typeof(ReportControl), typeof(ReportControlExcelXmlAdapter));
                RegisterAdapter(typeof(TextBox), typeof(TextBoxExcelXmlAdapter));
                RegisterAdapter(typeof(AdvancedText), typeof(AdvancedTextExcelXmlAdapter));
            }
        }

        public override ExportFilterFactory GetFactory()
        {
            return ExcelXmlExportFilterFactory.Factory;
        }

        /// <summary>
        /// Both passes advance the vertical offset through EndPage by the same page heights. This
        /// lets GetRange find the coordinates that the first pass recorded.
        /// </summary>
        private void ExportDocument(Document document, ExcelXmlFile file)
        {
            // Rebuilt on each export, so registrations made since the previous export take effect.
            this.CreateAdapters();
            PageCollection pages = this.SelectPages(document.Pages); 
            foreach (Page page in pages)
            {
                file.AddRect(page.Bounds);
                foreach (ReportControl control in page.Controls)
                {
                    // Each control adds its top-left and bottom-right corners as grid lines.
                    file.AddRect(control.PageBounds);
                }
                file.EndPage(page.Bounds.Height);
            }
            // Ends the layout pass: resets the vertical offset, allocates the cell matrix and
            // turns on break counting for the EndPage calls below.
            file.EndMatrix();
            foreach (Page page in pages)
            {
                // The reverse order matters because a text adapter fills only an empty top-left
                // cell. When two controls start at the same cell, the one later in the collection
                // wins.
                for (int i = page.Controls.Count - 1; i >= 0; i--)
                {
                    ReportControl control = page.Controls[i];
                    ExcelXmlAdapter adapter = this.FindAdapter(control.GetType());
                    if (adapter != null)
                    {
                        adapter.Render(file, control);
                    }
                }
                file.EndPage(page.Bounds.Height);
            }
        }

        /// <summary>
        /// Формирует XMl-документ по данным отчета и записывает его в файл.
        /// </summary>
        /// <param name="document">Отчет.</param>
        /// <param name="fileName">Имя файла.</param>
		protected override void ExportDocument(Document document, string fileName)
        {
            ExcelXmlFile file = new ExcelXmlFile(document.Title);
            this.ExportDocument(document, file);
            // Saving by file name creates the file or overwrites an existing one.
            file.Save(fileName);
        }

        /// <summary>
        /// Формирует XMl-документ по данным отчета и записывает его в поток.
        /// </summary>
        /// <param name="document">Отчет.</param>
        /// <param name="stream">Поток.</param>
		protected override void ExportDocument(Document document, Stream stream)
        {
            ExcelXmlFile file = new ExcelXmlFile(document.Title);
            this.ExportDocument(document, file);
            file.Save(stream);
        }

        /// <summary>
        /// Регистрация адаптера.
        /// </summary>
        /// <param name="controlType">Тип контрола.</param>
        /// <param name="adapterType">Тип адаптера для контрола.</param>
        public static void RegisterAdapter(Type controlType, Type adapterType)
        {
            lock (AdaptersTypes)
            {
                // Removing first makes a second registration replace the entry rather than throw
                // on a duplicate key. Removing a missing key does nothing.
                ExcelXmlExportFilter.AdaptersTypes.Remove(controlType);
                ExcelXmlExportFilter.AdaptersTypes.Add(controlType, adapterType);
            }
         }

        /// <summary>
        /// Ищет ExcelXml-адаптер для контрола определенного типа.
        /// </summary>
        /// <param name="type">Тип контрола.</param>
        /// <returns>Экземпляр адаптера.</returns>
        public ExcelXmlAdapter FindAdapter(Type type)
        {
            // Walks from the exact runtime type up the base-type chain, so a TextBox subclass with
            // no entry of its own gets the TextBox adapter. Returns null if no type below object
            // is registered.
            while (type != typeof(object))
            {
                if (Adapters.ContainsKey(type))
                {
                    return (ExcelXmlAdapter)Adapters[type];
                }
                type = type.BaseType;
            }
            return null;
        }

        private void CreateAdapters()
        {
            Hashtable adapters = new Hashtable();
            lock (AdaptersTypes)
            {
                foreach (Type key in AdaptersTypes.Keys)
                {
                    // Each adapter type needs a public parameterless constructor, or
                    // Activator.CreateInstance throws.
                    ExcelXmlAdapter adapter = (ExcelXmlAdapter)Activator.CreateInstance((Type)AdaptersTypes[key]);
				
                    adapters.Add(key, adapter);
                }
            }
            // The new table is complete before it replaces the old one.
            Adapters = adapters;
        }
	}
}
