/*
 * Modal dialog that lets the user pick an instrument file from a folder tree and preview it before
 * accepting. Setting Path fills the tree with that folder's subfolders and .imk files. Selecting a
 * file node reads it with XSerializationManager, shows it in viewFrame1 and records its full path
 * in currFilePath, which in turn enables OK and double-click acceptance. The caller sets Path,
 * calls RunWizard, and on OK calls GetInstrument, which reads the recorded file again rather than
 * handing over the previewed instance. Window settings are restored through UserSettingsManager
 * when the form loads and saved when it closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework;
using GarteTo.Framework.Model.Windows.Forms;
using GarteTo.Framework.Model;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Model.Viewing;
using GarteTo.Instrumentation.Model;

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WizardForm : Form, IWizard
    {
        /// <summary>
        /// Controls created in InitializeComponent; tableLayoutPanel1 holds the header, the split
        /// browser area and the buttons, and lp applies localized text.
        /// </summary>
        private Panel panel1;
        private Panel panel3;
        private Button okButton;
        private Button cancelButton;
        private ViewFrame viewFrame1;
        private PictureBox pictureBox1;
        private LocalizationProvider lp;
        private ImageList imageList1;
        private TreeView treeView1;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// imageList1 and lp are created with this container, so disposing it releases them.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Root folder shown in the tree; GetFilePath joins node texts onto it.
        /// </summary>
        private string path = string.Empty;
        /// <summary>
        /// Full path of the file whose instrument is on display, or empty when none has loaded yet;
        /// the OK button, double-click and GetInstrument all depend on it.
        /// </summary>
        private string currFilePath = string.Empty;

        public WizardForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the component container along with the form; the base class disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent ()
        {
            components = new global::System.ComponentModel.Container();
            // Supplies the image list stream, the header picture and the icon from the form's
            // resources.
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            this.panel1 = new global::System.Windows.Forms.Panel();
            this.splitContainer1 = new global::System.Windows.Forms.SplitContainer();
            this.treeView1 = new global::System.Windows.Forms.TreeView();
            this.imageList1 = new global::System.Windows.Forms.ImageList(this.components);
            this.viewFrame1 = new global::GarteTo.Framework.Model.Windows.Forms.ViewFrame();
            this.cancelButton = new global::System.Windows.Forms.Button();
            this.okButton = new global::System.Windows.Forms.Button();
            this.panel3 = new global::System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new global::System.Windows.Forms.TableLayoutPanel();
            this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
            this.lp = new global::GarteTo.Framework.Localization.LocalizationProvider(this.components);
            this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
            // Layout is suspended on every container before properties are set and resumed at the
            // end, so the table is laid out once with the final sizes.
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            // Row 1 of the outer table spans all four columns and holds the splitter, with the
            // tree on the left and the preview on the right.
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 4);
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            // Every control gets a localization set; for most of them it is empty, and only the
            // two buttons carry an entry naming their Text property.
            this.lp.SetLocalization(this.panel1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.panel1.Location = new global::System.Drawing.Point(3, 105);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(848, 369);
            this.panel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.splitContainer1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.splitContainer1.Location = new global::System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.lp.SetLocalization(this.splitContainer1.Panel1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.viewFrame1);
            this.lp.SetLocalization(this.splitContainer1.Panel2, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.splitContainer1.Size = new global::System.Drawing.Size(848, 369);
            // The splitter starts 194 pixels in, matching the tree's width below.
            this.splitContainer1.SplitterDistance = 194;
            this.splitContainer1.TabIndex = 4;
            // 
            // treeView1
            // 
            this.treeView1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            // Index 0 is the folder image and index 1 the file image in LoadTree, which sets them
            // explicitly on each node.
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.lp.SetLocalization(this.treeView1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.treeView1.Location = new global::System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new global::System.Drawing.Size(194, 369);
            this.treeView1.TabIndex = 3;
            // Double-click accepts the dialog and AfterSelect loads the preview; both work from
            // currFilePath.
            this.treeView1.DoubleClick += new global::System.EventHandler(this.treeView1_DoubleClick);
            this.treeView1.AfterSelect += new global::System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((global::System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.lp.SetLocalization(this.imageList1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.imageList1.TransparentColor = global::System.Drawing.Color.Transparent;
            // Key names only label the two images; the rest of the form uses their indices.
            this.imageList1.Images.SetKeyName(0, "odin.Bmp");
            this.imageList1.Images.SetKeyName(1, "Dva.Bmp");
            // 
            // viewFrame1
            // 
            this.viewFrame1.AutoSize = true;
            this.viewFrame1.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.viewFrame1.Cursor = global::System.Windows.Forms.Cursors.Default;
            this.viewFrame1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            // The preview frame hides rulers and panel splitters and keeps a minimum size of 525
            // by 324.
            this.viewFrame1.HorizontalPanelSplitter = false;
            this.lp.SetLocalization(this.viewFrame1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.viewFrame1.Location = new global::System.Drawing.Point(0, 0);
            this.viewFrame1.MeasureUnit = new global::GarteTo.Framework.Drawing.Unit("Centimeter", "cm", 118.11023622047244);
            this.viewFrame1.MinimumSize = new global::System.Drawing.Size(525, 324);
            this.viewFrame1.Name = "viewFrame1";
            this.viewFrame1.RulersVisible = false;
            this.viewFrame1.Size = new global::System.Drawing.Size(650, 369);
            this.viewFrame1.TabIndex = 2;
            this.viewFrame1.VerticalPanelSplitter = false;
            // 
            // cancelButton
            // 
            this.cancelButton.AutoSize = true;
            this.cancelButton.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            // Cancel closes the dialog with DialogResult.Cancel and is also the form's
            // CancelButton, so Escape does the same.
            this.cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.lp.SetLocalization(this.cancelButton, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            new global::GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel")}));
            this.cancelButton.Location = new global::System.Drawing.Point(84, 483);
            this.cancelButton.Margin = new global::System.Windows.Forms.Padding(3, 6, 3, 6);
            this.cancelButton.MinimumSize = new global::System.Drawing.Size(75, 22);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new global::System.Drawing.Size(75, 22);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AutoSize = true;
            this.okButton.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.okButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            // OK starts disabled and is enabled only by treeView1_AfterSelect once a file has
            // loaded; its DialogResult closes the form with OK.
            this.okButton.Enabled = false;
            this.okButton.FlatStyle = global::System.Windows.Forms.FlatStyle.System;
            this.lp.SetLocalization(this.okButton, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            new global::GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "OK", "Text", "OK")}));
            this.okButton.Location = new global::System.Drawing.Point(3, 483);
            this.okButton.Margin = new global::System.Windows.Forms.Padding(3, 6, 3, 6);
            this.okButton.MinimumSize = new global::System.Drawing.Size(75, 22);
            this.okButton.Name = "okButton";
            this.okButton.Size = new global::System.Drawing.Size(75, 22);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            // 
            // panel3
            // 
            this.panel3.BackColor = global::System.Drawing.Color.White;
            // Row 0 of the outer table is the white header band across all four columns, holding a
            // two-column table with the picture in its first column.
            this.tableLayoutPanel1.SetColumnSpan(this.panel3, 4);
            this.panel3.Controls.Add(this.tableLayoutPanel2);
            this.panel3.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.panel3, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.panel3.Location = new global::System.Drawing.Point(3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new global::System.Drawing.Size(848, 96);
            this.panel3.TabIndex = 2;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel2, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.tableLayoutPanel2.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new global::System.Drawing.Size(848, 96);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((global::System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.lp.SetLocalization(this.pictureBox1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.pictureBox1.Location = new global::System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new global::System.Drawing.Size(589, 90);
            // AutoSize mode sizes the picture box to its image, so the stored size gives way to
            // the image's own.
            this.pictureBox1.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            // Four columns with the last at 100 percent keep the two buttons packed at the left;
            // three rows with the middle one at 100 percent give all spare height to the browser.
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            // OK sits in column 0 and Cancel in column 1 of the bottom row.
            this.tableLayoutPanel1.Controls.Add(this.cancelButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            this.tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new global::System.Drawing.Size(854, 511);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // WizardForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new global::System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new global::System.Drawing.Size(854, 511);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.lp.SetLocalization(this, new global::GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new global::GarteTo.Framework.Localization.LocalizationBind[] {
            }));
            // The form cannot shrink below 700 by 500, opens centered on its owner and stays off
            // the taskbar.
            this.MinimumSize = new global::System.Drawing.Size(700, 500);
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
            // Load runs WizardForm_Load, which sets the title.
            this.Load += new global::System.EventHandler(this.WizardForm_Load);
            // Resuming without an immediate layout, then calling PerformLayout on the containers
            // that need it, applies all the settings above in one pass.
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Assigning a different value clears the tree and rebuilds it from that folder; assigning
        /// the same value keeps the current tree, and since path starts empty, assigning an empty
        /// string does nothing. currFilePath is not reset, and a folder that cannot be listed
        /// throws out of the setter after the tree has already been cleared.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                if (path != value)
                {
                    path = value;

                    treeView1.Nodes.Clear();
                    LoadTree(path, treeView1.Nodes);
                }
            }
        }

        /// <summary>
        /// Returns null when reading or casting fails in any way, since every exception is
        /// swallowed.
        /// </summary>
        public Instrument GetInstrument()
        {
            Instrument inst = null;
            try
            {
                inst = (Instrument)XSerializationManager.Read(currFilePath);
            }
            catch
            {
            }
            return inst;
        }

        /// <summary>
        /// Fills root recursively: first one node per subfolder, tagged false with image 0 and
        /// filled by a recursive call, then one node per .imk file directly in the folder, tagged
        /// true with image 1. treeView1_AfterSelect reads the tags to tell files from folders, and
        /// GetFilePath joins the node texts back into a path.
        /// </summary>
        private void LoadTree(string path, TreeNodeCollection root)
        {
            string[] dirs = Directory.GetDirectories(path);
            if (dirs != null && dirs.Length != 0)
            {
                for (int i = 0; i < dirs.Length; i++)
                {
                    // The node text is the subfolder's full path with the parent path and
                    // separator removed, e.g. a folder Gauges inside path becomes Gauges.
                    TreeNode node = new TreeNode(dirs[i].Replace(path + System.IO.Path.DirectorySeparatorChar, ""));
                    node.Tag = false;
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                    root.Add(node);
                    LoadTree(dirs[i], node.Nodes);
                }
            }

            string[] files = Directory.GetFiles(path, "*.imk");
            if (files != null && files.Length != 0)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    // Files show their name without extension; GetFilePath adds .imk back.
                    TreeNode node = new TreeNode(System.IO.Path.GetFileNameWithoutExtension(files[i]));
                    root.Add(node);
                    node.ImageIndex = 1;
                    node.SelectedImageIndex = 1;
                    node.Tag = true;
                    // Shows a message box if the file image is missing; the node is added either
                    // way.
                    System.Drawing.Image image = imageList1.Images[1] as System.Drawing.Image;
                    if (image == null)
                        MessageBox.Show("image = null");
                }
            }
        }

        /// <summary>
        /// Rebuilds the file path from the node chain, the reverse of LoadTree's naming: e.g. node
        /// Speed under Gauges becomes Path, separator, Gauges, separator, Speed.imk. This works
        /// only while each node text equals the folder or file name it came from.
        /// </summary>
        private string GetFilePath(TreeNode node)
        {
            TreeNode parent = node.Parent;
            string filename = node.Text + ".imk";
            while (parent != null)
            {
                filename = parent.Text + System.IO.Path.DirectorySeparatorChar + filename;
                parent = parent.Parent;
            }

            return Path + System.IO.Path.DirectorySeparatorChar + filename;
        }

        /// <summary>
        /// Loads and previews the selected file, then brings the empty view and the OK button in
        /// line with currFilePath. Selecting a folder skips the load, so the last loaded file stays
        /// on display and OK stays as it was.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            System.Drawing.Image image = treeView1.ImageList.Images[1] as System.Drawing.Image;
            if (image == null)
                MessageBox.Show("image null");

            // Tag is unboxed as bool, so every node must carry a bool tag as LoadTree gives it.
            if ((bool)e.Node.Tag)
            {
                string fp = GetFilePath(e.Node);
                // The tool is switched to DisabledTool before loading and stays that way if
                // loading fails.
                viewFrame1.Manager.Tool = new GarteTo.Framework.Model.Viewing.DisabledTool();
                
                Instrument inst = null;
                try
                {
                    inst = (Instrument)XSerializationManager.Read(fp);
                }
                catch (Exception ex)
                {
                    // A cast failure, when the file holds something other than an Instrument, also
                    // lands here.
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // After a failed read, this early return leaves the previous preview, currFilePath
                // and OK button as they were.
                if (inst == null)
                    return;

                // currFilePath stays empty until the new view and tool are in place, so an
                // exception while building them leaves no file recorded.
                currFilePath = string.Empty;
                // Size is rounded to whole units before display, e.g. 10.6 by 4.2 becomes 11 by 4;
                // Math.Round takes halves to the even neighbor, so 10.5 becomes 10.
                inst.Size = new GarteTo.Framework.Drawing.Vector(Math.Round(inst.Size.Width), Math.Round(inst.Size.Height));

                viewFrame1.Manager.View = new ElementView(inst, viewFrame1.Manager);
                viewFrame1.Manager.Tool = new InstrumentationPickTool(viewFrame1.Manager);
                currFilePath = fp;
            }

            // The frame gets an EmptyView only while no file has loaded.
            if (currFilePath.Length == 0)
                viewFrame1.Manager.View = new EmptyView(viewFrame1.Manager);
            
            okButton.Enabled = (currFilePath.Length != 0);
        }

        private void WizardForm_Load(object sender, EventArgs e)
        {
            // The title is the product name followed by the localized Wizard string, with Wizard
            // passed as the default.
            string strWizard = Language.CurrentLanguage.GetString("Common.Strings", "Wizard", "Wizard");
            Text = AboutForm.ProductName + " " + strWizard;
        }

        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            // Double-click accepts only when a file is already recorded; otherwise it does
            // nothing.
            if (currFilePath.Length != 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #region IWizard Members

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load first, so the title is set before saved user settings are
            // applied and lp localizes the controls.
            base.OnLoad(e);
            UserSettingsManager.LoadSettings(this);
            lp.Localize();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Settings are saved after base processing, whatever result closed the dialog.
            UserSettingsManager.SaveSettings(this);
        }

        public DialogResult RunWizard()
        {
            // Shows the form modally; the result is OK from the OK button or a double-click, and
            // Cancel from the Cancel button, Escape or closing the window.
            return ShowDialog();
        }
        #endregion
    }
}
