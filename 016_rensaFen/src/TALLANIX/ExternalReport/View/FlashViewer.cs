/*
 * Two SAP Business One add-on windows show external report output. FlashViewer loads a Flash movie
 * from a URL-encoded path and opens business objects when the movie sends FSCommand calls.
 * CrystalViewer shows a ReportDocument and turns hyperlinks clicked on its pages into commands
 * that open objects, open layouts or run print definitions. Both disable the same eight menus on
 * init and, when a layout code is given, keep it in a hidden txtLayC label and enable menu "5895".
 * Both stop and remove the refresh timer stored under their layout code in the static
 * DataRefresh.FileTimerList when the form closes.
 */
namespace TALLANIX.ExternalReport.View
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SAPbouiCOM;
    using AxShockwaveFlashObjects;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using TALLANIX.ExternalReport.Data;
    using SwissAddonFramework;
    using SwissAddonFramework.UI.Components;
	using SwissAddonFramework.UI.Components.Windows;
	using SwissAddonFramework.UI.Dialogs;
	using SwissAddonFramework.UI.EventHandling.ItemEvents;
    using SwissAddonFramework.Utils;
	using SwissAddonFramework.Messaging;
    using rensaFen;
    using Label = SwissAddonFramework.UI.Components.Label;
    using Rectangle = System.Drawing.Rectangle;
    using Form = SwissAddonFramework.UI.Components.Form;
    using MessageBox = SwissAddonFramework.UI.Dialogs.MessageBox;

