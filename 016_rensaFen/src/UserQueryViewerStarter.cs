/*
 * Opens a layout in the viewer for a query run. It loads layout definitions, prepares the layout's
 * data with parameters from the PrintdefResolver, and writes the layout's code, name and version
 * into both the layout's SysPar table and the shared LayoutHelper.LDParam. It then raises a
 * before-print report event that listeners can cancel, and picks a path by layout kind. Dashboards
 * go to the external report opener, dashboards and empty layouts raise only the after-print event,
 * and other layouts that are not grid-only are rendered into a ViewerForm by CreateViewerForm
 * before the after-print events. Failures end up on the status bar, in the debug log or in a
 * message box instead of reaching the caller.
 */
using System;
using SwissAddonFramework.Messaging;

using System.Collections;
using System.Data;
using GarteTo.Reporting.Components;
using rensaFen;
using rensaFen.Viewer;

    class UserQueryViewerStarter
    {

        /// <summary>
        /// Layout built in Start and read by CreateViewerForm, so Start must set it before that
        /// method runs.
        /// </summary>
        Layout l;
        InlineReportSlot reportSlot;
        ReportManager reportManager;
        GarteTo.Reporting.DOM.Document doc;
        PrintdefResolver pr;
        /// <summary>
        ///     Id of the Layout
        /// </summary>
        string layoutId = "";
		/// <summary>
		/// Creates the viewer starter
		/// </summary>
		/// <param name="pr">PrintDefResolver</param>
        public UserQueryViewerStarter(PrintdefResolver pr)
        {
            // The id is copied once here, so later changes to pr.LayoutId do not reach Start.
            this.layoutId = pr.LayoutId;
            this.pr = pr;
        
        }
        public void Start()
        {

			try {
                // Definitions are reloaded on every Start, using the framework's current SQL
                // connection string.
                LayoutHelper.LD.LoadLD(SwissAddonFramework.Utils.SQL.ConnectionString);


                l = new Layout(layoutId, false, "");

                // Starts empty so PrepareData always gets a table. Only the first entry of
                // pr.paramList is used, and any further entries are ignored.
                Hashtable pars = new Hashtable();

                if (pr != null && pr.paramList.Count > 0)
                    pars = (Hashtable)pr.paramList[0];
                // When the parameter set has a Preview entry, it is forced to "Y"; a missing entry
                // stays missing.
                if (pars["Preview"] != null)
                    ((FormParam)(pars["Preview"])).paramVal = "Y";
                l.PrepareData(pars, pr);

                //Interims-Tabelle direkt im Layout und im Param ausfüllen
                l.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"] = ""; 
                // Row 0 of SysPar must exist. The same code, name and version are written here and
                // into LayoutHelper.LDParam below, so both copies agree, and PrintDefCode is
                // cleared in both.
                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"] = l.Code;
                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefName"] = l.Desc;
                l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefVersion"] = l.LayoutVersion;

                LayoutHelper.LDParam.PrintDefCode = ""; 
                LayoutHelper.LDParam.LayoutDefCode = l.Code;
                LayoutHelper.LDParam.LayoutDefName = l.Desc;
                LayoutHelper.LDParam.LayoutDefVersion = l.LayoutVersion;
                // Setting Preview in the Par table is best effort: a missing table, row or column
                // throws, the exception is swallowed and the run continues.
                try {
                    l.LDParams.Param.Tables["Par"].Rows[0]["Preview"] = "Y";
                } catch (Exception) {}


				// One definition position and one general block serve both the before-print and
				// the after-print events, so both events see the same layout context.
				LayoutHelper.ReportEvent.Definitions.DefinitionPos oldDefPos = new LayoutHelper.ReportEvent.Definitions.DefinitionPos(l.Code,null,l.Desc,l.DataSet,l.LDParams.Param,null);
				LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter submittedPar = new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(pr.GetSubmittedParamList(),0);
				LayoutHelper.ReportEvent.Definitions.General general = new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType,submittedPar);

				// True marks the before-print event. A listener may set Cancel, which ends Start
				// before anything is rendered.
				LayoutHelper.ReportEvent.ReportEvent prEv = new LayoutHelper.ReportEvent.ReportEvent(true,pr.LayoutMode,general,null,oldDefPos);
				LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(prEv);

				//Exit Report if some modul has canceled the Rendering..
                if (prEv.Cancel)
					return;

                //Bei Dashboards wird das Zielreport aufgerufen. //Es muss allerdings eine Vorauswahl gegeben sein, damit das entstehende Zielreport bestimmte Werte hat und nicht von einer lbUser leeren Variablen abhängt
                if (l.IsDashBoard)
                {
                    // Dashboards open their target report here; the next branch then also raises
                    // the after-print event for them.
                    new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(l, pr, null, null);
                }

				//Portal-Trigger zum Rendern von dynamischen Tempaltes
				if ((l.IsDashBoard) || (l.IsEmptyType))
				{
					// Dashboards and empty layouts get only the after-print event, with no viewer
					// form.
					LayoutHelper.ReportEvent.ReportEvent afPrEv = new LayoutHelper.ReportEvent.ReportEvent(false,pr.LayoutMode,general,null,oldDefPos);
					LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(afPrEv);
				} 
				//Wenn Empty Layout, dann erledigt das LayoutObject die weitere Aufgabe, hier muss deshalb nicht weiter gemacht werden
				else if (!l.IsOnlyGrid) { 
				    // Grid-only layouts skip this branch, so this method gives them neither a
				    // viewer form nor an after-print event.
				    CreateViewerForm();

				    //After Print - Event
				    LayoutHelper.ReportEvent.ReportEvent afPrEv = new LayoutHelper.ReportEvent.ReportEvent(false,pr.LayoutMode,general,null,oldDefPos);
				    LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(afPrEv);

					//Pure design-Modus --> After-Print Extension zum Aktualisieren der Einstellung
					LayoutHelper.LD.StartAfterPrintEvent(false);

				}

			} catch(AbortParamFormException) {
            } catch(AbortLayoutException e) {
				((SAPbouiCOM.Application) SwissAddonFramework.B1Connector.GetB1Connector().Application).SetStatusBarMessage("Layouting aborted. " + e.Message, SAPbouiCOM.BoMessageTime.bmt_Medium, false);
			} catch(rensaFen.Viewer.CancelException) {
				// A cancel during rendering, thrown by B1RenderSite.NotifyCancelRendering, is only
				// logged as a warning. An aborted parameter form is ignored silently, and an
				// aborted layout shows a status-bar message.
				Debug.WriteMessage("zenterel designer : Rendering was User Canceled...", Debug.DebugLevel.WARNING);
			}
			catch(Exception e)
			{	
				// Any other failure is logged at error level and shown in a message box with a
				// single OK button.
				string message			= "zenterel designer: " + e.Message;
				Debug.WriteMessage(message, Debug.DebugLevel.ERROR);
				((SAPbouiCOM.Application) SwissAddonFramework.B1Connector.GetB1Connector().Application).MessageBox(message, 1, "&OK", "", "");
			}
        }

        public void CreateViewerForm()
        {

            // A new slot and manager are created on every call and replace those from an earlier
            // render. Globals.PrepareReport binds them to the layout before rendering starts.
            reportSlot = new InlineReportSlot();
            reportManager = new ReportManager();
            Globals.PrepareReport(reportManager, reportSlot, l);
            // A null document stops here with a LayoutException, so no empty viewer opens.
            // B1RenderSite also stores null on the slot when the result has no pages.
            doc = reportSlot.RenderDocument( new B1RenderSite(reportSlot));
            if (doc == null)
                throw new LayoutException("Error in Printing : Layout is empty!");

            ViewerForm viewerForm = new ViewerForm(reportSlot,System.Threading.Thread.CurrentThread.CurrentCulture, layoutId);
            viewerForm.isDesign = false;
            viewerForm.ldParams = l.LDParams;
            viewerForm.layoutName = l.Desc;
            viewerForm.pr = pr;
            // Instance is set from the current time in ticks.
            viewerForm.Instance = DateTime.Now.Ticks;

            // The MenuLayoutName parameter must exist in LDParams.P. When its value is empty, the
            // layout description becomes the window title.
            if (((FormParam)l.LDParams.P["MenuLayoutName"]).paramVal == "")
                viewerForm.formTitle = l.Desc;
            else
                viewerForm.formTitle = ((FormParam)l.LDParams.P["MenuLayoutName"]).paramVal;


            viewerForm.LoadToSap();

        }
    }
