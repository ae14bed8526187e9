/*
 * Carries one external report's settings and data between the code that builds it and DataRefresh,
 * which reads the export id, folder id, timer, flags and both DataSets. The constructor only
 * copies its arguments, except for the two cases below. Export id 5 turns on the parameter, text
 * and default data flags regardless of the arguments, so CustomiseData adds TALLANIX_Par,
 * TALLANIX_SysPar and TALLANIX_Txt and keeps the company tables.
 */
namespace TALLANIX.ExternalReport.Data
{
    using rensaFen;
    using rensaFen.Viewer;
    using System.Collections;
    using System.Data;
    using System.Timers;
    using System.Web;

    public class ExternalReportData
    {
        /// <summary>
        /// The parameter sets passed again to Layout.PrepareData when DataRefresh rebuilds the data
        /// on a timer.
        /// </summary>
        public Hashtable ldParams;
        public string LayoutCode;
        public string LayoutDesc;
        public string Mode;
        public DataSet LayoutDataSet;
        public DataSet LayoutParamDataSet;
        public string ExtRepExpDataId;
        public string ExtRepFileId;
        public int ExtRepDataTimer;
        public string ExtRepDesFilePath;
        public bool ExtRepFromDB;
        public string ExtRepPrwFilePath;
        public string ExtRepConnType;
        public bool ExtRepConnCached;
        public bool ExtRepUseDefaultData;
        public bool ExtRepUseDesFile;
        public bool ExtRepOnlyGenerateData;
        public bool ExtRepUseParameterData;
        public bool ExtRepUseTextData;
        public bool OpenExport;
        public string ExportPath;
        public string PrintJobOption;
        public string EmailExportMode;

        public ExternalReportData(Hashtable ldParams, string LayoutCode, string LayoutDesc, string Mode, DataSet LayoutDataSet, DataSet LayoutParamDataSet, string ExtRepExpDataId, string ExtRepFileId, int ExtRepDataTimer, string ExtRepDesFilePath, bool ExtRepFromDB, string ExtRepPrwFilePath, bool ExtRepUseDefaultData, bool ExtRepUseDesFile, bool ExtRepOnlyGenerateData, bool ExtRepUseParameterData, bool ExtRepUseTextData, bool OpenExport, string ExportPath, string ExtRepConnType, bool ExtRepConnCache, string PrintJobOption, string EmailExportMode)
        {
            this.ldParams = ldParams;
            this.LayoutCode = LayoutCode;
            this.LayoutDesc = LayoutDesc;
            this.Mode = Mode;
            this.LayoutDataSet = LayoutDataSet;
            this.LayoutParamDataSet = LayoutParamDataSet;
            this.ExtRepExpDataId = ExtRepExpDataId;
            this.ExtRepFileId = ExtRepFileId;
            this.ExtRepDataTimer = ExtRepDataTimer;
            this.ExtRepDesFilePath = ExtRepDesFilePath;
            this.ExtRepFromDB = ExtRepFromDB;
            this.ExtRepPrwFilePath = ExtRepPrwFilePath;
            this.ExtRepUseDefaultData = ExtRepUseDefaultData;
            this.ExtRepUseDesFile = ExtRepUseDesFile;
            this.ExtRepUseParameterData = ExtRepUseParameterData;
            this.ExtRepOnlyGenerateData = ExtRepOnlyGenerateData;
            this.ExtRepUseTextData = ExtRepUseTextData;
            this.OpenExport = OpenExport;
            this.ExportPath = ExportPath;
            this.EmailExportMode = EmailExportMode;
            this.ExtRepConnType = ExtRepConnType;
            this.ExtRepConnCached = ExtRepConnCache;
            // A null or empty argument leaves PrintJobOption null.
            if (!string.IsNullOrEmpty(PrintJobOption))
            {
                this.PrintJobOption = PrintJobOption;
            }
            if (this.ExtRepExpDataId == "5")
            {
                this.ExtRepUseTextData = true;
                this.ExtRepUseParameterData = true;
                this.ExtRepUseDefaultData = true;
                // WriteXml uses the DataSet name as the root element, so XML written for id 5
                // starts with <B1_CR_Data>.
                this.LayoutDataSet.DataSetName = "B1_CR_Data";
            }
        }
    }
}
