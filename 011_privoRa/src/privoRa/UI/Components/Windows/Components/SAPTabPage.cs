/*
 * Gives tab pages the shared background, text colour and font from LayoutFactory, so their content
 * matches the selected tab drawn by SAPTabControl.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SwissAddonFramework.UI.Components.Windows
{
    public class SAPTabPage : TabPage
    {
        #region Components

        private System.ComponentModel.IContainer components;

        #endregion


        #region Constructor(s)

        public SAPTabPage()
        {
            InitializeComponent();
            this.BackColor = LayoutFactory.getDefaultBgColor();
            this.ForeColor = LayoutFactory.getDefaultFgColor();
            this.Font = new Font(LayoutFactory.getDefaultFontName(), LayoutFactory.getDefaultFontSize());
            // With the visual-style back colour turned off, the page paints its own BackColor
            // instead of the theme's background; otherwise the colour set above would not show.
            this.UseVisualStyleBackColor = false;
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
