// Stand-in for CrystalDecisions.CrystalReports.Engine (Crystal Reports runtime, Windows only). The
// layout file (.rpt) is a binary format only that runtime reads, so this ReportDocument is a plain
// stand-in for the whole renderer: Load checks and keeps the file, the layout's tables, parameter
// fields, subreports and connections stay empty, and the values handed in (data set, parameters,
// logon) are kept. Rendering writes one plain page listing them: ExportToDisk as a PDF file,
// PrintToPrinter on the printer. Other export formats are refused.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class LoadSaveReportException : Exception
    {
        public LoadSaveReportException(string message)
            : base(message)
        {
        }
    }

    public class InternalConnectionInfo
    {
        public string ServerName { get; set; }
    }

    public class Table
    {
        private TableLogOnInfo logOnInfo = new TableLogOnInfo();

        public string Name { get; set; }

        public TableLogOnInfo LogOnInfo
        {
            get { return logOnInfo; }
        }

        public void ApplyLogOnInfo(TableLogOnInfo logonInfo)
        {
            this.logOnInfo = logonInfo;
        }
    }

    public class Tables : List<Table>
    {
    }

    public class Database
    {
        private readonly Tables tables = new Tables();

        public Tables Tables
        {
            get { return tables; }
        }
    }

    public class PrintOptions : IDisposable
    {
        public PaperSource CustomPaperSource { get; set; }

        public void Dispose()
        {
        }
    }

    public class ReportDefinition : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class Rows : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class DataDefinition : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class FormatEngine
    {
        private readonly ReportDocument report;

        internal FormatEngine(ReportDocument report)
        {
            this.report = report;
        }

        public int GetLastPageNumber(ReportPageRequestContext reqContext)
        {
            return report.PageLines().Count > 0 ? 1 : 0;
        }
    }

    public class ReportDocument : IDisposable
    {
        private string fileName;

        private DataSet dataSet;

        private string logonUser;

        private readonly Dictionary<int, object> parameterValues = new Dictionary<int, object>();

        private readonly Database database = new Database();

        private readonly ParameterFields parameterFields = new ParameterFields();

        private readonly List<ReportDocument> subreports = new List<ReportDocument>();

        private readonly List<InternalConnectionInfo> dataSourceConnections = new List<InternalConnectionInfo>();

        private readonly PrintOptions printOptions = new PrintOptions();

        private readonly ReportDefinition reportDefinition = new ReportDefinition();

        private readonly Rows rows = new Rows();

        private readonly DataDefinition dataDefinition = new DataDefinition();

        public Database Database
        {
            get { return database; }
        }

        public ParameterFields ParameterFields
        {
            get { return parameterFields; }
        }

        public List<ReportDocument> Subreports
        {
            get { return subreports; }
        }

        public List<InternalConnectionInfo> DataSourceConnections
        {
            get { return dataSourceConnections; }
        }

        public PrintOptions PrintOptions
        {
            get { return printOptions; }
        }

        public ReportDefinition ReportDefinition
        {
            get { return reportDefinition; }
        }

        public Rows Rows
        {
            get { return rows; }
        }

        public DataDefinition DataDefinition
        {
            get { return dataDefinition; }
        }

        public FormatEngine FormatEngine
        {
            get { return new FormatEngine(this); }
        }

        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new LoadSaveReportException("Load report failed: file not found " + filename);
            this.fileName = filename;
        }

        public void SetDataSource(DataSet dataSet)
        {
            this.dataSet = dataSet;
        }

        public void SetParameterValue(int index, object val)
        {
            if (index < 0 || index >= parameterFields.Count)
                throw new ArgumentOutOfRangeException("index");
            parameterValues[index] = val;
        }

        public void SetDatabaseLogon(string user, string password)
        {
            this.logonUser = user;
        }

        internal List<string> PageLines()
        {
            List<string> lines = new List<string>();
            if (fileName == null)
                return lines;
            lines.Add("Report: " + Path.GetFileName(fileName));
            if (!string.IsNullOrEmpty(logonUser))
                lines.Add("Database logon: " + logonUser);
            foreach (KeyValuePair<int, object> p in parameterValues)
                lines.Add("Parameter " + parameterFields[p.Key].Name + " = " + p.Value);
            foreach (ParameterField field in parameterFields)
                if (field.CurrentValues.Count > 0)
                    lines.Add("Parameter " + field.Name + " = " + string.Join(", ", field.CurrentValues));
            if (dataSet != null)
                foreach (DataTable table in dataSet.Tables)
                    lines.Add("Data " + table.TableName + ": " + table.Rows.Count + " rows");
            return lines;
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            if (formatType != ExportFormatType.PortableDocFormat)
                throw new NotSupportedException("The report stand-in exports PDF only, not " + formatType + ".");
            if (this.fileName == null)
                throw new InvalidOperationException("No report loaded.");
            StringBuilder content = new StringBuilder("BT /F1 11 Tf 50 800 Td 14 TL");
            foreach (string line in PageLines())
                content.Append(" (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
            content.Append(" ET");
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.ASCII.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("0000000000") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            File.WriteAllBytes(fileName, Encoding.ASCII.GetBytes(pdf.ToString()));
        }

        public void PrintToPrinter(PrinterSettings printerSettings, PageSettings pageSettings, bool reformatReportPageSettings)
        {
            List<string> lines = PageLines();
            using (PrintDocument document = new PrintDocument())
            {
                document.PrinterSettings = printerSettings;
                document.DefaultPageSettings = pageSettings;
                document.DocumentName = fileName;
                document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    using (Font font = new Font(FontFamily.GenericSansSerif, 10))
                        e.Graphics.DrawString(string.Join("\n", lines), font, Brushes.Black, e.MarginBounds);
                };
                document.Print();
            }
        }

        public void Close()
        {
            fileName = null;
            dataSet = null;
            parameterValues.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
