/*
 * Opens a layout's external report file in the mode that the print definition resolver asks for.
 * ExternalReportOpener_ExternalReport resolves the file through EnsureFile and hands it to the
 * nested AppOpener. AppOpener's constructor copies the layout's parameters and data and raises the
 * report start event; OpenApp then keeps only data refresh running, shows the file in an
 * in-process viewer, exports or prints it through CrystalHandler, or starts it as an external
 * process. DataRefresh.FileTimerList, keyed by layout code, is static state that OpenApp clears
 * for the layout before it starts. The static selectedFile links the file dialog's callbacks to
 * EnsureFile's polling loop.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using TALLANIX.ExternalReport.Data;
using TALLANIX.ExternalReport.View;
using LayoutHelper.ReportEvent.Definitions;
using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;
using OpenFileDialog = SwissAddonFramework.Utils.Windows.OpenFileDialog;

namespace TALLANIX.ExternalReport
{
    public class ExternalReport
    {
        /// <summary>
        /// Written by the two dialog handlers and polled by EnsureFile. "" means no answer yet, and
        /// the marker string set by ofd_FileNotSetEvent means the dialog was cancelled. Being
        /// volatile, each read in the polling loop sees the latest write.
        /// </summary>
        private static volatile string selectedFile = "";
        /// <summary>
        /// In every mode except "Design", the preview file and preview command are used. Any
        /// exception, including the one EnsureFile throws when no file is picked, ends up in the
        /// message box below.
        /// </summary>
        public void ExternalReportOpener_ExternalReport(rensaFen.Layout l, rensaFen.PrintdefResolver pr, rensaFen.PrintDef pd, PrintOrder po)
        {


            try
            {
                string type = "FileToView";
                string arguments = l.ExtRepPrwAppCmd;
                // Zeroing the timer on the layout itself means design runs never take the
                // background thread below and never wait for the started process to exit.
                if (pr.Mode == "Design")
                {
                    type = "FileToDesign";
                    arguments = l.ExtRepDesAppCmd;
                    l.ExtRepDataTimer = 0;
                }

                // With selectNewFile false, an existing or database-stored file is used where
                // possible, and the file dialog only opens as a last resort.
                string file = EnsureFile(type, l, false);
                AppOpener ao = new AppOpener(file, arguments, l, pr, pd, po);
                // A preview, Word or user-query run with a data timer runs on a background thread,
                // because OpenApp then may block in WaitForExit while the data is refreshed. The thread uses STA for the
                // viewers and copies the caller's culture so numbers and dates are formatted the
                // same way. As a background thread, it does not keep the process alive.
                if ((pr.Mode == "Preview" || pr.Mode == "Word" || pr.Mode == "UserQuery") && l.ExtRepDataTimer > 0)
                {
                    // The constructor above already ran on the calling thread, including the start
                    // event. Only OpenApp runs here, and it catches its own exceptions.
                    Thread aoThread = new Thread(new ThreadStart(ao.OpenApp));
                    aoThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    aoThread.SetApartmentState(ApartmentState.STA);
                    aoThread.IsBackground = true;
                    aoThread.Start();
                }
                else ao.OpenApp();
            }
            catch (Exception ex)
            {
                MessageBox.Show("zenterel Dashboard : " + ex.Message, "Ok");
            }

        }

        /// <summary>
        /// If a handler cancels the start event, externalReportData stays null and OpenApp returns
        /// at once.
        /// </summary>
        private class AppOpener
        {
            private string file;
            private string arguments;
            private TALLANIX.ExternalReport.Data.ExternalReportData externalReportData;
            /// <summary>
            /// True when either the layout or the resolver asks for data only; OpenApp then
            /// refreshes data without opening the file.
            /// </summary>
            private bool onlyData = false;

            public AppOpener(string file, string arguments, rensaFen.Layout layout, rensaFen.PrintdefResolver pr, rensaFen.PrintDef pd, PrintOrder po)
            {


                this.file = file;
                this.arguments = arguments;

                #region default external report settings

                // These defaults are used when no print definition is given: open the export
                // afterwards, an empty export path, and PDF attachments.
                bool openExport = true;
                string exportPath = "";
                string attachmentType = "PDF";

                if (pd != null)
                {
                    openExport = pd.openExp == "Y";
                    exportPath = pd.expPath;
                    attachmentType = pd.attType;
                }

                #endregion


                // Hashtable.Clone is shallow: the keys and values are shared with the layout, but
                // adding or removing entries later does not affect this copy. If anything fails,
                // layoutParam stays null.
                Hashtable layoutParam = null;
                try
                {
                    if (layout.LDParams.P != null)
                        layoutParam = (Hashtable)layout.LDParams.P.Clone();

                }
                catch (Exception)
                {
                }

                #region ReportEvent - Start

                // Wraps the layout code, description, data set and parameters, together with the
                // submitted parameters and original form type, as the start event's arguments.
                var actDefPrint = new DefinitionPos(layout.Code, null, layout.Desc, layout.DataSet, layout.LDParams.Param, null);
                var submittedParameter = new General.SubmittedParameter(pr.GetSubmittedParamList(layout.LDParams.P), 0);
                var def = new General(pr.OrigFormType, submittedParameter);
                var e = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, def, null, actDefPrint);

                // Handlers may set Cancel. Returning here leaves externalReportData null, which is
                // the signal OpenApp checks.
                LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(e);
                if (e.Cancel)
                {
                    // reportEvent Event Canceled;
                    return;
                }
                #endregion

                // DataSet.Copy takes structure and rows, so later changes to the layout's data set
                // do not reach the report. On failure the copy stays null.
                DataSet layoutDataSet = null;
                try
                {
                    if (layout.DataSet != null)
                        layoutDataSet = layout.DataSet.Copy();
                }
                catch (Exception)
                {
                }

                DataSet ldParams = null;
                try
                {
                    if (layout.LDParams.Param != null)
                        ldParams = layout.LDParams.Param.Copy();
                }
                catch (Exception)
                {
                }

                string layoutDesc = layout.Desc;

                // Used as the print job option when there is no print order.
                string printJobOption = "4";
                if (po != null)
                    printJobOption = po.PrintJobOption;

                // Every setting the rest of AppOpener needs is gathered here, so later steps read
                // only this object and the file and arguments fields.
                externalReportData = new ExternalReportData(layoutParam,
                    layout.Code, layoutDesc, pr.Mode,
                    layoutDataSet, ldParams, layout.ExtRepExpDataId, layout.ExtRepFileId, layout.ExtRepDataTimer,
                    layout.ExtRepDesFilePath, layout.ExtRepFromDB, layout.ExtRepPrwFilePath, layout.ExtRepUseDefaultData,
                    layout.ExtRepUseDesFile, layout.ExtRepOnlyGenerateData, layout.ExtRepUseParameterData,
                    layout.ExtRepUseTextData, openExport, exportPath, layout.ExtRepConnType, layout.ExtRepConnCache,
                    printJobOption, attachmentType);

                // The two flags are ORed. For example, a layout flag of false and pr.OnlyData true
                // gives true.
                this.externalReportData.ExtRepOnlyGenerateData = this.externalReportData.ExtRepOnlyGenerateData || pr.OnlyData;
                this.onlyData = this.externalReportData.ExtRepOnlyGenerateData;
            }
            /// <summary>
            /// A failing constructor is rethrown as an ApplicationException that asks for the
            /// runtime to be installed. The handler is given the report file, the parameters, the
            /// layout code and description, and the connection settings. Form type, free text,
            /// copy, language and copy count are each read from ldParams only when their key is
            /// present. NrOfCp is parsed as a short with NumberStyles.Any, so a non-numeric or
            /// out-of-range value throws.
            /// </summary>
            private CrystalHandler CreateCrystalHandler()
            {
                CrystalHandler ch;
                try { ch = new CrystalHandler(); }
                catch { throw new ApplicationException("Crystal Reports Runtime not found. Please make sure you have installed the Crystal Reports 2008 Runtime or the Crystal Reports 2008 application."); }

                ch.PrintJobOption = this.externalReportData.PrintJobOption;
                ch.ReportFileName = this.file;
                ch.Parameters = this.externalReportData.ldParams;
                ch.LayoutCode = this.externalReportData.LayoutCode;
                ch.LayoutDesc = externalReportData.LayoutDesc;
                ch.ConnectionType = this.externalReportData.ExtRepConnType;
                ch.ConnectionCached = this.externalReportData.ExtRepConnCached;

                if (externalReportData.ldParams.Contains("FormType"))
                    ch.FormType = ((rensaFen.FormParam)externalReportData.ldParams["FormType"]).paramVal;
                if (externalReportData.ldParams.Contains("FreeText"))
                    ch.FreeText = ((rensaFen.FormParam)externalReportData.ldParams["FreeText"]).paramVal;
                if (externalReportData.ldParams.Contains("Copy"))
                    ch.Copy = ((rensaFen.FormParam)externalReportData.ldParams["Copy"]).paramVal;
                if (externalReportData.ldParams.Contains("LangCode"))
                    ch.LangCode = ((rensaFen.FormParam)externalReportData.ldParams["LangCode"]).paramVal;
                if (externalReportData.ldParams.Contains("NrOfCp"))
                    ch.NrOfCopies = short.Parse(((rensaFen.FormParam)externalReportData.ldParams["NrOfCp"]).paramVal, System.Globalization.NumberStyles.Any);

                // With ExtRepExpDataId "5", the copied data set is handed over directly.
                // Otherwise: "1" registers a DataRefresh and sets both schema and data file; "2"
                // registers one and sets only the data file; "3" registers one and sets only the
                // schema; "" or "0" does none of these. Hashtable.Add throws on a duplicate key,
                // so registration relies on OpenApp having removed any earlier entry for this
                // layout code.
                ch.UseDataSet = this.externalReportData.ExtRepExpDataId == "5";
                if (!ch.UseDataSet)
                {
                    if (this.externalReportData.ExtRepExpDataId != "" && this.externalReportData.ExtRepExpDataId != "0")
                    {
                        DataRefresh dr = new DataRefresh(this.externalReportData);
                        DataRefresh.FileTimerList.Add(this.externalReportData.LayoutCode, dr);
                    }
                    if (this.externalReportData.ExtRepExpDataId == "1" || this.externalReportData.ExtRepExpDataId == "3")
                        ch.SchemaFileName = rensaFen.Globals.ExternalReportPath + this.externalReportData.ExtRepFileId + @"\dataSchema.xsd";

                    if (this.externalReportData.ExtRepExpDataId == "1" || this.externalReportData.ExtRepExpDataId == "2")
                        ch.DataFileName = rensaFen.Globals.ExternalReportPath + this.externalReportData.ExtRepFileId + @"\data.xml";
                }
                else
                    ch.DataSet = this.externalReportData.LayoutDataSet;


                ch.ReportTitle = this.externalReportData.LayoutDesc;

                return ch;
            }
            /// <summary>
            /// Opens the report file in the matching viewer, exports or prints it,
            /// or starts it with its associated application
            /// </summary>
            public void OpenApp()
            {
                // The start event was cancelled, so there is nothing to open.
                if (externalReportData == null)
                    return;
                try
                {
                    // A refresh left over from an earlier run for this layout code is stopped and
                    // removed first. This frees the key, so the Add calls below and in
                    // CreateCrystalHandler do not throw.
                    if (DataRefresh.FileTimerList.Contains(externalReportData.LayoutCode))
                    {
                        DataRefresh running = (DataRefresh)DataRefresh.FileTimerList[externalReportData.LayoutCode];
                        if (running.RefreshTimer != null)
                        {
                            running.RefreshTimer.Stop();

                            running.RefreshTimer.Close();
                            running.RefreshTimer = null;
                        }
                        DataRefresh.FileTimerList.Remove(externalReportData.LayoutCode);
                    }
                    // In data-only mode, a fresh refresh is registered when an export data id is
                    // set, and the method returns without opening anything. The entry stays in
                    // FileTimerList until the next OpenApp for this layout code clears it.
                    if (onlyData)
                    {
                        if (this.externalReportData.ExtRepExpDataId != "" && externalReportData.ExtRepExpDataId != "0")
                        {
                            DataRefresh refresh = new DataRefresh(this.externalReportData);
                            DataRefresh.FileTimerList.Add(externalReportData.LayoutCode, refresh);
                        }
                        return;
                    }

                    // prepare ld
                    LayoutHelper.LD.LoadLD("");
                    // ShowStatus "X" suppresses the spinner. The outer finally stops it under the
                    // same condition, so start and stop always pair.
                    if (rensaFen.Config.ShowStatus != "X")
                        LayoutHelper.View.ProgressForm.SetSpinningIndicator();


                    string extension = Path.GetExtension(this.file);


                    string stayOpen = this.externalReportData.Mode;

                    // With id "5", the data set is customised before any viewer or export reads
                    // it.
                    if (externalReportData.ExtRepExpDataId == "5")
                        DataRefresh.CustomiseData(externalReportData);

                    // Viewing modes handle only the two extensions below in-process. Any other
                    // file, such as a Preview of a ".pdf", is not caught by the print block either
                    // and so reaches the process start at the end.
                    if (stayOpen == "Word" || stayOpen == "Preview" || stayOpen == "UserQuery")
                    {
                        if (extension.ToLower() == ".swf"
                            || extension.ToLower() == ".rpt")
                        {
                            // The extension is lower-cased so that, for example, ".RPT" matches.
                            // Viewer errors are shown, and the method returns instead of falling
                            // through to the process start.
                            switch (extension.ToLower())
                            {
                                case ".swf": try
                                    {
                                        FlashViewer fv = new FlashViewer(this.externalReportData, this.file);
                                        fv.LoadToSap();
                                    }
                                    catch (Exception ex) { MessageBox.Show("zenterel Dashboard : Error in Flash Viewer" + ex.Message, "Ok"); }
                                    break;

                                case ".rpt": try
                                    {
                                        // Any DataRefresh that CreateCrystalHandler registers is
                                        // not removed on this path after View returns.
                                        CrystalHandler ch = CreateCrystalHandler();
                                        ch.View();
                                    }
                                    catch (Exception ex) { MessageBox.Show("zenterel Dashboard : Error in Crystal Viewer. Message : " + ex.Message, "Ok"); }
                                    break;
                                default: break;
                            }
                            return;
                        }
                    }

                    // Output modes are handled through the handler only for ".rpt". Other files
                    // fall through to the process start, which uses the Print verb for Print and
                    // PrnAfterSave.
                    if (stayOpen == "Print" || stayOpen == "PrnAfterSave" || stayOpen == "PDF" || stayOpen == "Email" || stayOpen == "Excel")
                    {
                        if (extension.ToLower() == ".rpt")
                        {
                            DataRefresh dr1 = null;
                            try
                            {
                                // The timer is zeroed before CreateCrystalHandler, so any
                                // DataRefresh created for this one-shot export or print gets a
                                // zero timer.
                                this.externalReportData.ExtRepDataTimer = 0;
                                CrystalHandler ch = CreateCrystalHandler();
                                ch.ExportFileName = this.externalReportData.ExportPath;
                                ch.AskBeforeOverwriting = false;

                                // For Email, EmailExportMode "P" picks the PDF export and any
                                // other value picks Excel.
                                string exportFile = stayOpen;

                                if (this.externalReportData.ExtRepExpDataId != "" && externalReportData.ExtRepExpDataId != "0" && !DataRefresh.FileTimerList.Contains(externalReportData.LayoutCode))
                                {
                                    dr1 = new DataRefresh(this.externalReportData);
                                    DataRefresh.FileTimerList.Add(externalReportData.LayoutCode, dr1);
                                }
                                if (stayOpen == "Excel" || stayOpen == "PDF" || stayOpen == "Email")
                                {
                                    if (stayOpen == "Email")
                                    {
                                        if (externalReportData.EmailExportMode == "P")
                                            exportFile = "PDF";
                                        else
                                            exportFile = "Excel";
                                    }
                                    // The exported file is opened with its associated application
                                    // only when the export succeeded, OpenExport is set, and the
                                    // mode is not Email.
                                    bool export = ch.ExportTo(exportFile);
                                    if (export && this.externalReportData.OpenExport && stayOpen != "Email")
                                        System.Diagnostics.Process.Start(ch.ExportFileName);
                                }
                                else if (stayOpen == "Print" || stayOpen == "PrnAfterSave")
                                    ch.Print();
                            }
                            catch (Exception ex) { MessageBox.Show("External report error. Message : " + ex.Message, "Ok"); }
                            finally
                            {
                                // If no refresh was created here, the one CreateCrystalHandler may
                                // have registered is looked up. The Hashtable indexer returns null
                                // for a missing key, and Remove of a missing key does nothing, so
                                // both cases are handled.
                                if (dr1 == null)
                                    dr1 = (DataRefresh)DataRefresh.FileTimerList[this.externalReportData.LayoutCode];
                                if (dr1 != null && dr1.RefreshTimer != null)
                                {
                                    dr1.RefreshTimer.Stop();
                                    dr1.RefreshTimer.Dispose();
                                    dr1.RefreshTimer = null;
                                }
                                DataRefresh.FileTimerList.Remove(this.externalReportData.LayoutCode);
                            }
                            return;
                        }
                    }


                    // Fallback for every case not handled above: the file itself is started
                    // through the shell with the layout's command arguments.
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = this.file;
                    p.StartInfo.Arguments = arguments;
                    DataRefresh dr = null;
                    try
                    {
                        if (stayOpen == "Print" || stayOpen == "PrnAfterSave")
                        {

                            // The Print verb asks the associated application to print the file.
                            // The timer is set to zero before the DataRefresh below is built.
                            p.StartInfo.Verb = "Print";
                            p.StartInfo.CreateNoWindow = true;
                            this.externalReportData.ExtRepDataTimer = 0;

                        }

                        if (this.externalReportData.ExtRepExpDataId != "" && externalReportData.ExtRepExpDataId != "0")
                        {
                            dr = new DataRefresh(this.externalReportData);
                            DataRefresh.FileTimerList.Add(externalReportData.LayoutCode, dr);
                        }
                        // This is the layout's folder, ExternalReportPath + file id + "\", where
                        // the schema and data files above are also placed.
                        p.StartInfo.WorkingDirectory = rensaFen.Globals.ExternalReportPath + this.externalReportData.ExtRepFileId + @"\";
                        p.Start();

                        // For printing, only the process handle is closed. Otherwise the method
                        // waits for exit only when the data timer is above zero, so the refresh
                        // keeps running while the application is open. With a timer of 0, the
                        // method returns right after the start, and the finally block stops the
                        // refresh at once.
                        if (p.StartInfo.Verb == "Print")
                        {
                            try { p.Close(); }
                            catch (Exception) { }
                        }
                        else
                        {
                            try
                            {
                                if (this.externalReportData.ExtRepDataTimer > 0)
                                    p.WaitForExit();

                                p.Close();
                            }
                            catch (Exception) { }
                        }
                        p.Dispose();
                    }
                    catch (Exception) { }
                    finally
                    {
                        // Stops the refresh and frees the layout code key whether or not the start
                        // succeeded.
                        if (dr != null && dr.RefreshTimer != null)
                        {
                            dr.RefreshTimer.Stop();
                            dr.RefreshTimer.Close();
                            dr.RefreshTimer = null;
                        }
                        DataRefresh.FileTimerList.Remove(this.externalReportData.LayoutCode);
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("zenterel Dashboard : Error in App - Starter" + ex.Message, "Ok");
                }
                finally
                {
                    if (rensaFen.Config.ShowStatus != "X")
                        LayoutHelper.View.ProgressForm.StopIndicate();
                }
            }
        }
        /// <summary>
        /// A design request for a layout that does not use a design file is treated as a view
        /// request, while orgType keeps the original request. typeNew is the sibling folder, which
        /// is also created when a file is copied in. For example, "FileToView" gives
        /// "FileToDesign", and "FileToDesign" gives "FileToView".
        /// </summary>
        public static string EnsureFile(string type, rensaFen.Layout layout, bool selectNewFile)
        {

            string orgType = type;
            if (type == "FileToDesign" && !layout.ExtRepUseDesFile)
                type = "FileToView";

            string typeNew = "FileToView";
            if (type == "FileToView")
                typeNew = "FileToDesign";

            // Design: the stored design path is returned if it exists, and otherwise the dialog
            // opens. View when not stored in the database: the preview path is returned if it
            // exists, and otherwise the dialog opens. When the file is stored in the database, its
            // Base64 data is decoded and written to disk under the preview file's name. For a
            // design request it goes to the shared FileToView folder, and the path is saved back;
            // for a view request it goes to a per-user folder without saving back. Invalid Base64
            // makes Convert.FromBase64String throw.
            if (!selectNewFile)
            {
                switch (type)
                {
                    case "FileToDesign":
                        if (File.Exists(layout.ExtRepDesFilePath))
                            return (layout.ExtRepDesFilePath);
                        break;
                    case "FileToView":
                        if (!layout.ExtRepFromDB || orgType == "FileToDesign" )
                        {
                            if (layout.ExtRepFromDB)
                            {
                                string layoutFile = rensaFen.Globals.ExternalReportPath + @"\" + layout.ExtRepFileId + @"\FileToView\";
                                Directory.CreateDirectory(layoutFile);
                                layoutFile += Path.GetFileName(layout.ExtRepPrwFilePath);
                                byte[] file = Convert.FromBase64String(layout.GetLayoutData(layout.Code));
                                File.WriteAllBytes(layoutFile, file);

                                layout.ExtRepPrwFilePath = layoutFile;
                                WriteBackPathToDB(layout, "U_PrwPath", layoutFile);

                                return layoutFile;
                            }
                            else if (File.Exists(layout.ExtRepPrwFilePath))
                                return (layout.ExtRepPrwFilePath);
                        }
                        else
                        {
                            string layoutFile = rensaFen.Globals.ExternalReportPath + @"\" + layout.ExtRepFileId + @"\" + rensaFen.Globals.UserCode + @"\FileToView\";
                            Directory.CreateDirectory(layoutFile);
                            byte[] file = Convert.FromBase64String(layout.GetLayoutData(layout.Code));
                            layoutFile += Path.GetFileName(layout.ExtRepPrwFilePath);
                            File.WriteAllBytes(layoutFile, file);

                            return (layoutFile);
                        }
                        break;
                }
            }

            // selectedFile is reset before showing the dialog, so the loop below waits for this
            // dialog's answer. The method continues only after one of the two handlers has run,
            // checking every 200 ms.
            selectedFile = "";
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = rensaFen.Globals.TemplatesPath + rensaFen.Globals.ExternalReportFolderName;

            ofd.CheckFileExists = true;
            ofd.FileSetEvent += new OpenFileDialog.FileSetHandler(ofd_FileSetEvent);
            ofd.FileNotSetEvent += new OpenFileDialog.FileNotSetHandler(ofd_FileNotSetEvent);
            ofd.ShowDialog();

            while (selectedFile == "")
            {
                System.Threading.Thread.Sleep(200);
            }

            // The cancel marker becomes an exception, which ExternalReportOpener_ExternalReport
            // shows to the user.
            if (selectedFile == "TALLANIX_NO_FILE_SELECTED")
                throw new Exception("No File selected. Please select a File");

            // For example, file id "R1" and type "FileToView" give ExternalReportPath +
            // "R1\FileToView\", with the sibling folder ending in "FileToDesign\".
            string layoutFilePath = rensaFen.Globals.ExternalReportPath + layout.ExtRepFileId + @"\" + type + @"\";
            string otherFilesPath = rensaFen.Globals.ExternalReportPath + layout.ExtRepFileId + @"\" + typeNew + @"\";

            string targetFilePath = "";

            string directoryName = Path.GetDirectoryName(selectedFile);

            #region copy to extension folder / use other folder
            // The target folder, without its trailing backslash, is compared to the chosen file's
            // folder without regard to case. A file already inside the target folder is used in
            // place.
            if (layoutFilePath.Substring(0, layoutFilePath.Length - 1).ToLower() != directoryName.ToLower())
            {
                // Files picked from the templates' external report folder are copied without
                // asking and renamed to the file id; for example, "sales.rpt" with id "R1" becomes
                // layoutFilePath + "R1.rpt". Files picked elsewhere are copied under their own
                // name if the user chooses Copy, and used in place if the user chooses Keep.
                bool isFromSelectedFolder = selectedFile.ToLower().Contains(rensaFen.Globals.TemplatesPath.ToLower() + rensaFen.Globals.ExternalReportFolderName.ToLower());
                if (isFromSelectedFolder
                    || MessageBox.Show("Copy file to extension folder or keep location and load file from there?", "Copy", "Keep", MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                {

                    if (isFromSelectedFolder)
                        targetFilePath = layoutFilePath + layout.ExtRepFileId + Path.GetExtension(selectedFile);
                    else
                        targetFilePath = layoutFilePath + Path.GetFileName(selectedFile);

                    Directory.CreateDirectory(layoutFilePath);
                    Directory.CreateDirectory(otherFilesPath);

                    bool copy = true;
                    // If the user declines to delete an existing target, no copy is made, and the
                    // existing file's path is still returned and stored.
                    if (File.Exists(targetFilePath))
                    {
                        if (MessageBox.Show("File already exists. Delete?", "Delete", "Cancel", MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1)
                            File.Delete(targetFilePath);
                        else
                            copy = false;
                    }
                    if (copy)
                        File.Copy(selectedFile, targetFilePath);
                }
                else
                    targetFilePath = selectedFile;
            }
            else
                targetFilePath = selectedFile;
            #endregion

            // The matching path on the layout is always updated in memory. The database is written
            // only when the path changed, and write failures are ignored.
            string col = "U_DesPath";
            bool update = false;
            if (type == "FileToView")
            {
                col = "U_PrwPath";
                update = layout.ExtRepPrwFilePath != targetFilePath;
                layout.ExtRepPrwFilePath = targetFilePath;
            }
            else
            {
                update = layout.ExtRepDesFilePath != targetFilePath;
                layout.ExtRepDesFilePath = targetFilePath;
            }
            #region Update database
            try
            {
                if (update)
                {
                    WriteBackPathToDB(layout, col, targetFilePath);
                }
            }
            catch (Exception)
            {
            }
            #endregion

            return (targetFilePath);
        }
        /// <summary>
        /// Counts rows whose column, cast to NVARCHAR(4000), already equals the path, and writes
        /// only when there are none. The open layout form is tried first; it takes both paths from
        /// the layout object, not from col and path, so callers set the layout's path before
        /// calling. If the form cannot be used, the table is updated directly. Every failure is
        /// ignored.
        /// </summary>
        private static void WriteBackPathToDB(rensaFen.Layout layout, string col, string path)
        {
            try
            {
                string sql = "SELECT COUNT(*) FROM [@TALLANIX_LAYOUT] WHERE [Code] = '" + EscapeSql(layout.Code) + "' AND CAST([" + col + "] AS NVARCHAR(4000)) = '" + EscapeSql(path) + "'";
                decimal valueTest = LayoutHelper.LD.QueryDataNum(sql, true);

                if (valueTest < 1)
                {
                    try
                    {
                        SwissAddonFramework.UI.Components.Form f = SwissAddonFramework.UI.Components.Form.GetFormFromUID("TALLANIX_LAYOUT");
                        SwissAddonFramework.UI.Components.TextEdit.GetFromUID(f, "tPrwPath").Value = layout.ExtRepPrwFilePath;
                        SwissAddonFramework.UI.Components.TextEdit.GetFromUID(f, "tDesPath").Value = layout.ExtRepDesFilePath;

                        f.Mode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.OK;
                        TALLANIX.View.LayoutForm.FormState(f);
                    }
                    catch (Exception)
                    {
                        LayoutHelper.QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [" + col + "] = '" + EscapeSql(path) + "' WHERE [Code] = '" + EscapeSql(layout.Code) + "'", true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, a'b
        /// becomes a''b. Null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Sets the marker string that tells EnsureFile the dialog was cancelled.
        /// </summary>
        private static void ofd_FileNotSetEvent()
        {
            selectedFile = "TALLANIX_NO_FILE_SELECTED";
        }
        /// <summary>
        /// Stores the chosen path. Any non-empty value ends EnsureFile's polling loop.
        /// </summary>
        private static void ofd_FileSetEvent(string path)
        {
            selectedFile = path;
        }



    }
}
