/*
 * Writes a layout's DataSet into a per-report folder in the format picked by ExtRepExpDataId and,
 * when a refresh interval is set, rebuilds and rewrites it on a timer. The constructor fixes the
 * folder, optionally writes a schema, performs the first export and starts the timer. Each export
 * stamps info.txt with the time in ticks, and the timer handler reads that stamp to skip a refresh
 * when the folder was updated within the last interval. Files are built in a temporary file and
 * then copied over the target, retrying with growing waits when the copy fails. CustomiseData runs
 * before each export to add parameter and text tables and drop default company tables.
 */
namespace TALLANIX.ExternalReport.Data
{
    using rensaFen;
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using System.Web;
    using System.Xml;
    using System.Xml.Schema;

    public class DataRefresh
    {
        public static Hashtable FileTimerList = new Hashtable();
        private string dataPath = "";
        public System.Timers.Timer RefreshTimer;
        private ExternalReportData externalReportData;

        public DataRefresh(ExternalReportData externalReportData)
        {
            this.externalReportData = externalReportData;
            // The folder is ExternalReportPath plus the file id plus "\". Data from the database
            // outside Design mode gets a further subfolder per UserCode.
            this.dataPath = Globals.ExternalReportPath + externalReportData.ExtRepFileId + @"\";
            if (externalReportData.ExtRepFromDB && (externalReportData.Mode != "Design"))
            {
                this.dataPath = this.dataPath + Globals.UserCode + @"\";
            }
            try
            {
                if (!Directory.Exists(this.dataPath))
                {
                    Directory.CreateDirectory(this.dataPath);
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Error creating temporary data folder " + this.dataPath + " .Please contact your Administrator. Message : " + exception.Message);
            }
            // Schema output happens only for ids 1, 2, 3 and 5. Failures in this block are
            // ignored, and the export below still runs.
            if ("1;2;3;5;".Contains(externalReportData.ExtRepExpDataId + ";"))
            {
                try
                {
                    CustomiseData(externalReportData);
                    // Ids 1 and 3 get an XSD schema. Ids 2 and 5 get a sample XML with an inline
                    // schema, and only in Design mode.
                    if ((externalReportData.ExtRepExpDataId != "5") && (externalReportData.ExtRepExpDataId != "2"))
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(this.dataPath + "dataSchema.xsd", Encoding.Unicode))
                        {
                            writer.Formatting = Formatting.Indented;
                            writer.WriteStartDocument();
                            externalReportData.LayoutDataSet.WriteXmlSchema(writer);
                        }
                    }
                    else if (externalReportData.Mode == "Design")
                    {
                        using (XmlTextWriter writer2 = new XmlTextWriter(this.dataPath + "dataSchema.xml", Encoding.Unicode))
                        {
                            writer2.Formatting = Formatting.Indented;
                            writer2.WriteStartDocument();
                            externalReportData.LayoutDataSet.WriteXml(writer2, XmlWriteMode.WriteSchema);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            this.ExportDataSet(externalReportData);
            // Only ids 1, 2, 4, 6 and 9 refresh. ExtRepDataTimer is in seconds, so a value of 30
            // gives an Interval of 30,000 ms.
            if (externalReportData.ExtRepDataTimer > 0)
            {
                if ((((externalReportData.ExtRepExpDataId == "1") || (externalReportData.ExtRepExpDataId == "2")) || ((externalReportData.ExtRepExpDataId == "4") || (externalReportData.ExtRepExpDataId == "6"))) || (externalReportData.ExtRepExpDataId == "9"))
                {
                    this.RefreshTimer = new System.Timers.Timer();
                    this.RefreshTimer.Elapsed += new ElapsedEventHandler(this.ti_Elapsed);
                    this.RefreshTimer.Interval = externalReportData.ExtRepDataTimer * 0x3e8;
                    this.RefreshTimer.Start();
                }
            }
        }

        /// <summary>
        /// Adds copies of the parameter and text tables under TALLANIX_ names and drops the default
        /// company tables when they are not wanted. Tables already present are not added again, so
        /// calling this twice is harmless.
        /// </summary>
        public static void CustomiseData(ExternalReportData externalReportData)
        {
            if (externalReportData.ExtRepUseParameterData)
            {
                try
                {
                    DataTable table;
                    if (!externalReportData.LayoutDataSet.Tables.Contains("TALLANIX_Par"))
                    {
                        table = new DataTable();
                        table = externalReportData.LayoutParamDataSet.Tables["Par"].Copy();
                        table.TableName = "TALLANIX_Par";
                        externalReportData.LayoutDataSet.Tables.Add(table);
                    }
                    if (!externalReportData.LayoutDataSet.Tables.Contains("TALLANIX_SysPar"))
                    {
                        table = new DataTable();
                        table = externalReportData.LayoutParamDataSet.Tables["SysPar"].Copy();
                        table.TableName = "TALLANIX_SysPar";
                        externalReportData.LayoutDataSet.Tables.Add(table);
                    }
                }
                catch (Exception)
                {
                }
            }
            if (externalReportData.ExtRepUseTextData)
            {
                try
                {
                    if (!externalReportData.LayoutDataSet.Tables.Contains("TALLANIX_Txt"))
                    {
                        DataTable table = new DataTable();
                        table = externalReportData.LayoutParamDataSet.Tables["Txt"].Copy();
                        table.TableName = "TALLANIX_Txt";
                        externalReportData.LayoutDataSet.Tables.Add(table);
                    }
                }
                catch (Exception)
                {
                }
            }
            if (!externalReportData.ExtRepUseDefaultData)
            {
                try
                {
                    // DataTableCollection.Remove throws when a name is absent, so removal stops at
                    // the first missing table, leaves the later ones in place, and the exception
                    // is swallowed.
                    externalReportData.LayoutDataSet.Tables.Remove("Company");
                    externalReportData.LayoutDataSet.Tables.Remove("CompanyDetails");
                    externalReportData.LayoutDataSet.Tables.Remove("CompanyDefaults");
                    externalReportData.LayoutDataSet.Tables.Remove("CompanyInfo");
                    externalReportData.LayoutDataSet.Tables.Remove("UserDetails");
                    externalReportData.LayoutDataSet.Tables.Remove("CompanyDefaultHouseBank");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes the current LayoutDataSet according to ExtRepExpDataId. "" and "0" do nothing; 5
        /// stops after customising; 1 and 2 write data.xml through CorTextWriter; 4 and 6 write the
        /// data/variable/row/column XML, with 6 using simple naming; 9 writes one CSV per table.
        /// Other ids write nothing, and every case that writes also stamps info.txt.
        /// </summary>
        private void ExportDataSet(ExternalReportData externalReportData)
        {
            try
            {
                if ((externalReportData.ExtRepExpDataId != "") && (externalReportData.ExtRepExpDataId != "0"))
                {
                    CustomiseData(externalReportData);
                    string str2;
                    CorTextWriter writer;
                    string str = externalReportData.ExtRepExpDataId;
                    switch (str)
                    {
                        case "5":
                            return;
                        case "1":
                        case "2":
                            str2 = Path.GetTempFileName();
                            writer = new CorTextWriter(str2);
                            externalReportData.LayoutDataSet.WriteXml(writer);
                            writer.Close();
                            try
                            {
                                // The copy is retried after waits of 500 ms, 1 s and 10 s. If the
                                // last try throws, info.txt keeps its old stamp, so the next timer
                                // tick tries the export again.
                                File.Copy(str2, this.dataPath + "data.xml", true);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    Thread.Sleep(500);
                                    File.Copy(str2, this.dataPath + "data.xml", true);
                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        Thread.Sleep(0x3e8);
                                        File.Copy(str2, this.dataPath + "data.xml", true);
                                    }
                                    catch (Exception)
                                    {
                                        Thread.Sleep(0x2710);
                                        File.Copy(str2, this.dataPath + "data.xml", true);
                                    }
                                }
                            }
                            File.Delete(str2);
                            // info.txt holds the current DateTime ticks, left-padded with zeros to
                            // 20 characters, followed by the user code right-aligned in 30.
                            // ti_Elapsed parses only the first 20 characters.
                            File.WriteAllText(this.dataPath + "info.txt", DateTime.Now.Ticks.ToString().PadLeft(20, '0') + Globals.UserCode.PadLeft(30, ' '));
                            break;
                        case "4":
                            WriteXcelsiusData(this.dataPath + "data.xml");
                            File.WriteAllText(this.dataPath + "info.txt", DateTime.Now.Ticks.ToString().PadLeft(20, '0') + Globals.UserCode.PadLeft(30, ' '));
                            break;
                        case "6":
                            WriteXcelsiusData(this.dataPath + "data.xml", true);
                            File.WriteAllText(this.dataPath + "info.txt", DateTime.Now.Ticks.ToString().PadLeft(20, '0') + Globals.UserCode.PadLeft(30, ' '));
                            break;
                        case "9":
                            this.WriteCSVData(this.dataPath);
                            File.WriteAllText(this.dataPath + "info.txt", DateTime.Now.Ticks.ToString().PadLeft(20, '0') + Globals.UserCode.PadLeft(30, ' '));
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Timer handler. It stops the timer while it works so ticks cannot overlap, and the
        /// finally block restarts it even after a failure.
        /// </summary>
        private void ti_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    long num3;
                    ((System.Timers.Timer) sender).Stop();
                    // Interval is in milliseconds and one millisecond is 10,000 ticks, so num2 is
                    // the interval in ticks: 30,000 ms × 1000 × 10 = 300,000,000 ticks, which is
                    // 30 s.
                    long num2 = (((long) ((System.Timers.Timer) sender).Interval) * 0x3e8L) * 10L;
                    long num = 0L;
                    // Without info.txt, the age is set equal to the interval, which forces a
                    // refresh. With it, the age is now minus the stamped ticks, so a stamp written
                    // by any export into this folder within the last interval makes this tick
                    // skip.
                    if (File.Exists(this.dataPath + "info.txt"))
                    {
                        string str = File.ReadAllText(this.dataPath + "info.txt");
                        num3 = long.Parse(str.Substring(0, 20));
                        num = DateTime.Now.Ticks - num3;
                    }
                    else
                    {
                        num = num2;
                    }
                    if (num >= num2)
                    {
                        // Rebuilds the data from scratch: the tables are cleared, the layout is
                        // prepared again with the stored ldParams, its DataSet is copied in, and
                        // the result is exported as on the first run.
                        this.externalReportData.LayoutDataSet.Tables.Clear();
                        Layout layout = new Layout(this.externalReportData.LayoutCode);
                        layout.PrepareData(this.externalReportData.ldParams, null, null, true);
                        try
                        {
                            this.externalReportData.LayoutDataSet = layout.DataSet.Copy();
                        }
                        catch (Exception)
                        {
                        }
                        layout = null;
                        this.ExportDataSet(this.externalReportData);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                ((System.Timers.Timer) sender).Start();
            }
        }

        /// <summary>
        /// Writes each table to path + TableName + ".csv" in the system default ANSI encoding: a
        /// header of column names, then one line per row, with fields joined by ';'. Any ';' inside
        /// a name or value becomes '_', so the values "a;b" and 5 give the line "a_b;5".
        /// </summary>
        private void WriteCSVData(string path)
        {
            string tempFileName;
            string text;
            StringBuilder builder = new StringBuilder(0x2710);
            foreach (DataTable table in this.externalReportData.LayoutDataSet.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    builder.Append(column.ColumnName.Replace(";", "_") + ";");
                }
                // Drops the separator that follows the last column.
                builder.Remove(builder.Length - 1, 1);
                builder.AppendLine("");
                foreach (DataRow row in table.Rows)
                {
                    foreach (DataColumn column2 in table.Columns)
                    {
                        builder.Append(row[column2.ColumnName].ToString().Replace(";", "_") + ";");
                    }
                    builder.Remove(builder.Length - 1, 1);
                    builder.AppendLine("");
                }
                tempFileName = Path.GetTempFileName();
                File.WriteAllText(tempFileName, builder.ToString(), Encoding.Default);
                // A fresh builder for each table, so each file holds only its own table.
                builder = new StringBuilder(0x2710);
                text = path + table.TableName + ".csv";
                try
                {
                    // The copy is retried after 500 ms, 2 s, 15 s and 30 s. If the last try fails,
                    // the method ends and later tables are not written.
                    File.Copy(tempFileName, text, true);
                }
                catch (Exception)
                {
                    try
                    {
                        Thread.Sleep(500);
                        File.Copy(tempFileName, text, true);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            Thread.Sleep(0x7d0);
                            File.Copy(tempFileName, text, true);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                Thread.Sleep(0x3a98);
                                File.Copy(tempFileName, text, true);
                            }
                            catch (Exception)
                            {
                                Thread.Sleep(0x7530);
                                File.Copy(tempFileName, text, true);
                            }
                        }
                    }
                }
                File.Delete(tempFileName);
            }
        }

        private void WriteXcelsiusData(string path)
        {
            this.WriteXcelsiusData(path, false);
        }

        /// <summary>
        /// Builds &lt;data&gt;, with one &lt;variable name=...&gt; per table, one &lt;row&gt; per
        /// row and one unnamed, HTML-encoded &lt;column&gt; per value, so columns are identified
        /// only by position. The thread culture is set to invariant while values become text, so
        /// numbers and dates do not depend on the user's locale, and it is restored in finally.
        /// </summary>
        private void WriteXcelsiusData(string path, bool isSimple)
        {
            string tempFileName;
            System.Globalization.CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            StringBuilder builder = new StringBuilder(0x2710);
            builder.AppendLine("<data>");
            int num = 0;
            foreach (DataTable table in this.externalReportData.LayoutDataSet.Tables)
            {
                num++;
                string str2 = table.TableName;
                // In simple mode, tables without the TALLANIX_ prefix are named by position, e.g.
                // the third table becomes TALLANIX_Data_3.
                if (!table.TableName.StartsWith("TALLANIX_") && isSimple)
                {
                    str2 = "TALLANIX_Data_" + num;
                }
                builder.AppendLine("<variable name=\"" + str2 + "\">");
                foreach (DataRow row in table.Rows)
                {
                    builder.AppendLine("<row>");
                    foreach (DataColumn column in table.Columns)
                    {
                        builder.AppendLine("<column>" + HttpUtility.HtmlEncode(row[column.ColumnName].ToString()) + "</column>");
                    }
                    builder.AppendLine("</row>");
                }
                builder.AppendLine("</variable>");
            }
            builder.AppendLine("</data>");
            tempFileName = Path.GetTempFileName();
            // File.WriteAllText without an encoding writes UTF-8.
            File.WriteAllText(tempFileName, builder.ToString());
            try
            {
                try
                {
                    // Uses the same retry waits as ExportDataSet (500 ms, 1 s, 10 s). The finally
                    // block removes the temp file and restores the culture whether or not a copy
                    // succeeded.
                    File.Copy(tempFileName, path, true);
                }
                catch (Exception)
                {
                    try
                    {
                        Thread.Sleep(500);
                        File.Copy(tempFileName, path, true);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            Thread.Sleep(0x3e8);
                            File.Copy(tempFileName, path, true);
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(0x2710);
                            File.Copy(tempFileName, path, true);
                        }
                    }
                }
            }
            finally
            {
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }

        private void xs_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
