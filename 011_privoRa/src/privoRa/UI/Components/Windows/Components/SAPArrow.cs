using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace SwissAddonFramework.UI.Components.Windows
{
    using PictureBox = System.Windows.Forms.PictureBox;
    /// <summary>
    /// Picture box that shows the arrow image from the project resources at a fixed size.
    /// </summary>
    public class SAPArrow : PictureBox
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor(s)

        public SAPArrow()
        {
            InitializeComponent();
            setInitialSettings();
        }

        /// <summary>
        /// Designer constructor. It registers with the container first, so the container disposes
        /// it, then runs the same setup as the parameterless constructor. A null container throws
        /// before any setup.
        /// </summary>
        public SAPArrow(IContainer container)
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
            this.Image = DotNetForms.Properties.Resources.saparrow;
            // 13 x 10 pixels. SizeMode is left at its default, so the image is not scaled to fit
            // this size.
            this.Size = new Size(13, 10);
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
