/*
 * Gives the data grid the shared look. Both constructors run the designer setup and then
 * setInitialSettings. That method sets the grid background, removes the border, colours the column
 * headers and applies the shared selection colour to the row headers and to new rows.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SwissAddonFramework.UI.Components.Windows
{
    public class SAPDataGridView : DataGridView
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPDataGridView()
        {
            InitializeComponent();
            setInitialSettings();
        }

        /// <summary>
        /// Joins the container first, then applies the same setup as the parameterless constructor.
        /// </summary>
        public SAPDataGridView(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
            setInitialSettings();
        }

        #endregion

        #region Methods

        private void setInitialSettings()
        {
            this.BackgroundColor = Color.FromArgb(206, 207, 189);
            this.BorderStyle = BorderStyle.None;
            this.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(156, 154, 140);
            this.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(33, 33, 33);
            // Selected row headers use the same colour as selected cells, so a selected row is
            // highlighted across its whole width.
            this.RowHeadersDefaultCellStyle.SelectionBackColor = LayoutFactory.getDefaultDataGridRowSelectedBgColor();
            // Rows are built from RowTemplate, so each new row gets a height of 20 pixels and the
            // shared selection colour for its cells.
            this.RowTemplate.Height = 20;
            this.RowTemplate.DefaultCellStyle.SelectionBackColor = LayoutFactory.getDefaultDataGridRowSelectedBgColor();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion
    }
}
