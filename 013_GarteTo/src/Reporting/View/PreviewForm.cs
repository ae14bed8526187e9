/*
 * Hosts a report viewer in a form with a menu, and drives each menu entry through an action that
 * the viewer exposes under a string key. Every constructor first runs Initialize, which builds the
 * controls, binds the menu and subscribes to the viewer's reset event. The public constructors
 * then run the viewer's licence check, and the report source, when given, is assigned last. After
 * each view reset the window title is rebuilt from the document's title or name, and localization
 * runs when the form loads.
 */
using System;
using System.Text;
using System.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Reporting;
using GarteTo.Reporting.Components;

namespace GarteTo.Reporting.View
{
	/// <summary>
	/// A preview form.
	/// </summary>
	public partial class PreviewForm : Form
	{
		#region Initialize form

		/// <summary>
		/// Initialize form.
		/// </summary>
		private void Initialize()
		{
			// Must come first: InitMenu and the event subscription read reportViewer and the menu
			// items, which stay null until InitializeComponent creates them.
			InitializeComponent();
			InitMenu();
			this.ReportViewer.OnResetView += new EventHandler(this.reportViewer_OnResetView);
		}
		#endregion

		#region Initialize report source

		/// <summary>
		/// Initialize report source.
		/// </summary>
		/// <param name="report">An instance of report source.</param>
		private void InitializeReportSource(IReportSource report)
		{
			this.reportViewer.Source = report;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PreviewForm.
		/// </summary>
		public PreviewForm()
		{
			this.Initialize();
			// Runs after Initialize, so the viewer already exists and has its menu bound.
			this.reportViewer.DoValidateLicense();
		}

		/// <summary>
		/// Initializes a new instance of the PreviewForm.
		/// </summary>
		/// <param name="report">An instance of report source.</param>
		public PreviewForm(IReportSource report)
			: this()
		{
			// The chained this() has already initialized the form and run the licence check before
			// the source is assigned.
			this.InitializeReportSource(report);
		}

		/// <summary>
		/// Unlike the public constructors, this one never calls DoValidateLicense; it is reached
		/// only through CreateUnlicensePreviewForm.
		/// </summary>
		private PreviewForm(Type type, IReportSource report)
		{
			this.Initialize();
			this.InitializeReportSource(report);
		}

		internal static PreviewForm CreateUnlicensePreviewForm(IReportSource report)
		{
			return new PreviewForm(typeof(PreviewForm), report);
		}
		#endregion

		#region Initialize menu

		/// <summary>
		/// Initialize menu.
		/// </summary>
		private void InitMenu()
		{
			//file
			this.reportViewer.Actions["Load"].BindControl(this.openToolStripMenuItem);
			// Keys follow the viewer's action names, not the menu item names: the Open item binds
			// to "Load" and the backward item to "Backwards".
			this.reportViewer.Actions["Save"].BindControl(this.saveToolStripMenuItem);
			this.reportViewer.Actions["Export"].BindControl(this.exportToolStripMenuItem);
			this.reportViewer.Actions["Print"].BindControl(this.printToolStripMenuItem);

			//view
			this.reportViewer.Actions["Pan"].BindControl(this.panToolStripMenuItem);
			this.reportViewer.Actions["ZoomIn"].BindControl(this.zoomInToolStripMenuItem);
			this.reportViewer.Actions["ZoomOut"].BindControl(this.zoomOutToolStripMenuItem);
			this.reportViewer.Actions["ZoomRectangle"].BindControl(this.zoomToRectangleToolStripMenuItem);
			this.reportViewer.Actions["DynamicZoom"].BindControl(this.dynamicZoomToolStripMenuItem);
			this.reportViewer.Actions["WholePage"].BindControl(this.wholePageToolStripMenuItem);
			this.reportViewer.Actions["PageWidth"].BindControl(this.pageWidthToolStripMenuItem);
			this.reportViewer.Actions["ActualSize"].BindControl(this.actualSizeToolStripMenuItem);
			this.reportViewer.Actions["CustomZoom"].BindControl(this.customZoomToolStripMenuItem);

			//navigate
			this.reportViewer.Actions["Backwards"].BindControl(this.backwardToolStripMenuItem);
			this.reportViewer.Actions["Forward"].BindControl(this.forwardToolStripMenuItem);

			//document
			this.reportViewer.Actions["Find"].BindControl(this.findToolStripMenuItem);
			this.reportViewer.Actions["EditReport"].BindControl(this.editToolStripMenuItem);
			this.reportViewer.Actions["RefreshReport"].BindControl(this.refreshToolStripMenuItem);
			// The page items sit in the Navigate drop-down, which the designer sets up, even
			// though they are bound under this group.
			this.reportViewer.Actions["FirstPage"].BindControl(this.firstPageToolStripMenuItem);
			this.reportViewer.Actions["PrevPage"].BindControl(this.prevPageToolStripMenuItem);
			this.reportViewer.Actions["NextPage"].BindControl(this.nextPageToolStripMenuItem);
			this.reportViewer.Actions["LastPage"].BindControl(this.lastPageToolStripMenuItem);
			this.reportViewer.Actions["GotoPage"].BindControl(this.gotoPageToolStripMenuItem);

			//about
			this.reportViewer.Actions["About"].BindControl(this.aboutToolStripMenuItem);
		}
		#endregion

		#region Public properties

		/// <summary>
		/// A report viewer control.
		/// </summary>
		public ReportViewer ReportViewer
		{
			get { return this.reportViewer; }
		}

		/// <summary>
		/// Whether or not the menu is displayed in the form.
		/// </summary>
		public bool ShowMenu
		{
			get { return this.mainMenuStrip.Visible; }
			set { this.mainMenuStrip.Visible = value; }
		}

		#endregion

		#region Events handlers

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void reportViewer_OnResetView(object sender, EventArgs e)
		{
			string reportName = Language.CurrentLanguage.GetString("Reporting.View.PreviewForm", "PreviewReport", "Preview report");

			// The title is rebuilt from empty on every reset, so repeated resets never stack
			// prefixes.
			this.Text = String.Empty;

			if (this.ReportViewer != null && this.ReportViewer.Document != null)
			{
				// A non-empty Title wins over Name. With Title "Sales" the text becomes "Sales - "
				// plus the localized suffix; with both empty or null only the suffix remains.
				if (this.ReportViewer.Document.Title != null &&
					this.ReportViewer.Document.Title.Length > 0) this.Text += this.ReportViewer.Document.Title + " - ";
				else if (this.ReportViewer.Document.Name != null &&
					this.ReportViewer.Document.Name.Length > 0) this.Text += this.ReportViewer.Document.Name + " - ";
			}

			this.Text += reportName;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The viewer's status-bar grip shows only while the window is not maximized, since it
			// cannot be resized from there.
			this.reportViewer.ShowStatusBarGrip = (this.WindowState != FormWindowState.Maximized);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				// Only a LocalizationException is caught and shown in a message box, and the form
				// still opens. Other exception types propagate out of OnLoad.
				lp.Localize();
			}
			catch (LocalizationException exc)
			{
				MessageBox.Show(exc.Message, exc.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}		
		}	
		#endregion
	}
}
