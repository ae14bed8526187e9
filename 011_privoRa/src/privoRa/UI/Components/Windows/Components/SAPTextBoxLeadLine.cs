using System.ComponentModel;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    /// <summary>
    /// Panel one pixel high in a light shade, drawn as a lead line between a label and its field,
    /// as in SAPInput.
    /// </summary>
    public class SAPTextBoxLeadLine : Panel
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPTextBoxLeadLine()
        {
            InitializeComponent();
            setInitialSettings();
        }

        /// <summary>
        /// Registers with the container first so the container disposes it. A null container throws
        /// before setup.
        /// </summary>
        public SAPTextBoxLeadLine(IContainer container)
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
            this.BackColor = LayoutFactory.getDefaultLeadLineBgColor();
            // 70 x 1 by default. In SAPInput it sits at y = 13 and ends at x = 72, where the text
            // box begins.
            this.Width = 70;
            this.Height = 1;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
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
