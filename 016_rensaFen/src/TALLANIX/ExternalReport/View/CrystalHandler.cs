/*
 * Wraps a Crystal Reports ReportDocument, loaded on demand from ReportFileName, and runs view,
 * edit, print and export requests against it. View, Print and ExportTo follow the same order:
 * CompleteDataSet attaches XML data or database logon, SetParameters fills report parameters from
 * the Parameters hashtable of FormParam values, then the request runs. Print reads page-based
 * print definitions with Config.PrintSQL and splits the report into first-page, body, last-page
 * and leftover ranges. Each range goes to DoPrint, which records finished pages in a shared
 * hashtable and waits on PrintHandling.printjobSemaphore before printing. Print and ExportTo
 * close, dispose and clear the report afterwards, so the next access to Report loads it from the
 * file again.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using SwissAddonFramework;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using LayoutHelper;
using rensaFen;
using rensaFen.Viewer;

namespace TALLANIX.ExternalReport.View
{
    /// <summary>
    /// Holds the settings for one report request; callers set the properties first and then call a
    /// request method, and most properties are plain field accessors.
    /// </summary>
    public class CrystalHandler
    {
        private string reportFileName;
        private CrystalViewer crystalViewer;
        private string schemaFileName;
        /// <summary>
        /// Read as XML data into the built DataSet, after the schema from schemaFileName has been
        /// read.
        /// </summary>
        private string dataFileName;
        private DataSet dataSet;
        /// <summary>
        /// Backs ExportFileName and holds both PDF and Excel targets; ExportTo fills it with a
        /// temporary path when it is empty, so later exports on the same instance reuse that path.
        /// </summary>
        private string pdfFileName;
        private ReportDocument report;
        private PrinterSettings printerSettings;                //settings of printer
        private PageSettings pageSettings;                      //settings of printer
        private bool reformatReportPageSettings;                //if true we use our own page settings
        private Control parentControl;
        private bool askBeforeOverwriting;
        private string reportTitle;
        private string layoutCode;
        /// <summary>
        /// Maps report parameter names to FormParam objects; when it is null, View, Print and
        /// ExportTo do not call SetParameters.
        /// </summary>
        private Hashtable parameters;
        private string layoutDesc;
        /// <summary>
        /// Only stored and returned through ConnectionCached in this class.
        /// </summary>
        private bool connectionCached;
        /// <summary>
        /// When true and no DataSet was assigned, CompleteDataSet builds one from schemaFileName
        /// and dataFileName.
        /// </summary>
        private bool useDataSet;               //Use given dataset

        public string LayoutCode
        {
            get { return layoutCode; }
            set { layoutCode = value; }
        }

        public string LayoutDesc
        {
            get { return layoutDesc; }
            set { layoutDesc = value; }
        }

        public string ReportTitle
        {
            get { return reportTitle; }
            set { reportTitle = value; }
        }

        public string ReportFileName
        {
            get { return reportFileName; }
            set { reportFileName = value; }
        }

        public ReportDocument Report
        {
            get
            {
                // Loads only on first access, or after Print or ExportTo cleared the field;
                // returns null when no file name is set and nothing was assigned.
                if (report == null && !string.IsNullOrEmpty(reportFileName))
                {
                    report = new ReportDocument();
                    try
                    {
                        // If loading fails, the error is shown and the unloaded ReportDocument is
                        // still stored and returned, so later gets do not try the load again.
                        report.Load(reportFileName);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.UI.Dialogs.MessageBox.Show("external report: " + ex.Message, "Ok");
                    }
                }

                return report;
            }
            set { report = value; }
        }

        public CrystalViewer CrystalViewer
        {
            get { return crystalViewer; }
            set { crystalViewer = value; }
        }

        public string ConnectionType
        {
            get { return connectionType; }
            // Null or empty values are ignored, so the default "C" stays in place until a real
            // value is given.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    connectionType = value;
                }
            }
        }

        public bool ConnectionCached
        {
            get { return connectionCached; }
            set { connectionCached = value; }
        }

        public string LangCode
        {
            get { return langCode; }
            set { langCode = value; }
        }

        public string Copy
        {
            get { return copy; }
            set { copy = value; }
        }

        public short NrOfCopies
        {
            get { return nrOfCopies; }
            set { nrOfCopies = value; }
        }

        public string PrintJobOption
        {
            get { return printJobOption; }
            set { printJobOption = value; }
        }

        public string FormType
        {
            get { return formType; }
            set { formType = value; }
        }

        public string FreeText
        {
            get { return freeText; }
            set { freeText = value; }
        }

        public string SchemaFileName
        {
            get { return schemaFileName; }
            set { schemaFileName = value; }
        }

        public bool UseDataSet
        {
            get { return useDataSet; }
            set { useDataSet = value; }
        }

        public string DataFileName
        {
            get { return dataFileName; }
            set { dataFileName = value; }
        }

        public DataSet DataSet
        {
            get { return dataSet; }
            set { dataSet = value; }
        }

        /// <summary>
        /// Exposes pdfFileName under a format-neutral name, because ExportTo writes either PDF or
        /// Excel to it.
        /// </summary>
        public string ExportFileName
        {
            get { return pdfFileName; }
            set { pdfFileName = value; }
        }

        public Hashtable Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public PrinterSettings PrinterSettings
        {
            get { return printerSettings; }
            set { printerSettings = value; }
        }

        public PageSettings PageSettings
        {
            get { return pageSettings; }
            set { pageSettings = value; }
        }

        public bool ReformatReportPageSettings
        {
            get { return reformatReportPageSettings; }
            set { reformatReportPageSettings = value; }
        }

        public Control ParentControl
        {
            get { return parentControl; }
            set { parentControl = value; }
        }

        public bool WaitForCompletion
        {
            get { return waitForCompletion; }
            set { waitForCompletion = value; }
        }

        public bool AskBeforeOverwriting
        {
            get { return askBeforeOverwriting; }
            set { askBeforeOverwriting = value; }
        }

        #region Report handling
        /// <summary>
        /// Returns true as soon as any data source connection's server name, upper-cased, equals
        /// "B1_CR_DATA"; a report with no connections gives false.
        /// </summary>
        private bool IsDataSetConnection(ReportDocument r)
        {
            foreach (CrystalDecisions.CrystalReports.Engine.InternalConnectionInfo connectioninfo in r.DataSourceConnections)
            {
                if (connectioninfo.ServerName.ToUpper() == "B1_CR_DATA")
                {
                    return true;
                }
            }
            return false;
        }

        public void CompleteDataSet()
        {
            // A DataSet is built only when UseDataSet is true, none was assigned, and a schema
            // file is set; the schema is read before the data so ReadXml maps values onto the
            // schema's columns.
            if (useDataSet)
            {
                if (dataSet == null)
                {
                    if (!string.IsNullOrEmpty(schemaFileName))
                    {
                        dataSet = new DataSet();
                        dataSet.ReadXmlSchema(schemaFileName);
                        dataSet.ReadXml(dataFileName);
                    }
                }
            }

            // Connection type "R" skips all data source and logon steps; every other value,
            // including the default "C", runs them.
            if (ConnectionType != "R")
            {
                if (IsDataSetConnection(Report))
                {
                    // SetDataSource is called only on reports that have tables; when UseDataSet is
                    // false it passes whatever DataSet the caller assigned.
                    if (Report.Database.Tables.Count > 0)
                    {
                        Report.SetDataSource(dataSet);
                    }
                }

                // Subreports carry their own connections, so each one is checked and fed the same
                // DataSet separately.
                foreach (ReportDocument subReport in Report.Subreports)
                {
                    if (IsDataSetConnection(subReport))
                    {
                        if (subReport.Database.Tables.Count > 0)
                        {
                            subReport.SetDataSource(dataSet);
                        }
                    }
                }

                string uid = "";
                string password = "";
               
                // Credentials come from the B1Connector singleton: the HANA connection string when
                // Global.DbType is HANA, otherwise the SQL connection string.
                if (Global.DbType == Global.DATABASE.HANA)
                {
                    uid = B1Connector.GetB1Connector().HANAConnectionString.UserID;
                    password = B1Connector.GetB1Connector().HANAConnectionString.Password;
                }
                else
                {
                    uid = B1Connector.GetB1Connector().SQLConnectionString.UserID;
                    password = B1Connector.GetB1Connector().SQLConnectionString.Password;
                }

                Report.SetDatabaseLogon(uid, password);
            }
        }

        /// <summary>
        /// Returns true if at least one table is of type CRQE, MetaData or Unknown, or had logon
        /// info applied; tables already using integrated security are left unchanged and do not set
        /// the result.
        /// </summary>
        private bool CompleteLoginInfo(ReportDocument report)
        {
            TableLogOnInfo tli;
            bool result = false;

            foreach (Table table in report.Database.Tables)
            {
                ConnectionInfoType connectionInfoType = table.LogOnInfo.ConnectionInfo.Type;
                if (connectionInfoType == ConnectionInfoType.CRQE
                    || connectionInfoType == ConnectionInfoType.MetaData
                    || connectionInfoType == ConnectionInfoType.Unknown)
                {
                    result = true;
                }
                else
                {
                    tli = table.LogOnInfo;
                    if (!tli.ConnectionInfo.IntegratedSecurity)
                    {
                        // When the SQL connection string reports Authentication as false, user and
                        // password are copied; otherwise the table is switched to integrated
                        // security.
                        if (B1Connector.GetB1Connector().SQLConnectionString.Authentication == false)
                        {
                            tli.ConnectionInfo.Password = B1Connector.GetB1Connector().SQLConnectionString.Password;
                            tli.ConnectionInfo.UserID = B1Connector.GetB1Connector().SQLConnectionString.UserID;
                        }
                        else
                        {
                            tli.ConnectionInfo.IntegratedSecurity = true;
                        }
                        // Only connection type "C" also replaces the database name; the server
                        // name is replaced for every table that reaches this point.
                        if (ConnectionType == "C")
                        {
                            tli.ConnectionInfo.DatabaseName = B1Connector.GetB1Connector().SQLConnectionString.Database;
                        }
                        tli.ConnectionInfo.ServerName = B1Connector.GetB1Connector().SQLConnectionString.Server;
                        table.ApplyLogOnInfo(tli);
                        result = true;
                    }
                }
            }

            return result;
        }

        #endregion Report handling

        #region Parameters

        /// <summary>
        /// Converts a FormParam's text by its type code: "A" stays a string, "D" becomes a
        /// DateTime, "N" becomes a number; null or empty text gives null, and any other type code
        /// throws ArgumentException.
        /// </summary>
        public object DotNetValue(FormParam formParam)
        {
            if (string.IsNullOrEmpty(formParam.paramVal))
            {
                return null;
            }

            switch (formParam.paramTyp)
            {
                case "A":
                    return formParam.paramVal;
                case "D":
                    // Needs at least eight characters, read as four year digits, two month digits
                    // and two day digits; shorter text makes Substring throw.
                    return new DateTime(
                        int.Parse(formParam.paramVal.Substring(0, 4)),
                        int.Parse(formParam.paramVal.Substring(4, 2)),
                        int.Parse(formParam.paramVal.Substring(6, 2)));
                case "N":
                    // A dot selects decimal, otherwise int: "12.5" gives 12.5m and "12" gives the
                    // int 12.
                    if (formParam.paramVal.Contains("."))
                    {
                        return decimal.Parse(formParam.paramVal);
                    }
                    else
                    {
                        return int.Parse(formParam.paramVal);
                    }
                default:
                    throw new ArgumentException("Type of parameter '" + formParam.paramKey + "'");
            }
        }

        /// <summary>
        /// Chooses the value from the Crystal parameter kind and the FormParam type; a null
        /// formParam yields a default for that kind instead of throwing.
        /// </summary>
        public object CrystalValue(FormParam formParam, ParameterValueKind crystalKind)
        {
            switch (crystalKind)
            {
                case ParameterValueKind.BooleanParameter:
                    if (formParam != null)
                    {
                        if (formParam.paramTyp != "A")
                        {
                            throw new ArgumentException("Boolean parameter '" + formParam.paramKey + "' must be of type Alpha");
                        }
                        // Any text except exactly "N" counts as true, so "Y", "X" and an empty
                        // value all give true.
                        return formParam.paramVal != "N";
                    }
                    else
                    {
                        return false;
                    }
                case ParameterValueKind.CurrencyParameter:
                    if (formParam != null)
                    {
                        if (formParam.paramTyp != "N")
                        {
                            throw new ArgumentException("Currency parameter '" + formParam.paramKey + "' must be of type Number");
                        }

                        // Requires an "N" parameter and always parses to decimal, even when the
                        // text has no dot, for example "7" gives 7m.
                        return decimal.Parse(formParam.paramVal);
                    }
                    else
                    {
                        return 0M;
                    }
                case ParameterValueKind.DateTimeParameter:
                case ParameterValueKind.TimeParameter:
                    if (formParam != null)
                    {
                        // A "D" value goes through DotNetValue's fixed digit layout, while an "A"
                        // value is parsed freely by DateTime.Parse.
                        switch (formParam.paramTyp)
                        {
                            case "D":
                                return DotNetValue(formParam);
                            case "A":
                                return DateTime.Parse(formParam.paramVal);
                            default:
                                throw new ArgumentException("Parameter type of parameter '" + formParam.paramKey + "'");
                        }
                    }
                    else
                    {
                        return default(DateTime);
                    }
                default:
                    // Any other kind with a value uses DotNetValue unchanged; without a value,
                    // Number gives 0, Date gives default(DateTime), and every remaining kind gives
                    // an empty string.
                    if (formParam != null)
                    {
                        return DotNetValue(formParam);
                    }
                    else
                    {
                        switch (crystalKind)
                        {
                            case ParameterValueKind.NumberParameter:
                                return 0;
                            case ParameterValueKind.DateParameter:
                                return default(DateTime);
                            default:
                                return "";
                        }
                    }
            }
        }

        /// <summary>
        /// Fills only the main report's parameters: fields with a ReportName belong to subreports
        /// and are skipped.
        /// </summary>
        private void SetParameters(ReportDocument report, bool DefaultIfEmpty)
        {
            for (int i = 0; i < report.ParameterFields.Count; i++)
            {
                if (string.IsNullOrEmpty(report.ParameterFields[i].ReportName))
                {
                    string paramName = report.ParameterFields[i].Name;
                    FormParam formParam;
                    // A parameter missing from the hashtable is skipped when DefaultIfEmpty is
                    // false, or given CrystalValue's default for its kind when it is true; each
                    // call shown here passes true.
                    if (parameters.Contains(paramName))
                    {
                        formParam = (FormParam)parameters[paramName];
                    }
                    else
                    {
                        if (!DefaultIfEmpty)
                        {
                            continue;
                        }
                        else
                        {
                            formParam = null;
                        }
                    }
                    object value = CrystalValue(formParam, report.ParameterFields[i].ParameterValueType);
                    if (formParam != null)
                    {
                        // DotNetValue returns null for empty text, so null becomes "" before the
                        // ToString calls below.
                        if (value == null)
                        {
                            value = "";
                        }
                        // Alpha text with semicolons becomes several values, for example "A;B;C"
                        // adds "A", "B" and "C" to CurrentValues instead of setting one value.
                        if (formParam.paramTyp == "A" && value.ToString().Contains(";"))
                        {
                            string[] arry = value.ToString().Split(';');
                            foreach (string str in arry)
                            {
                                report.ParameterFields[i].CurrentValues.AddValue(str);
                            }
                        }
                        else
                        {
                            try
                            {
                                // Set by index; if Crystal rejects the value, the exception is
                                // caught and the loop moves on to the next parameter.
                                report.SetParameterValue(i, value);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            report.SetParameterValue(i, value);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        #endregion Parameters

        #region Requests
        /// <summary>
        /// Defaults used until the matching property is set: wait for Edit's process, connection
        /// type "C", one copy, and empty strings elsewhere.
        /// </summary>
        private bool waitForCompletion = true;
        private string connectionType = "C";
        private string langCode = "";
        private string copy = "";
        private short nrOfCopies = 1;
        private string printJobOption = "";
        private string formType = "";
        private string freeText = "";

        public CrystalHandler()
        { }
        
        /// <summary>
        /// Any exception from data, parameter or viewer setup is shown in a message box and not
        /// passed to the caller.
        /// </summary>
        public void View()
        {
            try
            {
                CompleteDataSet();
                if (parameters != null)
                {
                    SetParameters(Report, true);
                }
                if (crystalViewer == null)
                {
                    // A viewer is created only once; a later View reuses the existing viewer and
                    // does not pass the current Report or Parameters again.
                    crystalViewer = new CrystalViewer(ReportTitle, LayoutCode, Report, Parameters);
                }
                crystalViewer.LoadToSap();
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(ex.Message, "Ok");
            }
        }

        public void Edit()
        {
            // Opens the report file with the program the shell associates with it; a null process
            // means none was started, so there is nothing to wait for.
            Process proc = Process.Start(reportFileName);
            if (proc == null)
            {
                return;
            }
            if (waitForCompletion)
            {
                if (parentControl != null)
                {
                    parentControl.UseWaitCursor = true;
                }

                // Polls every 200 ms and calls Update on the parent so it repaints while this
                // thread blocks until the editor closes.
                while (!proc.HasExited)
                {
                    proc.WaitForExit(200);
                    if (parentControl != null)
                    {
                        parentControl.Update();
                    }
                }

                if (parentControl != null)
                {
                    parentControl.UseWaitCursor = false;
                }
            }
            proc.Dispose();
        }

        private static string SqlEscape(string value)
        {
            // Doubles single quotes so the value fits inside a quoted SQL literal; null stays
            // null, and string.Replace with null then removes the placeholder.
            return value == null ? null : value.Replace("'", "''");
        }

        public void Print()
        {
            CompleteDataSet();
            if (parameters != null)
            {
                SetParameters(Report, true);
            }
            // Cleared so that each DoPrint call sets the printer for its own page range.
            printerSettings = null;         //do not choose
            
            int nrOfPages = 1;
            //get the prints from printdefinition
            string constr = Config.PrintSQL;
            constr = constr.Replace("@@LayoutCode", SqlEscape(LayoutCode));
            constr = constr.Replace("@@UserId", SqlEscape(Globals.UserCode));
            constr = constr.Replace("@@FormType", SqlEscape(FormType));
            // FreeText is turned into SQL by PrintHandling.GetFreeTextSQL instead of being quoted
            // with SqlEscape.
            constr = constr.Replace("@@FreeText", PrintHandling.GetFreeTextSQL(FreeText));
            constr = constr.Replace("@@LangCode", SqlEscape(LangCode));

            Hashtable chooseHash = new Hashtable();
            Hashtable paperHash = new Hashtable();
            Hashtable printerHash = new Hashtable();

            using (DbDataReader myReader = QueryUtils.ExecuteQueries(constr, false))
            {
                while (myReader.Read())
                {
                    // U_Page is the page key: "1" first page, "0" body pages, "5" last page; only
                    // rows with an empty U_Copy or one equal to Copy are used, and the first row
                    // read for a key wins.
                    string key = myReader["U_Page"].ToString();
                    string cop = myReader["U_Copy"].ToString();
                    if (cop == "" || cop == Copy)
                    {
                        if (!chooseHash.Contains(key))
                        {
                            chooseHash.Add(key, (myReader["U_ChoosePrn"].ToString() == "Y"));
                            paperHash.Add(key, myReader["U_PaperSrc"].ToString());
                            printerHash.Add(key, myReader["U_Printer"].ToString());
                        }
                        // Reading stops at the first matching body-page row, so rows that come
                        // after it are never read.
                        if (key == "0") break;
                    }
                }
            }

            Hashtable printedPages = new Hashtable();
            // Asks the format engine for the last page number, which formats the report before
            // anything is printed.
            nrOfPages = Report.FormatEngine.GetLastPageNumber(new ReportPageRequestContext());

            int fromPage = 1;
            int toPage = 1;

            //print first page
            if (chooseHash.Contains("1"))
            {
                DoPrint((bool)chooseHash["1"], (string)paperHash["1"], (string)printerHash["1"], fromPage, toPage, nrOfPages, printedPages);
                fromPage = 2;
            }
            //print every body-page
            if (fromPage <= nrOfPages)
            {
                // The body runs to the last page, or to the one before it when a last-page
                // definition exists; with 5 pages and keys 1, 0 and 5 the ranges are 1, 2–4 and 5.
                if (chooseHash.Contains("0"))
                {
                    toPage = nrOfPages;
                    if (chooseHash.Contains("5"))
                    {
                        toPage = nrOfPages - 1;
                    }
                    // With 2 pages and keys 1, 0 and 5, toPage becomes 1 while fromPage is 2, so
                    // the body call is skipped and page 2 is printed as the last page.
                    if (toPage >= fromPage)
                    {
                        DoPrint((bool)chooseHash["0"], (string)paperHash["0"], (string)printerHash["0"], fromPage, toPage, nrOfPages, printedPages);
                    }
                }
            }
            //print last page
            if (chooseHash.Contains("5"))
            {
                // A one-page report with a first-page definition already printed page 1, so the
                // last-page definition is not applied to it again.
                if (!(chooseHash.Contains("1") && nrOfPages == 1))
                {
                    fromPage = nrOfPages;
                    toPage = nrOfPages;
                    DoPrint((bool)chooseHash["5"], (string)paperHash["5"], (string)printerHash["5"], fromPage, toPage, nrOfPages, printedPages);
                }
            }

            //other pages
            int startPageRange = 0;
            int endPageRange = 0;
            // Collects the span from the lowest to the highest page not yet in printedPages, for
            // example pages 2–4 when only keys 1 and 5 exist for 5 pages.
            for (int page = 1; page <= nrOfPages; page++)
            {
                if (!printedPages.Contains(page))
                {
                    if (startPageRange == 0)
                    {
                        startPageRange = page;
                        endPageRange = page;
                    }
                    else
                    {
                        endPageRange = page;
                    }
                }
            }
            if (startPageRange != 0)
            {
                // The leftover span prints without a dialog on the default printer and paper
                // source; it also picks up pages from a range whose DoPrint failed before
                // recording them.
                DoPrint(false, "", "", startPageRange, endPageRange, nrOfPages, printedPages);
            }

            LD.ResetAfterPrintOrPreviewEvent();
            // Closing, disposing and clearing the report makes the next access to Report load a
            // fresh copy from the file.
            Report.Close();
            Report.Dispose();
            Report = null;
            GC.Collect();
        }

        /// <summary>
        /// Prints pages fromPage to toPage, either through a printer dialog or with the given
        /// printer and paper source, and adds each page to printedPages when it finishes or when
        /// the dialog is cancelled.
        /// </summary>
        private void DoPrint(bool choosePrinter, string paperSource, string printerName, int fromPage, int toPage, int nrofpages, Hashtable printedPages)
        {
            try
            {
                if (true)
                {
                    //nr of copies
                    int numCopies = 1;
                    // Print job option "5" prints nrOfCopies copies; every other option prints
                    // one.
                    if (printJobOption == "5")
                    {
                        numCopies = nrOfCopies;
                    }

                    // Once a printer was chosen for all copies, it replaces the given printer and
                    // turns off the dialog for every later range.
                    if (PrintStarter.allCopyPrinter != "")
                    {
                        choosePrinter = false;
                        printerName = PrintStarter.allCopyPrinter;
                    }

                    if (choosePrinter)
                    {
                        string coppiestr = "";
                        if (!string.IsNullOrEmpty(Copy) && printJobOption != "5")
                        {
                            // Copy is shown one-based, so "0" is shown as "Copy: 1"; text that is
                            // not a number throws and is logged by the catch below.
                            coppiestr = " Copy: " + (int.Parse(Copy) + 1).ToString();
                        }
                        string pagestr = "";
                        if (nrofpages > 1)
                        {
                            pagestr = " (" + nrofpages + " " + LanguageManager.T("TALLANIX", "Pages") + ")";
                        }

                        frmPrintDialog pDlg = new frmPrintDialog(fromPage, toPage, nrofpages,
                            printerName, LayoutDesc + coppiestr + pagestr,
                            numCopies, paperSource, NrOfCopies);

                        // A cancelled dialog still marks the range as printed, so Print's final
                        // leftover pass does not print those pages again.
                        if (!pDlg.ShowPrintDialog())
                        {
                            for (int page = fromPage; page <= toPage; page++)
                            {
                                printedPages.Add(page, page);
                            }
                            pDlg.Close();
                            return;
                        }
                        printerSettings = pDlg.DialogPrinterSettings;
                        if (pDlg.UsePrinterForAllCopies)
                        {
                            // Stored on PrintStarter, so later ranges, and copies printed later
                            // through that class, skip the dialog and use this printer.
                            PrintStarter.allCopyPrinter = pDlg.DialogPrinterSettings.PrinterName;
                        }
                        pDlg.Close();
                    }
                    else
                    {
                        printerSettings = new PrinterSettings();
                        if (!string.IsNullOrEmpty(printerName))
                        {
                            printerSettings.PrinterName = printerName;
                        }
                        printerSettings.FromPage = fromPage;
                        printerSettings.ToPage = toPage;
                        printerSettings.PrintRange = PrintRange.SomePages;
                        if (printJobOption == "5")
                        {
                            printerSettings.Copies = nrOfCopies;
                        }
                        if (paperSource != "")
                        {
                            // paperSource is an index into the printer's PaperSources list, so "2"
                            // selects the third source; it is set both on the page settings and on
                            // the report.
                            printerSettings.DefaultPageSettings.PaperSource = printerSettings.PaperSources[int.Parse(paperSource)];
                            Report.PrintOptions.CustomPaperSource = printerSettings.PaperSources[int.Parse(paperSource)];
                        }
                    }

                    System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(
                        delegate()
                        {
                            // The helper thread waits in 200 ms steps while another print job
                            // holds the flag, and Join blocks this call until the flag clears.
                            while (PrintHandling.printjobSemaphore)
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                            return;
                        }
                    );
                    System.Threading.Thread thread = new System.Threading.Thread(threadStart);
                    thread.SetApartmentState(System.Threading.ApartmentState.STA);      // cross-thread calls to user interface controls will fail unless you set the following property
                    thread.Start();
                    thread.Join();

                    // The flag is claimed just before printing and released afterwards, and again
                    // in the finally block, so a failed print does not leave it set.
                    PrintHandling.printjobSemaphore = true;

                    Report.PrintToPrinter(printerSettings, printerSettings.DefaultPageSettings, reformatReportPageSettings);
                    PrintHandling.printjobSemaphore = false;
                    for (int page = fromPage; page <= toPage; page++)
                    {
                        // Recorded only after a successful print; a failed range stays unrecorded,
                        // and Print's final leftover pass picks it up.
                        printedPages.Add(page, page);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are written to the debug log at ERROR level and are not passed to Print.
                SwissAddonFramework.Messaging.Debug.WriteMessage(e.ToString(), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
            finally
            {
                PrintHandling.printjobSemaphore = false;
            }
        }

        /// <summary>
        /// Exports to PDF when mode is exactly "PDF" and to Excel for any other mode; returns false
        /// only when the user declines to overwrite an existing file.
        /// </summary>
        public bool ExportTo(string mode)
        {
            CompleteDataSet();
            if (parameters != null)
            {
                SetParameters(Report, true);
            }

            string ext = ".pdf";
            if (mode != "PDF")
            {
                ext = ".xls";
            }
            if (string.IsNullOrEmpty(pdfFileName))
            {
                // GetTempFileName creates an empty .tmp file; its dots become underscores and the
                // extension is added, so "C:\Temp\tmpAB12.tmp" gives "C:\Temp\tmpAB12_tmp.pdf".
                pdfFileName = Path.GetTempFileName().Replace('.', '_') + ext;
            }
            else
            {
                // The overwrite prompt appears only for a name the caller supplied, or one kept
                // from an earlier export, when AskBeforeOverwriting is set and the file exists.
                if (askBeforeOverwriting && File.Exists(pdfFileName))
                {
                    DialogResult dr = System.Windows.Forms.MessageBox.Show(parentControl, "File '" + pdfFileName + "' already exists. Overwrite?", "CrystalHandler", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dr != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }
            if (mode == "PDF")  { 
                Report.ExportToDisk(ExportFormatType.PortableDocFormat, pdfFileName);
            }
            else
            {
                Report.ExportToDisk(ExportFormatType.Excel, pdfFileName);
            }
            // Report is released as in Print, so a later request loads it again from
            // ReportFileName.
            Report.Close();
            Report.Dispose();
            Report = null;
            GC.Collect();
            return true;
        }

        #endregion Requests
    }
}