/// <summary>
	/// SAP-Windows-Form SkeletonComponent
	/// </summary>
	/// <see cref="SAPDotNetForm"/>
	/// <seealso cref="SAPDotNetForm"/>
	public class FlashViewer : SAPDotNetForm
	{
		private IContainer components;
        private AxShockwaveFlash axShockwaveFlash1;
        /// <summary>
        /// Created in InitComponents and registered in DataRefresh.FileTimerList under the layout
        /// code; FormClosed stops its timer and removes that entry again.
        /// </summary>
        private DataRefresh dr;
        private ExternalReportData externalReportData;
        /// <summary>
        /// Arrives URL-encoded from the caller and is only decoded in InitComponents, right before
        /// the movie is loaded.
        /// </summary>
        string file = "";
	    
        /// <summary>
        /// The Flash control is disposed first. The timer is then stopped, disposed and nulled so
        /// it cannot fire for a closed form. The FileTimerList entry is removed so the same layout
        /// code can be registered again. Any exception is swallowed, for example a null dr when
        /// InitComponents never ran, so base.FormClosed is still reached.
        /// </summary>
        protected override void FormClosed(FormClose ev)
		{
            try
            {
                this.axShockwaveFlash1.Dispose();
                if (dr.RefreshTimer != null)
                {
                    dr.RefreshTimer.Stop();
                    dr.RefreshTimer.Dispose();
                    dr.RefreshTimer = null;
                }
                DataRefresh.FileTimerList.Remove(externalReportData.LayoutCode);
            }
            catch (Exception)
            {                
            }

            base.FormClosed(ev);
		}

        /// <summary>
        /// The Flash control fills the whole client area and restores its ActiveX state from the
        /// form's resources. The window title set here is replaced by LayoutDesc in InitComponents.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlashViewer));
            this.axShockwaveFlash1 = new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).BeginInit();
            this.SuspendLayout();
            // 
            // axShockwaveFlash1
            // 
            this.axShockwaveFlash1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axShockwaveFlash1.Enabled = true;
            this.axShockwaveFlash1.Location = new System.Drawing.Point(0, 0);
            this.axShockwaveFlash1.Name = "axShockwaveFlash1";
            this.axShockwaveFlash1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axShockwaveFlash1.OcxState")));
            this.axShockwaveFlash1.Size = new System.Drawing.Size(770, 531);
            this.axShockwaveFlash1.TabIndex = 2;
            // 
            // FlashViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(770, 531);
            this.Controls.Add(this.axShockwaveFlash1);
            this.Name = "Viewer";
            this.Text = "zenterel Dashboarder";
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Each instance gets a fresh id from UniqueStringGenerator. Nothing is loaded here; the
		/// data and path are only stored for InitComponents.
		/// </summary>
		public FlashViewer(ExternalReportData externalReportData, string file)
            : base( true, "TALLANIX_Dashboard", UniqueStringGenerator.Next() )
		{		
			this.externalReportData = externalReportData;
			this.file = file;
		}
		
		/// <summary>
		/// A fixed 800x600 start size, unlike CrystalViewer, which derives its size from the
		/// desktop.
		/// </summary>
		protected override Rectangle GetInitialDimensions()
		{
            Rectangle r = new Rectangle(0, 0, 800, 600);
            return r;
		}

		protected override void InitComponents()
		{
            // Must run first: the Flash control created here is used by every later step of this
            // method.
            InitializeComponent();
            this.Text = externalReportData.LayoutDesc;
            // Menu changes are wrapped in their own try, so a failure here does not stop the
            // label, timer registration or movie load below.
            try
            {
                //disable menus
                SAPForm.EnableMenu("519", false);
                SAPForm.EnableMenu("520", false);
                SAPForm.EnableMenu("6657", false);
                SAPForm.EnableMenu("6658", false);
                SAPForm.EnableMenu("6659", false);
                SAPForm.EnableMenu("7169", false);
                SAPForm.EnableMenu("7170", false);
                SAPForm.EnableMenu("7176", false);
            }
            catch (Exception)
            {
            }

            // The hidden label carries the layout code on the SAP form itself. Menu "5895" is
            // enabled only when such a code exists.
            if (externalReportData.LayoutCode != "")
            {
                Label LabelObjT = Label.CreateNew("txtLayC");
                LabelObjT.Value = externalReportData.LayoutCode;
                LabelObjT.Visible = false;
                SAPForm.AddItem(LabelObjT);
                SAPForm.Update();
                SAPForm.EnableMenu("5895", true);
            }

            // Registration happens before the movie loads, so FormClosed always finds dr assigned
            // once this point is passed.
            dr = new DataRefresh(externalReportData);
            DataRefresh.FileTimerList.Add(externalReportData.LayoutCode, dr);
            
            // For example, "C%3A%5Cdash.swf" decodes to "C:\dash.swf"; both forms are logged at
            // debug level.
            var decodedPath = System.Web.HttpUtility.UrlDecode(file);
    
            Debug.WriteMessage("Flash file path encoded: " + file, Debug.DebugLevel.DEBUG);
            Debug.WriteMessage("Flash file path decoded: " + decodedPath, Debug.DebugLevel.DEBUG);

            // The handler is attached before LoadMovie so that commands the movie sends as soon as
            // it starts reach it. Layer 0 is the base movie level.
            this.axShockwaveFlash1.FSCommand += new _IShockwaveFlashEvents_FSCommandEventHandler(this.axShockwaveFlash1_FSCommand);
            this.axShockwaveFlash1.LoadMovie(0, decodedPath);
        }

        /// <summary>
        /// Only the command TALLANIX_OPENOBJECT is acted on, compared case-insensitively; every
        /// other command is ignored. Its args hold "objectType;key": "17;125" leads to
        /// OpenFormByKey("17", "125"), while a first part of TALLANIX_RESET does nothing. Args
        /// without a second part make ar[1] throw, and the catch shows the exception text in a
        /// message box.
        /// </summary>
        private void axShockwaveFlash1_FSCommand(object sender, _IShockwaveFlashEvents_FSCommandEvent e)
		{
            try
            {
                string cmd = e.command.ToString();

                if (cmd.ToUpper() == "TALLANIX_OPENOBJECT") //open Object in B1
                {
                    string[] ar = e.args.Split(new Char[]{';'});
                    
                    if (ar[0].ToUpper() == "TALLANIX_RESET") //reset
                    {
                        return;
                    }
                    else //try to open object
                    {
                        Form.OpenFormByKey(ar[0], ar[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Ok");
            }
		}
    }


    /// <summary>
    /// SAP-Windows-Form SkeletonComponent
    /// </summary>
    /// <see cref="SAPDotNetForm"/>
    /// <seealso cref="SAPDotNetForm"/>
    public class CrystalViewer : SAPDotNetForm
    {
        private ReportDocument reportDoc;
        private string reportTitle;
        private string layoutCode;
        /// <summary>
        /// Holds FormParam entries. Only "FormType" is read, when the custom print button is
        /// clicked.
        /// </summary>
        private System.Collections.Hashtable ldParam;
        private IContainer components;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer reportViewer;

        /// <summary>
        /// The first base argument is true only when Config.prwWnd is "4"; values "2" and "3"
        /// select a minimized or maximized state in InitComponents instead.
        /// </summary>
        public CrystalViewer(string reportTitle, string layoutCode, ReportDocument rep, System.Collections.Hashtable ldParam)
            : base(rensaFen.Config.prwWnd == "4", "COR_CrystalViewer", UniqueStringGenerator.Next())
        {
            this.Report = rep;
            this.reportTitle = reportTitle;
            this.layoutCode = layoutCode;
            this.ldParam = ldParam;
        }

        public ReportDocument Report
        {
            get { return this.reportDoc; }
            set { this.reportDoc = value; }
        }
        /// <summary>
        /// Walks the viewer's direct child controls. Inside the PageView it renames the first tab
        /// of the first TabControl to newName. For every ToolStrip it adds a button tagged "99"
        /// that copies the image of item 1, puts it in front and wires it to tsItem_Click. This
        /// needs the viewer built by InitializeComponent, so it runs only from InitComponents.
        /// </summary>
        private void SetReportName(string newName)
        {
            foreach (Control c in this.reportViewer.Controls)
            {
                if (c is CrystalDecisions.Windows.Forms.PageView)
                {
                    foreach (Control ct in c.Controls)
                    {
                        if (ct is TabControl)
                        {
                            ct.Controls[0].Text = newName;
                            break;
                        }
                    }
                }

                if (c is ToolStrip)
                {
                    ToolStripItem tsi1 = ((ToolStrip)c).Items[1];
                    var tsi = ((ToolStrip)c).Items.Add("");
                    tsi.ToolTipText = "Custom Print Button";
                    tsi.Image = tsi1.Image;
                    tsi.Tag = "99";
                    ((ToolStrip)c).Items.Insert(0, tsi);
                    tsi.Click += new EventHandler(tsItem_Click);
                }
            }
        }

        /// <summary>
        /// Order matters: the viewer must exist and have its ReportSource before SetReportName
        /// changes its tab and toolbar. Any failure in this method is only written to the debug
        /// log, so the form can open partly set up.
        /// </summary>
        protected override void InitComponents()
        {
            try
            {
                InitializeComponent();
                this.reportViewer.ReportSource = this.reportDoc;
                this.SAPForm.Value = this.reportTitle;

                switch (rensaFen.Config.prwWnd)
                {
                    case "2":
                        this.SAPForm.State = Form.FormStateEnum.Minimized;
                        break;
                    case "3":
                        this.SAPForm.State = Form.FormStateEnum.Maximized;
                        break;
                }

                SetReportName(this.reportTitle);
                // With the built-in print button hidden, the custom button added by SetReportName
                // is the toolbar's print path.
                this.reportViewer.ShowPrintButton = false;

                try
                {
                    //disable menus
                    SAPForm.EnableMenu("519", false);
                    SAPForm.EnableMenu("520", false);
                    SAPForm.EnableMenu("6657", false);
                    SAPForm.EnableMenu("6658", false);
                    SAPForm.EnableMenu("6659", false);
                    SAPForm.EnableMenu("7169", false);
                    SAPForm.EnableMenu("7170", false);
                    SAPForm.EnableMenu("7176", false);
                }
                catch (Exception)
                {
                }

                // Same hidden-label step as in FlashViewer, but inside the outer try, so a failure
                // here is only logged.
                if (layoutCode != "")
                {
                    Label LabelObjT = Label.CreateNew("txtLayC");
                    LabelObjT.Value = layoutCode;
                    LabelObjT.Visible = false;
                    this.SAPForm.AddItem(LabelObjT);
                    SAPForm.Update();
                    SAPForm.EnableMenu("5895", true);
                }

                
            }
            catch (System.Exception e)
            {
                Debug.WriteMessage(e.Message, Debug.DebugLevel.DEBUG);
            }
        }

        /// <summary>
        /// The report is printed first, and only then is the print flag recorded. FormType falls
        /// back to an empty string when ldParam has no "FormType" entry, and ldParam is passed on
        /// whole.
        /// </summary>
        void tsItem_Click(object sender, EventArgs e)
        {
            this.reportViewer.PrintReport();
            string FormType = "";
            if (this.ldParam.Contains("FormType"))
                FormType = ((FormParam)this.ldParam["FormType"]).paramVal;

            PrinterGlobals.SetPrintFlag(FormType, this.ldParam);
        }

        /// <summary>
        /// Half the SAP desktop width and its height minus 125, so a 1920x1080 desktop gives
        /// 960x955. If the B1 connection cannot be read, the window falls back to 800x600.
        /// </summary>
        protected override Rectangle GetInitialDimensions()
        {
            try
            {
                return new Rectangle(0, 0, B1Connector.GetB1Connector().Application.Desktop.Width / 2, B1Connector.GetB1Connector().Application.Desktop.Height - 125);
            }
            catch (Exception)
            {
                return new Rectangle(0, 0, 800, 600);
            }
        }
        /// <summary>
        /// Finds "key=" and returns the text up to the next '&amp;' or the end. For key "key" in
        /// "table=OCRD&amp;key=C100&amp;x=1", the start is the index of "key=" plus 4, and the
        /// result is "C100". A key that is absent throws, which the caller treats as an unusable
        /// link.
        /// </summary>
        private string GetB1LinkParam(string key, string val)
        {
            int startIndex = val.IndexOf(key + "=");
            if (startIndex < 0)
                throw new Exception("Invalid B1 Link Format");
            startIndex += key.Length + 1;
            int endIndex = val.Length;
            for (int i = startIndex; i < val.Length; i++)
            {
                if (val.Substring(i, 1) == "&")
                {
                    endIndex = i; break;
                }
            }
            return val.Substring(startIndex, endIndex - startIndex);
        }
        private void reportViewer_ClickPage(object sender, CrystalDecisions.Windows.Forms.PageMouseEventArgs e)
        {
            if (e.ObjectInfo.Hyperlink == null)
                return;

            string hd = e.ObjectInfo.Hyperlink.Trim();
            bool isB1Link = false;
            isB1Link = hd.StartsWith("http://$b1$/link?");
            if (isB1Link || (hd.StartsWith("[") && hd.EndsWith("]")))
            {
                string[] ar = new string[0];
                System.Collections.ArrayList arl = new System.Collections.ArrayList();
                string p, v;
                if (!isB1Link)
                {
                    hd = hd.Substring(1, hd.Length - 2);
                    ar = hd.Split(new char[] { ';' });
                }
                else
                {
                    try
                    {
                        // A B1 link without a table parameter, or one whose parsing throws, is
                        // silently ignored.
                        hd = hd.Replace("http://$b1$/link?", "");
                        p = "table"; 
                        if (hd.Contains(p + "="))
                        {
                            arl.Add("OpenObject");
                            v = GetB1LinkParam(p, hd);
                            if (!string.IsNullOrEmpty(v))
                            {
                                //query obj id
                                string sQuery = "SELECT [U_ObjectId] FROM [@TALLANIX_FORMTYPE] WHERE 'O' /**/+ [U_With] = '" + v.Replace("'", "''") + "'";
                                sQuery = LayoutHelper.QueryUtils.FormatQuery(sQuery);
                                v = LayoutHelper.LD.QueryData(sQuery, true);
                            }
                            arl.Add(v);
                            p = "key";
                            v = GetB1LinkParam(p, hd);
                            arl.Add(v);

                            ar =  (string[])arl.ToArray(Type.GetType("System.String"));
                        }
                        else
                            return;
                    }
                    catch(Exception)
                    {                        
                        return;
                    }
                }

                // The first switch only checks the command name. An unknown command shows the
                // syntax message and returns without setting e.Handled.
                switch (ar[0])
                {
                    case "OpenObject":
                    case "OpenLayout":
                    case "ExecutePrintDef":
                        break;
                    default:
                        MessageBox.Show("Wrong Hyperlink Command. Valid Commands are: OpenObject, OpenLayout, ExecutePrintDef\nSyntax: [OpenObject,...,...]", "Ok");
                        return;
                }
                try
                {
                    switch (ar[0])
                    {
                        case "OpenObject":
                            try
                            {
                                Form.OpenFormByKey(ar[1], ar[2]);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error in Hyperlink OpenObject Format. Should be [OpenObject;ObjectType;ObjectKey] Message: " + ex.Message, "Ok");
                            }
                            break;
                        // ar[1] is the layout code and everything after it is passed on as
                        // parameters. "[OpenLayout;L01;DocEntry;5]" calls OpenLayout("L01",
                        // {"DocEntry","5"}). With only the command present, the array length
                        // becomes negative, it throws, and the catch shows the format message.
                        case "OpenLayout":
                            try
                            {
                                string[] ar3 = new string[ar.Length - 2];
                                for (int ii = 2; ii < ar.Length; ii++)
                                {
                                    ar3[ii - 2] = ar[ii];
                                }
                                LayoutHelper.LayoutOpener.OpenLayout(ar[1], ar3);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error in Hyperlink OpenLayout Format. Should be [OpenObject;ParamKey1;ParamValue1;ParamKey2;ParamValue2;...] Message: " + ex.Message, "Ok");
                            }
                            break;
                        // ar[1] is the print definition code, ar[2] the mode and ar[3..] the
                        // parameters. A mode not listed keeps Preview, so
                        // "[ExecutePrintDef;PD1;Email;a;b]" runs PD1 as Email with {"a","b"}.
                        case "ExecutePrintDef":
                            try
                            {
                                string[] ar2 = new string[ar.Length - 3];
                                for (int ii = 3; ii < ar.Length; ii++)
                                {
                                    ar2[ii - 3] = ar[ii];
                                }
                                LayoutHelper.LayoutOpener.OpenLayoutModes flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Preview;
                                switch (ar[2])
                                {
                                    case "Print":
                                        flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Print;
                                        break;
                                    case "Email":
                                        flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Email;
                                        break;
                                    case "Excel":
                                        flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Excel;
                                        break;
                                    case "Fax":
                                        flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Fax;
                                        break;
                                    case "Preview":
                                        flags = LayoutHelper.LayoutOpener.OpenLayoutModes.Preview;
                                        break;
                                }

                                LayoutHelper.LayoutOpener.ExecutePrintDef(ar[1], flags, ar2);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error in Hyperlink ExecutePrintDef Format. Should be [ExecutePrintDef;PrintDefCode;Mode;ParamValue1;ParamKey2;ParamValue2;...] Message: " + ex.Message, "Ok");
                            }
                            break;
                    }

                    // The inner catches do not rethrow, so e.Handled is set for every valid
                    // command even when its action failed and showed a message.
                    switch (ar[0])
                    {
                        case "OpenObject":
                        case "OpenLayout":
                        case "ExecutePrintDef":
                            e.Handled = true;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("General Error in Hyperlink Format. Message: " + ex.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// Each part of the report is released in its own try, so one failing step does not skip
        /// the later ones. The ReportDocument itself is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
 	         base.Dispose(disposing);
             try
             {
                 this.reportViewer.Dispose();
             }
             catch (Exception)
             {
             }
             try
             {
                 this.Report.DataSourceConnections.Clear();
             }
             catch (Exception)
             {
             }
             try
             {
                 this.Report.PrintOptions.Dispose();
             }
             catch (Exception)
             {
             }
             try
             {
                 this.Report.ParameterFields.Clear();
             }
             catch (Exception)
             {
             }
             try
             {
                 this.Report.ReportDefinition.Dispose();
             }
             catch (Exception)
             {
             }
             try
             {
                 this.Report.Rows.Dispose();
             }
             catch (Exception)
             {
             } 
             try
             {
                 this.Report.DataDefinition.Dispose();
             }
             catch (Exception)
             {
             } 
             try
             {
                 this.Report.Dispose();
             }
             catch (Exception)
             {
             }  
	         base.Dispose(disposing);
        }
		
		/// <summary>
		/// An entry may exist under this layout code even though this class never adds one. If it
		/// does, its timer is stopped and the entry removed, as in FlashViewer. Dispose(true) then
		/// releases the viewer and the report after base.FormClosed has run.
		/// </summary>
		protected override void FormClosed(FormClose ev)
		{
            try
            {
                if (DataRefresh.FileTimerList.Contains(layoutCode))
                {
                    DataRefresh dr = (DataRefresh)DataRefresh.FileTimerList[layoutCode];
                    if (dr.RefreshTimer != null)
                    {
                        dr.RefreshTimer.Stop();
                        dr.RefreshTimer.Dispose();
                        dr.RefreshTimer = null;
                    }
                    DataRefresh.FileTimerList.Remove(layoutCode);
                }
            }
            catch (Exception)
            {
            }

            base.FormClosed(ev);

            this.Dispose(true);
		}

		/// <summary>
		/// The viewer fills the form, and ClickPage is wired here so hyperlinks reach
		/// reportViewer_ClickPage. ReuseParameterValuesOnRefresh keeps entered parameter values
		/// when the report is refreshed.
		/// </summary>
		private void InitializeComponent()
        {
            this.reportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer
            // 
            this.reportViewer.ActiveViewIndex = -1;
            this.reportViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.reportViewer.DisplayBackgroundEdge = false;
            this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer.Location = new System.Drawing.Point(0, 0);
            this.reportViewer.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.reportViewer.Name = "reportViewer";
            this.reportViewer.ReuseParameterValuesOnRefresh = true;
            this.reportViewer.Size = new System.Drawing.Size(1125, 992);
            this.reportViewer.TabIndex = 0;
            this.reportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            this.reportViewer.ClickPage += new CrystalDecisions.Windows.Forms.PageMouseEventHandler(this.reportViewer_ClickPage);
            // 
            // CrystalViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.reportViewer);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CrystalViewer";
            this.Size = new System.Drawing.Size(1125, 992);
            this.ResumeLayout(false);
        }


	}
}
