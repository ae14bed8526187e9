using System;
using System.Data;
using GarteTo.Reporting.DOM;

namespace LayoutHelper
{
    /// <summary>
    /// What the archive events (LD.BeforeProcessArchive, LD.ProcessArchive) get about one printed or
    /// exported layout: its data, the rendered document and where it came from.
    /// </summary>
    public class ArchiveDefinition
    {
        public ArchiveDefinition(DataSet b1Data, DataSet ldData, Document document, string printOrderCode, string lineId, string mode, bool isPrint, bool isDocPrinting, int copy, string printerName, string printJobName)
            : this(b1Data, ldData, document, printOrderCode, lineId, mode, isPrint, isDocPrinting, copy, printerName, printJobName, "")
        {
        }

        public ArchiveDefinition(DataSet b1Data, DataSet ldData, Document document, string printOrderCode, string lineId, string mode, bool isPrint, bool isDocPrinting, int copy, string printerName, string printJobName, string layoutName)
        {
            B1_Data = b1Data;
            LD_Data = ldData;
            Document = document;
            PrintOrderCode = printOrderCode;
            LineId = lineId;
            Mode = mode;
            IsPrint = isPrint;
            IsDocPrinting = isDocPrinting;
            Copy = copy;
            PrinterName = printerName;
            PrintJobName = printJobName;
            LayoutName = layoutName;
        }

        public DataSet B1_Data { get; set; }
        public DataSet LD_Data { get; set; }

        /// <summary>
        /// The rendered document; null when the layout is archived before it is rendered.
        /// </summary>
        public Document Document { get; set; }

        public string PrintOrderCode { get; set; }
        public string LineId { get; set; }

        /// <summary>
        /// The print mode (Print, Email, PDF, ...).
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// True when printed, false when exported to a file.
        /// </summary>
        public bool IsPrint { get; set; }

        public bool IsDocPrinting { get; set; }

        /// <summary>
        /// The copy number, 0 for the original.
        /// </summary>
        public int Copy { get; set; }

        public string PrinterName { get; set; }
        public string PrintJobName { get; set; }
        public string LayoutName { get; set; }
    }
}
