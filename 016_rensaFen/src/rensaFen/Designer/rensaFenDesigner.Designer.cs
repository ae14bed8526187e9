using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.View;
using SwissAddonFramework.Messaging;
using LayoutHelper;

using GarteTo.Reporting.Export.Pdf;

// Das SAP Druckformular (TALLANIX)
namespace rensaFen.Designer
{
	/// <summary>
	/// Summary description for form1.
	/// </summary>
	public class rensaFenDesigner : GarteTo.Reporting.Designer.DesignerForm
	{
		private Layout l = null;
		public GarteTo.Reporting.Components.ReportManager reportManager;
		public GarteTo.Reporting.Components.InlineReportSlot reportSlot;
		public GarteTo.Reporting.Components.InlineReportSlot savedSlot;
		private GarteTo.Reporting.View.ReportViewer reportViewer1;
		private GarteTo.Reporting.Components.ReportManager reportManager1;
		private System.ComponentModel.IContainer components;
		
		private string tmpfilename;
		private System.Threading.Timer saver = null;

		/// <summary>
		/// Datasource for the Preview Datasource
		/// </summary>
		private object[] ds;
		/// <summary>
		/// The Datasource Names
		/// </summary>
		private string[] dn;

		/// <summary>
		/// To prevent window destroying while saving 
		/// we'll use this switch
		/// </summary>
		public bool isSaving;

		private GarteTo.Reporting.DOM.Design.DataSourceTreeView dataView;
		private GarteTo.Reporting.DOM.Design.DataSourceTreeView dataView2;

		static rensaFenDesigner()
		{

		}
		
		public rensaFenDesigner(Layout l)
		{
			try
			{
				SwissAddonFramework.Messaging.Debug.WLine((object)"zenterel Designer : Before LayoutHelper Load...");
				
				LayoutHelper.LD.LoadLD(SwissAddonFramework.Utils.SQL.ConnectionString);


				//Bugfix: No default Name for new Templates
				l.LDParams.Param.Tables["SysPar"].Rows[0]["PrintDefCode"]="";
				l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefCode"]=l.Code;
				l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefName"]=l.Desc;
				l.LDParams.Param.Tables["SysPar"].Rows[0]["LayoutDefVersion"]=l.LayoutVersion;

				this.l = l;
				this.components   = new Container();
				this.reportManager   = new GarteTo.Reporting.Components.ReportManager(components);
				this.reportSlot      = new GarteTo.Reporting.Components.InlineReportSlot(components);
				SwissAddonFramework.Messaging.Debug.WLine((object)"zenterel Designer : Before Prepare Report...");
				Globals.PrepareReportDesign(this.reportManager,this.reportSlot,l);
				this.savedSlot = this.reportSlot;
				this.isSaving = false;
				this.Designer.DataSourceManager = this.reportManager.DataSources;
				try
				{
          this.Designer.AttachDocument((ReportSlot)this.reportSlot, this.reportSlot.LoadReport());
				}
				catch (Exception loadException)
				{
          System.Windows.Forms.MessageBox.Show(loadException.Message, "Layout Attach Error");
          this.Designer.AttachDocument((ReportSlot)this.reportSlot, (GarteTo.Reporting.DOM.Document)null);
				}
				SwissAddonFramework.Messaging.Debug.WLine((object)"zenterel Designer : After Attaching Document...");

				this.FormClosing+=new FormClosingEventHandler(f_FormClosing);
				GarteTo.Reporting.Designer.ReportDesigner.RequestCodeSnippets+=new EventHandler<GarteTo.Reporting.Designer.RequestCodeSnippetsEventArgs>(this.ReportDesigner_RequestCodeSnippets);
				
				this.Designer.Actions["Preview"].Executing+=new GarteTo.Reporting.Windows.Forms.Action.ExecutingEventHandler(Preview);
				this.Designer.Actions["Save"].Executing   +=new GarteTo.Reporting.Windows.Forms.Action.ExecutingEventHandler(Save);


				reportManager.ResolveSubReport += new ResolveSubReportEventHandler(manager_ResolveSubReport);

				//Autosave-Timer intitialisieren
				DateTime dtNow = DateTime.Now;	
				tmpfilename = Globals.TempFolder+@"backups\"+l.Desc+dtNow.Year.ToString("0000")+dtNow.Month.ToString("00")+dtNow.Day.ToString("00")+dtNow.Hour.ToString("00")+dtNow.Minute.ToString("00")+dtNow.Second.ToString("00")+".xml";
				SwissAddonFramework.Messaging.Debug.WLine((object)tmpfilename);  
				saver = new System.Threading.Timer(new System.Threading.TimerCallback(AutoSave),null,0,60000);
				this.Shown+=new EventHandler(rensaFenDesigner_Shown);
			}
			catch (Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message);
			}
		}

		void rensaFenDesigner_Shown(object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Maximized;
			this.Activate();
			this.Focus();
		}
		

