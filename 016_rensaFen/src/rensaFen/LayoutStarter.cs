/*
 * Opens a stored report layout for design or, on request, only works out which of its queries the
 * layout uses. DesignerThreadStart loads the layout and fills its parameters through a
 * PrintdefResolver in design mode. It then prepares the data and either writes the used-table list
 * back, hands off to an external report, or shows the report designer and blocks until it closes.
 * The designer is created, shown and disposed on the client's UI thread through OnUIThread when ui
 * is set, and on the calling thread otherwise. The file also holds the designer's data source
 * manager, a render site that gathers render errors into one message, and DataSourceResolver,
 * which scans layout XML text for table and relation names.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using GarteTo.Reporting;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data;
using System.Text;
using System.Management;

using GarteTo.Reporting.Rendering;
using System.Security.Cryptography;

using System.IO.Compression;

using TALLANIX.View;
using GarteTo.Framework.Serialization;
using System.Collections.Generic;
using System.Reflection.Emit;
using SwissAddonFramework.Language;
using rensaFen.Reporting;
using rensaFen;

/// <summary>
/// Holds the settings of one designer launch; the constructor stores the form, layout code, design
/// and optimize flags and form type, and DesignerThreadStart does the work.
/// </summary>
class LayoutStarter
{
	private const Int32 SW_HIDE = 0;
	private const Int32 SW_SHOWNORMAL = 1;
	private const Int32 SW_SHOWMINIMIZED = 2;
	private const Int32 SW_SHOWMAXIMIZED = 3;
	private const Int32 SW_SHOWNOACTIVATE = 4;
	private const Int32 SW_RESTORE = 9;
	private const Int32 SW_SHOWDEFAULT = 10;

	/// <summary>
	/// GetKeyState sets the high bit, making the Int16 negative, while the queried key is down;
	/// DesignerThreadStart uses that for key 0x11.
	/// </summary>
	[DllImport("user32.dll")]
	private static extern Int16 GetKeyState(int nVirtKey);
	[DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
	private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
	[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
	private static extern bool SetForegroundWindow(IntPtr hWnd);
	[DllImport("user32.dll", EntryPoint = "IsIconic")]
	private static extern bool IsIconic(IntPtr hWnd);
	[DllImport("user32.dll", EntryPoint = "IsZoomed")]
	private static extern bool IsZoomed(IntPtr hWnd);
	[DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
	private static extern IntPtr GetForegroundWindow();
	[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
	private static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);
	[DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
	private static extern IntPtr AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, int fAttach);



	private rensaFen.Layout l;
	private SAPbouiCOM.Form activeForm;
	private string layoutCode;
	private bool isDesign, useWizard, optimizeQueries;

	string formType = "";
	// The thread the client's events run on (Globals.PrepareLayoutThread): the designer window lives there.
	internal Control ui;

	public LayoutStarter(SAPbouiCOM.Form activeForm, string layoutCode, bool isDesign, bool useWizard, string formType, bool optimizeQueries)
	{
		this.formType = formType;
		this.activeForm = activeForm;
		this.layoutCode = layoutCode;
		this.isDesign = isDesign;
		this.optimizeQueries = optimizeQueries;
	}

	/// <summary>
	/// Runs the whole launch inside one try block; any exception is written to the debug log and
	/// shown in a SAP message box instead of leaving the method.
	/// </summary>
	public void DesignerThreadStart()
	{
		try
		{
			if (!optimizeQueries)
			{
				SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T("TALLANIX", "Open Layout"));
			}
			else
			{
				SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T("TALLANIX", "Optimize Queries..."), SwissAddonFramework.Messaging.StatusBar.MessageTime.Medium);
			}

			// Reset to empty at the start of each launch.
			rensaFen.Globals.B1ReportDataXML = "";
			#region load layout
			l = new rensaFen.Layout(layoutCode, isDesign, formType);

			// Holding key 0x11 while opening clears IsTemplate, so the read-only warning is
			// skipped and the designer's Save action stays visible.
			if (GetKeyState(0x11) < 0)
			{
				l.IsTemplate = false;
			}

			if (l.IsTemplate)
			{
				SwissAddonFramework.UI.Dialogs.MessageBox.Show(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "This is an read only system template. Changes can not be saved back!"), "Ok");
			}
			#endregion

			SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Before PrepareData...");
			// Parameters are read from the first entry of paramList. IsDesign is forced to "Y",
			// and FormType is filled from this launch only when the resolver left it empty.
			rensaFen.PrintdefResolver reso = new rensaFen.PrintdefResolver("Design");
			try
			{
				((rensaFen.FormParam)((Hashtable)reso.paramList[0])["IsDesign"]).paramVal = "Y";

				if (string.IsNullOrEmpty(((rensaFen.FormParam)((Hashtable)reso.paramList[0])["FormType"]).paramVal))
				{
					((rensaFen.FormParam)((Hashtable)reso.paramList[0])["FormType"]).paramVal = formType;
				}
				// PrepareData can throw AbortParamFormException, which ends the launch silently,
				// or AbortLayoutException, whose message is shown before the launch ends.
				l.PrepareData((Hashtable)reso.paramList[0], reso);
			}
			catch (AbortParamFormException a)
			{
				// Abort starting the report (so in case of a report event
				// script we don't open the designer).

				return;
			}
			catch (AbortLayoutException ae)
			{
				SwissAddonFramework.UI.Dialogs.MessageBox.Show("Layout aborted : " + ae.Message, "Ok");
				return;
			}


			#region Optimize Queries
			// In optimize mode the data is prepared but no designer opens. The used tables are
			// written back to the layout record and counted against the dataset's tables on the
			// status bar.
			if (optimizeQueries)
			{
				string queriesUsed = rensaFen.Logic.DataSourceResolver.ExtractQueriesFromTemplate(l.Code, l.LayoutData, l.DataSet);
				string splittedQueriesUsed = queriesUsed;
				int UsedQueries = splittedQueriesUsed.Split(',').Length;
				string msg = UsedQueries.ToString() + " out of " + l.DataSet.Tables.Count.ToString() + " queries are used in the layout...";
				SwissAddonFramework.Messaging.StatusBar.WriteSucess(msg);
				return;
			}
			#endregion // #region Optimize Queries

			// The report event gets the layout's code, description, dataset and parameters; if
			// ev.Cancel is true after StartReportEvent, the launch stops before anything is shown.
			LayoutHelper.ReportEvent.Definitions.DefinitionPos reportDefinition = new LayoutHelper.ReportEvent.Definitions.DefinitionPos(l.Code, null, l.Desc, l.DataSet, l.LDParams.Param, null);

			LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter param = new LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter(reso.GetSubmittedParamList(l.LDParams.P),0);

			LayoutHelper.ReportEvent.Definitions.General genDef = new LayoutHelper.ReportEvent.Definitions.General(reso.OrigFormType, param);

			LayoutHelper.ReportEvent.ReportEvent ev = new LayoutHelper.ReportEvent.ReportEvent(true, reso.LayoutMode, genDef, null, reportDefinition);

			LayoutHelper.ReportEvent.Definitions.ReportEventHandler.StartReportEvent(ev);

			// Check if some event script

			if (ev.Cancel)
				return;

			#region External Report
			// Check is external report
			if (l.IsDashBoard)
			{
				// Dashboard layouts are opened as an external report and never reach the designer.
				new TALLANIX.ExternalReport.ExternalReport().ExternalReportOpener_ExternalReport(l, reso, null, null);
				return;
			}
			#endregion
			#region winform
			// Only layouts that are not grid-only get the designer window; for a grid-only layout
			// this method does nothing further.
			if (!l.IsOnlyGrid)
			{
				System.Windows.Forms.Application.EnableVisualStyles();

				// Mono's X11 driver hangs a window on a second UI thread (its ScrollWindow waits for an
				// event the client's thread reads): with the client's UI thread at hand the designer is
				// made, shown and disposed there, and this thread waits until it closes.
				rensaFen.Designer.rensaFenDesigner designer = null;
				// closed is set by the designer's FormClosed event and is what this thread waits
				// on when the designer runs on the UI thread.
				System.Threading.ManualResetEvent closed = new System.Threading.ManualResetEvent(false);
				// Control.Invoke is synchronous, so designer is assigned before the following
				// lines read it.
				OnUIThread(delegate { designer = new rensaFen.Designer.rensaFenDesigner(l); designer.FormClosed += delegate { closed.Set(); }; });

				try
				{
					SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Before Designer.Show() ");
					// Save is hidden for templates, matching the read-only warning; after the key
					// override it stays visible.
					OnUIThread(delegate { designer.Designer.Actions["Save"].Visible = !l.IsTemplate; });
					
					// Without a UI thread, Application.Run runs a message loop here and returns
					// when the designer closes.
					if (ui == null)
						System.Windows.Forms.Application.Run(designer);
					else
					{
						OnUIThread(designer.Show);
						closed.WaitOne();
					}
				}
				finally
				{
					// Disposal is in finally and also runs on the UI thread, so the designer and
					// the ui control are released even if showing throws.
					OnUIThread(delegate
					{
						if (designer != null)
							designer.Dispose();
						if (ui != null)
							ui.Dispose();
					});
				}

				// Runs a collection and waits for pending finalizers after the designer is
				// disposed, then drops the layout and form references.
				GC.Collect();
				GC.WaitForPendingFinalizers();

				l = null;
				activeForm = null;
			}
			#endregion
		}
		catch (Exception ex)
		{
			SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Printhandler StartLayouter " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
			((SAPbouiCOM.IApplication)SwissAddonFramework.B1Connector.GetB1Connector().Application).MessageBox("zenterel Designer : Printhandler StartLayouter " + ex.Message, 1, "OK", "", "");
		}
	}

	/// <summary>Runs the call on the client's UI thread (ui), or here when there is none.</summary>
	void OnUIThread(MethodInvoker call)
	{
		if (ui == null)
			call();
		else
			ui.Invoke(call);
	}

	/// <summary>
	/// This is a plain text replace on serialized XML. Only the exact attribute text
	/// type="GarteTo.Reporting.DOM.DataBand" is rewritten.
	/// </summary>
	string ReplaceType(StringBuilder sb)
	{
		// Changes the builder in place, then returns its whole text.
		sb.Replace("type=\"GarteTo.Reporting.DOM.DataBand\"", "type=\"rensaFen.Reporting.AdvancedDataBand\"");
		return sb.ToString();
	}

	/// <summary>
	/// Swaps plain data bands for the advanced band class by writing the document to XML, replacing
	/// the type text and reading it back as a new Document; if the read object is not a Document,
	/// the as cast yields null.
	/// </summary>
	GarteTo.Reporting.DOM.Document ReplaceType(GarteTo.Reporting.DOM.Document doc)
	{
		StringBuilder sb = new StringBuilder();
		using (StringWriter textWriter = new StringWriter(sb))
			XSerializationManager.Write(doc, textWriter);
		using (StringReader sr = new StringReader(ReplaceType(sb)))
			return XSerializationManager.Read(sr) as GarteTo.Reporting.DOM.Document;
	}

	class B1ReportDesigner :
		GarteTo.Reporting.Designer.IReportDesignerService
	{

		GarteTo.Reporting.Data.IDataSourceManager
			dataSourceManager;
		GarteTo.Reporting.Components.ReportManager rm;
		GarteTo.Reporting.Components.ReportSlot rs;
		GarteTo.Reporting.DOM.ReportControl rc;
		#region IReportDesignerService Members

		public B1ReportDesigner(GarteTo.Reporting.Data.IDataSourceManager dataSourceManager, GarteTo.Reporting.Components.ReportManager rm, GarteTo.Reporting.Components.ReportSlot rs)
		{
			this.dataSourceManager = dataSourceManager;
		}
		public void AddCommand(GarteTo.Reporting.CommandModel.Command command)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public GarteTo.Reporting.DOM.Page CurrentPage
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public GarteTo.Reporting.Data.IDataSourceManager DataSourceManager
		{
			get
			{
				return dataSourceManager;
			}
			set
			{
			}
		}

		public GarteTo.Reporting.DOM.Document Document
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public void ObjectBindingChanged(object component, string name, string oldValue, string newValue)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ObjectPropertyChanged(object component, string name, object oldValue, object newValue)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public GarteTo.Reporting.DOM.ReportControl ReportControl
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public GarteTo.Reporting.Components.IReportSource ReportSource
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}
		#endregion

		#region IServiceProvider Members

		public object GetService(Type serviceType)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region IMeasureUnitService Members

		public GarteTo.Framework.Drawing.Unit MeasureUnit
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion
	}

	/// <summary>
	/// Serves the layout's three data sets to the report engine under fixed names.
	/// </summary>
	class B1ReportDesignerDataSourceManager :
		GarteTo.Reporting.Data.IDataSourceManager
	{
		rensaFen.Layout l;
		public B1ReportDesignerDataSourceManager(rensaFen.Layout l)
		{
			this.l = l;
		}

		#region IDataSourceManager Members

		public object GetDataSource(string name)
		{
			// Names are compared exactly: B1_Form gives FormData, B1_Data the DataSet, LD the
			// LDParams, and any other name null.
			if (name == "B1_Form")
				return l.FormData;
			else
			if (name == "B1_Data")
				return l.DataSet;
			else
			if (name == "LD")
				return l.LDParams;
			else
				return null;
		}

		public object[] GetDataSources()
		{
			return new object[]{
								   l.FormData,
								   l.DataSet,
								   l.LDParams};
		}

		/// <summary>
		/// Same order as GetDataSources, so index i of both arrays refers to one source.
		/// </summary>
		public string[] GetKnownDataSourceNames()
		{
			return new string[]{
								   "B1_Form","B1_Data", "LD"};
		}

		#endregion
	}

}



namespace rensaFen
{
	namespace Viewer
	{

		using System;
		using System.Collections;
		using System.Windows.Forms;
		using GarteTo.Reporting.DOM;
		using GarteTo.Reporting.Components;
		using GarteTo.Reporting.Rendering;
		using GarteTo.Reporting.Data;

		/// <summary>
		/// Render site used by the designer. It opens no progress window of its own, uses
		/// LayoutHelper's spinning indicator unless ShowStatus is X, and gathers render error text
		/// to show once when rendering ends.
		/// </summary>
		public class DesignerRenderSiteNoProgress : IRenderSite
		{
			private System.Windows.Forms.Form progressForm;
			private string exception;


			private IReportSource source;
			private int count;

			public IReportSource Source
			{
				get
				{
					return source;
				}
			}

			/// <summary>
			/// Messages already gathered, stored as keys; entries are never removed, so
			/// HandleException gathers each text at most once for the life of the render site, even
			/// across renders.
			/// </summary>
			System.Collections.Hashtable errorFields = new System.Collections.Hashtable();

			public DesignerRenderSiteNoProgress(IReportSource source)
			{
				this.source = source;
			}

			#region IRenderSite Members

			public event System.EventHandler CancelRender;

			/// <summary>
			/// A document with no pages is treated like no document: the source's Document is set
			/// to null before OnRenderCompleted is raised.
			/// </summary>
			public void DocumentCompleted(Document document)
			{

				if (document != null && ((ICollection)document.Pages).Count > 0)
				{
					this.source.Document = document;
				}
				else
				{
					this.source.Document = null;
				}

				this.source.OnRenderCompleted();
			}

			/// <summary>
			/// DataNavigationException is ignored. Other exceptions become a newline, the message,
			/// a newline and the inner message, with a hint added for an inner
			/// InvalidCastException. Each distinct text is gathered once, and ApplicationExceptions
			/// also go to the status bar.
			/// </summary>
			public void HandleException(Exception e)
			{
				if (!(e is DataNavigationException))
				{
					string detailsMessage = "";

					if (e.InnerException != null)
					{
						detailsMessage = e.InnerException.Message;

						if (e.InnerException is InvalidCastException)
						{
							detailsMessage += "\nHint: Use Data(.. instead of GetData(..";
						}
					}

					string message = "\n" + e.Message + "\n" + detailsMessage;

					if (!errorFields.Contains(message))
					{
						errorFields.Add(message, "");
						exception += message;
                        if (e is ApplicationException)
                        {
                            SwissAddonFramework.Messaging.StatusBar.WriteWarning(e.Message + "\n" + detailsMessage, SwissAddonFramework.Messaging.StatusBar.MessageTime.Medium);
                        }
					}
				}


			}

			/// <summary>
			/// Stops the spinner unless ShowStatus is X, then shows all gathered text in one
			/// message box when any was gathered.
			/// </summary>
			public void ProgressEnd()
			{
				if (Config.ShowStatus != "X")
				{
					LayoutHelper.View.ProgressForm.StopIndicate();
				}

				if (exception != "")
				{
					MessageBox.Show(exception, "Render Messages");

				}
			}

			public void ProgressStart()
			{
				if (Config.ShowStatus != "X")
				{
					LayoutHelper.View.ProgressForm.SetSpinningIndicator();
				}

				// The gathered text starts empty for each render.
				exception = "";
			}

			/// <summary>
			/// Appends the message and inner message unless that exact text is already a key in
			/// errorFields.
			/// </summary>
			public void ShowError(System.Exception e)
			{
				string detailsMessage = "";

				if (e.InnerException != null)
				{
					detailsMessage = "\n" + e.InnerException.Message;
				}

				string message = "\n" + e.Message + detailsMessage;

				if (!errorFields.Contains(message))
				{
					exception += message;
				}
			}

			public void ShowProgress(string state, string subState)
			{

			}

			#endregion

			#region IRenderSite Members


			public bool HandleRenderingException(Exception e)
			{
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(e.Message, "Ok");
				return true;
			}

			#endregion

			#region IRenderSite Members


			/// <summary>
			/// A cancel is turned into a CancelException carrying a designer debug text.
			/// </summary>
			public void NotifyCancelRendering()
			{
				throw new CancelException("Designer Debug Info: " + "The rendering was user canceled" + " (for example by Engine.CancelRender() - Script).");
			}

			#endregion
		}
	}
}

namespace rensaFen
{
	namespace Logic
	{
		using System;
		using System.Collections;
		using System.Data;
		using System.Text;
		using LayoutHelper;

		/// <summary>
		/// Finds which dataset tables a layout refers to by searching its XML as plain text rather
		/// than parsing it.
		/// </summary>
		internal class DataSourceResolver
		{
			Hashtable validTablesPerLayout = new Hashtable();

			public DataSourceResolver()
			{

			}

			public static string ExtractQueriesFromTemplate(string layoutCode, string layoutXML, DataSet b1Data)
			{
				try
				{
					// All whitespace is removed and the text lowercased, so b1_Data. Orders and
					// b1_data.orders both become b1_data.orders before searching.
					StringBuilder parsedXML = new StringBuilder(layoutXML.Length);
					for (int i = 0; i < layoutXML.Length; i++)
					{
						char curChar = layoutXML[i];
						if (!Char.IsWhiteSpace(curChar))
							parsedXML.Append(curChar);
					}

					layoutXML = parsedXML.ToString().ToLower();

					int startPos;
					Hashtable tablesFound = new Hashtable();



					#region Datafunctions with variables in apostrophs

					// Starting at -1 makes the first IndexOf search from 0; each later search
					// starts one past the previous hit.
					startPos = -1;

					while (startPos < (layoutXML.Length - 1))
					{
						// 14 is the length of &quot;b1_data. so, for example,
						// &quot;b1_data.orders&quot; yields "orders".
						startPos = layoutXML.IndexOf("&quot;b1_data.", startPos + 1);

						if (startPos < 0)
						{
							break;
						}

						int endPos = layoutXML.IndexOf("&quot;", startPos + 14);
						if (endPos >= 0)
						{
							// Each dot-separated part counts as a table if the dataset has one of
							// that name, otherwise as a relation whose parent and child tables are
							// added; a part matching neither adds nothing.
							string tableName = layoutXML.Substring(startPos + 14, endPos - (startPos + 14));
							// Could be also "Master.Detail..."
							string[] usedDataset = tableName.Split('.');
							for (int i = 0; i < usedDataset.Length; i++)
							{
								if (b1Data.Tables.Contains(usedDataset[i]))
								{
									if (!tablesFound.Contains(usedDataset[i]))
									{
										tablesFound.Add(usedDataset[i], "");
									}
								}
								else
								{
									AddTablesInRelations(usedDataset[i], b1Data, tablesFound);
								}
							}
						}
					}

					#endregion

					#region Datafunctions with variables in quotation marks

					startPos = -1;

					while (startPos < (layoutXML.Length - 1))
					{
						// Same scan for plain double quotes; 9 is the length of "b1_data., so
						// "b1_data.orders" yields orders.
						startPos = layoutXML.IndexOf("\"b1_data.", startPos + 1);

						if (startPos < 0)
						{
							break;
						}

						int endPos = layoutXML.IndexOf("\"", startPos + 9);
						if (endPos >= 0)
						{
							string tableName = layoutXML.Substring(startPos + 9, endPos - (startPos + 9));
							// Could be also "Master.Detail..."
							string[] usedDataset = tableName.Split('.');
							for (int i = 0; i < usedDataset.Length; i++)
							{
								if (b1Data.Tables.Contains(usedDataset[i]))
								{
									if (!tablesFound.Contains(usedDataset[i]))
									{
										tablesFound.Add(usedDataset[i], "");
									}
								}
								else
								{
									AddTablesInRelations(usedDataset[i], b1Data, tablesFound);
								}
							}

						}
					}

					#endregion

					#region variables in DataBand

					ArrayList dataBandNames = new ArrayList();



                    // Both the advanced and the plain data band type attributes are searched, in
                    // lowercase to match the flattened text.
                    foreach (string dataBandType in new string[] { "type=\"rensafen.reporting.advanceddataband\"", "type=\"garteto.reporting.dom.databand\"" })
                    {
						startPos = -1;

						while (startPos < (layoutXML.Length - 1))
						{
							startPos = layoutXML.IndexOf(dataBandType, startPos + 1);

							if (startPos < 0)
							{
								break;
							}

							// The band's name is the first name="..." after the type attribute; 6
							// is the length of name=", so name="band1" yields band1. The next type
							// search continues from that name.
							startPos = layoutXML.IndexOf("name=\"", startPos + 1);
							if (startPos >= 0)
							{
								int endPos = layoutXML.IndexOf("\"", startPos + 7);
								if (endPos >= 0)
								{
									string result = layoutXML.Substring(startPos + 6, endPos - (startPos + 6));
									dataBandNames.Add(result);
								}
							}
						}
					}

					foreach (string dataBandName in dataBandNames)
					{
						startPos = -1;

						while (startPos < (layoutXML.Length - 1))
						{
							// 7 is the length of (&quot; so band1(&quot;rel.field&quot; yields
							// "rel.field". The last segment is skipped, and the others are treated
							// only as relation names.
							startPos = layoutXML.IndexOf(dataBandName + "(&quot;", startPos + 1);

							if (startPos < 0)
							{
								break;
							}

							// Searching from just past the band name and (&quot; makes the found
							// &quot; the one that closes the argument.
							int endPos = layoutXML.IndexOf("&quot;", startPos + 7 + dataBandName.Length);
							if (endPos >= 0)
							{
								string result = layoutXML.Substring(startPos + 7 + dataBandName.Length, endPos - (startPos + 7 + dataBandName.Length));
								// Only results with a dot count:
								// band1(&quot;orders_lines.itemcode&quot; looks up orders_lines as
								// a relation, and a result without a dot adds nothing.
								if (result.Contains("."))
								{
									string[] tableNames = result.Split('.');
									for (int i = 0; i < tableNames.Length - 1; i++)
									{
										AddTablesInRelations(tableNames[i], b1Data, tablesFound);
									}

								}
							}
						}
					}


					#endregion

					// Hashtable key order is not defined, so the order of names in the list is not
					// fixed.
					StringBuilder queriesLoaded = new StringBuilder();
					foreach (string usedTable in tablesFound.Keys)
					{
						queriesLoaded.Append(usedTable + ",");
					}

					string optLayoutCode = "UPDATE [@TALLANIX_LAYOUT] SET [U_UsedTables] = '" + EscapeQuote(queriesLoaded.ToString()) + "' WHERE [Code] = '" + EscapeQuote(layoutCode) + "'";
					QueryUtils.ExecuteNonQuery(optLayoutCode, true);

					return queriesLoaded.ToString();
				}
				#region Errorhandling
				catch (Exception ex)
				{
					SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer: Error extracting tablenames in datasourceresolver : " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
					string optLayoutCode = "UPDATE [@TALLANIX_LAYOUT] SET [U_UsedTables] = '', [U_OptimizeQ] = 'N' WHERE [Code] = '" + EscapeQuote(layoutCode) + "'";
					QueryUtils.ExecuteNonQuery(optLayoutCode, true);
				}
				#endregion

				return "";
			}

			// Search Datarelations.
			// If a datarelation is defined, the tables of the relationship are added.
			private static void AddTablesInRelations(string relationName, DataSet b1Data, Hashtable tablesFound)
			{
				// Nothing is added when the name is not a relation; parent and child names are
				// lowercased to match the keys taken from the flattened XML.
				if (b1Data.Relations.Contains(relationName))
				{
					DataRelation relation = b1Data.Relations[relationName];
					string tableName = relation.ParentTable.TableName.ToLower();
					if (!tablesFound.Contains(tableName))
					{
						tablesFound.Add(tableName, "");
					}

					tableName = relation.ChildTable.TableName.ToLower();
					if (!tablesFound.Contains(tableName))
					{
						tablesFound.Add(tableName, "");
					}
				}
			}

			/// <summary>
			/// Same quote doubling as in SelectGrid, used for the table list and layout code in the
			/// UPDATE statements.
			/// </summary>
			private static string EscapeQuote(string value)
			{
				return value == null ? null : value.Replace("'", "''");
			}

		}
	}
}
