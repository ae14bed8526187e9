/*
 * Turns a resolver's list of parameter sets into spooled print jobs, with all of the work started
 * from the constructor. For each set it finds a print definition and renders every copy of each
 * print order. It then splits the rendered pages among printers by page role: page 1, the
 * remaining pages, the last page, and any unassigned pages. The resulting ranges are collected as
 * PrintJob objects under a group key, and Do_Printjob merges each group's pages, back-side pages
 * and styles into one document, prints it and fires the archive and after-print events. The
 * pageSources and ignoreGroups fields are refilled on each Do_Printjob call and read by
 * print_QueryPageSettings while a page spools. The static PrintHandling.printjobSemaphore is set
 * before each print and cleared by print_EndPrint and by Do_Printjob's finally block, so each
 * print waits until the previous one has released it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Resources;
using System.ComponentModel;
using rensaFen.Viewer;
using LayoutHelper;
using System.Management;
using GarteTo.Reporting.Rendering;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using GarteTo.Reporting;
using System.Threading;
using GarteTo.Reporting.DOM;

namespace rensaFen
{
    public class PrintStarter
    {
        /// <summary>
        /// Layout being rendered for the current print order; replaced for each order and set to
        /// null after each parameter set is processed.
        /// </summary>
        private Layout l;
        /// <summary>
        /// Print orders resolved for the current parameter set; the constructor walks its
        /// printOrders list in order.
        /// </summary>
        private OrderCopyPrinter ocp;
        private int docEntry;
        private bool isDraft;
        /// <summary>
        /// Cache of rendered back-side documents keyed by language code plus back-layout name.
        /// Do_Printjob fills it and it lives as long as this instance, so each back layout is
        /// prepared once per language, and its styles are merged into every later group's document.
        /// </summary>
        private System.Collections.Hashtable backSideLayouts = new System.Collections.Hashtable();
        private bool docPrinted = true;
        /// <summary>
        /// Paper source per output page, keyed by group name followed by a running page counter
        /// starting at 0. It is rebuilt at the start of each Do_Printjob call and read by
        /// print_QueryPageSettings while the document spools.
        /// </summary>
        private Hashtable pageSources;
        /// <summary>
        /// Names of groups sent to the system default printer after a print failure;
        /// print_QueryPageSettings gives their pages the printer's default paper source. Reset on
        /// each Do_Printjob call.
        /// </summary>
        private Hashtable ignoreGroups;
        /// <summary>
        /// Static map from spool document name to the time its printing started, shared by all
        /// instances; print_EndPrint reads it to log the spool time and then removes the entry.
        /// </summary>
        private static Hashtable printDocuments = new Hashtable();
        private PrinterSettings savedPS;
        /// <summary>
        /// Settings from the last print dialog shown. While a printer for all copies is chosen,
        /// these settings are also stored for later dialog keys, which then skip their own dialog.
        /// </summary>
        private PrinterSettings savedPrinterSettingFromDialog;
        /// <summary>
        /// Printer picked with the use-for-all-copies option in a dialog. While it is non-empty no
        /// further dialogs open. It is cleared before the copies of each print order.
        /// </summary>
        public static string allCopyPrinter = "";

        /// <summary>
        /// Result of one rendered copy of a print order, held as parallel lists where index n
        /// describes one page range: from page, to page, printer, paper source, back layout,
        /// document, parameter dataset and archive definition. The lists must stay the same length
        /// because the spooling loop reads them all with one index.
        /// </summary>
        private class PrintContainer
        {
            public ArrayList FromPages;
            public ArrayList ToPages;
            public ArrayList PrinterNames;
            public ArrayList PaperSources;
            public ArrayList BackSideLayouts;
            public ArrayList Documents;
            public ArrayList paramDataList;
            public ArrayList ArchiveDefinitions;
            public int Copy;
            public PrintOrder PrintOrderLine;
            public Hashtable ParamTable;
            public bool SoftScale;
        }

        /// <summary>
        /// One page range of one rendered document bound for one printer, flattened from a
        /// PrintContainer entry and filed under a group key for Do_Printjob.
        /// </summary>
        private class PrintJob
        {
            public int FromPage;
            public int ToPage;
            public GarteTo.Reporting.DOM.Document Document;
            public DataSet LDDataParam;
            public String PaperSource;
            public String BackLayout;
            public Hashtable ParamTable;
            public String PrinterName;
            /// <summary>
            /// Copy count handed to the printer driver; set only for print job option "5",
            /// otherwise 0, in which case Do_Printjob leaves the driver's copy count alone.
            /// </summary>
            public int DriverCopies;
            public ArchiveDefinition ArchiveDefinition;
            public bool SoftScale;
        }

        /// <summary>
        /// Does the whole print run. An error from any entry ends the run: interactive runs show a
        /// message box, while document-printing runs write to the status bar, log the error and
        /// move the remote job to error. Abort exceptions end the run silently.
        /// </summary>
        public PrintStarter(PrintdefResolver pr)
        {
            GarteTo.Reporting.Components.InlineReportSlot ir = null;
            GarteTo.Reporting.Components.ReportManager rm = null;
            String rep = "";
            String fmtError = "";
            PrintDef pd = null;
            // Print definition per form-type key, so later entries with the same key reuse the
            // first lookup instead of resolving again.
            Hashtable foundPrintDefs = new Hashtable();
            // Group key to list of PrintJob. printJobsSorted keeps the keys in the order they were
            // first added, because a Hashtable has no order, and Do_Printjob prints the groups in
            // that order.
            Hashtable doPrintedJobs = new Hashtable();
            // Dialog printer keys, those containing TALLANIX_Choose, mapped to the PrinterSettings
            // chosen in the dialog. The map lives for the whole run, so each key is asked for only
            // once.
            Hashtable selectedPrinters = new Hashtable();
            String pOneDefaultPrinter = "";
            String printerSettingsRaw = "";
            String langCode = "";
            ArrayList PrintContainers = new ArrayList();
            // The sentinel marks that no group name has been seen yet, so the first group found
            // does not count as a change of group.
            String prevAttachmentGroup = "ThisIsAFunnyInitValue";
            String prevTallaNix_FileGroup = "ThisIsAFunnyInitValue";
            ArrayList printJobsSorted = new ArrayList();
            bool softScale = false;

            try
            {
                //*** For every Form ***
                for (int i = 0; i < pr.paramList.Count; i++)
                {
                    // Each entry of paramList is a hashtable of FormParam objects keyed by
                    // parameter name. FormType must be present, or reading paramVal through the
                    // null cast throws and the outer catch ends the run.
                    Hashtable htt = (Hashtable)pr.paramList[i];
                    String formType = ((FormParam)htt["FormType"]).paramVal;
                    if (htt.Contains("CardCode"))
                    {
                        String CardCode = ((FormParam)htt["CardCode"]).paramVal;
                        // When the card code has its own print definition, appending it to the
                        // form type gives that partner its own key in foundPrintDefs, e.g. form
                        // type "13" with card code "C100" becomes "13C100".
                        if (PrinterGlobals.isCardCodeInPrintDef(CardCode))
                        {
                            formType += CardCode;
                        }
                    }

                    // A print definition chosen up front is used as is, unless the run is document
                    // printing; in that case, as when none was chosen, the definition is looked up
                    // per entry.
                    if (pr.selectedPrintDef == null || pr.isDocPrinting)
                    {

                        // A definition is looked up when the key is not cached yet or when the
                        // entry names its own PrintDef. Only entries without a PrintDef whose key
                        // is already cached take the cached definition.
                        if (!(foundPrintDefs.Contains(formType) && !htt.Contains("PrintDef")))
                        {
                            //*** get the (first or only) printdef
                            pd = null;
                            try
                            {
                                pd = PrintDef.GetPrintDefs(pr, htt);
                            }
                            catch (Exception e)
                            {
                                // For a run from a remote file, a lookup failure is added to
                                // fmtError and pd stays null. The entry is then reported as having
                                // no print definition and the run goes on with the next entry. In
                                // any other run the error ends the run.
                                if (pr != null && !String.IsNullOrEmpty(pr.RemoteFile))
                                {
                                    fmtError = fmtError + "Error in GetPrintDef for Entry " + i + " : " + e.Message + Environment.NewLine;
                                }
                                else
                                {
                                    throw e;
                                }
                            }
                            // Only the first definition per key is cached. A later lookup for an
                            // entry with its own PrintDef is used for that entry but not stored.
                            if (!foundPrintDefs.Contains(formType))
                            {
                                foundPrintDefs.Add(formType, pd);
                            }

                        }
                        else
                        { //*** if multiple searchfields are used only the first printdef must be collected
                            pd = (PrintDef)foundPrintDefs[formType];
                        }
                    }
                    else
                    {
                        pd = pr.selectedPrintDef;
                    }
                    // Containers are rebuilt for each entry; jobs from earlier entries that are
                    // still waiting already sit in doPrintedJobs.
                    PrintContainers = new ArrayList();
                    if (pd != null)
                    {
                        // Print after save: the definition's prnSave letter picks the output mode,
                        // and "N" leaves the run unchanged. The letter is also written into the
                        // first entry's PrintMode, with "Y" stored as "N". Any letter other than
                        // "N" or "Y" hands the whole resolver to PrintHandling.PrintHandler and
                        // ends this constructor, so only "Y" keeps printing here.
                        if (pr.Mode == "PrnAfterSave" && pd.prnSave != "N")
                        {
                            switch (pd.prnSave)
                            {
                                case "E":
                                    pr.Mode = "Email";
                                    break;
                                case "F":
                                    pr.Mode = "Fax";
                                    break;
                                case "P":
                                    pr.Mode = "PDF";
                                    break;
                                case "X":
                                    pr.Mode = "Excel";
                                    break;
                                case "W":
                                    pr.Mode = "Word";
                                    break;
                            }

                            String PrintModeAfterSave = pd.prnSave;
                            if (pd.prnSave == "Y") PrintModeAfterSave = "N";
                            ((FormParam)((Hashtable)pr.paramList[0])["PrintMode"]).paramVal = PrintModeAfterSave;

                            if (pd.prnSave != "Y")
                            {
                                PrintHandling.PrintHandler(pr);
                                return;
                            }
                        }

                        //*** check the multiprint of same layout on same page
                        PrintDef.CheckSelectGrid(pr);

                        //*** Resolve the printjobs
                        ocp = new OrderCopyPrinter(pr, pd, htt);

                        //***Start ReportEvent for this printdef                 
                        LayoutHelper.ReportEvent.Definitions.Definition prDef = pd.GetReportEventDef(htt);
                        // Wraps the submitted parameters of entry i and the original form type for
                        // the report event handlers. The same general definition is reused for
                        // every position event and the end event of this entry.
                        LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter submitParam = new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(pr.GetSubmittedParamList(), i);
                        LayoutHelper.ReportEvent.Definitions.General annotationGeneralDef = new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType, submitParam);
                        // Start event for the print definition, raised before any layout renders.
                        // Handlers can cancel the entry or switch the layout mode; both cases are
                        // handled below.
                        LayoutHelper.ReportEvent.ReportEvent reportEvent = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, annotationGeneralDef, prDef, null);
                        LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportEvent);

                        // continue also skips the spooling step at the end of the loop for this
                        // entry, so jobs already waiting are spooled here for the last entry.
                        if (reportEvent.Cancel)
                        {
                            if (i == pr.paramList.Count - 1)
                                Do_Printjob(doPrintedJobs, printJobsSorted, htt, pr, pd, pOneDefaultPrinter, selectedPrinters, prevTallaNix_FileGroup != "ThisIsAFunnyInitValue");
                            continue;
                        }

                        //*** ModeChanged raised Rerun the job ***
                        if (reportEvent.ModeChanged)
                        {
                            pr.LayoutMode = reportEvent.Mode;
                            // The whole resolver is queued again under the new mode and this run
                            // ends, so no further entries are printed here.
                            rensaFen.WorkerQueue.GetQueue().Enqueue(pr);
                            return;
                        }

                        // Set when a handler cancels the whole print definition. It is checked at
                        // the top of each print order, so all remaining orders of this entry are
                        // skipped.
                        bool PrintDefCanceled = false;
                        foreach (PrintOrder printOrder in ocp.printOrders)
                        {
                            Globals.LogProcess("******** Processlog PrintThread layout : " + printOrder.layoutName + " *************");
                            Debug.WLine("zenterel Designer : Printorder Layoutname : " + printOrder.layoutName + " LayoutID : " + printOrder.layoutId + " Copy : " + printOrder.copy + " TID:" + Thread.CurrentThread.ManagedThreadId);

                            try
                            {
                                if (PrintDefCanceled)
                                    break;

                                // Orders with a copy count of 0 render nothing. For the others,
                                // the count is written into the entry's NrOfCp parameter, which
                                // must exist.
                                if (printOrder.copy > 0)
                                {
                                    ((FormParam)htt["NrOfCp"]).paramVal = printOrder.copy.ToString();

                                    //*** set language correct                            
                                    langCode = "";
                                    // The order's own language is used unless it is "0" or empty;
                                    // in that case the definition's language applies.
                                    if (printOrder.langID != "0" && printOrder.langID != "")
                                    {
                                        langCode = printOrder.langID;
                                    }
                                    else
                                    {
                                        langCode = pd.langCode;
                                    }
                                    PrinterGlobals.SetLanguage(langCode, htt, pd.FormType);
                                    // Free text may hold placeholders filled from the entry's
                                    // parameters. The filled text is stored back on the order and
                                    // also as a new FreeText parameter for the layout.
                                    printOrder.freeText = Globals.GetData(printOrder.freeText, htt);
                                    htt["FreeText"] = new FormParam(0, "FreeText", "A", printOrder.freeText);

                                    String jobPath = "";
                                    try
                                    {
                                        // Export folder built from the definition's path template.
                                        // Errors while resolving the template or creating the
                                        // folder are swallowed; an empty path leaves the file name
                                        // without a folder.
                                        jobPath = Globals.GetData(pd.expPath, htt, true);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    jobPath = Globals.SanitizePath(jobPath);
                                    if (jobPath != "")
                                    {
                                        if (!Directory.Exists(jobPath))
                                        {
                                            try
                                            {
                                                Directory.CreateDirectory(jobPath);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // The trailing separator lets jobPath + fn form a full
                                        // path, e.g. "C:\Out" and "Inv1.pdf" give
                                        // "C:\Out\Inv1.pdf".
                                        if (!jobPath.EndsWith("\\"))
                                            jobPath += "\\";
                                    }

                                    String fn = "";
                                    try
                                    {
                                        fn = Globals.GetData(printOrder.eFileName, htt, true);
                                    }
                                    catch (Exception)
                                    { }
                                    fn = LayoutHelper.LD.ReplaceTextParam(fn, langCode);
                                    fn = Globals.SanitizeFileName(fn);

                                    String fullExpFile = jobPath + fn;
                                    // ExportPath is overwritten only when a file name resolved, so
                                    // an empty file-name template keeps the entry's earlier value.
                                    if (!String.IsNullOrEmpty(fn))
                                    {
                                        ((FormParam)htt["ExportPath"]).paramVal = fullExpFile;
                                    }

                                    //*** Load and Display Layout ***
                                    l = new Layout(printOrder.layoutId, false, pd.FormType);
                                    // PrepareData loads the layout's data with this entry's
                                    // parameters. The SysPar row filled below then carries the
                                    // definition code and the layout's code, name and version,
                                    // both in the dataset and in the static LDParam fields.
                                    l.layoutMatrixData = pr.layoutMatrixQueries;
                                    Debug.WLine("zenterel Designer : Before PrepareData TID:" + Thread.CurrentThread.ManagedThreadId);
                                    l.PrepareData(htt, pr);  // B1Data loaded here !!!
                                    Debug.WLine("zenterel Designer : After PrepareData TID:" + Thread.CurrentThread.ManagedThreadId);

                                    //*** Fill printdef parameters
                                    l.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"] = pd.code;
                                    l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"] = l.Code;
                                    l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefName"] = l.Desc;
                                    l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefVersion"] = l.LayoutVersion;
                                    LDParam.PrintDefCode = pd.code;
                                    LDParam.LayoutDefCode = l.Code;
                                    LDParam.LayoutDefName = l.Desc;
                                    LDParam.LayoutDefVersion = l.LayoutVersion;

                                    // Dashboard layouts go to an external report below and need no
                                    // report slot. For every other layout, the previous slot and
                                    // manager are disposed and a new pair is prepared for each
                                    // print order.
                                    if (!l.IsDashBoard)
                                    {
                                        //*** New Report each time (avoids shrinking to an empty page on the second print attempt) ***
                                        Globals.DisposeSlotAndManager(rm, ir);


                                        // Forces a collection after disposing the previous report
                                        // and before the next one is built.
                                        System.GC.Collect();

                                        ir = new GarteTo.Reporting.Components.InlineReportSlot();
                                        rm = new GarteTo.Reporting.Components.ReportManager();
                                        Globals.PrepareReport(rm, ir, l);
                                        Debug.WLine("zenterel Designer : After Prepare Report TID:" + Thread.CurrentThread.ManagedThreadId);
                                    }

                                    // Print job option "5" renders once and lets the driver print
                                    // printOrder.copy copies through DriverCopies. Every other
                                    // option renders each copy on its own, e.g. a copy count of 3
                                    // gives three renders with Copy 0, 1 and 2.
                                    int copies = 1;
                                    if (printOrder.PrintJobOption != "5")
                                    {
                                        copies = printOrder.copy;
                                    }

                                    // Reset for each print order, so a printer chosen for all
                                    // copies applies only to the copies of this order.
                                    allCopyPrinter = "";

                                    for (int copy = 0; copy < copies; copy++)
                                    {
                                        try
                                        {
                                            // Exposes the zero-based copy number to the layout
                                            // through the Par row before the position event and
                                            // the render.
                                            l.LDParams.Param.Tables["Par"].Rows[0]["Copy"] = copy.ToString();

                                            //*** Fire Print layout Event                                

                                            LayoutHelper.ReportEvent.Definitions.DefinitionPos prDefPos = new LayoutHelper.ReportEvent.Definitions.DefinitionPos(l.Code, printOrder.lineid, l.Desc, l.DataSet, l.LDParams.Param, prDef);
                                            // Position start event for this layout and copy.
                                            // PrintDefCanceled stops this and all remaining
                                            // orders, while Cancel only stops the remaining copies
                                            // of this order.
                                            LayoutHelper.ReportEvent.ReportEvent rePosEvent = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, annotationGeneralDef, prDef, prDefPos);
                                            LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(rePosEvent);

                                            if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)rePosEvent.LayoutDef).PrintDefCanceled)
                                            {
                                                PrintDefCanceled = true;
                                                break;
                                            }

                                            if (rePosEvent.Cancel)
                                            {
                                                break;
                                            }

                                            // Grid-only layouts produce no print output; the else
                                            // branch only raises the position end event.
                                            if (!l.IsOnlyGrid)
                                            {

                                                // Dashboard: the definition's export path is pointed
                                                // at this order's file while the external report
                                                // runs and is restored afterwards, so later orders
                                                // see the template again. The before-archive and
                                                // archive events wrap the external report, and the
                                                // print flag is set once, on copy 0, when
                                                // Config.setFlagP is on.
                                                if (l.IsDashBoard)
                                                {
                                                    ((FormParam)l.LDParams.P["Copy"]).paramVal = copy.ToString();
                                                    String orginalExportFile = pd.expPath;
                                                    pd.expPath = jobPath + fn;
                                                    ArchiveDefinition ad = new ArchiveDefinition(l.DataSet, l.LDParams.Param, null, printOrder.code, printOrder.lineid, pr.Mode, true, pr.isDocPrinting, copy, "", "", l.Code);
                                                    LD.StartBeforeArchiveEvent(ad);
                                                    new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(l, pr, pd, printOrder);
                                                    LD.StartArchiveEvent(ad);
                                                    if (copy == 0 && htt.Contains("FormType"))
                                                    {
                                                        String formT = ((FormParam)htt["FormType"]).paramVal;
                                                        if (formT != "" && Config.setFlagP)
                                                            PrinterGlobals.SetPrintFlag(formT, htt);

                                                    }
                                                    pd.expPath = orginalExportFile;
                                                }
                                                // Dashboard and empty-type layouts stop here. The
                                                // position end event is raised and the next copy
                                                // starts without rendering.
                                                if (l.IsDashBoard || l.IsEmptyType)
                                                {
                                                    LayoutHelper.ReportEvent.ReportEvent reportPosEvent = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, annotationGeneralDef, prDef, prDefPos);
                                                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportPosEvent);
                                                    if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)reportPosEvent.LayoutDef).PrintDefCanceled)
                                                    {
                                                        PrintDefCanceled = true;
                                                        break;
                                                    }
                                                    continue;
                                                }


                                                Debug.WLine("zenterel Designer : Before Rendering TID:" + Thread.CurrentThread.ManagedThreadId);
                                                // Renders the prepared report into a page document.
                                                // A null result throws a LayoutException, which the
                                                // order's catch rewraps as a print error that ends
                                                // the run.
                                                GarteTo.Reporting.DOM.Document afterArchiveDocument = ir.RenderDocument(new Viewer.B1RenderSite(ir));
                                                Debug.WLine("zenterel Designer : After Rendering TID:" + Thread.CurrentThread.ManagedThreadId);

                                                // Position end event, raised after rendering but
                                                // before the pages are assigned to printers; it can
                                                // still cancel the whole definition.
                                                LayoutHelper.ReportEvent.ReportEvent reportPosEventAfter = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, annotationGeneralDef, prDef, prDefPos);
                                                LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportPosEventAfter);
                                                if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)reportPosEventAfter.LayoutDef).PrintDefCanceled)
                                                {
                                                    PrintDefCanceled = true;
                                                    break;
                                                }

                                                if (afterArchiveDocument == null)
                                                {
                                                    throw new LayoutException("Error in Printing : Layout is empty!");
                                                }


                                                //***If Copy needed, save the archive-information the copies for each layout copy 
                                                if (afterArchiveDocument.Pages.Count > 0)
                                                {


                                                    // The soft-scale flag travels with this copy's
                                                    // container and is reset right after it, so it marks
                                                    // only copies of soft-scaling layouts.
                                                    if (l.SoftScale)
                                                    {
                                                        softScale = true;
                                                    }
                                                    // Parallel lists with one entry per page range; they
                                                    // become the fields of this copy's PrintContainer.
                                                    ArrayList printFrom = new ArrayList();
                                                    ArrayList printTo = new ArrayList();
                                                    ArrayList printerNames = new ArrayList();
                                                    ArrayList paperSources = new ArrayList();
                                                    ArrayList paramDataList = new ArrayList();
                                                    ArrayList Documents = new ArrayList();
                                                    ArrayList backSide = new ArrayList();
                                                    ArrayList archiveDefinitions = new ArrayList();

                                                    printerSettingsRaw = "";
                                                    // The system default printer is read from a fresh
                                                    // PrintDocument. It is used for empty printer names,
                                                    // for unassigned pages, when
                                                    // Config.forceDefaultPrinter is on, and as the
                                                    // fallback after a failed print.
                                                    System.Drawing.Printing.PrintDocument pDoc = new System.Drawing.Printing.PrintDocument();
                                                    try
                                                    {
                                                        printerSettingsRaw = pDoc.DefaultPageSettings.PrinterSettings.PrinterName;
                                                        pOneDefaultPrinter = printerSettingsRaw;
                                                    }
                                                    finally
                                                    {
                                                        if (pDoc != null) pDoc.Dispose();
                                                    }

                                                    Debug.WLine("zenterel Designer : After Get Default Printer TID:" + Thread.CurrentThread.ManagedThreadId);

                                                    String backSidePrinter = "";
                                                    // Dialog printers get the order line id and copy
                                                    // number appended, so each line and copy has its own
                                                    // key in selectedPrinters and its own dialog, e.g.
                                                    // "P1TALLANIX_Choose" on line "2", copy 0, becomes
                                                    // "P1TALLANIX_Choose20". The settings are changed in
                                                    // place on the print order.
                                                    foreach (MyPrinterSetting mySe in printOrder.myPrinterSettings)
                                                    {
                                                        if (!String.IsNullOrEmpty(mySe.printer))
                                                        {
                                                            if (mySe.printer.Contains("TALLANIX_Choose"))
                                                            {
                                                                mySe.printer = mySe.printer + printOrder.lineid + copy.ToString();
                                                            }
                                                        }
                                                    }

                                                    int currentFromPage = 1;

                                                    Hashtable tmpPaperSources = new Hashtable();
                                                    Hashtable tmpPrinters = new Hashtable();
                                                    Hashtable backSides = new Hashtable();
                                                    // Picks one printer, paper source and back layout
                                                    // per page key from the order's settings. A setting
                                                    // applies when its copy is empty or equals this
                                                    // copy, and the first setting found for a page key
                                                    // wins. A matching setting for page "0" ends the
                                                    // scan, so settings after it are not read.
                                                    foreach (MyPrinterSetting myPS in printOrder.myPrinterSettings)
                                                    {
                                                        String printerCopy = myPS.copy;
                                                        String printerPage = myPS.page;
                                                        if (printerCopy == "" || printerCopy == copy.ToString())
                                                        {
                                                            if (!tmpPaperSources.Contains(printerPage))
                                                            {
                                                                tmpPaperSources.Add(printerPage, myPS.papersource);
                                                                tmpPrinters.Add(printerPage, myPS.printer);
                                                                backSides.Add(printerPage, myPS.backLay);
                                                            }

                                                            if (printerPage == "0")
                                                            {
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Pages already claimed by a page role; whatever is
                                                    // left goes to the default printer further below.
                                                    Hashtable positions = new Hashtable();
                                                    //*** first page printing

                                                    int pageCount = afterArchiveDocument.Pages.Count;
                                                    int fromPage = 1;
                                                    int toPage = 1;

                                                    // Page role "1" takes page 1 alone, and the
                                                    // remaining roles then start at page 2.
                                                    if (tmpPrinters.Contains("1"))
                                                    {
                                                        printFrom.Add(fromPage);
                                                        printTo.Add(toPage);
                                                        printerNames.Add((String)tmpPrinters["1"]);
                                                        paperSources.Add((String)tmpPaperSources["1"]);
                                                        backSide.Add((String)backSides["1"]);
                                                        Documents.Add(afterArchiveDocument);
                                                        paramDataList.Add(l.LDParams.Param);
                                                        archiveDefinitions.Add(new ArchiveDefinition(((DataSet)rm.DataSources["B1_Data"]).Copy(), ((DataSet)rm.DataSources["LD"]).Copy(), afterArchiveDocument, printOrder.code, printOrder.lineid, pr.Mode, true, pr.isDocPrinting, copy, "", "", l.Code));

                                                        for (int j = fromPage; j <= toPage; j++)
                                                        {
                                                            positions.Add(j, j);
                                                        }
                                                        currentFromPage = 2;
                                                    }

                                                    // Role "0" takes the remaining pages up to the end,
                                                    // or up to the second-to-last page when a last-page
                                                    // role "5" exists. With 4 pages and roles 1, 0 and 5
                                                    // this gives page 1, pages 2 to 3, and page 4. With
                                                    // 2 pages and the same roles, toPage becomes 1,
                                                    // which is below 2, so role 0 gets nothing.
                                                    if (currentFromPage <= pageCount)
                                                    {
                                                        if (tmpPrinters.Contains("0"))
                                                        {
                                                            toPage = pageCount;
                                                            if (tmpPrinters.Contains("5"))
                                                                toPage = pageCount - 1;

                                                            if (toPage >= currentFromPage)
                                                            {
                                                                printFrom.Add(currentFromPage);
                                                                printTo.Add(toPage);
                                                                printerNames.Add((String)tmpPrinters["0"]);
                                                                paperSources.Add((String)tmpPaperSources["0"]);
                                                                backSide.Add((String)backSides["0"]);
                                                                Documents.Add(afterArchiveDocument);
                                                                paramDataList.Add(l.LDParams.Param);
                                                                archiveDefinitions.Add(new ArchiveDefinition(((DataSet)rm.DataSources["B1_Data"]).Copy(), ((DataSet)rm.DataSources["LD"]).Copy(), afterArchiveDocument, printOrder.code, printOrder.lineid, pr.Mode, true, pr.isDocPrinting, copy, "", "", l.Code));

                                                                for (int j = currentFromPage; j <= toPage; j++)
                                                                {
                                                                    positions.Add(j, j);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Role "5" takes the last page alone, except for a
                                                    // one-page document already taken by role "1", so a
                                                    // single page is not printed twice.
                                                    if (tmpPrinters.Contains("5"))
                                                    {
                                                        if (!(tmpPrinters.Contains("1") && pageCount == 1))
                                                        {

                                                            fromPage = pageCount;
                                                            toPage = pageCount;

                                                            printFrom.Add(fromPage);
                                                            printTo.Add(toPage);
                                                            printerNames.Add((String)tmpPrinters["5"]);
                                                            paperSources.Add((String)tmpPaperSources["5"]);
                                                            backSide.Add((String)backSides["5"]);
                                                            Documents.Add(afterArchiveDocument);
                                                            paramDataList.Add(l.LDParams.Param);
                                                            archiveDefinitions.Add(new ArchiveDefinition(((DataSet)rm.DataSources["B1_Data"]).Copy(), ((DataSet)rm.DataSources["LD"]).Copy(), afterArchiveDocument, printOrder.code, printOrder.lineid, pr.Mode, true, pr.isDocPrinting, copy, "", "", l.Code));

                                                            for (int j = fromPage; j <= toPage; j++)
                                                            {
                                                                positions.Add(j, j);
                                                            }
                                                        }
                                                    }

                                                    // Spans the unassigned pages from the first to the
                                                    // last one. E.g. 5 pages with only role "1" send
                                                    // pages 2 to 5 to the default printer with no back
                                                    // layout; with only role "5", pages 1 to 4 go there.
                                                    int from = 0;
                                                    int to = 0;
                                                    for (int kk = 1; kk <= pageCount; kk++)
                                                    {
                                                        if (!positions.Contains(kk))
                                                        {
                                                            if (from == 0)
                                                            {
                                                                from = kk;
                                                                to = kk;
                                                            }
                                                            else
                                                            {
                                                                to = kk;
                                                            }
                                                        }
                                                    }

                                                    if (from != 0)
                                                    {
                                                        printFrom.Add(from);
                                                        printTo.Add(to);
                                                        printerNames.Add(pOneDefaultPrinter);
                                                        paperSources.Add(backSidePrinter);
                                                        backSide.Add("");
                                                        Documents.Add(afterArchiveDocument);
                                                        paramDataList.Add(l.LDParams.Param);
                                                        archiveDefinitions.Add(new ArchiveDefinition(((DataSet)rm.DataSources["B1_Data"]).Copy(), ((DataSet)rm.DataSources["LD"]).Copy(), afterArchiveDocument, printOrder.code, printOrder.lineid, pr.Mode, true, pr.isDocPrinting, copy, "", "", l.Code));
                                                    }

                                                    // Resolves each range's printer, with empty names
                                                    // becoming the default printer. A dialog key not
                                                    // seen before opens a print dialog once, or reuses
                                                    // the previous dialog's settings while a printer for
                                                    // all copies is chosen. The result is stored in
                                                    // selectedPrinters, and the dialog's page range
                                                    // replaces this entry's range.
                                                    for (int i2 = 0; i2 < printerNames.Count; i2++)
                                                    {
                                                        if ((string)printerNames[i2] == "")
                                                        {
                                                            printerNames[i2] = pOneDefaultPrinter;
                                                        }

                                                        String pn = (String)printerNames[i2];
                                                        if (pn.Contains("TALLANIX_Choose"))
                                                        {
                                                            if (!selectedPrinters.Contains(pn))
                                                            {
                                                                if (allCopyPrinter == "")
                                                                {
                                                                    int from2 = (int)printFrom[i2];
                                                                    int to2 = (int)printTo[i2];
                                                                    String paperSource = (String)paperSources[i2];
                                                                    // Copies shown in the dialog: 1, or the order's copy
                                                                    // count for option "5", replaced by the entry's
                                                                    // PrinterCopy value when that parameter is present.
                                                                    short dcp = 1;
                                                                    if (printOrder.PrintJobOption == "5")
                                                                    {
                                                                        dcp = (short)printOrder.copy;
                                                                    }
                                                                    if (htt.Contains("PrinterCopy"))
                                                                    {
                                                                        Int16.TryParse(((FormParam)htt["PrinterCopy"]).paramVal, NumberStyles.Any, Globals.nfi, out dcp);
                                                                    }

                                                                    // The printer shown in the dialog is the part before
                                                                    // the marker, e.g. "P1" from "P1TALLANIX_Choose20".
                                                                    String prName = pn.Substring(0, pn.IndexOf("TALLANIX_Choose"));
                                                                    String copyTitle = "";
                                                                    // The dialog title carries the one-based copy number
                                                                    // only when copies are rendered separately, and the
                                                                    // page count only when there is more than one page,
                                                                    // e.g. "Invoice Copy: 2 (3 Pages)".
                                                                    if (printOrder.copy > 1 && printOrder.PrintJobOption != "5")
                                                                    {
                                                                        copyTitle = " Copy: " + (copy + 1).ToString();
                                                                    }

                                                                    String nrPages = "";
                                                                    if (((GarteTo.Reporting.DOM.Document)Documents[i2]).Pages.Count > 1)
                                                                    {
                                                                        nrPages = " (" + ((GarteTo.Reporting.DOM.Document)Documents[i2]).Pages.Count + " " + LanguageManager.T("TALLANIX", "Pages") + ")";
                                                                    }

                                                                    int maxPage = ((GarteTo.Reporting.DOM.Document)Documents[i2]).Pages.Count;
                                                                    frmPrintDialog pdia = new frmPrintDialog(from2, to2, maxPage, prName, l.Desc + copyTitle + nrPages, dcp, paperSource, copies);
                                                                    // A dialog that returns false sets FromPage and
                                                                    // ToPage to 9991. The spooling loop reads that pair
                                                                    // as a refused choice and queues no job for this
                                                                    // key.
                                                                    if (!pdia.ShowPrintDialog())
                                                                    {
                                                                        pdia.DialogPrinterSettings.FromPage = 9991;
                                                                        pdia.DialogPrinterSettings.ToPage = 9991;
                                                                    }
                                                                    savedPrinterSettingFromDialog = pdia.DialogPrinterSettings;

                                                                    printFrom[i2] = pdia.DialogPrinterSettings.FromPage;
                                                                    printTo[i2] = pdia.DialogPrinterSettings.ToPage;
                                                                    if (pdia.UsePrinterForAllCopies)
                                                                        allCopyPrinter = pdia.DialogPrinterSettings.PrinterName;
                                                                    pdia.Close();
                                                                }
                                                                // Stored even when no dialog ran, so a later range
                                                                // with the same key skips the dialog as well.
                                                                selectedPrinters.Add(pn, savedPrinterSettingFromDialog);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // With Config.forceDefaultPrinter, every range that
                                                            // is not a dialog key goes to the default printer
                                                            // with no explicit paper source.
                                                            if (Config.forceDefaultPrinter)
                                                            {
                                                                printerNames[i2] = pOneDefaultPrinter;
                                                                paperSources[i2] = "";
                                                            }
                                                        }
                                                    }

                                                    Debug.WLine("zenterel Designer : Add Printcontainer... TID:" + Thread.CurrentThread.ManagedThreadId);

                                                    // ParamTable is a shallow clone. Keys added or
                                                    // replaced later in the entry, like FreeText, don't
                                                    // reach the container. The FormParam objects
                                                    // themselves are shared, so later value changes such
                                                    // as NrOfCp or ExportPath for the next order are
                                                    // seen through it.
                                                    PrintContainer pc = new PrintContainer();
                                                    pc.SoftScale = softScale;
                                                    softScale = false;
                                                    pc.Copy = copy;
                                                    pc.PrintOrderLine = printOrder;
                                                    pc.FromPages = printFrom;
                                                    pc.ToPages = printTo;
                                                    pc.PrinterNames = printerNames;
                                                    pc.PaperSources = paperSources;
                                                    pc.BackSideLayouts = backSide;
                                                    pc.ParamTable = (Hashtable)htt.Clone();
                                                    pc.Documents = Documents;
                                                    pc.paramDataList = paramDataList;
                                                    pc.ArchiveDefinitions = archiveDefinitions;
                                                    //*** Add the container to the list
                                                    PrintContainers.Add(pc);
                                                    // Only clears the local reference; the document
                                                    // stays reachable through the container's lists.
                                                    afterArchiveDocument = null;
                                                }
                                                else
                                                {
                                                    StatusBar.Write("No Pages rendered...");
                                                }
                                            }
                                            else
                                            {
                                                // Grid-only path: raises just the position end event
                                                // when a position definition exists, and a cancel
                                                // there stops the whole definition.
                                                if (prDefPos != null)
                                                {
                                                    LayoutHelper.ReportEvent.ReportEvent reportPosEvent = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, annotationGeneralDef, prDef, prDefPos);
                                                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportPosEvent);
                                                    if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)reportPosEvent.LayoutDef).PrintDefCanceled)
                                                    {
                                                        PrintDefCanceled = true;
                                                        break;
                                                    }
                                                    continue;
                                                }
                                            }
                                        }
                                        catch (CancelException)
                                        {
                                            // A user cancel during rendering skips only this copy;
                                            // the loop goes on with the next copy.
                                            Debug.WriteMessage("zenterel designer : Rendering was User Canceled...", Debug.DebugLevel.DEBUG);
                                        }
                                        catch (Exception e)
                                        {
                                            throw e;
                                        }
                                    } //for each copy                                
                                } //if copy > 0
                            }
                            catch (AbortParamFormException)
                            {
                            }
                            catch (AbortLayoutException e)
                            {
                                // An aborted layout is reported on the status bar and the next
                                // print order continues. An aborted parameter form skips the order
                                // silently.
                                SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("Layouting aborted. " + e.Message, SAPbouiCOM.BoMessageTime.bmt_Short, false);
                            }
                            catch (Exception ex)
                            {
                                // Any other error leaves the order loop as a LayoutException and
                                // ends the whole run through the outer catch.
                                throw new LayoutException("Print Error in Layout " + rep + " : " + ex.Message);
                            }
                        } //for each printorder

                        //*** Fire Print Def End Event
                        LayoutHelper.ReportEvent.ReportEvent reportEventPrintDef = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, annotationGeneralDef, prDef, null);
                        // End event for the print definition, raised after the order loop, also
                        // when an order cancelled the definition.
                        LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportEventPrintDef);
                    }
                    else
                    {
                        // Entry without a definition: its parameters are listed in fmtError, e.g.
                        // "FormType : 13 | DocEntry : 5 | ", and passed to RemoteJobMoveToError
                        // once all entries are done.
                        fmtError += Environment.NewLine + "No Printdef found for the following entry:" + Environment.NewLine;
                        foreach (String key in htt.Keys)
                        {
                            fmtError += key + " : " + ((FormParam)htt[key]).paramVal + " | ";
                        }
                        fmtError += Environment.NewLine;
                    }

                    l = null;

                    //*** Print all Jobs (if enabled) ***


                    bool checkAttachmentGroup = false;
                    // Grouping flags are reset for each entry, while the previous group names live
                    // across entries, so a change of group can be seen from one entry to the next.
                    bool checkAttachmentGroupChanged = false;
                    bool checkTallaNix_FileGroup = false;
                    bool checkTallaNix_FileGroupChanged = false;
                    foreach (PrintContainer pct in PrintContainers)
                    {


                        Debug.WLine("zenterel Designer : Processing Printcontainers... TID:" + Thread.CurrentThread.ManagedThreadId);

                        for (int i2 = 0; i2 < pct.PrinterNames.Count; i2++)
                        {

                            bool doIndividualPrintouts = false;
                            // Ranges whose dialog key holds the 9991 pair were refused in the
                            // dialog and are left out of the spool.
                            if (selectedPrinters.Contains((String)pct.PrinterNames[i2]))
                            {
                                Debug.WLine("zenterel designer : Processing Printername : Get Printersettings from previously saved Dialog...");
                                PrinterSettings ps = (PrinterSettings)selectedPrinters[(String)pct.PrinterNames[i2]];
                                if (ps.FromPage == 9991 && ps.ToPage == 9991)
                                {
                                    doIndividualPrintouts = true;
                                }
                            }

                            if (!doIndividualPrintouts)
                            {

                                String attachmentGroup = "";

                                //*** Filegrouping
                                String fileGroupName = "";

                                // With a TALLANIX_FileGroup parameter, the file group name alone
                                // is the group key. All ranges of this entry, and of following
                                // entries with the same name, go into one group and so into one
                                // printed document.
                                FormParam paramFileGroup = (FormParam)pct.ParamTable["TALLANIX_FileGroup"];
                                if (paramFileGroup != null)
                                {
                                    checkTallaNix_FileGroup = true;
                                    fileGroupName = paramFileGroup.paramVal;
                                    if (fileGroupName != prevTallaNix_FileGroup)
                                    {
                                        if (prevTallaNix_FileGroup != "ThisIsAFunnyInitValue")
                                            checkTallaNix_FileGroupChanged = true;
                                        prevTallaNix_FileGroup = fileGroupName;
                                    }
                                }

                                //*** Attachmentgroup
                                String newattachmentgroup = "";
                                if (!checkTallaNix_FileGroup)
                                {
                                    // Without a file group, the key joins the AttGroup value, a
                                    // suffix from the job option and the printer name. Options "4"
                                    // and "5" use line id plus copy; options found in "1,2,3" by a
                                    // substring test get the copy appended; any other option is
                                    // used as is. E.g. AttGroup "A", option "2", copy 0, printer
                                    // "P1" gives "A20P1"; option "4", line "3", copy 1 gives
                                    // "A31P1".
                                    paramFileGroup = (FormParam)pct.ParamTable["AttGroup"];
                                    if (paramFileGroup != null)
                                    {
                                        checkAttachmentGroup = true;
                                        newattachmentgroup = paramFileGroup.paramVal;
                                        if (newattachmentgroup != prevAttachmentGroup)
                                        {
                                            if (prevAttachmentGroup != "ThisIsAFunnyInitValue")
                                                checkAttachmentGroupChanged = true;
                                            prevAttachmentGroup = newattachmentgroup;
                                        }
                                    }
                                    String printjobExtension = pct.PrintOrderLine.PrintJobOption;
                                    if (pct.PrintOrderLine.PrintJobOption == "4" || pct.PrintOrderLine.PrintJobOption == "5")
                                    {
                                        printjobExtension = pct.PrintOrderLine.lineid + pct.Copy.ToString();
                                    }
                                    if ("1,2,3".Contains(pct.PrintOrderLine.PrintJobOption))
                                    {
                                        printjobExtension = printjobExtension + pct.Copy.ToString();
                                    }
                                    attachmentGroup = newattachmentgroup + printjobExtension + (String)pct.PrinterNames[i2];
                                }
                                else
                                {
                                    attachmentGroup = prevTallaNix_FileGroup;
                                }

                                // A key not seen before starts a new group. If the file or
                                // attachment group name changed since the last one, the groups
                                // collected so far are printed first and the collections
                                // restarted, so groups of different names go to separate
                                // Do_Printjob calls.
                                if (!doPrintedJobs.Contains(attachmentGroup))
                                {
                                    if ((checkAttachmentGroupChanged && checkAttachmentGroup) || (checkTallaNix_FileGroupChanged && checkTallaNix_FileGroup))
                                    {

                                        Do_Printjob(doPrintedJobs, printJobsSorted, htt, pr, pd, pOneDefaultPrinter, selectedPrinters, checkTallaNix_FileGroupChanged);
                                        doPrintedJobs = new Hashtable();
                                        printJobsSorted = new ArrayList();
                                        PrintContainers = new ArrayList();
                                    }
                                    doPrintedJobs.Add(attachmentGroup, new ArrayList());
                                    printJobsSorted.Add(attachmentGroup);
                                }

                                // Flattens index i2 of the container into a job. All jobs from one
                                // container share its document, parameter dataset and ParamTable.
                                PrintJob pj = new PrintJob();
                                pj.SoftScale = pct.SoftScale;
                                pj.PrinterName = (String)pct.PrinterNames[i2];
                                pj.FromPage = (int)pct.FromPages[i2];
                                pj.ToPage = (int)pct.ToPages[i2];
                                pj.Document = (GarteTo.Reporting.DOM.Document)pct.Documents[i2];
                                pj.LDDataParam = (DataSet)pct.paramDataList[i2];
                                pj.PaperSource = (String)pct.PaperSources[i2];
                                pj.BackLayout = (String)pct.BackSideLayouts[i2];
                                pj.ArchiveDefinition = (ArchiveDefinition)pct.ArchiveDefinitions[i2];
                                pj.ParamTable = pct.ParamTable;



                                if (pct.PrintOrderLine.PrintJobOption == "5")
                                {
                                    pj.DriverCopies = pct.PrintOrderLine.copy;
                                }

                                ((ArrayList)doPrintedJobs[attachmentGroup]).Add(pj);
                            }
                        }
                    }

                    // Collected groups are printed after the last entry, or after any entry that
                    // added no range with a file or attachment group. Entries with a group wait,
                    // so following entries can join the same group.
                    if (i == pr.paramList.Count - 1 || (!checkTallaNix_FileGroup && !checkAttachmentGroup))
                    {
                        Do_Printjob(doPrintedJobs, printJobsSorted, htt, pr, pd, pOneDefaultPrinter, selectedPrinters, checkTallaNix_FileGroup);
                        doPrintedJobs = new Hashtable();
                        printJobsSorted = new ArrayList();
                        PrintContainers = new ArrayList();
                    }
                } //foreach multiple Document

                // Messages gathered from entries without a definition or with a failed lookup move
                // the remote job to error once, after all entries were tried.
                if (fmtError != "")
                {
                    Globals.RemoteJobMoveToError(pr, fmtError);
                }

                pr = null;
            }
            catch (AbortParamFormException)
            {
            }
            catch (AbortLayoutException)
            {
            }
            catch (Exception e)
            {
                String content = "Printhandler Error " + e.Message;
                // Interactive runs show a message box. Document-printing runs write to the status
                // bar, log the error and move the remote job to error.
                if (pr != null && !pr.isDocPrinting)
                {
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox(content, 1, "&OK", "", "");
                }
                else
                {
                    StatusBar.WriteError(content, StatusBar.MessageTime.Short);
                    Debug.WriteMessage(content, Debug.DebugLevel.ERROR);
                    Globals.RemoteJobMoveToError(pr, content);
                }
            }
            finally
            {
                // Runs on every exit, including the early returns for print after save and for a
                // mode change.
                LayoutHelper.LD.ResetAfterPrintEvent();
                Debug.WLine("zenterel designer: Reached Finally in PrintHandler");
            }
        }

        /// <summary>
        /// Prints each group in printJobsSorted order as one spool job. It joins the jobs' page
        /// ranges, with each page followed by its back-side pages, merges styles, pads for duplex,
        /// takes the first job's printer and prints with retries. After all groups it fires the
        /// archive events, sets print flags for copy 0 and fires the closing events. Errors show a
        /// message or move the remote job to error, and the print flag is released in every case.
        /// </summary>
        private void Do_Printjob(Hashtable PrintJobs, ArrayList printJobsSorted, Hashtable ht, PrintdefResolver pr, PrintDef pd, String systemDefaultPrinter, Hashtable selectedPrinters, bool useFileGrouping)
        {

            Hashtable executedList = null;
            ArrayList executedListList = null;

            try
            {
                // Fresh for each call: page-source keys restart with each group's name, and
                // ignoreGroups covers only the groups of this call.
                pageSources = new Hashtable();
                executedList = new Hashtable();
                executedListList = new ArrayList();
                ignoreGroups = new Hashtable();


                foreach (String groupName in printJobsSorted)
                {
                    Debug.WLine("zenterel designer : Processing groupname : " + groupName + " TID:" + Thread.CurrentThread.ManagedThreadId);
                    GarteTo.Reporting.Components.InlineReportSlot ir = new GarteTo.Reporting.Components.InlineReportSlot();
                    GarteTo.Reporting.DOM.Document finalDocument = new GarteTo.Reporting.DOM.Document();
                    int sourceCounter = 0;

                    Debug.WLine("zenterel designer : Processing Printername : Processing Printjobs");
                    bool batchPrint = false;
                    bool backLayoutFound = false;
                    foreach (PrintJob pj in (ArrayList)PrintJobs[groupName])
                    {

                        //*** render the Document
                        String rep = pj.PrinterName;
                        // FromPage and ToPage are one-based and inclusive, so a range from 2 to 3
                        // takes Pages[1] and Pages[2] of the rendered document.
                        for (int i = pj.FromPage; i <= pj.ToPage; i++)
                        {
                            finalDocument.Pages.Add(pj.Document.Pages[i - 1]);
                            // Each output page gets the next key, groupName plus counter, e.g.
                            // "G0", "G1", with this job's paper source. print_QueryPageSettings
                            // looks the key up by the number of the page being printed.
                            String pageKey = groupName + sourceCounter.ToString();
                            if (!pageSources.Contains(pageKey))
                            {
                                sourceCounter++;
                                pageSources.Add(pageKey, pj.PaperSource);
                            }

                            // A back layout adds its pages after every front page of the range.
                            // With 3 front pages and a one-page back layout the order is F1, B,
                            // F2, B, F3, B. The back pages use the front job's paper source.
                            if (!String.IsNullOrEmpty(pj.BackLayout))
                            {
                                backLayoutFound = true;
                                int changePageCounter = 0;
                                GarteTo.Reporting.DOM.Document bl = null;

                                try
                                {
                                    // The back layout is rendered in the front document's
                                    // language. The LangCode from its Par row is written into ht,
                                    // which must hold LangCode, before PrepareData. The cache key
                                    // joins language and layout name, e.g. "EN" + "BACK1".
                                    string langCode = pj.LDDataParam.Tables["Par"].Rows[0]["LangCode"].ToString();
                                    String blKey = langCode + pj.BackLayout;
                                    //*** printing backlayout directly after its layout during printing. No global backlayout print after all layouts
                                    if (!backSideLayouts.Contains(blKey))
                                    {
                                        ((FormParam)ht["LangCode"]).paramVal = langCode;
                                        Layout blInstance = new Layout(pj.BackLayout, false, pd.FormType);
                                        blInstance.layoutMatrixData = pr.layoutMatrixQueries;
                                        blInstance.PrepareData(ht, pr);

                                        GarteTo.Reporting.Components.InlineReportSlot irbl = new GarteTo.Reporting.Components.InlineReportSlot();
                                        GarteTo.Reporting.Components.ReportManager rmbl = new GarteTo.Reporting.Components.ReportManager();
                                        Globals.PrepareReport(rmbl, irbl, blInstance);
                                        bl = irbl.RenderDocument(new Viewer.B1RenderSite(irbl));

                                        backSideLayouts.Add(blKey, bl);
                                        // The back layout's report manager and slot are emptied
                                        // and disposed right after rendering; only the rendered
                                        // document is kept in the cache.
                                        rmbl.Reports.Clear();
                                        rmbl.DataSources.Clear();
                                        rmbl.DataSources = null;

                                        rmbl.Dispose();
                                        irbl.Dispose();

                                        rmbl = null;
                                        irbl = null;
                                    }
                                    else
                                    {
                                        bl = (GarteTo.Reporting.DOM.Document)backSideLayouts[blKey];
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Any back-layout failure is rethrown as a LayoutException and
                                    // ends this call through the outer catch.
                                    String content = "zenterel designer : Error in preparing backside Layout " + e.Message;
                                    Debug.WriteMessage(content, Debug.DebugLevel.DEBUG);
                                    throw new LayoutException(content);
                                }
                                if (bl != null)
                                {
                                    foreach (GarteTo.Reporting.DOM.Page page in bl.Pages)
                                    {
                                        changePageCounter++;
                                        finalDocument.Pages.Add(page);
                                        String blPagekey = groupName + sourceCounter.ToString();
                                        if (!pageSources.Contains(blPagekey))
                                        {
                                            sourceCounter++;
                                            pageSources.Add(blPagekey, pj.PaperSource);
                                        }
                                    }
                                }
                            }

                            Debug.WLine("zenterel designer : Processing Styles");

                            // Styles of the job document that are not yet in the merged stylesheet
                            // get a prefix plus the document's hash code, and the controls using
                            // them are pointed at the new name. Two documents with a style of the
                            // same name therefore don't collide in the merged document. The
                            // renaming changes the source document itself.
                            foreach (GarteTo.Reporting.DOM.Style st in pj.Document.StyleSheet.Styles)
                            {
                                if (!finalDocument.StyleSheet.Styles.Contains(st))
                                {
                                    String uniqueStyleName = "TALLANIX_GLOBALSTYLE" + pj.Document.GetHashCode().ToString() + st.Name;

                                    //*** Change references to the style
                                    foreach (GarteTo.Reporting.DOM.Page page in pj.Document.Pages)
                                    {
                                        foreach (GarteTo.Reporting.DOM.ReportControl rc in page.Controls)
                                        {
                                            if (rc.StyleName == st.Name)
                                            {
                                                rc.StyleName = uniqueStyleName;
                                            }
                                        }
                                    }

                                    //*** Change style name
                                    st.Name = uniqueStyleName;

                                    finalDocument.StyleSheet.Styles.Add(st);
                                }
                            }

                            // The cached back-side documents get the same renaming and merging.
                            // This covers every cached back layout, including those rendered for
                            // earlier groups.
                            foreach (GarteTo.Reporting.DOM.Document bld in backSideLayouts.Values)
                            {

                                Debug.WLine("zenterel designer : Processing Styles Backside Layout");
                                foreach (GarteTo.Reporting.DOM.Style st in bld.StyleSheet.Styles)
                                {
                                    if (!finalDocument.StyleSheet.Styles.Contains(st))
                                    {
                                        String uniqueStyleName = "TALLANIX_GLOBALSTYLE" + bld.GetHashCode().ToString() + st.Name;

                                        //*** Change references to the style
                                        foreach (GarteTo.Reporting.DOM.Page page in bld.Pages)
                                        {
                                            foreach (GarteTo.Reporting.DOM.ReportControl rc in page.Controls)
                                            {
                                                if (rc.StyleName == st.Name)
                                                {
                                                    rc.StyleName = uniqueStyleName;
                                                }
                                            }
                                        }

                                        //*** Change style name
                                        st.Name = uniqueStyleName;

                                        finalDocument.StyleSheet.Styles.Add(st);
                                    }
                                }
                            }
                        } //for each page

                        bool isDuplexPrinter = false;
                        // Duplex capability is read from the driver once per printer name and
                        // cached in Globals.PrintDuplex. A printer that can't be queried counts as
                        // not duplex.
                        if (!Globals.PrintDuplex.Contains(rep))
                        {
                            try
                            {
                                PrinterSettings psettings = new PrinterSettings();
                                psettings.PrinterName = rep;
                                if (psettings.Duplex == Duplex.Horizontal || psettings.Duplex == Duplex.Vertical)
                                {
                                    Globals.PrintDuplex.Add(rep, true);
                                }
                                else
                                {
                                    Globals.PrintDuplex.Add(rep, false);
                                }
                            }
                            catch (Exception)
                            {
                                Globals.PrintDuplex.Add(rep, false);
                            }
                        }

                        isDuplexPrinter = (bool)Globals.PrintDuplex[rep];
                        // On a duplex printer, a blank page is added when the merged page count is
                        // odd after this job, so the next job starts on a new sheet, e.g. 3 pages
                        // become 4. The blank page gets a paper-source key as well.
                        if ((isDuplexPrinter) && (finalDocument.Pages.Count % 2) != 0)
                        {
                            Debug.WLine("zenterel designer : Duplex Page Correction");
                            String blPagekey = groupName + sourceCounter.ToString();
                            if (!pageSources.Contains(blPagekey))
                            {
                                sourceCounter++;
                                pageSources.Add(blPagekey, pj.PaperSource);
                            }

                            finalDocument.Pages.Add(new GarteTo.Reporting.DOM.Page());
                        }
                        if (pj.SoftScale)
                        {
                            batchPrint = true;
                        }
                    } //These are the processed Printjobs (no multiple printdefs)

                    Debug.WLine("zenterel designer : Assign to FinalDocument");
                    ir.Document = finalDocument;

                    //*** Driver copies : use the first copy count found

                    short copies = 0;
                    // Spool document name: the group key with file grouping. Otherwise, when
                    // simple job names are on and the entry has no AttGroup, it is the export file
                    // name without extension; else a fixed prefix, the group key, the user code
                    // and an hhmmss time. Without file grouping or a simple name, each distinct
                    // layout name is appended, e.g. "..._Invoice_Delivery".
                    String attachmentFileName = "";
                    bool fileGroupingFound = false;


                    if (useFileGrouping)
                    {
                        attachmentFileName = groupName;
                    }
                    else
                    {
                        if (Config.UseSimpleJobNames && ((FormParam)ht["AttGroup"]) == null)
                        {
                            try
                            {
                                String simpleFileName = System.IO.Path.GetFileNameWithoutExtension(((FormParam)ht["ExportPath"]).paramVal);
                                attachmentFileName = simpleFileName;
                                fileGroupingFound = true;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            attachmentFileName = "SAP_" + groupName + Globals.UserCode + "_" + System.DateTime.Now.ToString("hhmmss");
                        }
                    }

                    Hashtable executedListTable = new Hashtable();
                    Hashtable layoutTable = new Hashtable();

                    // The first job with driver copies sets the copy count for the whole group.
                    foreach (PrintJob pj in (ArrayList)PrintJobs[groupName])
                    {
                        Debug.WLine("zenterel designer : Process Printjob List " + attachmentFileName);
                        if (copies == 0 && pj.DriverCopies > 0)
                        {
                            copies = (short)pj.DriverCopies;
                        }

                        // Jobs are reduced to one per rendered document, since all ranges of one
                        // copy share a document. Within a group, archive and after-print events
                        // then fire once per copy rather than once per range.
                        if (!executedListTable.Contains(pj.Document))
                        {
                            executedListTable.Add(pj.Document, pj);
                            if (!layoutTable.Contains(pj.ArchiveDefinition.LayoutName))
                            {
                                layoutTable.Add(pj.ArchiveDefinition.LayoutName, "");
                                if (!useFileGrouping && !fileGroupingFound)
                                {
                                    attachmentFileName = attachmentFileName + "_" + pj.ArchiveDefinition.LayoutName;
                                }

                            }
                        }
                    }

                    Debug.WLine("zenterel designer : Executedlist Count " + executedListTable.Count);
                    bool batchPrinting = false;

                    // BatchPrint is read from each distinct job until one says "Y", so ParamTable
                    // must hold it. Each archive definition receives its printer and spool name
                    // before the before-archive event fires.
                    foreach (PrintJob pj in executedListTable.Values)
                    {
                        if (!batchPrinting)
                        {
                            batchPrinting = ((FormParam)pj.ParamTable["BatchPrint"]).paramVal == "Y";
                        }
                        pj.ArchiveDefinition.PrinterName = pj.PrinterName;
                        pj.ArchiveDefinition.PrintJobName = attachmentFileName;
                        LD.StartBeforeArchiveEvent(pj.ArchiveDefinition);
                    }
                    Debug.WLine("zenterel designer : After Executing Before Archive Events ");
                    //*** Retrieve PrinterSettings from the selected printers

                    String printerSettings = ((PrintJob)((ArrayList)PrintJobs[groupName])[0]).PrinterName;
                    int pagefrom = 0;
                    int pageto = 0;

                    // The first job's printer decides the printer and settings for the whole
                    // group. Without a dialog the whole document prints. With a dialog, printing
                    // starts at page 1 of the final document, which already holds only the chosen
                    // pages; the length of the chosen range is used only when no back sides and no
                    // batch printing have shifted the page numbers.
                    if (selectedPrinters[printerSettings] == null)
                    {
                        pagefrom = 1;
                        pageto = finalDocument.Pages.Count;
                    }
                    else
                    {
                        pagefrom = 1;
                        if (!backLayoutFound && !batchPrinting)
                        {
                            pageto = ((PrinterSettings)selectedPrinters[printerSettings]).ToPage - ((PrinterSettings)selectedPrinters[printerSettings]).FromPage + 1;
                        }
                        else
                        {
                            pageto = finalDocument.Pages.Count;
                        }
                    }

                    Debug.WLine("zenterel designer : Selected Printer : " + printerSettings);
                    //*** Do Printing
                    GC.Collect();
                    // Print document for the merged pages, limited to the page range computed
                    // above.
                    COR_ReportPrintDocument printDocument = new COR_ReportPrintDocument(pagefrom, pageto);
                    try
                    {

                        Debug.WLine("zenterel designer : Setting PrintDocument Properties : " + printerSettings);
                        // Pages are scaled only when soft scale is on in the configuration and a
                        // job of this group came from a soft-scaling layout.
                        if (Config.SoftScale)
                        {

                            if (batchPrint)
                            {
                                Globals.ScalePages(ir.Document);
                            }
                        }


                        printDocument.GroupName = groupName;
                        printDocument.Source = ir;
                        // Spool document names are cut to 99 characters.
                        if (attachmentFileName.Length > 99)
                            attachmentFileName = attachmentFileName.Substring(0, 99);
                        printDocument.DocumentName = attachmentFileName;
                        printDocument.EndPrint += new PrintEventHandler(this.print_EndPrint);
                        // Without a dialog, the printer is set by name, paper sources and sizes
                        // are picked per page in print_QueryPageSettings, and the driver copy
                        // count applies. With a dialog, the chosen PrinterSettings replace the
                        // document's settings as a whole and no per-page handler is attached.
                        if (!selectedPrinters.Contains(printerSettings))
                        {
                            printDocument.PrinterSettings.PrinterName = printerSettings;
                            printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(this.print_QueryPageSettings);
                            if (copies != 0)
                            {
                                printDocument.PrinterSettings.Copies = copies;
                            }
                        }
                        else
                        {
                            // A dialog key stored with no settings leaves the document's own
                            // printer settings unchanged.
                            if (selectedPrinters[printerSettings] != null)
                            {
                                printDocument.PrinterSettings = (PrinterSettings)selectedPrinters[printerSettings];
                            }
                        }

                        Debug.WLine("zenterel designer : Check Print Barrier...");
                        // Waits on a separate STA thread, polling every 200 ms, until
                        // PrintHandling.printjobSemaphore is false, then sets it. print_EndPrint
                        // and the finally block of this method clear it again.
                        ThreadStart waitForBarrier = delegate()
                        {
                            while (PrintHandling.printjobSemaphore)
                            {
                                Thread.Sleep(200);
                            }
                        };
                        Thread wt = new Thread(waitForBarrier);
                        wt.SetApartmentState(ApartmentState.STA);
                        wt.Start();
                        wt.Join();

                        PrintHandling.printjobSemaphore = true;

                        String dName = printDocument.DocumentName;

                        // Start time for the spool-time log in print_EndPrint; a name already
                        // present keeps its earlier time.
                        if (!printDocuments.Contains(dName))
                        {
                            printDocuments.Add(dName, DateTime.Now);
                        }
                        try
                        {
                            Debug.WLine("zenterel designer : Start Printjob : " + printDocument.ToString() + " for Printer : " + printDocument.PrinterSettings.PrinterName + " TID:" + Thread.CurrentThread.ManagedThreadId);
                            printDocument.Print();
                        }
                        catch (InvalidPrinterException e)
                        {
                            // An invalid printer gets one retry after two seconds. If that retry
                            // fails too, the error leaves the method through the outer catch.
                            String content = "zenterel designer : Printsettings not valid : " + e.ToString() + " Retry with Print()...";
                            StatusBar.WriteError(content);
                            Thread.Sleep(2000);
                            Debug.WriteMessage(content, Debug.DebugLevel.DEBUG);
                            printDocument.Print();
                        }

                        catch (Exception e1)
                        {
                            // Other errors get one retry after a garbage collection. If it fails,
                            // interactive runs can switch the group to the system default printer,
                            // which also adds it to ignoreGroups so pages take that printer's
                            // default paper source; Cancel ends the whole call at once, skipping
                            // the archive and closing events. Unattended runs mark the group as
                            // ignored and move the remote job to error.
                            try
                            {
                                Debug.WriteMessage("Printing Error 1 : Automatic GC & retry. Msg : " + e1.Message, Debug.DebugLevel.ERROR);
                                GC.Collect();
                                printDocument.Print();
                            }
                            catch (Exception e)
                            {
                                String content = "zenterel designer : " + e.Message;
                                Debug.WriteMessage(content, Debug.DebugLevel.ERROR);
                                StatusBar.WriteError(content, StatusBar.MessageTime.Long);
                                if (pr != null && !pr.isDocPrinting)
                                {
                                    SwissAddonFramework.UI.Dialogs.MessageBox.Buttons result = SwissAddonFramework.UI.Dialogs.MessageBox.Show("Printing Error 2 : " + e.Message + "\nPrintername : " + printDocument.PrinterSettings.PrinterName + "\nUse Default Printer?", "Ok", "Cancel", SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1);
                                    if (result == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1)
                                    {
                                        if (!ignoreGroups.Contains(groupName))
                                        {
                                            ignoreGroups.Add(groupName, "");
                                        }
                                        printDocument.PrinterSettings.PrinterName = systemDefaultPrinter;
                                        printDocument.Print();
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    content = "Error in Batchprint -> Job " + groupName + " ignored " + content;
                                    if (!ignoreGroups.Contains(groupName))
                                    {
                                        ignoreGroups.Add(groupName, "");
                                    }
                                    StatusBar.WriteError(content, StatusBar.MessageTime.Short);
                                    Debug.WriteMessage(content, Debug.DebugLevel.ERROR);
                                    Globals.RemoteJobMoveToError(pr, content);
                                }
                            }
                        }



                        Debug.WLine("zenterel designer: Fill Printed Params");
                        foreach (PrintJob pj in executedListTable.Values)
                        {
                            // Records the printer actually used in each distinct job's SysPar row,
                            // then fires the after-print-or-preview event for each document.
                            pj.LDDataParam.Tables["SysPar"].Rows[0]["Printed"] = printDocument.PrinterSettings.PrinterName;
                            LD.StartAfterPrintOrPreviewEvent(pj.Document);
                        }
                    }
                    finally
                    {
                        if (printDocument != null)
                            printDocument.Dispose();
                    }

                    Debug.WLine("zenterel designer: Fill executed List");
                    // executedList removes duplicate jobs across groups, and executedListList
                    // keeps them in print order for the archive loop that runs after all groups.
                    foreach (PrintJob pj in executedListTable.Values)
                    {
                        if (!executedList.Contains(pj))
                        {
                            executedList.Add(pj, pj);
                            executedListList.Add(pj);
                        }
                    }

                    finalDocument = new GarteTo.Reporting.DOM.Document();
                }


                Debug.WLine("zenterel designer: Set Print Flags");
                foreach (PrintJob pj in executedListList)
                {
                    // Archive events fire only after every group has printed. The print flag is
                    // set for each executed job whose archive definition is copy 0, with a
                    // non-empty form type, when Config.setFlagP is on.
                    LD.StartArchiveEvent(pj.ArchiveDefinition);
                    if (pj.ParamTable.Contains("FormType"))
                    {
                        String formT = ((FormParam)pj.ParamTable["FormType"]).paramVal;
                        if (pj.ArchiveDefinition.Copy == 0 && formT != "" && Config.setFlagP)
                            PrinterGlobals.SetPrintFlag(formT, pj.ParamTable);
                    }
                }

                Debug.WLine("zenterel designer: Fire After Events");

                // Closing events fire once per call, after all groups.
                LD.StartAfterPrintEvent(true);
                LD.ResetAfterPrintEvent();
                LD.StartEndOfPrintOrderEvent();
                Debug.WLine("zenterel designer: After Firing Events");

            }
            catch (Exception ex)
            {
                String content = "zenterel designer : Error in Do_Print() : " + ex.Message;
                Debug.WriteMessage(content, Debug.DebugLevel.ERROR);
                if (pr != null && !pr.isDocPrinting)
                {
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(content, "Ok");
                }
                else
                {
                    StatusBar.WriteError(content, StatusBar.MessageTime.Short);
                    Debug.WriteMessage(content, Debug.DebugLevel.DEBUG);
                    Globals.RemoteJobMoveToError(pr, content);
                }
            }
            finally
            {
                // Releases the print flag on every exit, including errors and a cancelled
                // fallback.
                PrintHandling.printjobSemaphore = false;
            }
        }

        /// <summary>
        /// Runs when a spooled document finishes. It logs the seconds since the start time stored
        /// in printDocuments, removes the entry and clears the print flag so the next waiting print
        /// can start. A missing entry only skips the log.
        /// </summary>
        private void print_EndPrint(object sender, PrintEventArgs e)
        {
            try
            {
                String dName = ((System.Drawing.Printing.PrintDocument)sender).DocumentName;
                DateTime end = DateTime.Now;
                double totalSeconds = (end - (DateTime)printDocuments[dName]).TotalSeconds;
                Debug.WLine("zenterel designer: EndPrint reached for Document: " + dName + ", Spoolertime : " + totalSeconds.ToString());
                printDocuments.Remove(dName);
            }
            catch (Exception)
            { }

            PrintHandling.printjobSemaphore = false;
        }

        /// <summary>
        /// Runs before each page of a document printed without dialog settings. It picks the paper
        /// source stored for the page in pageSources, as an index into the printer's cached source
        /// list in Globals.PrintSources, and the paper size from the printer's cached sizes in
        /// Globals.PrintPapers. Errors are only logged, so the page prints with whatever settings
        /// it already had.
        /// </summary>
        private void print_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            try
            {
                COR_ReportPrintDocument doc = (COR_ReportPrintDocument)sender;
                String pr = doc.PrinterSettings.PrinterName;

                // The key matches Do_Printjob's groupName plus counter, using the number of the
                // page being printed.
                String doc_Group = doc.GroupName + doc.PrintedPageNumber.ToString();
                String pos = (String)pageSources[doc_Group];


                // An empty source, a group that fell back to the default printer, or a printer
                // without cached sources gives the default paper source. Otherwise the stored
                // string must parse as an index into the cached list, e.g. "2" picks the third
                // source.
                if (pos != "" && !ignoreGroups.Contains(doc.GroupName) && Globals.PrintSources.Contains(pr))
                {
                    e.PageSettings.PaperSource = (PaperSource)((System.Collections.ArrayList)Globals.PrintSources[pr])[Int32.Parse(pos)];
                }
                else
                {
                    e.PageSettings.PaperSource = doc.PrinterSettings.DefaultPageSettings.PaperSource;
                    Debug.WriteMessage("zenterel designer : Use Default Papersource.", Debug.DebugLevel.DEBUG);
                }

                bool foundPS = false;
                PaperSize customPaperSize = null;

                String formKindString = doc.PrintedPage.PaperKind.ToString();
                int ps_Width = 0;
                int ps_Height = 0;

                // Custom page sizes are converted from the report's internal unit to hundredths of
                // an inch, the unit PaperSize uses, e.g. 5.5 inches wide gives 550.
                if (formKindString == "Custom")
                {
                    ps_Width = (int)(doc.PrintedPage.CustomSize.ConvertUnits(GarteTo.Framework.Drawing.Unit.InternalUnit, GarteTo.Framework.Drawing.Unit.Inch).X * 100d);
                    ps_Height = (int)(doc.PrintedPage.CustomSize.ConvertUnits(GarteTo.Framework.Drawing.Unit.InternalUnit, GarteTo.Framework.Drawing.Unit.Inch).Y * 100d);
                }



                // Pages tagged @@Scale or @@IgnorePaper get no paper size from this handler.
                if (!doc.PrintedPage.Tag.Contains("@@Scale") && !doc.PrintedPage.Tag.Contains("@@IgnorePaper"))
                {
                    foreach (PaperSize cp in (ArrayList)Globals.PrintPapers[pr])
                    {
                        // A named kind takes the first driver size of that kind. For Custom, a
                        // driver entry with zero width, or zero height while no custom size is
                        // held yet, becomes a new size with the page's dimensions and that entry's
                        // raw kind, and the search ends. An entry within one hundredth of an inch
                        // in both dimensions is used directly, e.g. page 550 x 850 matches driver
                        // size 551 x 849.
                        if (cp.Kind.ToString() == formKindString)
                        {
                            if (formKindString != "Custom")
                            {
                                foundPS = true;
                                //*** use kind instead of raw because raw has problems with several trays ***
                                e.PageSettings.PaperSize = cp;
                                Debug.WriteMessage("zenterel designer : Paperkind match found -> Set Papersize with RawKind : " + cp.RawKind.ToString() + " and Kind " + cp.Kind, Debug.DebugLevel.DEBUG);
                                break;
                            }
                            else
                            {
                                if (cp.Width == 0 || (cp.Height == 0) && customPaperSize == null)
                                {
                                    PaperSize ps = new PaperSize("Custom", ps_Width, ps_Height);
                                    ps.RawKind = cp.RawKind;
                                    Debug.WriteMessage("zenterel designer : Custom 0/0 found -> Set RawKind to : " + cp.RawKind.ToString() + " and Kind " + cp.Kind + " TID:" + Thread.CurrentThread.ManagedThreadId, Debug.DebugLevel.DEBUG);
                                    customPaperSize = ps;
                                    break;
                                }
                                else if (cp.Width >= ps_Width - 1 && cp.Width <= ps_Width + 1 && cp.Height >= ps_Height - 1 && cp.Height <= ps_Height + 1)
                                {
                                    foundPS = true;
                                    e.PageSettings.PaperSize = cp;
                                    Debug.WriteMessage("zenterel designer : Custom height/width match found -> Set Papersize with RawKind : " + cp.RawKind.ToString() + " and Kind " + cp.Kind + " TID:" + Thread.CurrentThread.ManagedThreadId, Debug.DebugLevel.DEBUG);
                                    break;
                                }
                            }
                        }
                    }
                    // The custom size built above is used only when no driver size matched.
                    if (!foundPS && customPaperSize != null)
                    {
                        e.PageSettings.PaperSize = customPaperSize;
                    }
                }
            }
            catch (Exception e3)
            {
                String content = "zenterel designer : Error in QueryPageSettings : " + e3.Message;
                Debug.WriteMessage(e3.Message, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Queries WMI Win32_Printer and compares each printer's lower-cased Name with printerName
        /// as given, so only a lower-case name can match. For the first match it returns true when
        /// WorkOffline reads "true" and false otherwise. It returns true when nothing matches or
        /// the query throws.
        /// </summary>
        private static bool IsPrinterOnLine(string printerName)
        {
            try
            {
                ManagementScope objMS = new ManagementScope(@"\root\cimv2");
                objMS.Connect();
                ManagementObjectSearcher objMOS = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");

                string strSearchResult = "";
                foreach (ManagementObject objMO in objMOS.Get())
                {
                    strSearchResult = objMO["Name"].ToString().ToLower();
                    if (strSearchResult.Equals(printerName))
                    {
                        Console.WriteLine("Printer = " + objMO["Name"]);   // DeviceID or Name
                        return objMO["WorkOffline"].ToString().ToLower().Equals("true") ? true : false;
                    }
                }
            }
            catch (Exception) { }
            return true;
        }
    }
}