		#region Snippets
		private void ReportDesigner_RequestCodeSnippets(object sender, GarteTo.Reporting.Designer.RequestCodeSnippetsEventArgs e)
		{
			try
			{
				if (e.Language == ScriptLanguage.VisualBasicNET)
				{
					e.Stream = new System.IO.FileStream(Globals.TemplatesPath+"\\snippets\\usedsnippet\\vbsnippets.xml", System.IO.FileMode.Open);
				}
				else if (e.Language == ScriptLanguage.CSharp)
				{
					e.Stream = new System.IO.FileStream(Globals.TemplatesPath+"\\snippets\\usedsnippet\\csharpsnippets.xml", System.IO.FileMode.Open);
				}
				else
				{
					e.Stream = null;
				}
			}
			catch (System.Exception)
			{
			}
		}
		#endregion

		//Aufräumaktionen
		private void f_FormClosing(object sender, FormClosingEventArgs e)
		{
			saver.Change(-1,-1);

			if(isSaving==true)
			{
				e.Cancel = true;
			}
		}

		private void Preview(object sender, GarteTo.Reporting.Windows.Forms.ExecutingEventArgs e)
		{
			e.Handled = true;
			if (this.Designer.CheckScript() && this.Designer.Document!=null)
			{
				try
				{
						
					l.LDParams.Param.Tables["Par"].Rows[0]["Preview"] = "Y";
                    ((FormParam)l.LDParams.P["Preview"]).paramVal = "Y";

					if(reportSlot!=null)
					{
						this.reportSlot.RenderCompleted -= new EventHandler(slot_RenderCompleted);
					}
					this.reportSlot      = new GarteTo.Reporting.Components.InlineReportSlot(components);
					this.reportSlot.SaveReport(this.Designer.Document);

					if (ds == null)
					{
                        ds = this.Designer.DataSourceManager.GetDataSources();
					}
					if (dn == null)
					{
						dn = this.Designer.DataSourceManager.GetKnownDataSourceNames();
					}	

					this.reportManager.DataSources.Clear();

					for (int i = 0; i < ds.Length; i++)
					{
						object dSet = ds[i];
						if (dSet is System.Data.DataSet)
						{
							try
							{
								dSet = ((System.Data.DataSet)dSet).Copy();
							}
							catch (System.Exception){}
						}
						this.reportManager.DataSources.Add(dn[i], dSet);
						
					}
					System.Windows.Forms.Application.UseWaitCursor = true;
					((CollectionBase)(this.reportManager.Reports)).Clear();
					this.reportManager.Reports.AddRange(new ReportSlot[] {this.reportSlot});
		
					Hashtable masterTemplates = l.GetMasterTemplates();
					if(masterTemplates!=null)
					{
						foreach(string s in masterTemplates.Keys)
						{
							GarteTo.Reporting.Components.InlineReportSlot slot = new GarteTo.Reporting.Components.InlineReportSlot();
							slot.ReportName = s;
							slot.DocumentStream = (string)masterTemplates[s];
							this.reportManager.Reports.Add(slot);
						}
					}

					if(l.MasterLayout!=null)
					{
						this.reportManager.DataSources.Add(l.MasterLayout.DataSet.DataSetName,l.MasterLayout.DataSet);
					}



					this.reportManager.Reports.AddRange(new ReportSlot[] {this.reportSlot});
					this.reportSlot.RenderCompleted += new EventHandler(slot_RenderCompleted);
					this.reportSlot.Prepare(new rensaFen.Viewer.DesignerRenderSiteNoProgress(this.reportSlot));
					WindowState = FormWindowState.Minimized;
				}
				catch (rensaFen.Viewer.CancelException err)
				{
          System.Windows.Forms.MessageBox.Show(err.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.reportSlot.RenderCompleted -= new EventHandler(slot_RenderCompleted);
				}
				catch (System.Exception err)
				{
          System.Windows.Forms.MessageBox.Show(err.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		protected override void SetDesignerCaption()
		{
			base.SetDesignerCaption ();
			try
			{
				this.Text = l.Desc;
			}
			catch (System.Exception)
			{
			}
			
		}

		private void Save(object sender, GarteTo.Reporting.Windows.Forms.ExecutingEventArgs e)
		{
			try
			{
                reportSlot  = savedSlot;
                
                this.Designer.SaveDocument();

				if(reportSlot.DocumentStream.Length>3000000)
				{
					if(MessageBox.Show("Template is very big. Please be aware that you can link logos/pictures dynamically. Do you really want to save this template into the DB?","Big Template",MessageBoxButtons.OKCancel)==DialogResult.Cancel)
					{
						return;
					}
				}
			
				e.Handled = true;
				this.isSaving=true;

				//Save to Backup
				try
				{
					string bf = Globals.TempFolder+@"backups\Save_"+l.Desc+"_"+DateTime.Now.Ticks.ToString()+".xml";
					SaveToFile(bf);
				}
				catch (System.Exception)
				{
				}
				if (l.optimizeQueries)
					rensaFen.Logic.DataSourceResolver.ExtractQueriesFromTemplate(l.Code, reportSlot.DocumentStream, l.DataSet);
				
				l.SaveLayout(reportSlot.DocumentStream, true);
	
				((GarteTo.Reporting.Windows.Forms.Action)sender).Enabled = false;
				this.Designer.ClearCommandStack();
				e.Handled = true;
			}
			catch (System.Exception err)
			{
				System.Windows.Forms.MessageBox.Show(err.Message, "Report Sharp-Shooter", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			this.isSaving=false;
		}

		/// <summary>
		/// Autosave-Funktion
		/// </summary>
		/// <param name="objectState"></param>
		private void AutoSave(object objectState)
		{
			try
			{
				SaveToFile(tmpfilename);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Sichert die Datei in einem Unicode, was die Dateigröße verdoppelt
		/// </summary>
		/// <param name="filename"></param>
		private void SaveToFile(string filename)
		{
			if(this.Designer.Document!=null)
			{
				try
				{
					System.IO.File.WriteAllText(filename, reportSlot.DocumentStream, System.Text.Encoding.Unicode);
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void DebugSaveToFile(string filename)
		{
			if(this.Designer.Document!=null)
			{
				try
				{
					System.IO.File.WriteAllText(filename, reportSlot.DocumentStream, System.Text.Encoding.Unicode);
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void slot_RenderCompleted(object sender, EventArgs e)
		{
			CreateViewerForm();
			LayoutHelper.LD.StartAfterPrintEvent(false);
			LayoutHelper.LD.ResetAfterPrintEvent();		
			LayoutHelper.LD.StartAfterPrintOrPreviewEvent();
			LayoutHelper.LD.ResetAfterPrintOrPreviewEvent();
			LayoutHelper.LD.StartAfterMailOrFaxEvent();
			LayoutHelper.LD.ResetAfterMailOrFaxEvent();
			LayoutHelper.LD.StartAfterExportEvent();
			LayoutHelper.LD.ResetAfterExportEvent();
		}
		public void CreateViewerForm()
		{
			
			rensaFen.Viewer.ViewerForm ViewerForm = new rensaFen.Viewer.ViewerForm(this.reportSlot, System.Threading.Thread.CurrentThread.CurrentCulture,l.Code);
			System.Windows.Forms.Application.UseWaitCursor = false;
			ViewerForm.isDesign = true;
			ViewerForm.layoutName = l.Desc;
			ViewerForm.reportSlot = this.reportSlot;
      ViewerForm.Instance = System.DateTime.Now.Ticks;
			try
			{
                l.LDParams.Param.Tables["Par"].Rows[0]["Preview"] = "Y";
                l.LDParams.Param.Tables["Par"].Rows[0]["PrintMode"] = "N";
				
			}
			catch (System.Exception)
			{
			}
			ViewerForm.ldParams = l.LDParams;
			ViewerForm.LoadToSap();
		}

		private void manager_ResolveSubReport(object sender, ResolveSubReportEventArgs args)
		{
			try
			{

				if(this.Designer.SubReportsResolver!=null)
				{
					args.Template = this.reportManager.Reports[args.TemplateName].LoadReport();
				}
			}
			catch (System.Exception err)
			{
                System.Windows.Forms.MessageBox.Show(err.Message);
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				GarteTo.Reporting.Designer.ReportDesigner.RequestCodeSnippets-=new EventHandler<GarteTo.Reporting.Designer.RequestCodeSnippetsEventArgs>(this.ReportDesigner_RequestCodeSnippets);

				this.Designer.Actions["Preview"].Executing-=new GarteTo.Reporting.Windows.Forms.Action.ExecutingEventHandler(Preview);
				this.Designer.Actions["Save"].Executing   -=new GarteTo.Reporting.Windows.Forms.Action.ExecutingEventHandler(Save);

				this.reportSlot.RenderCompleted-=new EventHandler(slot_RenderCompleted);
				this.Shown-=new EventHandler(rensaFenDesigner_Shown);
				this.FormClosing      -=new FormClosingEventHandler(f_FormClosing);
				this.reportManager.ResolveSubReport-=new ResolveSubReportEventHandler(manager_ResolveSubReport);
			
				if( disposing )
				{
					foreach (object action in (CollectionBase)this.Designer.Actions)
					{ //wir löschen die actions
						IDisposable disposableAction = action as IDisposable;
						if (disposableAction != null)
						{
							disposableAction.Dispose();
						}
					}
					if(components != null)
					{
						components.Dispose();
					}
				}
				this.saver.Dispose();
				this.saver = null;
				this.reportManager = null;
				this.reportSlot = null;
				this.reportManager1 = null;
				base.Dispose( disposing );
			}
			catch (System.Exception)
			{
			}
			
		}

		#region Component Designer generierter Code

		/// <summary>
		/// Designer Unterstützungsmethode - Ändern sie nicht den Inhalt
		/// der Methode mit dem Code-Editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.reportManager1 = new GarteTo.Reporting.Components.ReportManager(this.components);
			this.SuspendLayout();
			// 
			// rensaFenDesigner
			// 
			this.ClientSize = new System.Drawing.Size(592, 408);
			this.Controls.Add(this.reportViewer1);
			this.Name = "rensaFenDesigner";
			this.ShowToolWindow=true;
			this.Controls.SetChildIndex(this.reportViewer1, 0);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
