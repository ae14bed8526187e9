#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
#if REPORT_DESIGNER
using GarteTo.Reporting.Designer.RibbonUI;
#endif
#endregion


namespace GarteTo.Reporting.Components.Design
{
    /// <summary>
    /// Edits a working copy of the manager's report slots. Deleted slots are collected in
    /// DeleteReports, and IsReportSlotCollectionChange records that a slot was added.
    /// </summary>
    internal class ReportSlotCollectionEditorControl : UserControl
    {
        private IDesignerHost host;
        /// <summary>
        /// Working copy of manager.Reports. List box indices map one-to-one onto this collection's
        /// order.
        /// </summary>
        private ReportSlotCollection reportCollection = new ReportSlotCollection();
        private ReportManager manager;
        private ObjectPointerCollection objects;
        /// <summary>
        /// Slots removed by the Delete button. They are only collected here, not disposed or taken
        /// out of any container.
        /// </summary>
        private List<ReportSlot> deleteReports = new List<ReportSlot>();
        /// <summary>
        /// Set only by AddReportSlot. Deleting a slot leaves it unchanged; deletions show up
        /// through DeleteReports.
        /// </summary>
        private bool isReportSlotCollectionChange;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer1;
        private ListBox reportListBox;
        private PropertyGrid reportSlotPropertyGrid;
        private Button addButton;
        private Button deleteButton;
        private ContextMenu contextMenu1;
        private MenuItem inlineReportSlotMenuItem;
        private MenuItem fileReportSlotMenuItem;
        private MenuItem urlReportSlotMenuItem;
        private Button editReportDocumentButton;
        private LocalizationProvider lp;

        public ReportSlotCollectionEditorControl()
        {
            InitializeComponent();
        }

        public ReportSlotCollectionEditorControl(ReportManager manager)
            : this()
        {

            // manager must not be null, because its DataSources is read right away.
            this.Manager = manager;
            this.Objects = manager.DataSources;

        }

        public IDesignerHost Host
        {
            set
            {
                if (host != value)
                {
                    host = value;
                }
            }
        }
        public ReportSlotCollection ReportCollection
        {
            get { return reportCollection; }
        }
        public ReportManager Manager
        {
            get { return manager; }
            set
            {
                if (manager != value)
                {
                    manager = value;
                    // UpdateManager reads manager.Reports, so the new value must not be null.
                    UpdateManager();
                }
            }
        }
        public ObjectPointerCollection Objects
        {
            get { return objects; }
            set { objects = value; }
        }

        public List<ReportSlot> DeleteReports
        {
            get { return deleteReports; }
        }
        public bool IsReportSlotCollectionChange
        {
            get { return isReportSlotCollectionChange; }
        }
        /// <summary>
        /// Replaces the working copy with the manager's current slots. Edits made here reach the
        /// manager only through UpdateManagerReports.
        /// </summary>
        private void UpdateManager()
        {
            reportCollection.Clear();
            foreach (ReportSlot slot in manager.Reports)
            {
                reportCollection.Add(slot);
            }
            RenderList();
        }

        private void RenderList()
        {
            // Read before Items.Clear, which resets the selection.
            int pos = reportListBox.SelectedIndex;
            reportListBox.Items.Clear();
            foreach (ReportSlot slot in reportCollection)
            {
                // The items are plain strings, so DrawItem fetches the slot from reportCollection
                // by index rather than from the item.
                reportListBox.Items.Add(slot.Site != null ? slot.Site.Name : slot.ToString());
            }

            // Keeps the old index while it is still in range, otherwise selects the last item.
            // With 3 slots and index 2 selected, deleting leaves 2 and selects 1. An empty list
            // gives -1.
            if (pos < reportCollection.Count - 1)
                reportListBox.SelectedIndex = pos;
            else
                reportListBox.SelectedIndex = reportCollection.Count - 1;
        }

        /// <summary>
        /// Clears first so the manager ends up with exactly the working copy, in the same order.
        /// </summary>
        private void UpdateManagerReports()
        {
            manager.Reports.Clear();
            foreach (ReportSlot slot in reportCollection)
            {
                manager.Reports.Add(slot);
            }
        }

