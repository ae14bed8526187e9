/*
 * Provides a borderless pop-up window filled entirely by a data-source tree view, used as a modal
 * picker. A double-click or Enter closes it with DialogResult.OK, and Escape closes it with
 * DialogResult.Cancel. The caller reads the selection back through the DataSourceTreeView
 * property. The tree view starts with a null Manager and CurrentControl, so the caller configures
 * it through that property before showing the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Designer;
using System.Resources;

namespace GarteTo.Reporting.DOM.Design
{
    [GarteTo.Framework.ExcludeDocumentation]
    public class DataFieldTreeViewForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created and docked to fill the client area in InitializeComponent. Both of its input
        /// handlers are wired there.
        /// </summary>
        private GarteTo.Reporting.DOM.Design.DataSourceTreeView sourceTreeView;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public DataFieldTreeViewForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are disposed only on an explicit Dispose call, not during
            // finalization. The base call still runs in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new ResourceManager(typeof(DataFieldTreeViewForm));
            this.sourceTreeView = new GarteTo.Reporting.DOM.Design.DataSourceTreeView();
            this.SuspendLayout();
            // 
            // sourceTreeView
            // 
            this.sourceTreeView.CurrentControl = null;
            this.sourceTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceTreeView.ImageIndex = -1;
            this.sourceTreeView.Location = new System.Drawing.Point(0, 0);
            this.sourceTreeView.Manager = null;
            this.sourceTreeView.Name = "sourceTreeView";
            this.sourceTreeView.PathSeparator = ".";
            this.sourceTreeView.SelectedImageIndex = -1;
            this.sourceTreeView.ShowSpecialFields = true;
            this.sourceTreeView.Size = new System.Drawing.Size(208, 256);
            this.sourceTreeView.TabIndex = 3;
            this.sourceTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
            this.sourceTreeView.DoubleClick += new System.EventHandler(this.treeView_DoubleClick);
            // 
            // DataFieldTreeViewForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(208, 256);
            this.Controls.Add(this.sourceTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataFieldTreeViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Data Source";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Exposes the docked tree view so the caller can set its data source and read the chosen
        /// node after the dialog returns.
        /// </summary>
        public DataSourceTreeView DataSourceTreeView
        {
            get
            {
                return this.sourceTreeView;
            }
        }

        public string Expression
        {
            get {
                return "";
            }
        }
        /// <summary>
        /// Any double-click on the tree closes the dialog as accepted, whether or not a node is
        /// selected.
        /// </summary>
        private void treeView_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Only Enter and Escape are handled. Every other key is left to the tree view for normal
        /// navigation.
        /// </summary>
        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

    }
}
