using System;
using System.Data;

namespace LayoutHelper.ReportEvent.Definitions
{
    /// <summary>
    /// One layout of a print definition (or a layout run on its own), with its data: B1_Data from
    /// the queries, LD_Data from the layout's parameters.
    /// </summary>
    public class DefinitionPos : ILayoutDef
    {
        private string code;
        private string lineId;
        private string name;
        private DataSet b1Data;
        private DataSet ldData;
        private Definition printDef;
        private bool printDefCanceled;

        public DefinitionPos(string code, string lineId, string name, DataSet b1Data, DataSet ldData, Definition printDef)
        {
            this.code = code;
            this.lineId = lineId;
            this.name = name;
            this.b1Data = b1Data;
            this.ldData = ldData;
            this.printDef = printDef;
            if (printDef != null)
                printDef.layoutDefs.Add(this);
        }

        public DataSet B1_Data { get { return b1Data; } }
        public DataSet LD_Data { get { return ldData; } }
        public string LineId { get { return lineId; } }
        public string Code { get { return code; } }
        public string Name { get { return name; } }

        /// <summary>
        /// Set by CancelPrintDef: the designer stops this and the remaining layouts of the definition.
        /// </summary>
        public bool PrintDefCanceled
        {
            get { return printDefCanceled; }
        }

        public void CancelPrintDef()
        {
            printDefCanceled = true;
            if (printDef != null)
                printDef.wasCanceled = true;
        }
    }
}
