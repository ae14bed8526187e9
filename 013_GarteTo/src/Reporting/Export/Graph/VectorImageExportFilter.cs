/*
 * Base for export filters that write pages as vector metafiles: ExportPage records a page's
 * painting into an EMF file, and ShowDialog offers the default options dialog.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using GarteTo.Reporting.DOM;
using GarteTo.Framework.Drawing;

namespace GarteTo.Reporting.Export.Graph
{
    #region VectorImageExportFilter

    /// <summary>
    /// Defines basic functionality of filters which export
    /// document to a vector graphic format.
    /// </summary>
    public abstract class VectorImageExportFilter : ImageExportFilter
    {
        #region Constructors

        public VectorImageExportFilter()
        {
        }

        #endregion Constructors

        #region Overridable method

        protected override void ExportPage(Page page, string fileName)
        {
            // The temporary TextBox only supplies a screen Graphics whose device context is the
            // reference device the metafile is created against.
            System.Windows.Forms.TextBox tempControl = new System.Windows.Forms.TextBox();
            Graphics referenceGraphics = tempControl.CreateGraphics();

            IntPtr hRefGraphics = referenceGraphics.GetHdc();
            Metafile metaFile = new Metafile(fileName, hRefGraphics, EmfType.EmfOnly);
            Graphics gFile = Graphics.FromImage(metaFile);
            // Document units are 1/300 inch, so the page is drawn in that unit.
            gFile.PageUnit = GraphicsUnit.Document;

            // Fill background with white
            RectangleF bounds = (RectangleF)page.Bounds;
            gFile.FillRectangle(Brushes.White, 0f, 0f, bounds.Width, bounds.Height);

            // Render the document to our graphics
            page.Paint(new PaintArguments(gFile, default(VectorRectangle)));

            // The drawing surface is disposed before the metafile, and the HDC is released before
            // its Graphics is disposed, reversing the order they were acquired.
            gFile.Dispose();
            metaFile.Dispose();

            referenceGraphics.ReleaseHdc(hRefGraphics);
            referenceGraphics.Dispose();
            tempControl.Dispose();
        }

        #endregion Overridable method

        #region Overrides

        /// <summary>
        /// Shows the default options dialog bound to this filter and returns its result.
        /// </summary>
        public override DialogResult ShowDialog()
        {
            DefaultOptionDialog dlg = new DefaultOptionDialog(this);
            DialogResult ret = dlg.ShowDialog();
            return ret;
        }

        #endregion Overrides
    }

    #endregion VectorImageExportFilter
}
