namespace GarteTo.Reporting.View {
	partial class PreviewForm {
		private System.ComponentModel.IContainer components;

		private GarteTo.Reporting.View.ReportViewer.UnlicensedReportViewer reportViewer;

		private System.Windows.Forms.MenuStrip mainMenuStrip;

		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

		private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

		private System.Windows.Forms.ToolStripMenuItem exitViewerToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem navigateToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem documentToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;

		private GarteTo.Framework.Localization.LocalizationProvider lp;

		private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem dynamicZoomToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem zoomToRectangleToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

		private System.Windows.Forms.ToolStripMenuItem wholePageToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem pageWidthToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem actualSizeToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;

		private System.Windows.Forms.ToolStripMenuItem firstPageToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem nextPageToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem lastPageToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;

		private System.Windows.Forms.ToolStripMenuItem gotoPageToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem forwardToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;

		private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;

		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;

		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem backwardToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem prevPageToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem customZoomToolStripMenuItem;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewForm));
			this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitViewerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dynamicZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.zoomToRectangleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.wholePageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pageWidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.actualSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.customZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.navigateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.firstPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.prevPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.nextPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lastPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.gotoPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.backwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.forwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.documentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.reportViewer = new GarteTo.Reporting.View.ReportViewer.UnlicensedReportViewer();
			this.mainMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenuStrip
			// 
			this.mainMenuStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
			this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.navigateToolStripMenuItem,
            this.documentToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.mainMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.lp.SetLocalization(this.mainMenuStrip, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.mainMenuStrip.Name = "mainMenuStrip";
			this.mainMenuStrip.Size = new System.Drawing.Size(727, 21);
			this.mainMenuStrip.TabIndex = 1;
			this.mainMenuStrip.Text = "mainMenuStrip";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.toolStripSeparator1,
            this.printToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitViewerToolStripMenuItem});
			this.lp.SetLocalization(this.fileToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "File", "Text", "&File")}));
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 17);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// openToolStripMenuItem
			// 
			this.openToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Open;
			this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.openToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.openToolStripMenuItem.Text = "Open";
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Save;
			this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.saveToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.saveToolStripMenuItem.Text = "Save";
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Export;
			this.exportToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.exportToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			this.exportToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.exportToolStripMenuItem.Text = "Export";
			// 
			// toolStripSeparator1
			// 
			this.lp.SetLocalization(this.toolStripSeparator1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(135, 6);
			// 
			// printToolStripMenuItem
			// 
			this.printToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Print;
			this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.printToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.printToolStripMenuItem.Text = "Print";
			// 
			// toolStripSeparator2
			// 
			this.lp.SetLocalization(this.toolStripSeparator2, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(135, 6);
			// 
			// exitViewerToolStripMenuItem
			// 
			this.exitViewerToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.exitViewerToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "ExitViewer", "Text", "E&xit viewer"),
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "ExitViewer", "ToolTipText", "E&xit viewer")}));
			this.exitViewerToolStripMenuItem.Name = "exitViewerToolStripMenuItem";
			this.exitViewerToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.exitViewerToolStripMenuItem.Text = "E&xit viewer";
			this.exitViewerToolStripMenuItem.ToolTipText = "E&xit viewer";
			this.exitViewerToolStripMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.panToolStripMenuItem,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.dynamicZoomToolStripMenuItem,
            this.zoomToRectangleToolStripMenuItem,
            this.toolStripSeparator3,
            this.wholePageToolStripMenuItem,
            this.pageWidthToolStripMenuItem,
            this.actualSizeToolStripMenuItem,
            this.toolStripSeparator4,
            this.customZoomToolStripMenuItem});
			this.lp.SetLocalization(this.viewToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "View", "Text", "&View")}));
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 17);
			this.viewToolStripMenuItem.Text = "&View";
			// 
			// panToolStripMenuItem
			// 
			this.panToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.PanTool;
			this.panToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.panToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.panToolStripMenuItem.Name = "panToolStripMenuItem";
			this.panToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.panToolStripMenuItem.Text = "Pan";
			// 
			// zoomInToolStripMenuItem
			// 
			this.zoomInToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.ZoomIn;
			this.zoomInToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.zoomInToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
			this.zoomInToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.zoomInToolStripMenuItem.Text = "ZoomIn";
			// 
			// zoomOutToolStripMenuItem
			// 
			this.zoomOutToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.ZoomOut;
			this.zoomOutToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.zoomOutToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
			this.zoomOutToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.zoomOutToolStripMenuItem.Text = "ZoomOut";
			// 
			// dynamicZoomToolStripMenuItem
			// 
			this.dynamicZoomToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.DynamicZoom;
			this.dynamicZoomToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.dynamicZoomToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.dynamicZoomToolStripMenuItem.Name = "dynamicZoomToolStripMenuItem";
			this.dynamicZoomToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.dynamicZoomToolStripMenuItem.Text = "DynamicZoom";
			// 
			// zoomToRectangleToolStripMenuItem
			// 
			this.zoomToRectangleToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.RegionZoom;
			this.zoomToRectangleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.zoomToRectangleToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.zoomToRectangleToolStripMenuItem.Name = "zoomToRectangleToolStripMenuItem";
			this.zoomToRectangleToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.zoomToRectangleToolStripMenuItem.Text = "ZoomToRectangle";
			// 
			// toolStripSeparator3
			// 
			this.lp.SetLocalization(this.toolStripSeparator3, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(168, 6);
			// 
			// wholePageToolStripMenuItem
			// 
			this.wholePageToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.FitWholePage;
			this.wholePageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.wholePageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.wholePageToolStripMenuItem.Name = "wholePageToolStripMenuItem";
			this.wholePageToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.wholePageToolStripMenuItem.Text = "WholePage";
			// 
			// pageWidthToolStripMenuItem
			// 
			this.pageWidthToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.FitToPageWidth;
			this.pageWidthToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.pageWidthToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.pageWidthToolStripMenuItem.Name = "pageWidthToolStripMenuItem";
			this.pageWidthToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.pageWidthToolStripMenuItem.Text = "PageWidth";
			// 
			// actualSizeToolStripMenuItem
			// 
			this.actualSizeToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.ActualSize;
			this.actualSizeToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.actualSizeToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.actualSizeToolStripMenuItem.Name = "actualSizeToolStripMenuItem";
			this.actualSizeToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.actualSizeToolStripMenuItem.Text = "ActualSize";
			// 
			// toolStripSeparator4
			// 
			this.lp.SetLocalization(this.toolStripSeparator4, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(168, 6);
			// 
			// customZoomToolStripMenuItem
			// 
			this.customZoomToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.customZoomToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.customZoomToolStripMenuItem.Name = "customZoomToolStripMenuItem";
			this.customZoomToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
			this.customZoomToolStripMenuItem.Text = "CustomZoom";
			// 
			// navigateToolStripMenuItem
			// 
			this.navigateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.firstPageToolStripMenuItem,
            this.prevPageToolStripMenuItem,
            this.nextPageToolStripMenuItem,
            this.lastPageToolStripMenuItem,
            this.toolStripSeparator5,
            this.gotoPageToolStripMenuItem,
            this.toolStripSeparator6,
            this.backwardToolStripMenuItem,
            this.forwardToolStripMenuItem});
			this.lp.SetLocalization(this.navigateToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "Navigate", "Text", "&Navigate")}));
			this.navigateToolStripMenuItem.Name = "navigateToolStripMenuItem";
			this.navigateToolStripMenuItem.Size = new System.Drawing.Size(62, 17);
			this.navigateToolStripMenuItem.Text = "&Navigate";
			// 
			// firstPageToolStripMenuItem
			// 
			this.firstPageToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.GotoFirstPage;
			this.firstPageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.firstPageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.firstPageToolStripMenuItem.Name = "firstPageToolStripMenuItem";
			this.firstPageToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.firstPageToolStripMenuItem.Text = "FirstPage";
			// 
			// prevPageToolStripMenuItem
			// 
			this.prevPageToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.GotoPreviewsPage;
			this.prevPageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.prevPageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.prevPageToolStripMenuItem.Name = "prevPageToolStripMenuItem";
			this.prevPageToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.prevPageToolStripMenuItem.Text = "PrevPage";
			// 
			// nextPageToolStripMenuItem
			// 
			this.nextPageToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.GotoNextPage;
			this.nextPageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.nextPageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.nextPageToolStripMenuItem.Name = "nextPageToolStripMenuItem";
			this.nextPageToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.nextPageToolStripMenuItem.Text = "NextPage";
			// 
			// lastPageToolStripMenuItem
			// 
			this.lastPageToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.GotoLastPage;
			this.lastPageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.lastPageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.lastPageToolStripMenuItem.Name = "lastPageToolStripMenuItem";
			this.lastPageToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.lastPageToolStripMenuItem.Text = "LastPage";
			// 
			// toolStripSeparator5
			// 
			this.lp.SetLocalization(this.toolStripSeparator5, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(129, 6);
			// 
			// gotoPageToolStripMenuItem
			// 
			this.gotoPageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.gotoPageToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.gotoPageToolStripMenuItem.Name = "gotoPageToolStripMenuItem";
			this.gotoPageToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.gotoPageToolStripMenuItem.Text = "GotoPage";
			// 
			// toolStripSeparator6
			// 
			this.lp.SetLocalization(this.toolStripSeparator6, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(129, 6);
			// 
			// backwardToolStripMenuItem
			// 
			this.backwardToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.MoveBackward;
			this.backwardToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.backwardToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.backwardToolStripMenuItem.Name = "backwardToolStripMenuItem";
			this.backwardToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.backwardToolStripMenuItem.Text = "Backward";
			// 
			// forwardToolStripMenuItem
			// 
			this.forwardToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.MoveForward;
			this.forwardToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.forwardToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.forwardToolStripMenuItem.Name = "forwardToolStripMenuItem";
			this.forwardToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
			this.forwardToolStripMenuItem.Text = "Forward";
			// 
			// documentToolStripMenuItem
			// 
			this.documentToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findToolStripMenuItem,
            this.toolStripSeparator7,
            this.refreshToolStripMenuItem,
            this.editToolStripMenuItem});
			this.lp.SetLocalization(this.documentToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "Document", "Text", "&Document")}));
			this.documentToolStripMenuItem.Name = "documentToolStripMenuItem";
			this.documentToolStripMenuItem.Size = new System.Drawing.Size(67, 17);
			this.documentToolStripMenuItem.Text = "&Document";
			// 
			// findToolStripMenuItem
			// 
			this.findToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Find;
			this.findToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.findToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.findToolStripMenuItem.Name = "findToolStripMenuItem";
			this.findToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
			this.findToolStripMenuItem.Text = "Find";
			// 
			// toolStripSeparator7
			// 
			this.lp.SetLocalization(this.toolStripSeparator7, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(120, 6);
			// 
			// refreshToolStripMenuItem
			// 
			this.refreshToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.Refresh;
			this.refreshToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.refreshToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			this.refreshToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
			this.refreshToolStripMenuItem.Text = "Refresh";
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.Image = global::GarteTo.Reporting.Properties.Resources.EditReport;
			this.editToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.lp.SetLocalization(this.editToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			this.editToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
			this.editToolStripMenuItem.Text = "Edit";
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
			this.lp.SetLocalization(this.helpToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
             new GarteTo.Framework.Localization.LocalizationBind("Reporting.View.PreviewForm", "Help", "Text", "&Help")}));
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 17);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// aboutToolStripMenuItem
			// 
			this.lp.SetLocalization(this.aboutToolStripMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
			this.aboutToolStripMenuItem.Text = "About";
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			// 
			// reportViewer
			// 
			this.reportViewer.AutoSize = true;
			this.reportViewer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.reportViewer, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.reportViewer.Location = new System.Drawing.Point(0, 21);
			this.reportViewer.MinimumSize = new System.Drawing.Size(500, 400);
			this.reportViewer.Name = "reportViewer";
			this.reportViewer.PageIndex = 0;
			this.reportViewer.Size = new System.Drawing.Size(727, 475);
			this.reportViewer.TabIndex = 0;
			this.reportViewer.ViewMode = GarteTo.Reporting.View.ViewMode.ContinuedPage;
			// 
			// PreviewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(727, 496);
			this.Controls.Add(this.reportViewer);
			this.Controls.Add(this.mainMenuStrip);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
        }));
			this.MainMenuStrip = this.mainMenuStrip;
			this.MinimumSize = new System.Drawing.Size(450, 350);
			this.Name = "PreviewForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Preview Report";
			this.mainMenuStrip.ResumeLayout(false);
			this.mainMenuStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
