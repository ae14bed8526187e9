/*
 * Opens a data viewer for one print definition. It takes the parameter table from the resolver,
 * builds and fills a Layout, and raises a report event that handlers can cancel before the viewer
 * is loaded into SAP. Errors while preparing data are shown in a dialog and also written to a temp
 * file opened in Notepad. Errors before that point reach a B1 message box.
 */
using System;
using System.Collections;
using LayoutHelper.ReportEvent;
using TALLANIX.View;
using rensaFen;
using TALLANIX.Logic;
using LayoutHelper.ReportEvent.Definitions;
using static LayoutHelper.ReportEvent.Definitions.General;

internal class DataViewerStarter
{
    private PrintdefResolver pr;

    public DataViewerStarter(PrintdefResolver pr)
    {
        this.pr = pr;
    }

    public void Start()
    {
        try
        {
            // The first entry of paramList must be a Hashtable of FormParam values keyed by name;
            // a failed cast or an empty list falls to the outer catch.
            Hashtable ht = (Hashtable)pr.paramList[0];

            // Adds a FormType of "A" when it is absent, because the Layout constructor reads its
            // value on the next line.
            if (!ht.Contains("FormType"))
            {
                ht.Add("FormType", new FormParam(0, "FormType", "A", ""));
            }
            Layout lay = new Layout(pr.LayoutId, true, ((FormParam)ht["FormType"]).paramVal);

            try
            {
                lay.PrepareData(ht, pr);

                DefinitionPos defPos = new DefinitionPos(lay.Code, null, lay.Desc, lay.DataSet, lay.LDParams.Param, null);
                SubmittedParameter submittedParameter = new SubmittedParameter(pr.GetSubmittedParamList(lay.LDParams.P), 0);
                General general = new General(pr.OrigFormType, submittedParameter);

                ReportEvent revt = new ReportEvent(true, pr.LayoutMode, general, null, defPos);
                ReportEventHandler.StartReportEvent(revt);

                // A handler that sets Cancel stops the start before any viewer is built.
                if (revt.Cancel)
                {
                    return;
                }

                DataViewer dw = new DataViewer(lay);
                dw.LoadToSap();
            }

			catch (AbortParamFormException)
			{
		    }
		    catch (Exception e)
            {
                // An aborted parameter form ends quietly above; any other error gets this message,
                // cut to its first 200 characters.
                string message = "zenterel designer : Error in Data : " + e.Message;

                if (message.Length > 200)
                {
                    message = message.Substring(0, 200);
                }

                SwissAddonFramework.UI.Dialogs.MessageBox.Show(message, "Ok");

                // Failures while writing or opening the error file are ignored, so the dialog
                // already shown stays the only report.
                try
                {
                    string errorFile = System.IO.Path.GetTempPath() + "\\SQLError.txt";
                    System.IO.File.WriteAllText(errorFile, e.Message);
                    System.Diagnostics.Process.Start("notepad", errorFile);
                }
                catch (Exception) { }
            }
        }
        catch (Exception e)
        {
            SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("zenterel designer: " + e.Message, 1, "&OK", "", "");
        }
    }
}
