/*
 * Embeds a data-sources panel in a designer tool window and rebuilds it from the designer's data
 * source manager, document and current page. A rebuild happens at construction and whenever the
 * panel becomes visible, or when UpdateTool reports an init, document change or selection change
 * while the panel is visible. Nothing is built while Designer or its Document is null.
 */
using GarteTo.Framework.Localization;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.Designer
{
	using System.Windows.Forms;
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using GarteTo.Reporting.DOM;
	using GarteTo.Reporting;
	
	[ToolboxBitmap(typeof(DesignerDataSourcesTree))]
	[ToolboxItem(true)]
	public class DesignerDataSourcesTree : DesignerToolControl
	{
		private ImageList imageList;
		private GarteTo.Reporting.DOM.Design.DataSourcesControl dataSourcesControl;
		private LocalizationProvider lp;
		private System.ComponentModel.IContainer components;

		public DesignerDataSourcesTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent because InitTreeView writes to dataSourcesControl;
			// if Designer is still null here, this call does nothing.
			Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.dataSourcesControl = new GarteTo.Reporting.DOM.Design.DataSourcesControl();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.lp.SetLocalization(this.imageList, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
		}));
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// dataSourcesControl
			// 
			this.dataSourcesControl.AutoScroll = true;
			this.dataSourcesControl.AutoScroll = true;
			this.dataSourcesControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.dataSourcesControl, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
		}));
			this.dataSourcesControl.Location = new System.Drawing.Point(0, 0);
			this.dataSourcesControl.Manager = null;
			this.dataSourcesControl.MinimumSize = new System.Drawing.Size(300, 300);
			this.dataSourcesControl.Name = "dataSourcesControl";
			this.dataSourcesControl.Page = null;
			this.dataSourcesControl.Size = new System.Drawing.Size(300, 300);
			this.dataSourcesControl.TabIndex = 0;
			this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
		}));
			this.AutoScroll = true;
			this.Controls.Add(this.dataSourcesControl);
			this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
		}));
			this.MinimumSize = new System.Drawing.Size(230, 250);
			this.Name = "DesignerDataSourcesTree";
			this.Size = new System.Drawing.Size(230, 251);
			this.VisibleChanged += new System.EventHandler(this.DesignerDataSourcesTree_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion
	
		private void Init()
		{
			InitTreeView(null);
		}

		private void InitTreeView(DataBandBase band)
		{
			if(Designer == null || Designer.Document == null) return;
			// A new manager is built on every rebuild from the designer's manager and the current
			// document, so a changed document is picked up.
			dataSourcesControl.Manager = new CompositeDataSourceManager(Designer.DataSourceManager, Designer.Document);
			dataSourcesControl.Page = Designer.CurrentPage;
			dataSourcesControl.Build(band);
		}

		/// <summary>
		/// Always returns null, so Build is always given a null band.
		/// </summary>
		private DataBandBase FindBand()
		{
			return null;
		}

		/// <summary>
		/// Некий механизм обновления на основе флагов.
		/// </summary>
		/// <param name="args"></param>
		public override void UpdateTool(DesignerToolArgs args)
		{
			if(args.Init || args.DocumentChanged || args.SelectionChange)
			{
				// A hidden panel skips the rebuild; the VisibleChanged handler rebuilds it once it
				// is shown again.
				if(Visible)
					InitTreeView(FindBand());
			}
		}

		private void DesignerDataSourcesTree_VisibleChanged(object sender, System.EventArgs e)
		{
			if(this.Visible)
			{
				// Setting Init and DocumentChanged makes UpdateTool's condition true, so showing
				// the panel forces a rebuild.
				var tool = new DesignerToolArgs() {Init = true, DocumentChanged = true};
				UpdateTool(tool);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lp.Localize();
		}
	}
}
