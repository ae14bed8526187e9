/*
 * Runs a complete export job for a PrintdefResolver by working through each parameter set in
 * pr.paramList. For each entry it resolves a print definition, using a per-form-type cache, and
 * fires a report event before the work and another after it. It then renders and exports every
 * print order that OrderCopyPrinter derives from the entry. Each order gets a target path built
 * from templates, is prepared as a Layout, rendered into a Document, and written by DoExport as an
 * Excel, RTF or PDF file. Consecutive entries that share a TALLANIX_FileGroup key are gathered
 * into one batch Document and written as a single file when the key changes. A failure in one
 * print order is reported and the loop moves on, while entries that resolve no print definition
 * are collected into one message that is handed to Globals.RemoteJobMoveToError at the end.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Reporting.Export.Excel;
using GarteTo.Reporting.Export.Rtf;
using GarteTo.Reporting.Export;
using LayoutHelper;
using TALLANIX;
using System.Management;
using TALLANIX.ExternalReport;
using LayoutHelper.ReportEvent;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using rensaFen;
using Debug = SwissAddonFramework.Messaging.Debug;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

/// <summary>
/// All the work happens in the constructor, so creating an instance performs the export. The fields
/// l and ocp carry state from one print order or entry to the next.
/// </summary>
internal class ExporterStarter
{
    /// <summary>
    /// Win32 import that returns the foreground window handle as an int.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern int GetForegroundWindow();

    /// <summary>
    /// Most recent Layout built for a print order with a positive copy count. It is not cleared
    /// between orders or entries, so the check after each order can still see a layout from an
    /// earlier one.
    /// </summary>
    Layout l;
    /// <summary>
    /// Print orders for the current entry. Its count is compared with iCopy to find the last order
    /// of an entry in a file group.
    /// </summary>
    OrderCopyPrinter ocp;

    /// <summary>
    /// Expects each item of pr.paramList to be a Hashtable of FormParam values keyed by parameter
    /// name, including FormType. Every exception that escapes the per-order handling is caught at
    /// the end and passed to Globals.RemoteJobMoveToError.
    /// </summary>
    public ExporterStarter(PrintdefResolver pr)
    {
        try
        {
            // Shared by all rendered print orders. Before each render the previous pair is
            // disposed and replaced, so only the latest pair stays alive.
            InlineReportSlot slot            = null;
            ReportManager repMgr             = null;
            // Collects the rendered pages of the current file group. A new Document replaces it
            // each time a group file is written.
            GarteTo.Reporting.DOM.Document batchExportDocument = new GarteTo.Reporting.DOM.Document();
            // Used as it stands in the error messages of the per-order and group export catches.
            string layoutCode                = "";
            // Keyed by FormType, which may carry a card code suffix. A null result is stored as
            // well, so a form type that resolved nothing is not looked up again unless an entry
            // brings its own PrintDef parameter.
            Hashtable printDefCache          = new Hashtable();
            string noPrintdefFoundMessage    = "";
            // Set once any entry carries a file group key and never set back, so it stays true for
            // the rest of the run.
            bool isFileGroup                 = false;
            // Path of the first exported order in the open group. Its directory decides where the
            // group file goes, and an empty value means no pages are pending.
            string pathOfPrevInFileGroup     = "";
            // Name of the group file just written, held until it is opened so it is opened only
            // once.
            string eFileNameInFilegroup      = "";

            for (int iParamList = 0; iParamList < pr.paramList.Count; iParamList++)
            {
                Hashtable formParams = (Hashtable)pr.paramList[iParamList];

                // A missing FormType parameter throws here and ends the whole run through the
                // outer catch.
                string FormType = ((FormParam)formParams["FormType"]).paramVal;
                string groupKey = "";
                if (formParams.Contains("TALLANIX_FileGroup"))
                {
                    isFileGroup = true;
                    groupKey = ((FormParam)formParams["TALLANIX_FileGroup"]).paramVal;
                }

                // If a print definition exists for the card code, it is appended to the form type.
                // For example, form type "13" with card "C100" becomes "13C100", so each such card
                // gets its own cache slot.
                if (formParams.Contains("CardCode"))
                {
                    string cardCode = ((rensaFen.FormParam)formParams["CardCode"]).paramVal;
                    if (PrinterGlobals.isCardCodeInPrintDef(cardCode))
                    {
                        FormType += cardCode;
                    }
                }

                PrintDef printDef = null;
                // When printing after save with a preselected definition, both the cache and the
                // lookup are bypassed.
                if (pr.selectedPrintDef != null && pr.menuID == "PrnAfterSave")
                {
                    printDef = pr.selectedPrintDef;
                }
                else // Try to use PrintDef from Cache:
                    if (!printDefCache.Contains(FormType) || formParams.Contains("PrintDef"))
                    {
                        // A lookup runs when the form type is not cached yet or the entry names
                        // its own PrintDef. If the job has a remote file, a failure is added to
                        // the message and the entry goes on with a null definition. Otherwise the
                        // failure is rethrown and ends the run.
                        try
                        {
                            printDef = PrintDef.GetPrintDefs(pr, formParams);
                        }
                        catch (Exception ex)
                        {
                            if (pr != null && !string.IsNullOrEmpty(pr.RemoteFile))
                            {
                                noPrintdefFoundMessage += "Error in GetPrintDef for Entry " + iParamList.ToString() + " : " + ex.Message + Environment.NewLine;
                            }
                            else
                                throw ex;
                        }

                        // Only the first result per form type is cached. Lookups driven by an
                        // entry's own PrintDef do not replace it.
                        if (!printDefCache.Contains(FormType))
                        {
                            printDefCache.Add(FormType, printDef);
                        }
                    }
                    else
                    {
                        // The cached value may be null, in which case the entry is reported as
                        // having no print definition.
                        printDef = (PrintDef)printDefCache[FormType];
                    }

                if (printDef != null)
                {
                    PrintDef.CheckSelectGrid(pr);

                    LayoutHelper.ReportEvent.Definitions.Definition def =
                    printDef.GetReportEventDef(formParams);

                    // Carries the whole submitted parameter list together with the index of the
                    // current entry.
                    LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter submittedParameter =
                        new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(
                        pr.GetSubmittedParamList(), iParamList);

                    LayoutHelper.ReportEvent.Definitions.General general =
                        new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType, submittedParameter);
                    // The same constructor is called with true here, before any work, and with
                    // false after the work for this entry or position is done.
                    LayoutHelper.ReportEvent.ReportEvent ev
                        = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, general, def, null);
                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(ev);
                    // A cancelled start event skips the entry completely: no end event fires and
                    // no print flag is set.
                    if (ev.Cancel)
                    {
                        continue;
                    }
                    // The whole resolver is re-queued under the new mode, not just this entry,
                    // and this run ends, so no further entries are processed here.
                    if (ev.ModeChanged)
                    {
                        pr.LayoutMode = ev.Mode;
                        // now add it to queue because Export and Print may not run in the same Thread...
                        WorkerQueue.GetQueue().Enqueue(pr);
                        return;
                    }

                    ocp = new OrderCopyPrinter(pr, printDef, formParams);
                    // Counts print orders from 1, so the last order of the entry is the one where
                    // iCopy equals ocp.printOrders.Count.
                    int iCopy = 0;
                    foreach (PrintOrder po in ocp.printOrders)
                    {
                        iCopy++;
                        Debug.WLine("zenterel Designer : Printorder Layoutname : " + po.layoutName + " LayoutID : " + po.layoutId + " Copy : " + po.copy.ToString());
                        try
                        {
                            string freezPath  = "";
                            string orgPath    = "";
                            try
                            {
                                // The export path template is resolved against the form
                                // parameters. A failure leaves the path empty, which later falls
                                // back to the temp exports folder.
                                orgPath    = Globals.GetData(printDef.expPath, formParams, true);
                            }
                            catch (Exception)
                            { }
                            orgPath                        = Globals.SanitizePath(orgPath);

                            // Set Language ID
                            string lang = "";
                            // The print order's language wins unless it is "0" or empty, in which
                            // case the print definition's language is used.
                            if (po.langID != "0" && po.langID != "")
                            {
                                lang                       = po.langID;
                            }
                            else
                            {
                                lang                       = printDef.langCode;
                            }
                            PrinterGlobals.SetLanguage(lang, formParams, printDef.FormType);

                            try
                            {
                                // The file name template is resolved the same way. A failure
                                // leaves the name empty, and the timestamp fallback below supplies
                                // one.
                                freezPath                  = Globals.GetData(po.eFileName, formParams, true);
                            }
                            catch (Exception)
                            { }
                            freezPath                      = LD.ReplaceTextParam(freezPath, Globals.GetLang(formParams));

                            // The fallback name is the layout name followed by a four-digit year,
                            // two digits each for month, day, hour, minute and second, and three
                            // for milliseconds. That is 17 digits after the name.
                            if (string.IsNullOrEmpty(freezPath))
                            {
                                DateTime time              = DateTime.Now;
                                freezPath                  = po.layoutName + time.Year.ToString("0000") + time.Month.ToString("00") 
                                                             + time.Day.ToString("00") + time.Hour.ToString("00") + time.Minute.ToString("00") 
                                                             + time.Second.ToString("00") + time.Millisecond.ToString("000");
                            }
                            freezPath                      = Globals.SanitizeFileName(freezPath);

                            // A failed directory creation is ignored here. The export into the
                            // missing directory then fails in DoExport and is reported by the
                            // per-order catch.
                            if (!string.IsNullOrEmpty(orgPath))
                            {
                                if (!Directory.Exists(orgPath))
                                {
                                    try
                                    {
                                        Directory.CreateDirectory(orgPath);
                                    }
                                    catch (Exception)
                                    { }
                                }
                                // The trailing backslash lets the file name be joined below by
                                // plain concatenation.
                                if (!orgPath.EndsWith("\\"))
                                {
                                    orgPath                += "\\";
                                }
                            }
                            else
                            {
                                orgPath                     = Globals.TempFolder + "exports\\";
                            }
                            freezPath                       = orgPath + freezPath;

                            string strExt                   = "";
                            // Any mode other than Excel, PDF or Word leaves strExt empty.
                            // EndsWith("") is always true, so no extension is added, and DoExport
                            // writes no file.
                            switch ((pr.Mode))
                            {
                                case "Excel": strExt = ".xls"; break;
                                case "PDF" :  strExt = ".pdf" ; break;
                                case "Word": strExt = ".rtf"; break;
                            }

                            // Orders with a copy count of 0 or less skip layout building,
                            // rendering and export.
                            if (po.copy > 0)
                            {
                                l                           = new Layout(po.layoutId, false, printDef.FormType);
                                l.layoutMatrixData          = pr.layoutMatrixQueries;
                                // FreeText als Parameter bereitstellen:
                                po.freeText                 = Globals.GetData(po.freeText, formParams);
                                // The resolved free text is stored in formParams, which every
                                // print order of the entry shares, so the last value set stays
                                // there for later orders.
                                formParams["FreeText"]      = new FormParam(0, "FreeText", "A", po.freeText);

                                if (!freezPath.EndsWith(strExt))
                                {
                                    freezPath               += strExt;
                                }
                                ((FormParam)formParams["ExportPath"]).paramVal = freezPath;

                                // Runs after FreeText and ExportPath are placed in formParams, so
                                // the prepared data sees this order's values.
                                l.PrepareData(formParams, pr);
                                
                                // The identifying values go both into the first row of this
                                // layout's SysPar table and into the static LDParam members.
                                l.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"]   = printDef.code;
                                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"]  = l.Code;
                                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefName"]  = l.Desc;
                                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefVersion"]  = l.LayoutVersion;
                                LDParam.PrintDefCode = printDef.code;
                                LDParam.LayoutDefCode = l.Code;
                                LDParam.LayoutDefName = l.Desc;
                                LDParam.LayoutDefVersion = l.LayoutVersion;

                                LayoutHelper.ReportEvent.Definitions.DefinitionPos posDef =
                                    new LayoutHelper.ReportEvent.Definitions.DefinitionPos(
                                    l.Code, po.lineid, l.Desc, l.DataSet, l.LDParams.Param, def);

                                LayoutHelper.ReportEvent.ReportEvent posev
                                    = new LayoutHelper.ReportEvent.ReportEvent(
                                        true, pr.LayoutMode, general, def, posDef);
                                LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(posev);
                                // PrintDefCanceled stops all remaining print orders of the entry,
                                // while Cancel skips only this one.
                                if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)posev.LayoutDef).PrintDefCanceled)
                                {
                                    break;
                                }
                                if (posev.Cancel)
                                {
                                    continue;
                                }

                                // The print definition's export path is swapped for this order's
                                // file path while the external report runs, then put back.
                                if (l.IsDashBoard)
                                {
                                    string tx              = printDef.expPath;
                                    printDef.expPath       = freezPath;
                                    new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(l, pr, printDef, null);
                                    printDef.expPath       = tx;
                                }

                                // Dashboard and empty-type layouts fire their end event and go to
                                // the next order without rendering or after-export events.
                                if (l.IsDashBoard || l.IsEmptyType)
                                {
                                    LayoutHelper.ReportEvent.ReportEvent archPosEv
                                        = new LayoutHelper.ReportEvent.ReportEvent(
                                            false, pr.LayoutMode, general, def, posDef);
                                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(archPosEv);
                                    if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)archPosEv.LayoutDef).PrintDefCanceled)
                                    {
                                        break;
                                    }
                                    continue;
                                }

                                if (!l.IsOnlyGrid)
                                {
                                    // Disposes the slot and manager of the previous order before
                                    // new ones are created.
                                    Globals.DisposeSlotAndManager(repMgr, slot);
                                    slot     = new InlineReportSlot();
                                    repMgr   = new ReportManager();
                                    Globals.PrepareReport(repMgr, slot, l);
                                    GarteTo.Reporting.DOM.Document report = slot.RenderDocument(new rensaFen.Viewer.B1RenderSite(slot));
                                    // A null render counts as an error for this order. A document
                                    // with zero pages only writes a status bar message.
                                    if (report == null)
                                    {
                                        throw new LayoutException("Error in Printing : Layout is empty!");
                                    }
                                    // hier kommt das Ergebnis der 1 PO
                                    if (report.Pages.Count > 0)
                                    {
                                        if (!isFileGroup)
                                        {
                                            DoExport(pr, printDef, freezPath, report);
                                        }
                                        else
                                        {
                                            bool groupChange = false;
                                            // The last entry in the list always closes its group.
                                            if (iParamList == (pr.paramList.Count - 1))
                                            {
                                                groupChange = true;
                                            }
                                            else
                                            {
                                                Hashtable nextParams = (Hashtable)pr.paramList[iParamList + 1];
                                                // Entries of one file group are expected to be
                                                // consecutive in paramList, with each following
                                                // entry carrying TALLANIX_FileGroup. A key that
                                                // differs from the next entry's closes the current
                                                // group.
                                                groupChange = ((FormParam)nextParams["TALLANIX_FileGroup"]).paramVal != groupKey;
                                            }
                                            // Keeps the path of the group's first exported order.
                                            // Later orders of the group only add pages.
                                            if (pathOfPrevInFileGroup == "")
                                            {
                                                pathOfPrevInFileGroup = freezPath;
                                            }
                                            ExportStarter.AddDocument(report, batchExportDocument);
                                            // The group file is written only after the entry's
                                            // last print order. For example, with three orders
                                            // this happens only when iCopy is 3.
                                            groupChange = groupChange && (iCopy == ocp.printOrders.Count);
                                            if (groupChange)
                                            {
                                                // The group file takes the directory of the group's
                                                // first order path and the group key as its name.
                                                // For example, first path exp\A1.pdf with key G7
                                                // gives exp\G7.pdf.
                                                freezPath = Path.GetDirectoryName(pathOfPrevInFileGroup) + "\\" + groupKey + strExt;
                                                eFileNameInFilegroup = freezPath;
                                                DoExport(pr, printDef, freezPath, batchExportDocument);
                                                // A fresh Document and a cleared first path start
                                                // the next group with no pages.
                                                batchExportDocument = new GarteTo.Reporting.DOM.Document();
                                                pathOfPrevInFileGroup = "";

                                            }
                                        }

                                        // Position end event, fired after the export and before
                                        // the file is opened and archived.
                                        LayoutHelper.ReportEvent.ReportEvent posEv
                                            = new LayoutHelper.ReportEvent.ReportEvent(
                                                false, pr.LayoutMode, general, def, posDef);
                                        LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(posEv);
                                        if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)posEv.LayoutDef).PrintDefCanceled)
                                        {
                                            break;
                                        }
                                        try
                                        {
                                            // If the print definition says to open the export, a
                                            // single file is opened directly. In group mode only a
                                            // group file that was just written is opened, and the
                                            // cleared name keeps it from opening twice.
                                            if (printDef.openExp == "Y")
                                            {
                                                if (!isFileGroup)
                                                {
                                                    Process.Start(freezPath);
                                                }
                                                else
                                                {
                                                    if (eFileNameInFilegroup != "")
                                                    {
                                                        Process.Start(eFileNameInFilegroup);
                                                        eFileNameInFilegroup = "";
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception et)
                                        {
                                            Debug.WriteMessage("zenterel Designer : Could not Process.Start File : " + freezPath + " ex : " + et.Message, 
                                                Debug.DebugLevel.ERROR);
                                        }


                                        // update archive DB and file
                                        LayoutHelper.LD.StartArchiveEvent(new ArchiveDefinition(
                                        (System.Data.DataSet)repMgr.DataSources["B1_Data"],
                                        (System.Data.DataSet)repMgr.DataSources["LD"],
                                        report,
                                        po.code,
                                        po.lineid,
                                        pr.Mode,
                                        false,
                                        pr.isDocPrinting, 0, "","","")
                                        );

                                        // Follows the archive event, which receives the B1_Data
                                        // and LD data sets from repMgr. The after-export event
                                        // fires, then all four after-event hooks are reset before
                                        // the next order.
                                        LD.StartAfterExportEvent();
                                        LD.ResetAfterPrintOrPreviewEvent();
                                        LD.ResetAfterPrintEvent();
                                        LD.ResetAfterExportEvent();
                                        LD.ResetAfterMailOrFaxEvent();

                                    } // EOR Pages.Count > 0
                                    else
                                    { // Report was empty
                                        StatusBar.Write("No Pages rendered...");
                                    }
                                } // EOR onlyGrid
                                else
                                {
                                    // Grid-only layouts are not rendered. Their end event fires
                                    // and the order is done, without the after-export events
                                    // below.
                                    LayoutHelper.ReportEvent.ReportEvent posEv
                                        = new LayoutHelper.ReportEvent.ReportEvent(
                                            false, pr.LayoutMode, general, def, posDef);
                                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(posEv);
                                    continue;
                                }
                            } // EOR copy > 0

                            // Reached by orders with a copy count of 0 or less and by rendered
                            // orders. Because l persists, an order with no copies still fires
                            // these events if an earlier order built a layout.
                            if (l != null)
                            {
                                LD.StartAfterExportEvent();
                                LD.StartAfterPrintEvent(false);
                            }
                        }
                        catch (rensaFen.Viewer.CancelException)
                        {
                            // User canceled printing most likely
                            Debug.WriteMessage("zenterel designer : Rendering was User Canceled...", Debug.DebugLevel.INFO);
                        }
                        catch (AbortParamFormException)
                        {  }
                        catch (AbortLayoutException)
                        {  }
                        catch (Exception ex)
                        {
                            // An interactive run shows a message box. A document-printing run
                            // writes to the status bar and moves the remote job to error. Either
                            // way the next print order is processed.
                            string message = "Export Error in Layout " + layoutCode + " : " + ex.Message;
                            if (pr != null && !pr.isDocPrinting)
                            {
                                B1Connector.GetB1Connector().Application.MessageBox(message);
                            }
                            else
                            {
                                StatusBar.WriteError(message, StatusBar.MessageTime.Long);
                                Globals.RemoteJobMoveToError(pr, message);
                            }
                            Debug.WriteMessage(message, Debug.DebugLevel.ERROR);
                        }
                    } // EOR PrintHandler
                    // A group whose final print order exported nothing is written here, once all
                    // print orders of the group's last entry are done.
                    if (isFileGroup && pathOfPrevInFileGroup != ""
                        && (iParamList == (pr.paramList.Count - 1)
                            || ((FormParam)((Hashtable)pr.paramList[iParamList + 1])["TALLANIX_FileGroup"]).paramVal != groupKey))
                    {
                        // Writes a group whose last order did not write it itself, for example
                        // because that order was empty, cancelled or failed. The extension comes
                        // from the group's first exported path.
                        string groupFile = Path.GetDirectoryName(pathOfPrevInFileGroup) + "\\" + groupKey + Path.GetExtension(pathOfPrevInFileGroup);
                        // The batch document and group state are reset before exporting, so a
                        // failed group write cannot leak pages into the next group.
                        GarteTo.Reporting.DOM.Document groupDocument = batchExportDocument;
                        batchExportDocument = new GarteTo.Reporting.DOM.Document();
                        pathOfPrevInFileGroup = "";
                        eFileNameInFilegroup = "";
                        try
                        {
                            DoExport(pr, printDef, groupFile, groupDocument);
                            if (printDef.openExp == "Y")
                            {
                                Process.Start(groupFile);
                            }
                        }
                        catch (Exception gex)
                        {
                            StatusBar.WriteError("Export Error in Layout " + layoutCode + " : " + gex.Message, StatusBar.MessageTime.Long);
                            Debug.WriteMessage("zenterel Designer : Group export of " + groupFile + " failed : " + gex.Message, Debug.DebugLevel.ERROR);
                        }
                    }
                    // End event for the entry, fired after all its print orders, including
                    // cancelled or failed ones.
                    LayoutHelper.ReportEvent.ReportEvent evEnd
                        = new LayoutHelper.ReportEvent.ReportEvent(
                            false, pr.LayoutMode, general, def, null);
                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(evEnd);

                    // Formen FPDF setzen...
                    if (printDef.FormType != "" && Config.setFPDF)
                    {
                        // Setting the print flag needs both a form type on the print definition
                        // and Config.setFPDF.
                        PrinterGlobals.SetPrintFlag(printDef.FormType, formParams);
                    }
                }
                else // No PrintDef found
                {
                    // The message lists every parameter key and value of the entry that has no
                    // print definition, as key : value pairs separated by bars.
                    noPrintdefFoundMessage += Environment.NewLine + "No Printdef found for the following entry:" + Environment.NewLine;
                    foreach (string k in formParams.Keys)
                    {
                        FormParam fp = (FormParam)formParams[k];
                        noPrintdefFoundMessage += k + " : " + fp.paramVal + " | ";
                    }
                    noPrintdefFoundMessage += Environment.NewLine;
                }
                // Forces a collection after each entry, once its rendered documents are no longer
                // referenced.
                GC.Collect();
            } // EOR paraList Loop
            if (noPrintdefFoundMessage != "")
            {
                // Entries without a print definition do not stop the run. They are reported
                // together once the loop ends.
                Globals.RemoteJobMoveToError(pr, noPrintdefFoundMessage);
            }
            pr = null;
            GC.Collect();
        }
        catch (Exception e) // Thread wide catch
        {
            // Catches anything that escapes the loop, including rethrown print definition lookup
            // errors and a missing FormType.
            string errorMessage = "zenterel Designer : Printhandler Exporter Exception + " + e.Message;
            Debug.WriteMessage(errorMessage, Debug.DebugLevel.ERROR);
            Globals.RemoteJobMoveToError(pr, errorMessage);
        }
    }

    /// <summary>
    /// Chooses the export filter from pr.Mode and deletes any existing target first. A missing file
    /// is no error for File.Delete, but a missing directory throws. Every failure is rewrapped as a
    /// LayoutException, which the caller's per-order catch reports. Any other mode writes nothing.
    /// </summary>
    void DoExport(PrintdefResolver pr, PrintDef pd, string fileName, GarteTo.Reporting.DOM.Document d)
    {
        switch (pr.Mode)
        {
            case "Excel":
                ExcelExportFilter ef = new ExcelExportFilter();
                try
                {
                    File.Delete(fileName);
                    ef.Export(d, fileName, false);
                    ef.Dispose();
                    ef = null;
                }
                catch (Exception ex)
                {
                    throw new LayoutException("Error in xls - Export : " + ex.Message);
                }
                break;
            case "Word":
                RtfExportFilter rf = new RtfExportFilter();
                try
                {
                    File.Delete(fileName);
                    rf.Export(d, fileName, false);
                    rf.Dispose();
                    rf = null;
                }
                catch (Exception ex)
                {
                    throw new LayoutException("Error in rtf - Export : " + ex.Message);
                }
                break;
            case "PDF":
                PdfExportFilter pf = new PdfExportFilter();
                try
                {
                    // An empty quality or resolution leaves the filter defaults. A non-numeric
                    // value throws, and the catch below wraps that exception again using its full
                    // ToString text. Setting either value turns off keeping the original image
                    // resolution and quality.
                    if (pd.quality != "")
                    {
                        int imageQuality;
                        if (!int.TryParse(pd.quality, out imageQuality))
                        {
                            throw new LayoutException("Error in pdf - Export : Imagequality must be numeric!");
                        }
                        pf.KeepOriginalImageResolutionAndQuality = false;
                        pf.ImageQuality = imageQuality;
                    }
                    if (pd.res != "")
                    {
                        int imageRes;
                        if (!int.TryParse(pd.res, out imageRes))
                        {
                            throw new LayoutException("Error in pdf - Export : Imageresolution must be numeric!");
                        }
                        pf.KeepOriginalImageResolutionAndQuality = false;
                        pf.ImageResolution = imageRes;
                    }
                    File.Delete(fileName);
                    pf.Export(d, fileName, false);
                    pf.Dispose();
                    pf = null;
                }
                catch (Exception ex)
                {
                    Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    throw new LayoutException("Error in pdf - Export : " + ex.ToString());
                }
                break;
        }
    }

    /// <summary>
    /// Reads the class ID of the "Excel.Application" or "Word.Application" entry from HKLM
    /// Software\Classes, then that class's LocalServer32 command. Any other appName leaves appID
    /// empty.
    /// </summary>
    private string GetAppPath(string appName)
    {
        string path = "";
        try
        {
            string appID = "";
            switch (appName)
            {
                case "Excel":
                    appID = "Excel.Application";
                    break;
                case "Word":
                    appID = "Word.Application";
                    break;
            }
            string reg = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Classes\" 
                + appID + @"\CLSID", "", null);
            
            // Registry.GetValue returns null for a missing key. That makes path null, path.Length
            // then throws into the catch, and the method returns null.
            path = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Classes\CLSID\" 
                + reg + @"\LocalServer32", "", null);

            string filename = "";
            // Paths of three characters or fewer are returned unchanged.
            if (path.Length > 3)
            {
                filename = Path.GetFullPath(path);
                // The search is case-insensitive and cuts the command right after ".exe", dropping
                // any switches. For example, a command ending in "EXCEL.EXE /automation" is cut
                // after "EXCEL.EXE".
                int p    = filename.ToLower().IndexOf(".exe");
                path     = filename.Substring(0, p + 4);
            }
        }
        catch (Exception ex)
        {
            Debug.WriteMessage("zenterel Designer : Error getting AppPath from Registry : " + ex.Message, Debug.DebugLevel.ERROR);
        }
        return path;
    }

}