        private void AddReportSlot(Type typeReport)
        {
            isReportSlotCollectionChange = true;
            IComponent newReport = null;
            // In design mode the slot is created through the host so it is sited and named, then
            // initialised by its designer. Otherwise it is a plain unsited instance.
            if (manager != null && manager.Site != null && manager.Site.DesignMode)
            {
                if (host != null)
                {                    
                    newReport = host.CreateComponent(typeReport, null);
                    IComponentInitializer componentInitializer = host.GetDesigner(newReport) as IComponentInitializer;
                    // The designer of the new slot type must implement IComponentInitializer,
                    // because the cast result is used unchecked.
                    componentInitializer.InitializeNewComponent(null);
                }
            }
            else
            {
                newReport =
                    (System.ComponentModel.Component)Activator.CreateInstance(typeReport);
            }

            reportCollection.Add((ReportSlot)newReport);
            RenderList();
            // Selects the new slot, which RenderList appends last and may not have selected.
            reportListBox.SelectedIndex = reportListBox.Items.Count - 1;
        }


        private void addButton_Click(object sender, EventArgs e)
        {
            // Y equals the button height, so the menu opens just below the button's left edge.
            Point pos = new Point(0, this.addButton.Bounds.Height);
            this.contextMenu1.Show(this.addButton, pos); 

        }

