using System;
using System.Collections;
using GarteTo.Reporting.Components;
using LayoutHelper;
using SwissAddonFramework.Messaging;
using rensaFen;
using rensaFen.Viewer;

/// <summary>
/// Preview of a print job: for each parameter set the print definition is looked up and every
/// layout of its print order is rendered with the set's data and shown in a preview window, with
/// the report events around it as the other starters raise them.
/// </summary>
public class ViewerStarter
{
    private PrintdefResolver pr;

    public ViewerStarter(PrintdefResolver pr)
    {
        this.pr = pr;
    }

    public void Start()
    {
        try
        {
            for (int iParamList = 0; iParamList < pr.paramList.Count; iParamList++)
            {
                Hashtable formParams = (Hashtable)pr.paramList[iParamList];
                PrintDef printDef = PrintDef.GetPrintDefs(pr, formParams);
                if (printDef == null)
                    continue;

                PrintDef.CheckSelectGrid(pr);
                LayoutHelper.ReportEvent.Definitions.Definition def = printDef.GetReportEventDef(formParams);
                LayoutHelper.ReportEvent.Definitions.General general = new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType,
                    new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(pr.GetSubmittedParamList(), iParamList));
                LayoutHelper.ReportEvent.ReportEvent ev = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, general, def, null);
                LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(ev);
                if (ev.Cancel)
                    continue;

                ((FormParam)formParams["Preview"]).paramVal = "Y";
                OrderCopyPrinter ocp = new OrderCopyPrinter(pr, printDef, formParams);
                foreach (PrintOrder po in ocp.printOrders)
                {
                    // The order line's copy count, as printing sets it (an external report's viewer reads it).
                    ((FormParam)formParams["NrOfCp"]).paramVal = po.copy.ToString();
                    PrinterGlobals.SetLanguage(po.langID != "0" && po.langID != "" ? po.langID : printDef.langCode, formParams, printDef.FormType);

                    Layout l = new Layout(po.layoutId, false, printDef.FormType);
                    l.layoutMatrixData = pr.layoutMatrixQueries;
                    l.PrepareData(formParams, pr);
                    l.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"] = printDef.code;
                    LDParam.PrintDefCode = printDef.code;
                    LDParam.LayoutDefCode = l.Code;
                    LDParam.LayoutDefName = l.Desc;
                    LDParam.LayoutDefVersion = l.LayoutVersion;

                    LayoutHelper.ReportEvent.Definitions.DefinitionPos posDef = new LayoutHelper.ReportEvent.Definitions.DefinitionPos(
                        l.Code, po.lineid, l.Desc, l.DataSet, l.LDParams.Param, def);
                    LayoutHelper.ReportEvent.ReportEvent posEv = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, general, def, posDef);
                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(posEv);
                    if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)posEv.LayoutDef).PrintDefCanceled)
                        break;
                    if (posEv.Cancel)
                        continue;

                    if (l.IsDashBoard)
                        new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(l, pr, printDef, po);
                    else if (!l.IsEmptyType && !l.IsOnlyGrid)
                        CreateViewerForm(l, po);

                    LayoutHelper.ReportEvent.ReportEvent endPosEv = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, general, def, posDef);
                    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(endPosEv);
                    if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)endPosEv.LayoutDef).PrintDefCanceled)
                        break;
                }
                LayoutHelper.LD.StartAfterPrintOrPreviewEvent();
                LayoutHelper.LD.ResetAfterPrintOrPreviewEvent();
            }
        }
        catch (AbortParamFormException)
        {
        }
        catch (AbortLayoutException e)
        {
            StatusBar.WriteWarning("Layouting aborted. " + e.Message);
        }
        catch (CancelException)
        {
            Debug.WriteMessage("zenterel designer : Rendering was User Canceled...", Debug.DebugLevel.WARNING);
        }
        catch (Exception e)
        {
            string message = "zenterel designer: " + e.Message;
            Debug.WriteMessage(message, Debug.DebugLevel.ERROR);
            SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox(message, 1, "&OK", "", "");
        }
    }

    /// <summary>
    /// Renders the layout and opens its preview window; a layout that renders nothing is an error.
    /// </summary>
    private void CreateViewerForm(Layout l, PrintOrder po)
    {
        InlineReportSlot reportSlot = new InlineReportSlot();
        ReportManager reportManager = new ReportManager();
        Globals.PrepareReport(reportManager, reportSlot, l);
        if (reportSlot.RenderDocument(new B1RenderSite(reportSlot)) == null)
            throw new LayoutException("Error in Printing : Layout is empty!");

        ViewerForm viewerForm = new ViewerForm(reportSlot, System.Threading.Thread.CurrentThread.CurrentCulture, l.Code);
        viewerForm.isDesign = false;
        viewerForm.ldParams = l.LDParams;
        viewerForm.layoutName = l.Desc;
        viewerForm.pr = pr;
        viewerForm.Instance = DateTime.Now.Ticks;
        string menuLayoutName = ((FormParam)l.LDParams.P["MenuLayoutName"]).paramVal;
        viewerForm.formTitle = menuLayoutName == "" ? po.layoutName : menuLayoutName;
        viewerForm.LoadToSap();
    }
}
