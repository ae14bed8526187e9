/*
 * Shows a print dialog through the add-on framework where the user picks a printer, page range,
 * copy count, collation and print-to-file, and the choices are written into a PrinterSettings
 * object as they are made. ShowPrintDialog loads the form and then pumps Windows messages until a
 * handler sets FormModal: OK, Cancel, Escape, closing the form or the "use for all copies" button.
 * Each time a printer is selected, DialogPrinterSettings is replaced by a new instance and the
 * constructor's values are applied again, so earlier edits are dropped. The Properties button
 * opens the driver's own settings dialog through the Win32 DocumentProperties call on a separate
 * STA thread and writes the result back into DialogPrinterSettings. Callers read
 * DialogPrinterSettings, AllPages and UsePrinterForAllCopies after ShowPrintDialog returns.
 */
using System;
using LayoutHelper;
using LayoutHelper.View;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using SwissAddonFramework.Utils;
using System.Windows.Forms;
using SwissAddonFramework.Language;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Components.Windows;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.UI.Dialogs;
using System.Threading;
using SwissAddonFramework;
using Form = SwissAddonFramework.UI.Components.Form;

namespace rensaFen.Viewer
{
    public class frmPrintDialog : SAPDotNetForm
    {
        #region DocumentProperties Win32 API
        /// <summary>
        /// Mode flags for DocumentProperties: DM_PROMPT shows the driver dialog, DM_IN_BUFFER
        /// merges the input DEVMODE, and DM_OUT_BUFFER writes the result into the output buffer.
        /// </summary>
        const int DM_PROMPT = 4;
        const int DM_OUT_BUFFER = 2;
        const int DM_IN_BUFFER = 8;

        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern bool GlobalFree(IntPtr hMem);

        /// <summary>
        /// Called with fMode 0, this returns the DEVMODE buffer size the driver needs. Called with
        /// the flags above, it returns IDOK (1) when the user confirms.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        static extern int DocumentProperties(IntPtr hwnd,
            IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName,
            IntPtr pDevModeOutput, IntPtr pDevModeInput, Int32 fMode);
        #endregion

        /// <summary>
        /// The event handlers build this up. SetPrinterValues replaces it on every printer change,
        /// so any reference taken before a change no longer reflects the dialog.
        /// </summary>
        public PrinterSettings DialogPrinterSettings = new PrinterSettings();
        /// <summary>
        /// IsAllPages sets this to true only when the range runs from 1 to nrOfPages.
        /// </summary>
        public bool AllPages = true;

        /// <summary>
        /// nrOfPages is the upper bound for the page range. fromPage, toPage and copy are applied
        /// again on every printer selection. papersource is used only for the preselected printer.
        /// </summary>
        private int nrOfPages = 1;
        private string preselectedPrinter = "";
        private string formTitle = "";
        private int fromPage = 1;
        private int toPage = 1;
        private int copy = 1;
        private int nrOfCopies = 1;
        private string papersource = "";

        /// <summary>
        /// ShowPrintDialog loops until this is non-zero. A value of 3 also sets
        /// UsePrinterForAllCopies.
        /// </summary>
        private volatile int FormModal = 0; //0 - not set; 1 - Ok; 2 - Cancel; 3 - UsePrinterForAllCopies;

        /// <summary>
        /// Only stores the values here; the controls are created and filled later in
        /// InitComponents.
        /// </summary>
        public frmPrintDialog(int fromPage, int toPage, int nrOfPages,string preselectedPrinter,string formTitle,int copies,string papersource,int nrOfCopies)
            : base(true, "TALLANIX_PrintDialog", UniqueStringGenerator.Next())
        {
            this.nrOfPages = nrOfPages;
            this.preselectedPrinter = preselectedPrinter;
            this.formTitle = formTitle;
            this.fromPage = fromPage;
            this.toPage = toPage;
            this.copy = copies;
            this.papersource = papersource;
            this.nrOfCopies = nrOfCopies;
        }

        public override void ResetBackColor()
        {
            this.BackColor = ProgressForm.B1DefBackColor;
        }

