/*
 * Exports the reports of a print job to files and, depending on the job mode, attaches them to an
 * email or hands them on as a fax. The constructor does all the work. For each parameter entry it
 * resolves a print definition, cached per form type, and runs that definition's print orders
 * through layout preparation, rendering, report events and DoExport. It then sends, queues or
 * faxes the resulting email info. Grouped mails collect in four parallel list fields until a group
 * boundary, where they are merged and sent. File groups instead gather pages through AddDocument
 * into one document, which is exported at the group's end.
 */
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.Export.Excel;
using GarteTo.Reporting.Export.Graph;
using GarteTo.Reporting.Export.Pdf;
using GarteTo.Reporting.Export.Rtf;
using SAPbouiCOM;
using rensaFen;
using TALLANIX.ExternalReport;
using SwissAddonFramework.Messaging;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;
using System;
using System.Collections;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

/// <summary>
/// Creating an instance runs the whole export. The fields only carry state across the entries of
/// that one run.
/// </summary>
internal class ExportStarter
{
	[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
	private static extern int GetForegroundWindow();

	/// <summary>
	/// Entries of pr.paramList are handled strictly in order, because group boundaries are found by
	/// looking at entry i + 1. Exceptions that end the run land in the outer catches at the bottom.
	/// Parameter-form and layout aborts end silently, a LayoutException goes to the status bar, and
	/// anything else is logged and moves the remote job to error.
	/// </summary>
	public ExportStarter(PrintdefResolver pr)
	{
		// The four lists are parallel: position n in each one describes the same queued email.
		// They are always replaced together after a group send.
		this.eInfList = new ArrayList();
		this.mailModeList = new ArrayList();
		this.formTypeList = new ArrayList();
		this.htList = new ArrayList();
		try
		{
			Debug.WLine("zenterel Designer : Start Export Mode " + pr.Mode);
			// The slot and manager from the previous render survive across print orders, so they
			// can be disposed right before the next render starts.
			InlineReportSlot inlineReportSlot = null;
			ReportManager reportManager = null;
			// Collects the pages of the current file group. It is swapped for a fresh Document
			// after each group export.
			Document document = new Document();
			string layoutInfo = "";
			// Maps a form-type key to its PrintDef. A null result is cached too, so later entries
			// with the same key skip the lookup unless they carry their own PrintDef parameter.
			Hashtable printDefCache = new Hashtable();
			// Per-entry problems pile up here and are reported once, through RemoteJobMoveToError,
			// after all entries are done.
			string errorText = "";
			// Name of the first file in the pending file group. Its folder receives the merged
			// file, and an empty value means no grouped pages are waiting.
			string firstFileName = "";
			for (int i = 0; i < pr.paramList.Count; i++)
			{
				Debug.WLine("zenterel Designer : Paramlist " + i.ToString());
				Hashtable param = (Hashtable)pr.paramList[i];
				string fileGroup = "";
				// File groups apply only in Email mode. In every other mode fileGroup stays empty
				// and hasFileGroup stays false.
				if (pr.Mode == "Email" && param.Contains("TALLANIX_FileGroup"))
				{
					this.hasFileGroup = true;
					fileGroup = ((FormParam)param["TALLANIX_FileGroup"]).paramVal;
				}
				string attGroup = "";
				// A file group takes precedence: once any entry has TALLANIX_FileGroup, AttGroup is
				// ignored for the rest of the run. Both flags stay set for the remaining entries.
				if (!this.hasFileGroup && param.Contains("AttGroup"))
				{
					this.hasGroup = true;
					attGroup = ((FormParam)param["AttGroup"]).paramVal;
				}
				// Cache key. For example, FormType "13" with a CardCode "C1" that print
				// definitions know about becomes "13C1", so customer-specific definitions don't
				// share a cache slot with the general one.
				string formTypeKey = ((FormParam)param["FormType"]).paramVal;
				if (param.Contains("CardCode"))
				{
					string cardCode = ((FormParam)param["CardCode"]).paramVal;
					if (PrinterGlobals.isCardCodeInPrintDef(cardCode))
					{
						formTypeKey += cardCode;
					}
				}
				Debug.WLine("zenterel Designer : Before getting PrintDef ");
				PrintDef printDef = null;
				// After a save with a preselected definition, both the lookup and the cache are
				// bypassed.
				if (pr.selectedPrintDef != null && pr.menuID == "PrnAfterSave")
				{
					printDef = pr.selectedPrintDef;
				}
				else if (!printDefCache.Contains(formTypeKey) || param.Contains("PrintDef"))
				{
					try
					{
						printDef = PrintDef.GetPrintDefs(pr, param);
					}
					catch (Exception ex)
					{
						// Without a remote file, a lookup failure ends the whole run through the
						// outer catch. For remote jobs the failure is only recorded, printDef
						// stays null, and the entry falls into the no-definition branch.
						if (pr == null || string.IsNullOrEmpty(pr.RemoteFile))
						{
							throw ex;
						}
						errorText = string.Concat(new string[]
						{
							errorText,
							"Error in GetPrintDef for Entry ",
							i.ToString(),
							" : ",
							ex.Message,
							Environment.NewLine
						});
					}
					// Only the first result for a key is stored. An entry with its own PrintDef
					// parameter looks the definition up again but does not replace the cached
					// value.
					if (!printDefCache.Contains(formTypeKey))
					{
						printDefCache.Add(formTypeKey, printDef);
					}
				}
				else
				{
					printDef = (PrintDef)printDefCache[formTypeKey];
				}
				bool lastOfFileGroup = false;
				if (printDef != null)
				{
					Debug.WLine("zenterel Designer : Printdef found ");
					Debug.WLine("zenterel Designer : PrintDef SendMode " + printDef.mailMode);
					PrintDef.CheckSelectGrid(pr);
					LayoutHelper.FaxDefinition faxDefinition = new LayoutHelper.FaxDefinition();
					// A fax without an export path becomes a print job. The resolver is queued
					// again in Print mode and this run returns, so later entries are not processed
					// here.
					if (pr.Mode == "Fax" && printDef.expPath == "")
					{
						pr.Mode = "Print";
						WorkerQueue.GetQueue().Enqueue(pr);
						return;
					}
					if (pr.Mode == "Fax" && printDef.expPath != "")
					{
						// The fax printer is the U_Printer of the layout print row marked 'Fax'
						// for this definition, and single quotes in the code are doubled. If no
						// such row exists, the system's default printer name is used.
						string query = "SELECT T0.[Code], T1.[U_Printer], T1.* FROM [@TALLANIX_PRNDEFORD] T0 INNER JOIN [@TALLANIX_LAYOUTPRINT] T1 ON T0.[U_LayoutId] = T1.[Code] WHERE T0.[Code] = '" + (printDef.code ?? "").Replace("'", "''") + "' AND T1.[U_FreeText1] = 'Fax'";
						using (DbDataReader reader = LayoutHelper.QueryUtils.ExecuteQueries(query, true))
						{
							if (reader.Read())
							{
								faxDefinition.PrinterName = reader["U_Printer"].ToString();
							}
							else
							{
								PrintDocument printDocument = new PrintDocument();
								faxDefinition.PrinterName = printDocument.DefaultPageSettings.PrinterSettings.PrinterName;
							}
						}
					}
					// The attachment type selects both the file extension and the export filter in
					// DoExport, so an empty type stops the run.
					if (printDef.attType == "")
					{
						throw new LayoutException("Error in Printing : File Type (pdf,rtf,..) not defined!");
					}
					string exportFolder = "";
					if (printDef.expPath != "")
					{
						// If the path cannot be resolved, the exception is swallowed and the
						// folder stays empty, so the temp-folder default below takes over.
						try
						{
							exportFolder = Globals.GetData(printDef.expPath, param, true);
						}
						catch (Exception)
						{
						}
					}
					exportFolder = Globals.SanitizePath(exportFolder);
					if (exportFolder == "")
					{
						// For example, a TempFolder of "C:\T\" in Email mode gives "C:\T\emails",
						// which becomes "C:\T\emails\" after the trailing-backslash check.
						exportFolder = Globals.TempFolder;
						if (pr.Mode == "Email")
						{
							exportFolder += "emails";
						}
						else
						{
							exportFolder += "exports";
						}
					}
					if (!exportFolder.EndsWith("\\"))
					{
						exportFolder += "\\";
					}
					Debug.WLine("zenterel Designer : Before creating Path ");
					// Errors from creating the folder are ignored. A missing folder only shows up
					// later, when an export moves its file there.
					if (!Directory.Exists(exportFolder))
					{
						try
						{
							Directory.CreateDirectory(exportFolder);
						}
						catch (Exception)
						{
						}
					}
					Debug.WLine("zenterel Designer : Get Printdef Information");
					// The language is set before the GetData and ReplaceTextParam calls below,
					// which read the language from param through Globals.GetLang.
					PrinterGlobals.SetLanguage(printDef.langCode, param, printDef.FormType);
					string sender = Globals.GetData(printDef.fromAdr, param);
					string recipient = Globals.GetData(printDef.toAdr, param);
					string referenceCC = Globals.GetData(printDef.addCC, param);
					string referenceBCC = Globals.GetData(printDef.addBCC, param);
					string body = Globals.GetData(printDef.emailTxt, param);
					string subject = printDef.subject;
					subject = Globals.GetData(subject, param);
					string fileName = "";
					// Built once per entry. Its printOrders list drives the inner loop, and
					// orderIndex is compared against its count.
					this.ocp = new OrderCopyPrinter(pr, printDef, param);
					rensaFen.Email.EmailInfo emailInfo = new rensaFen.Email.EmailInfo();
					emailInfo.IsHtmlBody = (printDef.htmlBody == "Y");
					emailInfo.Sender = sender;
					emailInfo.To = recipient;
					emailInfo.Cc = referenceCC;
					emailInfo.Bcc = referenceBCC;
					emailInfo.NoMailIfNoAttachment = printDef.noMailIfNoAttachment;
					emailInfo.Subject = LayoutHelper.LD.ReplaceTextParam(subject, Globals.GetLang(param));
					emailInfo.Body = LayoutHelper.LD.ReplaceTextParam(body, Globals.GetLang(param));
					emailInfo.To = LayoutHelper.LD.ReplaceTextParam(emailInfo.To, Globals.GetLang(param));
					emailInfo.Cc = LayoutHelper.LD.ReplaceTextParam(emailInfo.Cc, Globals.GetLang(param));
					emailInfo.Bcc = LayoutHelper.LD.ReplaceTextParam(emailInfo.Bcc, Globals.GetLang(param));
					emailInfo.Sender = LayoutHelper.LD.ReplaceTextParam(emailInfo.Sender, Globals.GetLang(param));
					emailInfo.Priority = Globals.GetData(printDef.mailPrio, param);
					string extension = "";
					// An attType outside these eight codes leaves the extension empty, and
					// DoExport then returns without writing or attaching anything.
					switch (printDef.attType)
					{
					case "P":
						extension = ".pdf";
						break;
					case "R":
						extension = ".rtf";
						break;
					case "T":
						extension = ".tif";
						break;
					case "G":
						extension = ".gif";
						break;
					case "E":
						extension = ".emf";
						break;
					case "J":
						extension = ".jpg";
						break;
					case "B":
						extension = ".bmp";
						break;
					case "X":
						extension = ".xls";
						break;
					}
					// This 'before' event covers the whole definition, so no DefinitionPos is
					// passed. Cancel jumps straight to the group-send check and skips every print
					// order and the mail handling for this entry.
					LayoutHelper.ReportEvent.Definitions.Definition reportEventDef = printDef.GetReportEventDef(param);
					LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter submittedParam = new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(pr.GetSubmittedParamList(), i);
					LayoutHelper.ReportEvent.Definitions.General general = new LayoutHelper.ReportEvent.Definitions.General(pr.OrigFormType, submittedParam);
					LayoutHelper.ReportEvent.ReportEvent reportEvent = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, general, reportEventDef, null);
					LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportEvent);
					if (reportEvent.Cancel)
					{
						goto groupSend;
					}
					if (reportEvent.ModeChanged)
					{
						pr.LayoutMode = reportEvent.Mode;
						// The same resolver is queued again in the new mode and this run ends, so
						// no further entries are processed here.
						WorkerQueue.GetQueue().Enqueue(pr);
						return;
					}
					// Cleared for each entry, so only attachments added while this entry's layouts
					// run are attached to this entry's mail, at the end.
					LayoutHelper.LD.AddAttachmentList.Clear();
					LayoutHelper.LD.CheckAddAttachmentList.Clear();
					// 1-based position of the current print order. It is compared with
					// printOrders.Count to detect the last order of a closing file group.
					int orderIndex = 0;
					foreach (PrintOrder printOrder in this.ocp.printOrders)
					{
						orderIndex++;
						lastOfFileGroup = false;
						Debug.WLine(string.Concat(new object[]
						{
							"zenterel Designer : Printorder Layoutname : ",
							printOrder.layoutName,
							" LayoutID : ",
							printOrder.layoutId,
							" Copy : ",
							printOrder.copy
						}));
						try
						{
							printOrder.freeText = Globals.GetData(printOrder.freeText, param);
							// FreeText is set before the layout is built, then resolved again
							// below once the order's own language is active.
							param["FreeText"] = new FormParam(0, "FreeText", "A", printOrder.freeText);
							this.layout = new Layout(printOrder.layoutId, false, printDef.FormType);
							Debug.WLine("zenterel Designer : After Get Layout");
							this.layout.layoutMatrixData = pr.layoutMatrixQueries;
							string langCode = "";
							// A langID of "0" or an empty langID means the order has no language
							// of its own, so the definition's language applies.
							if (printOrder.langID != "0" && printOrder.langID != "")
							{
								langCode = printOrder.langID;
							}
							else
							{
								langCode = printDef.langCode;
							}
							PrinterGlobals.SetLanguage(langCode, param, printDef.FormType);
							printOrder.freeText = Globals.GetData(printOrder.freeText, param);
							((FormParam)param["FreeText"]).paramVal = printOrder.freeText;
							try
							{
								fileName = Globals.GetData(printOrder.eFileName, param, true);
							}
							catch (Exception)
							{
							}
							Debug.WLine("zenterel Designer : Before Filename");
							fileName = LayoutHelper.LD.ReplaceTextParam(fileName, Globals.GetLang(param));
							// Mail modes 5 and 6 strip every non-ASCII character from the name.
							if (printDef.mailMode == "5" || printDef.mailMode == "6")
							{
								fileName = Regex.Replace(fileName, "[^\\u0000-\\u007F]", string.Empty);
							}
							DateTime now = DateTime.Now;
							// With no configured name, the file is named from the definition name,
							// free text, layout id and a timestamp of the form yyyyMMddHHmmssfff,
							// all passed through SanitizeFileName and placed in the export folder.
							if (fileName == "")
							{
								fileName = exportFolder + Globals.SanitizeFileName(string.Concat(new string[]
								{
									printDef.name,
									"_",
									printOrder.freeText,
									"_",
									printOrder.layoutId,
									"_",
									now.Year.ToString("0000"),
									now.Month.ToString("00"),
									now.Day.ToString("00"),
									now.Hour.ToString("00"),
									now.Minute.ToString("00"),
									now.Second.ToString("00"),
									now.Millisecond.ToString("000")
								}));
							}
							else
							{
								fileName = exportFolder + Globals.SanitizeFileName(fileName);
							}
							((FormParam)param["ExportPath"]).paramVal = fileName + extension;
							// Orders with zero or negative copies are skipped after ExportPath is
							// set, so they neither render nor fire report events.
							if (printOrder.copy <= 0)
							{
								continue;
							}
							this.layout.PrepareData(param, pr);
							// The four definition and layout identifiers are written both into row
							// 0 of the layout's SysPar table and into the static
							// LayoutHelper.LDParam fields.
							this.layout.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"] = printDef.code;
							this.layout.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"] = this.layout.Code;
							this.layout.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefName"] = this.layout.Desc;
							this.layout.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefVersion"] = this.layout.LayoutVersion;
							LayoutHelper.LDParam.PrintDefCode = printDef.code;
							LayoutHelper.LDParam.LayoutDefCode = this.layout.Code;
							LayoutHelper.LDParam.LayoutDefName = this.layout.Desc;
							LayoutHelper.LDParam.LayoutDefVersion = this.layout.LayoutVersion;
							LayoutHelper.ReportEvent.Definitions.DefinitionPos definitionPos = null;
							definitionPos = new LayoutHelper.ReportEvent.Definitions.DefinitionPos(this.layout.Code, printOrder.lineid, this.layout.Desc, this.layout.DataSet, this.layout.LDParams.Param, reportEventDef);
							reportEvent = new LayoutHelper.ReportEvent.ReportEvent(true, pr.LayoutMode, general, reportEventDef, definitionPos);
							// At this per-order 'before' event, PrintDefCanceled stops every
							// remaining order of this entry, while Cancel skips only this order.
							LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(reportEvent);
							if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)reportEvent.LayoutDef).PrintDefCanceled)
							{
								break;
							}
							if (reportEvent.Cancel)
							{
								continue;
							}
							if (!this.layout.IsOnlyGrid)
							{
								Document renderedDocument = null;
								// The previous render's slot and manager are released before new
								// ones are created. Dashboard layouts release them without
								// creating new ones.
								Globals.DisposeSlotAndManager(reportManager, inlineReportSlot);
								if (!this.layout.IsDashBoard)
								{
									inlineReportSlot = new InlineReportSlot();
									reportManager = new ReportManager();
									Globals.PrepareReport(reportManager, inlineReportSlot, this.layout);
									renderedDocument = inlineReportSlot.RenderDocument(new rensaFen.Viewer.B1RenderSite(inlineReportSlot));
								}
								subject = LayoutHelper.LD.ReplaceTextParam(subject, Globals.GetLang(param));
								emailInfo.Subject = subject;
								body = LayoutHelper.LD.ReplaceTextParam(body, Globals.GetLang(param));
								emailInfo.Body = body;
								// A non-dashboard render that returns null throws a
								// LayoutException. The inner catch rethrows it, so the whole run
								// ends.
								if (renderedDocument == null && !this.layout.IsDashBoard)
								{
									throw new LayoutException("Error in Printing : Layout is empty!");
								}
								// A render with no pages skips this order entirely, with no
								// export, after-event or archive event.
								if (renderedDocument != null && renderedDocument.Pages.Count < 1)
								{
									StatusBar.Write("No Pages rendered...");
									continue;
								}
								if (renderedDocument != null)
								{
									// The first page's orientation decides whether To1bpp rotates
									// the bitmap pages of a bitmap export.
									faxDefinition.IsLandscape = (renderedDocument.Pages[0].Orientation == PageOrientation.Landscape);
								}
								if (!this.layout.IsDashBoard)
								{
									if (!this.hasFileGroup)
									{
										this.DoExport(printDef, emailInfo, faxDefinition, fileName, renderedDocument);
									}
									else
									{
										// Closing a file group needs the last entry, or a next
										// entry with a different TALLANIX_FileGroup. The next entry
										// must carry that key.
										if (i == pr.paramList.Count - 1)
										{
											lastOfFileGroup = true;
										}
										else
										{
											Hashtable nextParam = (Hashtable)pr.paramList[i + 1];
											lastOfFileGroup = (((FormParam)nextParam["TALLANIX_FileGroup"]).paramVal != fileGroup);
										}
										if (firstFileName == "")
										{
											firstFileName = fileName;
										}
										ExportStarter.AddDocument(renderedDocument, document);
										// Only the last print order of the closing entry triggers
										// the export. With three orders, for example, orders 1 and
										// 2 only append pages and order 3 writes the merged
										// document.
										lastOfFileGroup = (lastOfFileGroup && orderIndex == this.ocp.printOrders.Count);
										if (lastOfFileGroup)
										{
											// For example, a first file "C:\E\inv_1" with group
											// "G7" gives "C:\E\G7", and DoExport appends the
											// extension, such as ".pdf".
											fileName = Path.GetDirectoryName(firstFileName) + "\\" + fileGroup;
											this.DoExport(printDef, emailInfo, faxDefinition, fileName, document);
											document = new Document();
											firstFileName = "";
										}
									}
									// After each non-dashboard export, the mail-or-fax event is
									// started and then the four after-event flags are reset.
									LayoutHelper.LD.StartAfterMailOrFaxEvent();
									LayoutHelper.LD.ResetAfterPrintOrPreviewEvent();
									LayoutHelper.LD.ResetAfterPrintEvent();
									LayoutHelper.LD.ResetAfterExportEvent();
									LayoutHelper.LD.ResetAfterMailOrFaxEvent();
								}
								else if (this.layout.IsDashBoard)
								{
									// For example, type "X" with file name "C:\E\rep" gives
									// "C:\E\rep.xls". The definition's expPath is replaced by this
									// name only while the external report runs, then restored for
									// the following orders.
									string expPath = printDef.expPath;
									string dashboardExtension = ".pdf";
									if (printDef.attType != "P")
									{
										dashboardExtension = ".xls";
									}
									if (!fileName.ToLower().EndsWith(dashboardExtension))
									{
										fileName += dashboardExtension;
									}
									printDef.expPath = fileName;
									new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(this.layout, pr, printDef, null);
									emailInfo.AddAttachment(fileName);
									printDef.expPath = expPath;
								}
								Debug.WLine("zenterel Designer : After Export");
								// At this 'after' event, PrintDefCanceled again stops the
								// remaining orders, and the archive event for this order is
								// skipped.
								LayoutHelper.ReportEvent.ReportEvent afterEvent = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, general, reportEventDef, definitionPos);
								LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(afterEvent);
								if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)afterEvent.LayoutDef).PrintDefCanceled)
								{
									break;
								}
								// Every rendered order is archived. For dashboards,
								// renderedDocument is null here.
								LayoutHelper.LD.StartArchiveEvent(new LayoutHelper.ArchiveDefinition(this.layout.DataSet, this.layout.LDParams.Param, renderedDocument, printOrder.code, printOrder.lineid, pr.Mode, false, pr.isDocPrinting, 0, "", "", ""));
								// Only the first DocEntry found is kept. A non-numeric value
								// throws and is handled by the general catch, which skips the rest
								// of this order.
								if (this.docEntry == 0 && this.layout.LDParams.P.Contains("DocEntry"))
								{
									this.docEntry = int.Parse(((FormParam)this.layout.LDParams.P["DocEntry"]).paramVal);
								}
								if (!this.isDraft && this.layout.LDParams.P.Contains("AddMode"))
								{
									this.isDraft = (((FormParam)this.layout.LDParams.P["AddMode"]).paramVal == "Y");
								}
							}
							else
							{
								// Grid-only layouts produce no file. They fire only the 'after'
								// event, which can still cancel the remaining orders.
								LayoutHelper.ReportEvent.ReportEvent afterGridEvent = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, general, reportEventDef, definitionPos);
								LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(afterGridEvent);
								if (((LayoutHelper.ReportEvent.Definitions.DefinitionPos)afterGridEvent.LayoutDef).PrintDefCanceled)
								{
									break;
								}
							}
						}
						catch (rensaFen.Viewer.CancelException)
						{
							Debug.WriteMessage("zenterel designer : Rendering was User Canceled...", Debug.DebugLevel.INFO);
							continue;
						}
						catch (AbortParamFormException)
						{
							continue;
						}
						catch (LayoutException ex)
						{
							// Layout errors are rethrown so the outer catch ends the whole run.
							throw ex;
						}
						catch (Exception ex)
						{
							// Any other error skips only this order. Interactive runs show a
							// message box, while document-printing runs write to the status bar
							// and move the remote job to error.
							string errorMessage = "Export Error in Layout " + layoutInfo + " : " + ex.Message;
							if (pr != null && !pr.isDocPrinting)
							{
								SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox(errorMessage, 1, "&OK", "", "");
							}
							else
							{
								StatusBar.WriteError(errorMessage, StatusBar.MessageTime.Long);
								Globals.RemoteJobMoveToError(pr, errorMessage);
							}
							Debug.WriteMessage(errorMessage, Debug.DebugLevel.WARNING);
							continue;
						}
					}
					// A file group whose final print order exported nothing is written here, once
					// all print orders of the group's last entry are done.
					if (this.hasFileGroup && firstFileName != "" && (i == pr.paramList.Count - 1 || ((FormParam)((Hashtable)pr.paramList[i + 1])["TALLANIX_FileGroup"]).paramVal != fileGroup))
					{
						lastOfFileGroup = true;
						this.DoExport(printDef, emailInfo, faxDefinition, Path.GetDirectoryName(firstFileName) + "\\" + fileGroup, document);
						document = new Document();
						firstFileName = "";
					}
					// The 'after' event for the whole definition fires once every print order of
					// this entry has been handled.
					LayoutHelper.ReportEvent.ReportEvent afterPrintDefEvent = new LayoutHelper.ReportEvent.ReportEvent(false, pr.LayoutMode, general, reportEventDef, null);
					LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(afterPrintDefEvent);
					string mode = pr.Mode;
					if (mode == "Email")
					{
						foreach (string item in LayoutHelper.LD.AddAttachmentList)
						{
							emailInfo.AddAttachment(item);
						}
						// In group mode the mail is queued along with its mail mode, form type and
						// parameters, and is sent only at the group boundary below.
						if (this.hasGroup || this.hasFileGroup)
						{
							this.eInfList.Add(emailInfo);
							this.mailModeList.Add(printDef.mailMode);
							this.formTypeList.Add(printDef.FormType);
							this.htList.Add(param);
						}
						else if (!printDef.noMailIfNoAttachment || emailInfo.Attachments.Count > 0)
						{
							// With replaceEmpty false, each {@@...} marker is replaced by its
							// trimmed inner text. For example, "Invoice {@@ 42 }" becomes "Invoice
							// 42".
							emailInfo.Subject = this.PreserveFixText(emailInfo.Subject, false);
							bool sent = Globals.MailHandler(emailInfo, printDef.mailMode);
							Debug.WLine("zenterel designer : After MailHandler");
							// The print flag is set only when the handler reports the mail as sent
							// and the email flag option is on.
							if (sent && printDef.FormType != "" && Config.setFlagE)
							{
								PrinterGlobals.SetPrintFlag(printDef.FormType, param);
							}
						}
					}
					else if (mode == "Fax")
					{
						// In Fax mode, mail mode "9" goes through the mail handler. Every other
						// mode raises the fax-generated event with the email info attached. The
						// fax flag is set either way.
						if (printDef.mailMode == "9")
						{
							Globals.MailHandler(emailInfo, printDef.mailMode);
						}
						else
						{
							faxDefinition.PrintDefinition = emailInfo;
							LayoutHelper.LD.StartFaxGeneratedEvent(faxDefinition);
						}
						if (printDef.FormType != "" && Config.setFlagF)
						{
							PrinterGlobals.SetPrintFlag(printDef.FormType, param);
						}
					}
				}
				else
				{
					// A missing definition records every parameter of the entry as "key : value |
					// ", so the job's error text shows which entry failed.
					errorText += Environment.NewLine;
					errorText += "No Printdef found for the following entry:";
					errorText += Environment.NewLine;
					foreach (string key in param.Keys)
					{
						errorText = errorText + key + " : " + ((FormParam)param[key]).paramVal + " | ";
					}
					errorText += Environment.NewLine;
				}
				// Reached after every entry, including the no-definition case and a cancelled
				// 'before' event, so a pending group is still sent at its boundary.
				groupSend:
				if ((this.hasGroup || this.hasFileGroup) && this.eInfList.Count > 0)
				{
					bool sendGroup = false;
					// The last entry always closes the group. For AttGroup, the group closes when
					// the next entry's AttGroup differs, so every following entry must carry that
					// key. For file groups, the flag computed during export decides.
					if (i == pr.paramList.Count - 1)
					{
						sendGroup = true;
					}
					else if (this.hasGroup)
					{
						param = (Hashtable)pr.paramList[i + 1];
						sendGroup = (((FormParam)param["AttGroup"]).paramVal != attGroup);
					}
					else if (this.hasFileGroup)
					{
						sendGroup = lastOfFileGroup;
					}
					if (sendGroup)
					{
						// The first queued mail carries the group. Its addresses, body and mail
						// mode are used, and the other mails contribute only subjects and
						// attachments.
						rensaFen.Email.EmailInfo groupMail = (rensaFen.Email.EmailInfo)this.eInfList[0];
						string groupMailMode = (string)this.mailModeList[0];
						for (int j = 1; j < this.eInfList.Count; j++)
						{
							rensaFen.Email.EmailInfo nextMail = (rensaFen.Email.EmailInfo)this.eInfList[j];
							// Only the first mail keeps the text inside its {@@...} markers; later
							// subjects lose that part. For example, "Order 1 {@@- Shop}" and
							// "Order 2 {@@- Shop}" merge to "Order 1 - Shop, Order 2 " with the
							// trailing space kept. Subjects already contained in the merged text
							// are not added again.
							if (nextMail.Subject != "" && !groupMail.Subject.Contains(nextMail.Subject))
							{
								string fixedSubject = this.PreserveFixText(nextMail.Subject, true);
								groupMail.Subject = this.PreserveFixText(groupMail.Subject, false) + ", " + fixedSubject;
							}
							// Attachments are compared as exact strings, so a file shared by
							// several entries is attached only once.
							foreach (string attachment in nextMail.Attachments)
							{
								bool found = false;
								foreach (string existing in groupMail.Attachments)
								{
									if (attachment == existing)
									{
										found = true;
										break;
									}
								}
								if (!found)
								{
									groupMail.AddAttachment(attachment);
								}
							}
						}
						// Only the first mail's NoMailIfNoAttachment setting is checked against
						// the merged attachment count.
						if (!groupMail.NoMailIfNoAttachment || groupMail.Attachments.Count > 0)
						{
							groupMail.Subject = this.PreserveFixText(groupMail.Subject, false);
							// A leading ", " appears when the first mail's subject was empty, and
							// it is cut off here.
							if (groupMail.Subject.StartsWith(", "))
							{
								groupMail.Subject = groupMail.Subject.Substring(2, groupMail.Subject.Length - 2);
							}
							// For example, a merged subject of 300 characters is cut to its first
							// 250.
							if (groupMail.Subject.Length > 250)
							{
								groupMail.Subject = groupMail.Subject.Substring(0, 250);
							}
							bool sent = Globals.MailHandler(groupMail, groupMailMode);
							// htIndex keeps formTypeList and htList aligned, so each queued entry
							// with a form type gets its print flag set using its own parameters.
							int htIndex = 0;
							if (sent && Config.setFlagE)
							{
								foreach (string formType in this.formTypeList)
								{
									if (formType != "")
									{
										PrinterGlobals.SetPrintFlag(formType, (Hashtable)this.htList[htIndex]);
									}
									htIndex++;
								}
							}
						}
						// The lists are replaced whether or not a mail was sent, so a skipped
						// group does not carry over into the next one.
						this.eInfList = new ArrayList();
						this.mailModeList = new ArrayList();
						this.formTypeList = new ArrayList();
						this.htList = new ArrayList();
					}
				}
			}
			// Recorded lookup failures and missing definitions are reported together, and only
			// when at least one occurred.
			if (errorText != "")
			{
				Globals.RemoteJobMoveToError(pr, errorText);
			}
			pr = null;
			GC.Collect();
		}
		catch (AbortParamFormException)
		{
		}
		catch (AbortLayoutException)
		{
		}
		catch (LayoutException ex)
		{
			SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage(ex.Message, BoMessageTime.bmt_Long, true);
		}
		catch (Exception ex)
		{
			string message = "zenterel Designer : Printhandler Export Exception + " + ex.Message;
			Debug.WriteMessage(message, Debug.DebugLevel.WARNING);
			Globals.RemoteJobMoveToError(pr, message);
		}
	}

	/// <summary>
	/// Appends the pages of d to finalDocument in order. Each style of d that finalDocument does
	/// not contain gets a new name, and every control on d's pages that used the old name is
	/// pointed to the new one. The renamed style is then added to finalDocument.
	/// </summary>
	public static void AddDocument(Document d, Document finalDocument)
	{
		foreach (object obj in d.Pages)
		{
			Page page = (Page)obj;
			finalDocument.Pages.Add(page);
		}
		Debug.WLine("zenterel designer : Processing Styles");
		foreach (object styleObject in d.StyleSheet.Styles)
		{
			Style style = (Style)styleObject;
			if (!finalDocument.StyleSheet.Styles.Contains(style))
			{
				// The source document's hash code is added to keep same-named styles of different
				// documents apart. Style "Head" from a document hashing to 77 becomes
				// "TALLANIX_GLOBALSTYLE77Head".
				string globalName = "TALLANIX_GLOBALSTYLE" + d.GetHashCode().ToString() + style.Name;
				// Controls are renamed before the style itself, because the match compares against
				// the style's old name.
				foreach (object pageObject in d.Pages)
				{
					Page stylePage = (Page)pageObject;
					foreach (ReportControl reportControl in stylePage.Controls)
					{
						if (reportControl.StyleName == style.Name)
						{
							reportControl.StyleName = globalName;
						}
					}
				}
				style.Name = globalName;
				finalDocument.StyleSheet.Styles.Add(style);
			}
		}
	}

	/// <summary>
	/// Every branch exports to a temp file in TempFolder named after the current tick count,
	/// deletes any existing target, moves the temp file into place and adds the target to eInf. Any
	/// exception inside a branch's try becomes a LayoutException. An unknown attType returns
	/// without writing or attaching anything.
	/// </summary>
	private void DoExport(PrintDef pd, rensaFen.Email.EmailInfo eInf, LayoutHelper.FaxDefinition faxDef, string fileName, Document d)
	{
		switch (pd.attType)
		{
		case "P":
		{
			PdfExportFilter pdfExportFilter = new PdfExportFilter();
			try
			{
				// Empty quality and res leave the filter's defaults in place. Any given value, for
				// example quality "80", switches off keeping the original image resolution and
				// quality.
				if (pd.quality != "")
				{
					int imageQuality;
					if (!int.TryParse(pd.quality, out imageQuality))
					{
						throw new LayoutException("Error in pdf - Export : Imagequality must be numeric!");
					}
					pdfExportFilter.KeepOriginalImageResolutionAndQuality = false;
					pdfExportFilter.ImageQuality = imageQuality;
				}
				if (pd.res != "")
				{
					int imageResolution;
					if (!int.TryParse(pd.res, out imageResolution))
					{
						throw new LayoutException("Error in pdf - Export : Imageresolution must be numeric!");
					}
					pdfExportFilter.KeepOriginalImageResolutionAndQuality = false;
					pdfExportFilter.ImageResolution = imageResolution;
				}
				// The extension is added only when it is missing. For example, "C:\E\a" becomes
				// "C:\E\a.pdf", while "C:\E\a.pdf" stays as it is.
				if (!fileName.EndsWith(".pdf"))
				{
					fileName += ".pdf";
				}
				// Writing to a temp file first means an existing target is replaced only after the
				// export has finished without throwing.
				string tempFile = Globals.TempFolder + DateTime.Now.Ticks.ToString() + ".pdf";
				pdfExportFilter.Export(d, tempFile, false);
				pdfExportFilter.Dispose();
				pdfExportFilter = null;
				File.Delete(fileName);
				this.MoveFile(tempFile, fileName);
				eInf.AddAttachment(fileName);
			}
			catch (Exception ex)
			{
				Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.WARNING);
				// This is the only branch that logs the exception and passes the full exception
				// text, including the stack trace, into the LayoutException.
				throw new LayoutException("Error in pdf - Export : " + ex.ToString());
			}
			break;
		}
		case "X":
		{
			ExcelExportFilter excelExportFilter = new ExcelExportFilter();
			try
			{
				if (!fileName.EndsWith(".xls"))
				{
					fileName += ".xls";
				}
				string tempFile = Globals.TempFolder + DateTime.Now.Ticks.ToString() + ".xls";
				excelExportFilter.Export(d, tempFile, false);
				excelExportFilter.Dispose();
				excelExportFilter = null;
				File.Delete(fileName);
				this.MoveFile(tempFile, fileName);
				eInf.AddAttachment(fileName);
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in pdf - Export : " + ex.Message);
			}
			break;
		}
		case "R":
		{
			RtfExportFilter rtfExportFilter = new RtfExportFilter();
			try
			{
				// For RTF, the quality field is read as a float and used as the filter's Accuracy.
				if (pd.quality != "")
				{
					float accuracy;
					if (!float.TryParse(pd.quality, out accuracy))
					{
						throw new LayoutException("Error in rtf - Export : Accuracy must be numeric!");
					}
					rtfExportFilter.Accuracy = accuracy;
				}
				if (!fileName.EndsWith(".rtf"))
				{
					fileName += ".rtf";
				}
				string tempFile = Globals.TempFolder + DateTime.Now.Ticks.ToString() + ".rtf";
				rtfExportFilter.Export(d, tempFile, false);
				rtfExportFilter.Dispose();
				rtfExportFilter = null;
				File.Delete(fileName);
				this.MoveFile(tempFile, fileName);
				eInf.AddAttachment(fileName);
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in rtf - Export : " + ex.Message);
			}
			break;
		}
		case "T":
		{
			TiffExportFilter tiffExportFilter = new TiffExportFilter();
			try
			{
				if (pd.res != "")
				{
					int imageResolution;
					if (!int.TryParse(pd.res, out imageResolution))
					{
						throw new LayoutException("Error in tif - Export : Imageresolution must be numeric (for example 200 DPI)!");
					}
					tiffExportFilter.ImageResolution = imageResolution;
				}
				if (!fileName.EndsWith(".tif"))
				{
					fileName += ".tif";
				}
				string tempFile = Globals.TempFolder + DateTime.Now.Ticks.ToString() + ".tif";
				tiffExportFilter.Export(d, tempFile, false);
				tiffExportFilter.Dispose();
				tiffExportFilter = null;
				File.Delete(fileName);
				this.MoveFile(tempFile, fileName);
				eInf.AddAttachment(fileName);
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in tif - Export : " + ex.Message);
			}
			break;
		}
		case "G":
		{
			GifExportFilter gifExportFilter = new GifExportFilter();
			try
			{
				if (pd.res != "")
				{
					int imageResolution;
					if (!int.TryParse(pd.res, out imageResolution))
					{
						throw new LayoutException("Error in tif - Export : Imageresolution must be numeric (for example 200 DPI)!");
					}
					gifExportFilter.ImageResolution = imageResolution;
				}
				// Multi-page images are expected as one temp file per page with suffixes _1 to _n.
				// For example, three pages become name_1.gif, name_2.gif and name_3.gif, while a
				// single page keeps name.gif with no suffix.
				string tempBase = Globals.TempFolder + DateTime.Now.Ticks.ToString();
				string tempFile = tempBase + ".gif";
				gifExportFilter.Export(d, tempFile, false);
				gifExportFilter.Dispose();
				gifExportFilter = null;
				for (int i = 1; i <= d.Pages.Count; i++)
				{
					string suffix = "";
					if (d.Pages.Count > 1)
					{
						suffix = "_" + i.ToString();
					}
					File.Delete(fileName + suffix + ".gif");
					File.Move(tempBase + suffix + ".gif", fileName + suffix + ".gif");
					eInf.AddAttachment(fileName + suffix + ".gif");
				}
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in gif - Export : " + ex.Message);
			}
			break;
		}
		case "E":
		{
			EmfExportFilter emfExportFilter = new EmfExportFilter();
			try
			{
				string tempBase = Globals.TempFolder + DateTime.Now.Ticks.ToString();
				string tempFile = tempBase + ".emf";
				emfExportFilter.Export(d, tempFile, false);
				emfExportFilter.Dispose();
				emfExportFilter = null;
				for (int i = 1; i <= d.Pages.Count; i++)
				{
					string suffix = "";
					if (d.Pages.Count > 1)
					{
						suffix = "_" + i.ToString();
					}
					File.Delete(fileName + suffix + ".emf");
					this.MoveFile(tempBase + suffix + ".emf", fileName + suffix + ".emf");
					eInf.AddAttachment(fileName + suffix + ".emf");
				}
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in emf - Export : " + ex.Message);
			}
			break;
		}
		case "J":
		{
			JpgExportFilter jpgExportFilter = new JpgExportFilter();
			// Unlike the other branches, quality and resolution are checked before the try, so
			// their LayoutException propagates without being wrapped.
			if (pd.quality != "")
			{
				int quality;
				if (!int.TryParse(pd.quality, out quality))
				{
					throw new LayoutException("Error in jpg - Export : Imagequality must be numeric!");
				}
				jpgExportFilter.Quality = quality;
			}
			if (pd.res != "")
			{
				int imageResolution;
				if (!int.TryParse(pd.res, out imageResolution))
				{
					throw new LayoutException("Error in jpg - Export : Imageresolution must be numeric!");
				}
				jpgExportFilter.ImageResolution = imageResolution;
			}
			try
			{
				string tempBase = Globals.TempFolder + DateTime.Now.Ticks.ToString();
				string tempFile = tempBase + ".jpg";
				jpgExportFilter.Export(d, tempFile, false);
				jpgExportFilter.Dispose();
				jpgExportFilter = null;
				for (int j = 1; j <= d.Pages.Count; j++)
				{
					string suffix = "";
					if (d.Pages.Count > 1)
					{
						suffix = "_" + j.ToString();
					}
					File.Delete(fileName + suffix + ".jpg");
					this.MoveFile(tempBase + suffix + ".jpg", fileName + suffix + ".jpg");
					eInf.AddAttachment(fileName + suffix + ".jpg");
				}
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in jpg - Export : " + ex.Message);
			}
			break;
		}
		case "B":
		{
			BitmapExportFilter bitmapExportFilter = new BitmapExportFilter();
			if (pd.res != "")
			{
				int imageResolution;
				if (!int.TryParse(pd.res, out imageResolution))
				{
					throw new LayoutException("Error in bmp - Export : Imageresolution must be numeric!");
				}
				bitmapExportFilter.ImageResolution = imageResolution;
			}
			// For bitmaps, the quality field is a brightness threshold in percent. An empty value
			// or 0 leaves the pages as the filter wrote them.
			int brightness = 0;
			if (pd.quality != "" && !int.TryParse(pd.quality, out brightness))
			{
				throw new LayoutException("Error in bmp - Export : Brightness must be numeric!");
			}
			try
			{
				string tempBase = Globals.TempFolder + DateTime.Now.Ticks.ToString();
				string tempFile = tempBase + ".bmp";
				bitmapExportFilter.Export(d, tempFile, false);
				bitmapExportFilter.Dispose();
				bitmapExportFilter = null;
				for (int k = 1; k <= d.Pages.Count; k++)
				{
					string suffix = "";
					if (d.Pages.Count > 1)
					{
						suffix = "_" + k.ToString();
					}
					// A positive threshold converts each page to 1 bit per pixel and writes it
					// over its temp file before the move. To1bpp disposes the loaded bitmap, which
					// releases the file so it can be overwritten.
					if (brightness > 0)
					{
						Bitmap bitmap = new Bitmap(tempBase + suffix + ".bmp");
						bitmap = this.To1bpp(bitmap, brightness, faxDef.IsLandscape);
						bitmap.Save(tempBase + suffix + ".bmp", ImageFormat.Bmp);
					}
					File.Delete(fileName + suffix + ".bmp");
					this.MoveFile(tempBase + suffix + ".bmp", fileName + suffix + ".bmp");
					eInf.AddAttachment(fileName + suffix + ".bmp");
				}
			}
			catch (Exception ex)
			{
				throw new LayoutException("Error in bmp - Export : " + ex.Message);
			}
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Finds each "{@@" and the next "}" and replaces every occurrence of that whole marker either
	/// with its trimmed inner text or, when replaceEmpty is true, with nothing. For example, "Offer
	/// {@@ Ref }" gives "Offer Ref" or "Offer " respectively. A null or empty subject is returned
	/// unchanged.
	/// </summary>
	private string PreserveFixText(string subject, bool replaceEmpty)
	{
		string source = subject;
		string oldValue = "";
		string fixText = "";
		string result = source;
		if (!string.IsNullOrEmpty(source))
		{
			int position = 0;
			while (position < source.Length && position >= 0)
			{
				int start = source.IndexOf("{@@", position);
				int end = -1;
				if (start == -1)
				{
					break;
				}
				// An opening "{@@" without a following "}" sets position to -1, which ends the
				// scan and leaves the rest of the text unchanged.
				end = source.IndexOf("}", start);
				if (end != -1)
				{
					oldValue = source.Substring(start, end - start + 1);
					fixText = oldValue.Replace("{@@", "").Replace("}", "").Trim();
					if (replaceEmpty)
					{
						result = result.Replace(oldValue, "");
					}
					else
					{
						result = result.Replace(oldValue, fixText);
					}
				}
				position = end;
			}
		}
		return result;
	}

	/// <summary>
	/// Any existing destination is deleted first, because File.Move fails when the destination file
	/// already exists.
	/// </summary>
	private void MoveFile(string source, string dest)
	{
		if (File.Exists(dest))
		{
			File.Delete(dest);
		}
		File.Move(source, dest);
	}

	/// <summary>
	/// Redraws the page into a 32-bit bitmap and then builds a 1-bit bitmap in which only pixels
	/// brighter than brightness / 100 get their bit set. For landscape pages, the image is rotated
	/// 90 degrees counter-clockwise so the output is upright. For example, a 2200 by 1700 source
	/// becomes 1700 by 2200.
	/// </summary>
	private Bitmap To1bpp(Bitmap bm, int brightness, bool isLandscape)
	{
		Bitmap image;
		if (isLandscape)
		{
			image = new Bitmap(bm.Height, bm.Width, PixelFormat.Format32bppPArgb);
		}
		else
		{
			image = new Bitmap(bm.Width, bm.Height, PixelFormat.Format32bppPArgb);
		}
		Graphics graphics = Graphics.FromImage(image);
		if (isLandscape)
		{
			// The translation by the source width, followed by the -90 degree rotation, maps
			// source point (x, y) to (y, width - x), which keeps the rotated image inside the new
			// canvas.
			graphics.TranslateTransform(0f, (float)bm.Width);
			graphics.RotateTransform(-90f);
		}
		graphics.DrawImage(bm, new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height), 0, 0, bm.Width, bm.Height, GraphicsUnit.Pixel);
		// The source bitmap is disposed here, so the caller must not use it after the call and
		// must keep only the returned bitmap.
		bm.Dispose();
		graphics.Dispose();
		bm = image;
		BitmapData sourceData = bm.LockBits(new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadOnly, bm.PixelFormat);
		Bitmap result = new Bitmap(bm.Width, bm.Height, PixelFormat.Format1bppIndexed);
		BitmapData resultData = result.LockBits(new System.Drawing.Rectangle(0, 0, result.Width, result.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
		for (int i = 0; i < bm.Height; i++)
		{
			for (int j = 0; j < bm.Width; j++)
			{
				// Each row starts at i times Stride, and each pixel takes 4 bytes stored as blue,
				// green, red, alpha, which is why red is read at +2 and blue at +0. For example, a
				// Stride of 6800 at row 2, column 3 gives offset 13612.
				int offset = i * sourceData.Stride + j * 4;
				Color color = Color.FromArgb((int)Marshal.ReadByte(sourceData.Scan0, offset + 2), (int)Marshal.ReadByte(sourceData.Scan0, offset + 1), (int)Marshal.ReadByte(sourceData.Scan0, offset));
				// Bits are only ever set, so pixels at or below the threshold keep the new
				// bitmap's initial value. For example, a brightness of 50 sets every pixel whose
				// HSL brightness exceeds 0.5.
				if (color.GetBrightness() > (float)brightness / 100f)
				{
					this.SetIndexedPixel(j, i, resultData, true);
				}
			}
		}
		bm.UnlockBits(sourceData);
		result.UnlockBits(resultData);
		return result;
	}

	/// <summary>
	/// Sets or clears one pixel in a 1-bit-per-pixel buffer, where the leftmost pixel is the
	/// highest bit of each byte. For example, x = 10 on row y touches byte y * Stride + 1 with mask
	/// 128 &gt;&gt; 2 = 32.
	/// </summary>
	protected void SetIndexedPixel(int x, int y, BitmapData bmd, bool pixel)
	{
		int index = y * bmd.Stride + (x >> 3);
		byte value = Marshal.ReadByte(bmd.Scan0, index);
		byte mask = (byte)(128 >> (x & 7));
		if (pixel)
		{
			value |= mask;
		}
		else
		{
			// XOR with 255 inverts the mask, so only this pixel's bit is cleared and the other
			// seven pixels in the byte keep their values.
			value &= (byte)(mask ^ byte.MaxValue);
		}
		Marshal.WriteByte(bmd.Scan0, index, value);
	}

	/// <summary>
	/// Replaced for each entry that has a definition. It holds that entry's print orders.
	/// </summary>
	private OrderCopyPrinter ocp;

	/// <summary>
	/// The layout of the print order currently being processed. A new one is loaded for each order.
	/// </summary>
	private Layout layout;

	/// <summary>
	/// The DocEntry from the first layout parameters that contained one. It stays 0 if none did.
	/// </summary>
	private int docEntry;

	private bool isDraft;

	/// <summary>
	/// Set by the first entry carrying AttGroup and never cleared during the run, so every later
	/// entry is treated as grouped.
	/// </summary>
	private bool hasGroup;

	/// <summary>
	/// Set by the first Email-mode entry carrying the file-group parameter. Like hasGroup, it stays
	/// set for the rest of the run.
	/// </summary>
	private bool hasFileGroup;

	/// <summary>
	/// Emails queued for the current group, in entry order. The first one becomes the merged mail.
	/// </summary>
	private ArrayList eInfList;

	private ArrayList mailModeList;

	private ArrayList formTypeList;

	private ArrayList htList;
}