        private void reportListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            // -1 means nothing is selected: the grid is cleared and the buttons that need a slot
            // are disabled.
            if (reportListBox.SelectedIndex != -1)
            {
                reportSlotPropertyGrid.SelectedObject = reportCollection[reportListBox.SelectedIndex];
                deleteButton.Enabled = true;
                editReportDocumentButton.Enabled = true;
            }
            else
            {
                reportSlotPropertyGrid.SelectedObject = null;
                editReportDocumentButton.Enabled = false;
                deleteButton.Enabled = false;
            }
        }
        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteReport();
        }

        private void DeleteReport()
        {
            if (reportListBox.SelectedIndex != -1)
            {
                string question = Language.CurrentLanguage.GetString("Reporting.Components.Design.ReportManagerEditor", "QuestionDeleteReport", "Do you really want to delete this report?");
                if (MessageBox.Show(question, Name, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                        ReportSlot report = reportCollection[reportListBox.SelectedIndex];
                        reportCollection.Remove(report);
                        deleteReports.Add(report);
                        // UpdateControls runs after RenderList so that the grid shows whichever
                        // slot now sits at the selected index.
                        RenderList();
                        UpdateControls();
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            lp.Localize();
            
            // Nothing is selected at load, so the buttons that need a slot start disabled.
            editReportDocumentButton.Enabled = false;
            deleteButton.Enabled = false;

        }

        private void reportSlotPropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // An edited name or ReportName changes the list text, so the list is rebuilt.
            RenderList();
        }

        private void reportListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when the list has no items.
            if (e.Index == -1) return;
            Graphics g = e.Graphics;
            Color backColor = Color.White;
            Color foreColor = Color.Black;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backColor = SystemColors.Highlight;
                foreColor = SystemColors.HighlightText;
            }
            g.FillRectangle(new SolidBrush(backColor), e.Bounds);
            // Draws a 32-px image on the left and two text rows beside it. For a 219x32 item, each
            // row is 187x16 at x+32: the bold site name (or ToString) on top, the italic
            // ReportName below.
            Image img = GarteTo.Reporting.Properties.Resources.rss_template;
            int imgWidth = 32;
            g.DrawImage(img, e.Bounds.Location);
            Rectangle rect1 = new Rectangle(e.Bounds.Location.X + imgWidth, e.Bounds.Location.Y, e.Bounds.Width - imgWidth, e.Bounds.Height / 2);
            Rectangle rect2 = new Rectangle(e.Bounds.Location.X + imgWidth, e.Bounds.Location.Y + e.Bounds.Height / 2, e.Bounds.Width - imgWidth, e.Bounds.Height / 2);
            string text = reportCollection[e.Index].ToString();
            string text2 = "Report name =  " + reportCollection[e.Index].ReportName;
            if (reportCollection[e.Index].Site != null)
                text = reportCollection[e.Index].Site.Name;
            Font htmlcaptionFont = new Font(Font, FontStyle.Bold);
            g.DrawString(text, htmlcaptionFont, new SolidBrush(foreColor), rect1);
            Font htmlurlFont = new Font(Font, FontStyle.Italic);
            g.DrawString(text2, htmlurlFont, new SolidBrush(foreColor), rect2);
        }

        private void inlineReportSlotMenuItem_Click(object sender, EventArgs e)
        {
            AddReportSlot(typeof(InlineReportSlot));
        }

        private void urlReportSlotMenuItem_Click(object sender, EventArgs e)
        {
            AddReportSlot(typeof(UrlReportSlot));
        }

        private void fileReportSlotMenuItem_Click(object sender, EventArgs e)
        {
            AddReportSlot(typeof(FileReportSlot));
        }

        private void editReportDocumentButton_Click(object sender, EventArgs e)
        {
            RunDesigner();
        }

        /// <summary>
        /// LoadReport runs outside the try, so its exceptions are not caught here. Only errors from
        /// the designer form are shown in a message box.
        /// </summary>
        private void RunDesigner()
        {
            if (reportListBox.SelectedIndex != -1)
            {
                ReportSlot report = reportCollection[reportListBox.SelectedIndex];
                Document doc = report.LoadReport();
                try
                {
#if REPORT_DESIGNER
                    using (RibbonDesignerForm designerForm = new RibbonDesignerForm())
                    {
                        // Looked up before the dialog is shown, and used afterwards to store the
                        // edited document.
                        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(report)["Document"];

                        designerForm.Designer.DataSourceManager = new CompositeDataSourceManager(Objects, doc);
                        designerForm.Designer.SubReportsResolver = manager;
                        designerForm.Designer.DataSourceResolver = manager;
                        designerForm.Designer.AttachDocument(report, doc);

                        designerForm.WindowState = FormWindowState.Maximized;
                        designerForm.ShowDialog();

                        // Runs whatever the dialog result is. Setting the value through the
                        // property descriptor lets a sited component raise component change
                        // notifications.
                        descriptor.SetValue(report, designerForm.Designer.Document);
                    }
#endif
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } 

        }

        private void reportListBox_DoubleClick(object sender, EventArgs e)
        {
            RunDesigner();
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.splitContainer1 = new SplitContainer();
            this.reportListBox = new ListBox();
            this.reportSlotPropertyGrid = new PropertyGrid();
            this.addButton = new Button();
            this.deleteButton = new Button();
            this.editReportDocumentButton = new Button();
            this.contextMenu1 = new ContextMenu();
            this.fileReportSlotMenuItem = new MenuItem();
            this.inlineReportSlotMenuItem = new MenuItem();
            this.urlReportSlotMenuItem = new MenuItem();
            this.lp = new LocalizationProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.deleteButton, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.editReportDocumentButton, 2, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(548, 419);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 4);
            this.splitContainer1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.splitContainer1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.splitContainer1.Location = new Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.reportListBox);
            this.lp.SetLocalization(this.splitContainer1.Panel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.reportSlotPropertyGrid);
            this.lp.SetLocalization(this.splitContainer1.Panel2, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.splitContainer1.Size = new Size(542, 384);
            this.splitContainer1.SplitterDistance = 219;
            this.splitContainer1.TabIndex = 0;
            // 
            // reportListBox
            // 
            this.reportListBox.Dock = DockStyle.Fill;
            this.reportListBox.DrawMode = DrawMode.OwnerDrawVariable;
            this.reportListBox.FormattingEnabled = true;
            this.reportListBox.ItemHeight = 32;
            this.lp.SetLocalization(this.reportListBox, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.reportListBox.Location = new Point(0, 0);
            this.reportListBox.Name = "reportListBox";
            this.reportListBox.Size = new Size(219, 384);
            this.reportListBox.TabIndex = 0;
            this.reportListBox.DrawItem += new DrawItemEventHandler(this.reportListBox_DrawItem);
            this.reportListBox.DoubleClick += new EventHandler(this.reportListBox_DoubleClick);
            this.reportListBox.SelectedIndexChanged += new EventHandler(this.reportListBox_SelectedIndexChanged);
            // 
            // reportSlotPropertyGrid
            // 
            this.reportSlotPropertyGrid.CommandsVisibleIfAvailable = false;
            this.reportSlotPropertyGrid.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.reportSlotPropertyGrid, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.reportSlotPropertyGrid.Location = new Point(0, 0);
            this.reportSlotPropertyGrid.Name = "reportSlotPropertyGrid";
            this.reportSlotPropertyGrid.Size = new Size(319, 384);
            this.reportSlotPropertyGrid.TabIndex = 0;
            this.reportSlotPropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.reportSlotPropertyGrid_PropertyValueChanged);
            // 
            // addButton
            // 
            this.lp.SetLocalization(this.addButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "Add", "Text", "&Add")}));
            this.addButton.Location = new Point(3, 393);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "&Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            // 
            // deleteButton
            // 
            this.lp.SetLocalization(this.deleteButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Common.Dialogs", "Delete", "Text", "&Delete")}));
            this.deleteButton.Location = new Point(84, 393);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 23);
            this.deleteButton.TabIndex = 2;
            this.deleteButton.Text = "&Delete";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // editReportDocumentButton
            // 
            this.editReportDocumentButton.AutoSize = true;
            this.editReportDocumentButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lp.SetLocalization(this.editReportDocumentButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Reporting.Components.Design.ReportManagerEditor", "RunDesigner", "Text", "Run Designer")}));
            this.editReportDocumentButton.Location = new Point(165, 393);
            this.editReportDocumentButton.MinimumSize = new Size(75, 23);
            this.editReportDocumentButton.Name = "editReportDocumentButton";
            this.editReportDocumentButton.Size = new Size(82, 23);
            this.editReportDocumentButton.TabIndex = 3;
            this.editReportDocumentButton.Text = "Run Designer";
            this.editReportDocumentButton.UseVisualStyleBackColor = true;
            this.editReportDocumentButton.Click += new EventHandler(this.editReportDocumentButton_Click);
            // 
            // contextMenu1
            // 
            this.lp.SetLocalization(this.contextMenu1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.contextMenu1.MenuItems.AddRange(new MenuItem[] {
                this.fileReportSlotMenuItem,
                this.inlineReportSlotMenuItem,
                this.urlReportSlotMenuItem});
            // 
            // fileReportSlotMenuItem
            // 
            this.fileReportSlotMenuItem.Index = 0;
            this.lp.SetLocalization(this.fileReportSlotMenuItem, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.fileReportSlotMenuItem.Text = "FileReportSlot";
            this.fileReportSlotMenuItem.Click += new EventHandler(this.fileReportSlotMenuItem_Click);
            // 
            // inlineReportSlotMenuItem
            // 
            this.inlineReportSlotMenuItem.Index = 1;
            this.lp.SetLocalization(this.inlineReportSlotMenuItem, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.inlineReportSlotMenuItem.Text = "InlineReportSlot";
            this.inlineReportSlotMenuItem.Click += new EventHandler(this.inlineReportSlotMenuItem_Click);
            // 
            // urlReportSlotMenuItem
            // 
            this.urlReportSlotMenuItem.Index = 2;
            this.lp.SetLocalization(this.urlReportSlotMenuItem, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.urlReportSlotMenuItem.Text = "UrlReportSlot";
            this.urlReportSlotMenuItem.Click += new EventHandler(this.urlReportSlotMenuItem_Click);
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            // 
            // ReportSlotCollectionEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.Name = "ReportSlotCollectionEditorControl";
            this.Size = new Size(548, 419);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