        public bool ShowPrintDialog()
        {
            GC.WaitForPendingFinalizers();
            GC.Collect();
            try
            {
                // If loading fails, the first open form of type TALLANIX_PrintDialog is closed and
                // loading is retried once. A second failure propagates to the caller.
                LoadToSap();
            }
            catch (Exception)
            {
                foreach (Form frm in Form.GetAllForms())
                {
                    if (frm.Type == "TALLANIX_PrintDialog")
                    {
                        frm.Close();

                        break;
                    }
                }

                LoadToSap();
            }

            // Waits on the calling thread. DoEvents lets the form's handlers run and set
            // FormModal, and the 200 ms sleep means the result can be noticed up to 200 ms late.
            while (FormModal == 0)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(200);
            }

            // For example, FormModal 3 gives UsePrinterForAllCopies true and returns true; 1 gives
            // false and true; 2 gives false and false.
            UsePrinterForAllCopies = FormModal == 3;
            return ((FormModal == 1) || ((FormModal == 3)));
        }

        public override void Close()
        {
            // Marks the dialog as cancelled so a waiting ShowPrintDialog returns false.
            FormModal = 2;
            base.Close();
        }

        #region INITCOMPONENTS
        /// <inheritdoc/> 
        protected override System.Drawing.Rectangle GetInitialDimensions()
        {
           System.Drawing.Rectangle rect;
            // Centres a fixed 605x250 rectangle on the desktop. For a 1920x1080 desktop: x = 960 -
            // 302 = 658 and y = 540 - 125 = 415, using integer division.
            int w = 605;
            int h = 250;
            rect = new System.Drawing.Rectangle((int)(SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Width / 2 - w / 2), (int)(SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Height / 2 - h / 2), w, h);
            return rect;
        }

        /// <inheritdoc/> 
        protected override SwissAddonFramework.UI.Components.Form CreateSAPForm()
        {
            var sapForm = base.CreateSAPForm();
            sapForm.BorderStyle = Form.FormBorderStyle.FixedDialog;
            // Only Enter is forwarded from the SAP-side key handler. Closing through SAP marks the
            // dialog as cancelled.
            sapForm.AddHandler_KeyDown(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, FormKeyDown);
            sapForm.AddHandler_Close(SwissAddonFramework.UI.Components.ModeComponent.FormModes.All, CloseSAPForm);



            return sapForm;
        }

        private void FormKeyDown(FormKeyDown e)
        {
            if (e.CharPressed == (long)Enums.sapKeyCode.KeyEnter)
            {
                HandleSAPAndNETKey(e.CharPressed);
            }
        }

        /// <inheritdoc/> 
        protected override void InitComponents()
        {
            InitializeComponent();


            #region Language Translation

            this.SAPForm.Value = this.formTitle;
            this.lblFrom.Text = LanguageManager.T("TALLANIX", "From");
            this.lblTo.Text = LanguageManager.T("TALLANIX", "To");
            this.grpCopies.Text = LanguageManager.T("TALLANIX", "Copies");
            this.grpPages.Text = LanguageManager.T("TALLANIX", "Pages");
            this.grpPrinter.Text = LanguageManager.T("TALLANIX", "PrinterN");
            this.cmdCancel.Text = LanguageManager.T("TALLANIX", "Cancel");
            this.chkAll.Text = LanguageManager.T("TALLANIX", "All Pages");
            this.chkPrintToFile.Text = LanguageManager.T("TALLANIX", "Print to File");
            this.chkSorted.Text = LanguageManager.T("TALLANIX", "Sort");
            this.cmdProperties.Text = LanguageManager.T("TALLANIX", "Properties");
            this.btnUseForAllCopies.Text = LanguageManager.T("TALLANIX", "Use for all copies");
            // The button is hidden in InitializeComponent and shown only when more than one copy
            // is to be printed.
            if (this.nrOfCopies > 1)
            {
                this.btnUseForAllCopies.Visible = true;
            }


            #endregion


            // A non-empty preselected printer wins over the default printer name of a new
            // PrinterSettings.
            string nameOrDefault = this.DialogPrinterSettings.PrinterName;
            if (this.preselectedPrinter != "")
                nameOrDefault = this.preselectedPrinter;
            else
                nameOrDefault = this.DialogPrinterSettings.PrinterName;

            int defaultindex = 0;
            int i = 0;
            // Records the index of the matching installed printer. If nothing matches,
            // defaultindex stays 0 and the first printer is selected.
            foreach (string strPrinterName in PrinterSettings.InstalledPrinters)
            {
                if (nameOrDefault == strPrinterName)
                    defaultindex = i;
                this.cboPrinters.Items.Add(strPrinterName);
                i++;
            }

            // A preselected printer that is not installed is appended and selected anyway.
            // SetPrinterValues then ignores a failing PrinterName assignment.
            if ((this.preselectedPrinter != "") && !this.cboPrinters.Items.Contains(this.preselectedPrinter))
            {
                this.cboPrinters.Items.Add(this.preselectedPrinter);
                defaultindex = i;
            }

            // With no printers and no preselection, a placeholder entry is added. SetPrinterValues
            // throws for this name when it is selected.
            if (this.cboPrinters.Items.Count < 1)
                this.cboPrinters.Items.Add("No Printers installed...");
            // Setting SelectedIndex raises SelectedIndexChanged, which runs SetPrinterValues to
            // fill DialogPrinterSettings and update the controls.
            this.cboPrinters.SelectedIndex = defaultindex;
            this.cboPrinters.Focus();
            this.BackColor = ProgressForm.B1DefBackColor;
        }

        /// <summary>
        /// Message 256 is WM_KEYDOWN. Enter on a focused button clicks that button; other keys go
        /// to HandleSAPAndNETKey and are consumed when it returns true.
        /// </summary>
        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
            if (m.Msg != 256 /*WM_KEYDOWN*/)
                return base.ProcessKeyPreview(ref m);

            if (ActiveControl is System.Windows.Forms.Button && (int)m.WParam == 13)
            {
                ((System.Windows.Forms.Button)ActiveControl).PerformClick();
                return true;
            }
            else if (HandleSAPAndNETKey(m.WParam.ToInt64()))
                return true;

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Returns true when the key was handled. Enter focuses and clicks OK, Escape closes the
        /// form as cancelled, and any other key returns false.
        /// </summary>
        private bool HandleSAPAndNETKey(Int64 key)
        {
            switch (key)
            {
                case (long)Enums.sapKeyCode.KeyEnter:
                    this.btnOk.Focus();
                    this.btnOk.PerformClick();
                    return true;
                case (long)Enums.sapKeyCode.KeyEscape:
                    this.Close();
                    return true;
            }
            return false;
        }

        private void CloseSAPForm(FormClose e)
        {
            // Closing from the SAP side counts as Cancel.
            this.FormModal = 2;
        }
        #endregion

        #region Button Click


        /// <summary>
        /// Builds the layout. chkAll starts checked with the page boxes disabled, and chkSorted
        /// starts disabled. txtCopies allows 0 to 10000, and its ValueChanged handler raises 0 to
        /// 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkSorted = new System.Windows.Forms.CheckBox();
            this.cboPrinters = new SwissAddonFramework.UI.Components.Windows.SAPComboBox();
            this.grpPages = new System.Windows.Forms.GroupBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.txtTo = new SwissAddonFramework.UI.Components.Windows.SAPTextBox();
            this.txtFrom = new SwissAddonFramework.UI.Components.Windows.SAPTextBox();
            this.grpCopies = new System.Windows.Forms.GroupBox();
            this.lblCopies = new System.Windows.Forms.Label();
            this.txtCopies = new System.Windows.Forms.NumericUpDown();
            this.grpPrinter = new System.Windows.Forms.GroupBox();
            this.chkPrintToFile = new System.Windows.Forms.CheckBox();
            this.cmdProperties = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.btnOk = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.cmdCancel = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.btnUseForAllCopies = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.grpPages.SuspendLayout();
            this.grpCopies.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCopies)).BeginInit();
            this.grpPrinter.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkSorted
            // 
            this.chkSorted.AutoSize = true;
            this.chkSorted.Enabled = false;
            this.chkSorted.Font = new System.Drawing.Font("Arial", 10F);
            this.chkSorted.Location = new System.Drawing.Point(59, 51);
            this.chkSorted.Name = "chkSorted";
            this.chkSorted.Size = new System.Drawing.Size(53, 21);
            this.chkSorted.TabIndex = 5;
            this.chkSorted.Text = "Sort";
            this.chkSorted.UseVisualStyleBackColor = true;
            this.chkSorted.CheckedChanged += new System.EventHandler(this.chkSorted_CheckedChanged);
            // 
            // cboPrinters
            // 
            this.cboPrinters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboPrinters.BackColor = System.Drawing.Color.White;
            this.cboPrinters.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboPrinters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboPrinters.Font = new System.Drawing.Font("Arial", 8F);
            this.cboPrinters.ForeColor = System.Drawing.Color.Black;
            this.cboPrinters.FormattingEnabled = true;
            this.cboPrinters.Location = new System.Drawing.Point(6, 24);
            this.cboPrinters.Name = "cboPrinters";
            this.cboPrinters.ReadOnly = false;
            this.cboPrinters.Size = new System.Drawing.Size(683, 21);
            this.cboPrinters.TabIndex = 11;
            this.cboPrinters.SelectedIndexChanged += new System.EventHandler(this.cboPrinters_SelectedIndexChanged);
            // 
            // grpPages
            // 
            this.grpPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPages.Controls.Add(this.lblFrom);
            this.grpPages.Controls.Add(this.chkAll);
            this.grpPages.Controls.Add(this.lblTo);
            this.grpPages.Controls.Add(this.txtTo);
            this.grpPages.Controls.Add(this.txtFrom);
            this.grpPages.Font = new System.Drawing.Font("Arial", 10F);
            this.grpPages.Location = new System.Drawing.Point(7, 106);
            this.grpPages.Name = "grpPages";
            this.grpPages.Size = new System.Drawing.Size(631, 150);
            this.grpPages.TabIndex = 14;
            this.grpPages.TabStop = false;
            this.grpPages.Text = "Pages";
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Font = new System.Drawing.Font("Arial", 10F);
            this.lblFrom.Location = new System.Drawing.Point(16, 53);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(40, 17);
            this.lblFrom.TabIndex = 16;
            this.lblFrom.Text = "From";
            this.lblFrom.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Checked = true;
            this.chkAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAll.Font = new System.Drawing.Font("Arial", 10F);
            this.chkAll.Location = new System.Drawing.Point(71, 23);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(79, 21);
            this.chkAll.TabIndex = 15;
            this.chkAll.Text = "All Pages";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTo.Location = new System.Drawing.Point(113, 53);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(25, 17);
            this.lblTo.TabIndex = 14;
            this.lblTo.Text = "To";
            this.lblTo.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtTo
            // 
            this.txtTo.BackColor = System.Drawing.Color.White;
            this.txtTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTo.Enabled = false;
            this.txtTo.Font = new System.Drawing.Font("Arial", 10F);
            this.txtTo.ForeColor = System.Drawing.Color.Black;
            this.txtTo.Location = new System.Drawing.Point(153, 53);
            this.txtTo.MaxLength = 5;
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(40, 17);
            this.txtTo.SupportChooseFromList = false;
            this.txtTo.TabIndex = 13;
            this.txtTo.Text = "1";
            this.txtTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTo.Validating += new System.ComponentModel.CancelEventHandler(this.txtTo_Validating);
            // 
            // txtFrom
            // 
            this.txtFrom.BackColor = System.Drawing.Color.White;
            this.txtFrom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFrom.Enabled = false;
            this.txtFrom.Font = new System.Drawing.Font("Arial", 10F);
            this.txtFrom.ForeColor = System.Drawing.Color.Black;
            this.txtFrom.Location = new System.Drawing.Point(67, 53);
            this.txtFrom.MaxLength = 5;
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new System.Drawing.Size(40, 17);
            this.txtFrom.SupportChooseFromList = false;
            this.txtFrom.TabIndex = 12;
            this.txtFrom.Text = "1";
            this.txtFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtFrom.Validating += new System.ComponentModel.CancelEventHandler(this.txtFrom_Validating);
            // 
            // grpCopies
            // 
            this.grpCopies.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCopies.Controls.Add(this.lblCopies);
            this.grpCopies.Controls.Add(this.txtCopies);
            this.grpCopies.Controls.Add(this.chkSorted);
            this.grpCopies.Font = new System.Drawing.Font("Arial", 10F);
            this.grpCopies.Location = new System.Drawing.Point(221, 106);
            this.grpCopies.Name = "grpCopies";
            this.grpCopies.Size = new System.Drawing.Size(590, 150);
            this.grpCopies.TabIndex = 15;
            this.grpCopies.TabStop = false;
            this.grpCopies.Text = "Copies";
            // 
            // lblCopies
            // 
            this.lblCopies.AutoSize = true;
            this.lblCopies.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopies.Location = new System.Drawing.Point(37, 29);
            this.lblCopies.Name = "lblCopies";
            this.lblCopies.Size = new System.Drawing.Size(16, 17);
            this.lblCopies.TabIndex = 7;
            this.lblCopies.Text = "#";
            this.lblCopies.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCopies
            // 
            this.txtCopies.BackColor = System.Drawing.Color.White;
            this.txtCopies.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCopies.Font = new System.Drawing.Font("Arial", 10F);
            this.txtCopies.ForeColor = System.Drawing.Color.Black;
            this.txtCopies.Location = new System.Drawing.Point(59, 29);
            this.txtCopies.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txtCopies.Name = "txtCopies";
            this.txtCopies.Size = new System.Drawing.Size(53, 20);
            this.txtCopies.TabIndex = 6;
            this.txtCopies.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCopies.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtCopies.ValueChanged += new System.EventHandler(this.txtCopies_ValueChanged);
            // 
            // grpPrinter
            // 
            this.grpPrinter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPrinter.Controls.Add(this.chkPrintToFile);
            this.grpPrinter.Controls.Add(this.cmdProperties);
            this.grpPrinter.Controls.Add(this.cboPrinters);
            this.grpPrinter.Font = new System.Drawing.Font("Arial", 10F);
            this.grpPrinter.Location = new System.Drawing.Point(7, 3);
            this.grpPrinter.Name = "grpPrinter";
            this.grpPrinter.Size = new System.Drawing.Size(804, 97);
            this.grpPrinter.TabIndex = 16;
            this.grpPrinter.TabStop = false;
            this.grpPrinter.Text = "Printer";
            // 
            // chkPrintToFile
            // 
            this.chkPrintToFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkPrintToFile.AutoSize = true;
            this.chkPrintToFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPrintToFile.Location = new System.Drawing.Point(696, 50);
            this.chkPrintToFile.Name = "chkPrintToFile";
            this.chkPrintToFile.Size = new System.Drawing.Size(94, 21);
            this.chkPrintToFile.TabIndex = 16;
            this.chkPrintToFile.Text = "Print to file";
            this.chkPrintToFile.UseVisualStyleBackColor = true;
            this.chkPrintToFile.CheckedChanged += new System.EventHandler(this.chkPrintToFile_CheckedChanged);
            // 
            // cmdProperties
            // 
            this.cmdProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdProperties.FlatStyle = FlatStyle.Flat;
            this.cmdProperties.Font = new System.Drawing.Font("Arial", 10F);
            this.cmdProperties.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.cmdProperties.Location = new System.Drawing.Point(695, 24);
            this.cmdProperties.Name = "cmdProperties";
            this.cmdProperties.Size = new System.Drawing.Size(95, 20);
            this.cmdProperties.TabIndex = 14;
            this.cmdProperties.Text = "Properties";
            this.cmdProperties.UseVisualStyleBackColor = true;
            this.cmdProperties.Click += new System.EventHandler(this.cmdProperties_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOk.FlatStyle = FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Arial", 10F);
            this.btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.btnOk.Location = new System.Drawing.Point(7, 264);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 20);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdCancel.FlatStyle = FlatStyle.Flat;
            this.cmdCancel.Font = new System.Drawing.Font("Arial", 10F);
            this.cmdCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.cmdCancel.Location = new System.Drawing.Point(88, 264);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 20);
            this.cmdCancel.TabIndex = 4;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.sapButton1_Click);
            // 
            // btnUseForAllCopies
            // 
            this.btnUseForAllCopies.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUseForAllCopies.FlatStyle = FlatStyle.Flat;
            this.btnUseForAllCopies.Font = new System.Drawing.Font("Arial", 10F);
            this.btnUseForAllCopies.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.btnUseForAllCopies.Location = new System.Drawing.Point(169, 264);
            this.btnUseForAllCopies.Name = "btnUseForAllCopies";
            this.btnUseForAllCopies.Size = new System.Drawing.Size(190, 20);
            this.btnUseForAllCopies.TabIndex = 17;
            this.btnUseForAllCopies.Text = "Use for all Copies";
            this.btnUseForAllCopies.UseVisualStyleBackColor = true;
            this.btnUseForAllCopies.Visible = false;
            this.btnUseForAllCopies.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // frmPrintDialog
            // 
            this.Controls.Add(this.btnUseForAllCopies);
            this.Controls.Add(this.grpPrinter);
            this.Controls.Add(this.grpCopies);
            this.Controls.Add(this.grpPages);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.btnOk);
            this.Name = "frmPrintDialog";
            this.Size = new System.Drawing.Size(818, 288);
            this.grpPages.ResumeLayout(false);
            this.grpPages.PerformLayout();
            this.grpCopies.ResumeLayout(false);
            this.grpCopies.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCopies)).EndInit();
            this.grpPrinter.ResumeLayout(false);
            this.grpPrinter.PerformLayout();
            this.ResumeLayout(false);

        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Moving focus lets a page box that still has focus run its Validating handler and
            // commit its value before the result is set.
            if (this.cboPrinters.Focused)
                this.txtCopies.Focus();
            else
                this.cboPrinters.Focus();
            this.FormModal = 1;
        }

        private void OpenPrinterSettingsStart()
        {
            // Runs on the properties thread and passes this form's handle as the owner window.
            this.EditPrinterSettings(this.DialogPrinterSettings, this.Handle);
        }

        private void cmdProperties_Click(object sender, EventArgs e)
        {
            try
            {
                // The driver UI runs on a new STA thread that is not joined. The click returns at
                // once, and the properties dialog can still be open while the print dialog is
                // used.
                Thread showProperties = new Thread(new ThreadStart(OpenPrinterSettingsStart));
                showProperties.TrySetApartmentState(ApartmentState.STA);
                // Start Thread
                showProperties.Start();
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer : Error open Printer Properties (Win32API) : " + ex.Message, "Ok");
            }
        }

        DialogResult EditPrinterSettings(PrinterSettings printerSettings, IntPtr handle)
        {
            DialogResult dialogResult = DialogResult.Cancel;
            // Gets a global DEVMODE handle for the current settings and locks it, so its pointer
            // can be passed as the input buffer.
            IntPtr hDevNames = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);
            IntPtr pDevNames = GlobalLock(hDevNames);
            Int32 iNeeded = DocumentProperties(handle, IntPtr.Zero, printerSettings.PrinterName,
                 IntPtr.Zero, pDevNames, 0);
            // The reported size is doubled. A negative result falls back to 0xFA00 bytes.
            iNeeded *= 2;
            if (iNeeded < 0) iNeeded = 0x0000fa00;
            IntPtr pDevInput = Marshal.AllocHGlobal(iNeeded);
            // In a 64-bit process, the owner handle is replaced by zero before the dialog call.
            if (IntPtr.Size == 8) handle = IntPtr.Zero;
            long iRet = DocumentProperties(handle, IntPtr.Zero, printerSettings.PrinterName,
                pDevInput, pDevNames, DM_IN_BUFFER | DM_PROMPT | DM_OUT_BUFFER);
            const long IDOK = 1;
            // Only IDOK copies the edited DEVMODE back into the settings; any other result returns
            // Cancel and leaves the settings unchanged.
            if (iRet == IDOK)
            {
                dialogResult = DialogResult.OK;
                printerSettings.SetHdevmode(pDevInput);
            }
            // The handle from GetHdevmode and the output buffer are both released here, on every
            // path.
            GlobalUnlock(hDevNames);
            GlobalFree(hDevNames);
            Marshal.FreeHGlobal(pDevInput);
            return dialogResult;
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            this.txtFrom.Enabled = !this.chkAll.Checked;
            this.txtTo.Enabled = !this.chkAll.Checked;
            // Checking All resets the range to 1..nrOfPages. Unchecking only enables the boxes and
            // keeps their current values.
            if (this.chkAll.Checked)
            {
                this.txtFrom.Text = "1";
                this.txtTo.Text = this.nrOfPages.ToString();
                this.DialogPrinterSettings.FromPage = 1;
                this.DialogPrinterSettings.ToPage = this.nrOfPages;
            }
        }

        private void txtTo_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int from = 0;
            Int32.TryParse(txtFrom.Text, out from);
            int to = 0;
            Int32.TryParse(txtTo.Text, out to);

            // Clamps the upper bound into [from, nrOfPages]. For example, with nrOfPages 5 and
            // from 2: typing 9 gives 5, and typing 1 or non-numeric text (parsed as 0) gives 2.
            if (to > this.nrOfPages)
                to = this.nrOfPages;
            if (to < from)
                to = from;

            this.txtTo.Text = to.ToString();
            this.DialogPrinterSettings.ToPage = to;

            this.IsAllPages(from, to, true);
        }

        private void txtFrom_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int from = 0;
            Int32.TryParse(txtFrom.Text, out from);
            int to = 0;
            Int32.TryParse(txtTo.Text, out to);

            // Clamps the lower bound into [1, to]. For example, with to 4: typing 7 gives 4, and
            // typing 0 or non-numeric text gives 1.
            if (from > to)
                from = to;
            if (from < 1)
                from = 1;

            this.txtFrom.Text = from.ToString();
            this.DialogPrinterSettings.FromPage = from;
            this.IsAllPages(from, to, true);
        }

        private void IsAllPages(int from, int to, bool setFocus)
        {
            // For example, with nrOfPages 3: the range 1..3 gives AllPages and
            // PrintRange.AllPages, while 2..3 gives SomePages. Changing chkAll.Checked raises
            // chkAll_CheckedChanged.
            AllPages = to == nrOfPages && from == 1;

            if (AllPages)
            {
                this.DialogPrinterSettings.PrintRange = PrintRange.AllPages;
                if (setFocus)
                    this.chkAll.Focus();
            }
            else
                this.DialogPrinterSettings.PrintRange = PrintRange.SomePages;

            this.chkAll.Checked = AllPages;
            this.txtFrom.Enabled = !AllPages;
            this.txtTo.Enabled = !AllPages;
        }

        private void chkSorted_CheckedChanged(object sender, EventArgs e)
        {
            // chkSorted is enabled only while more than one copy is set.
            this.DialogPrinterSettings.Collate = this.chkSorted.Checked;
        }

        private void chkPrintToFile_CheckedChanged(object sender, EventArgs e)
        {
            this.DialogPrinterSettings.PrintToFile = this.chkPrintToFile.Checked;
            // Checking the box opens a save dialog. If that dialog is cancelled, PrintToFile stays
            // true and PrintFileName is not set.
            if (this.chkPrintToFile.Checked)
            {
                FileDialogWrapper dialog = new FileDialogWrapper(FileDialogWrapper.DialogType.SaveFileDialog);
                dialog.CheckFileExists = false;
                if (dialog.ShowDialog())
                    DialogPrinterSettings.PrintFileName = dialog.FileName;
            }

        }

        private void cboPrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            string printerName = (string)this.cboPrinters.SelectedItem;
            this.SetPrinterValues(printerName);
        }

        private void SetPrinterValues(string printerName)
        {
            // A new instance drops earlier edits, including a Properties dialog result. Each
            // assignment below has its own try, so one failure does not stop the rest.
            this.DialogPrinterSettings = new PrinterSettings();

            try
            {
                this.DialogPrinterSettings.PrinterName = printerName;
            }
            catch (Exception )
            {
            }

            // The paper source applies only to the preselected printer, with papersource parsed as
            // an index into PaperSources. A non-number or an index out of range is silently
            // skipped.
            if (printerName == preselectedPrinter && this.papersource != "")
            {
                try
                {
                    this.DialogPrinterSettings.DefaultPageSettings.PaperSource = this.DialogPrinterSettings.PaperSources[int.Parse(this.papersource)];
                }
                catch (Exception)
                {
                }
            }

            try
            {
                this.DialogPrinterSettings.FromPage = this.fromPage;
            }
            catch (Exception)
            {
            }
            try
            {
                this.DialogPrinterSettings.ToPage = this.toPage;
            }
            catch (Exception ) {
            }
            try
            {
                IsAllPages(this.fromPage, this.toPage, false);
            }
            catch (Exception ) {
            }
            try
            {
                this.DialogPrinterSettings.PrintToFile = false;
            }
            catch (Exception )
            {
            }

            // Zero or negative copy values leave the default Copies of the new PrinterSettings in
            // place.
            if (copy > 0)
            {
                try
                {
                    this.DialogPrinterSettings.Copies = (short)copy;
                }
                catch (Exception)
                {
                }
            }

            // The placeholder is detected only after the settings are applied. The throw skips
            // UpdateUI.
            if (printerName == "No Printers installed...")
            {
                throw new Exception("No Printers installed...");
            }
            UpdateUI();
        }

        /// <summary>
        /// Pushes the settings into the controls. Setting txtCopies.Value can raise
        /// txtCopies_ValueChanged, which writes Copies back, and chkAll follows the AllPages value
        /// from IsAllPages.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                this.txtCopies.Value = (decimal)this.DialogPrinterSettings.Copies;
            }
            catch (Exception) { }

            try
            {
                this.chkPrintToFile.Checked = this.DialogPrinterSettings.PrintToFile;
            }
            catch (Exception) { }

            try
            {
                txtFrom.Text = this.DialogPrinterSettings.FromPage.ToString();
            }
            catch (Exception) { }

            try
            {
                this.txtTo.Text = this.DialogPrinterSettings.ToPage.ToString();
            }
            catch (Exception) { }

            try
            {
                this.chkAll.Checked = AllPages;
            }
            catch (Exception) { }

            try
            {
                this.chkSorted.Checked = this.DialogPrinterSettings.Collate;
            }
            catch (Exception) { }

            try
            {
                this.chkPrintToFile.Checked = this.DialogPrinterSettings.PrintToFile;
            }
            catch (Exception) { }

        }

        private void txtCopies_ValueChanged(object sender, EventArgs e)
        {
            int copies = (int)this.txtCopies.Value;

            // 0 becomes 1, so DialogPrinterSettings.Copies is always at least 1 and never exceeds
            // the 10000 maximum when cast to short.
            if (copies < 1)
                copies = 1;

            this.chkSorted.Enabled = copies > 1;

            this.txtCopies.Value = copies;
            this.DialogPrinterSettings.Copies = (short)copies;
        }

        #endregion

        private void sapButton1_Click(object sender, EventArgs e)
        {
            // The Cancel button makes ShowPrintDialog return false.
            this.FormModal = 2;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // "Use for all copies" makes ShowPrintDialog return true and set
            // UsePrinterForAllCopies.
            this.FormModal = 3;
        }

        private System.Windows.Forms.CheckBox chkSorted;
        private SwissAddonFramework.UI.Components.Windows.SAPComboBox cboPrinters;
        private System.Windows.Forms.GroupBox grpPages;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.Label lblTo;
        private SwissAddonFramework.UI.Components.Windows.SAPTextBox txtTo;
        private SwissAddonFramework.UI.Components.Windows.SAPTextBox txtFrom;
        private System.Windows.Forms.GroupBox grpCopies;
        private System.Windows.Forms.Label lblCopies;
        private System.Windows.Forms.NumericUpDown txtCopies;
        private System.Windows.Forms.GroupBox grpPrinter;
        private SwissAddonFramework.UI.Components.Windows.SAPButton cmdProperties;
        private System.Windows.Forms.CheckBox chkPrintToFile;
        private SwissAddonFramework.UI.Components.Windows.SAPButton btnOk;
        private SwissAddonFramework.UI.Components.Windows.SAPButton cmdCancel;
        private SwissAddonFramework.UI.Components.Windows.SAPButton btnUseForAllCopies;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only by ShowPrintDialog, from FormModal being 3.
        /// </summary>
        public bool UsePrinterForAllCopies;
    }
}
