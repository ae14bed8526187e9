/*
 * Exports a report document to PDF through iTextSharp. PdfExportOptions holds the settings, and
 * PdfExportFilter exposes most of them as designer properties that read and write one shared
 * options instance; that same instance goes to every adapter and to the options dialog. The static
 * constructor registers the PDF factory and maps control types to adapter types. CreateAdapter
 * picks the nearest registered adapter for each control by walking up the control's type hierarchy
 * and builds it through reflection. An export first configures the writer (version, encryption,
 * compression, metadata), then opens the document, sizes and renders each selected page, and
 * closes it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using iTextSharp.text;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export.Pdf.Adapters;
using GarteTo.Reporting.Export.Pdf.Writer;
using Document = GarteTo.Reporting.DOM.Document;

namespace GarteTo.Reporting.Export.Pdf
{
  /// <summary>
  /// A plain settings holder with no validation; the filter forwards its properties here and hands
  /// this object to each adapter's Render call.
  /// </summary>
  [ComVisibleAttribute(true)]
  public class PdfExportOptions
  {
    bool _embedFonts;

    public bool EmbedFonts
    {
      get { return _embedFonts; }
      set { _embedFonts = value; }
    }

    bool _compress;

    public bool Compress
    {
      get { return _compress; }
      set { _compress = value; }
    }

    string _pagesRange;

    public string PagesRange
    {
      get { return _pagesRange; }
      set { _pagesRange = value; }
    }

    bool _keepOriginalImageResolutionAndQuality;

    public bool KeepOriginalImageResolutionAndQuality
    {
      get { return _keepOriginalImageResolutionAndQuality; }
      set { _keepOriginalImageResolutionAndQuality = value; }
    }

    int _imageResolution;

    public int ImageResolution
    {
      get { return _imageResolution; }
      set { _imageResolution = value; }
    }

    bool _embedPrivateCharacters;

    public bool EmbedPrivateCharacters
    {
      get { return _embedPrivateCharacters; }
      set { _embedPrivateCharacters = value; }
    }

    int _imageQuality;

    public int ImageQuality
    {
      get { return _imageQuality; }
      set { _imageQuality = value; }
    }

    SecurityLevel _securityLevel;

    public SecurityLevel SecurityLevel
    {
      get { return _securityLevel; }
      set { _securityLevel = value; }
    }

    bool _allowPrinting;

    public bool AllowPrinting
    {
      get { return _allowPrinting; }
      set { _allowPrinting = value; }
    }

    bool _allowCommenting;

    public bool AllowCommenting
    {
      get { return _allowCommenting; }
      set { _allowCommenting = value; }
    }

    bool _allowChangingDocument;

    public bool AllowChangingDocument
    {
      get { return _allowChangingDocument; }
      set { _allowChangingDocument = value; }
    }

    bool _allowCopyingContent;

    public bool AllowCopyingContent
    {
      get { return _allowCopyingContent; }
      set { _allowCopyingContent = value; }
    }

    string _userPassword;

    public string UserPassword
    {
      get { return _userPassword; }
      set { _userPassword = value; }
    }

    string _changePermissionsPassword;

    public string ChangePermissionsPassword
    {
      get { return _changePermissionsPassword; }
      set { _changePermissionsPassword = value; }
    }

        private bool _reuseImage;

        public bool ReuseImage
        {
            get { return _reuseImage; }
            set { _reuseImage = value; }
        }
        
    /// <summary>
    /// With these defaults the document is compressed and unencrypted, fonts and private characters
    /// are embedded, and original image resolution and quality are kept; the two passwords are not
    /// set here and stay null.
    /// </summary>
    public PdfExportOptions()
    {
        EmbedFonts = true;
        Compress = true;
        PagesRange = "";
        KeepOriginalImageResolutionAndQuality = true;
        ImageResolution = 96;
        EmbedPrivateCharacters = true;
        ImageQuality = 100;
        SecurityLevel = SecurityLevel.None;
        // All four permission flags start false, so if encryption is switched on and nothing else
        // changes, GetDocumentPermissions returns 0.
        AllowPrinting = false;
        AllowCommenting = false;
        AllowCopyingContent = false;
        AllowChangingDocument = false;
        ReuseImage = true;
    }
  }

    /// <summary>
    /// Represents a filter for thr PDF document format.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(PdfExportFilter))]
    [ComVisibleAttribute(true)]
    public class PdfExportFilter : ExportFilter
    {
        #region Fields

        /// <summary>
        /// Being readonly fixes which options object is used, not its contents; the forwarding
        /// properties below change fields of this one instance.
        /// </summary>
        readonly PdfExportOptions _options = new PdfExportOptions();
        private bool _reuseImage;
        
        #endregion

        #region .ctor
        /// <summary>
        /// Initializes a new instance of the PdfExportFilter class.
        /// </summary>
        public PdfExportFilter()
        {
            // Sets the image options to the values their DefaultValue attributes declare, so a new
            // filter matches what the designer treats as unchanged.
            _options.ImageQuality = 100;
            _options.ImageResolution = 96;
            _options.KeepOriginalImageResolutionAndQuality = true;
        }

        /// <summary>
        /// Initializes a new instance of the PdfExportFilter class.
        /// </summary>
        /// <param name="container"></param>
        public PdfExportFilter(IContainer container)
            : this()
        {
            // Adding itself to the container lets the designer's container own this component and
            // dispose it with the rest.
            container.Add(this);
        }
        #endregion

        #region Adapters

        /// <summary>
        /// Control's Pdf adapters
        /// </summary>
        static readonly Hashtable Adapters = new Hashtable();

        /// <summary>
        /// Runs once, before the type is first used. The ReportControl entry is the fallback for
        /// any control whose own type and base types have no closer entry.
        /// </summary>
        static PdfExportFilter()
        {
            ExportFilters.Add(PdfExportFilterFactory.Factory);

            lock (Adapters)
            {

                RegisterAdapter(typeof(ReportControl), typeof(ReportControlPdfAdapter));
                RegisterAdapter(typeof(Box), typeof(BoxPdfAdapter));
                RegisterAdapter(typeof(TextBox), typeof(TextBoxPdfAdapter));
                RegisterAdapter(typeof(Picture), typeof(PicturePdfAdapter));
                RegisterAdapter(typeof(Shape), typeof(ShapePdfAdapter));
                RegisterAdapter(typeof(AdvancedText), typeof(AdvancedTextPdfAdapter));
            }
        }

        #endregion
        
        #region Filter Options

        /// <summary>
        /// Gets or sets a value indicating whether the document should be compressed.
        /// </summary>
        [Category("Filter Options")]
        [DefaultValue(true)]
        public bool Compress
        {
            get { return _options.Compress; }
            set { _options.Compress = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fonts should be embedded.
        /// </summary>
        [Category("Filter Options")]
        [DefaultValue(true)]
        public bool EmbedFonts
        {
            get { return _options.EmbedFonts; }
            set { _options.EmbedFonts = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the private characters from embedded fonts should be outputed.
        /// </summary>
        [DefaultValue(true)]
        [Category("Filter Options")]
        public bool EmbedPrivateCharacters
        {
            get { return _options.EmbedPrivateCharacters; }
            set { _options.EmbedPrivateCharacters = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating a resolution of images.
        /// </summary>
        [Category("Filter Options")]
        [DefaultValue(96)]
        public int ImageResolution
        {
            get { return _options.ImageResolution; }
            set { _options.ImageResolution = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating a quality of the images.
        /// </summary>
        [Category("Filter Options")]
        [DefaultValue(100)]
        public int ImageQuality
        {
            get { return _options.ImageQuality; }
            set { _options.ImageQuality = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the original resolution and quality of images should be kept.
        /// </summary>
        [DefaultValue(true)]
        [Category("Filter Options")]
        public bool KeepOriginalImageResolutionAndQuality
        {
            get { return _options.KeepOriginalImageResolutionAndQuality; }
            set { _options.KeepOriginalImageResolutionAndQuality = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating a security level.
        /// </summary>
        [Category("Filter Options")]
        [DefaultValue(SecurityLevel.None)]
        public SecurityLevel SecurityLevel
        {
            get { return _options.SecurityLevel; }
            set { _options.SecurityLevel = value; }
        }

        #region Document Permissions

        [DefaultValue(false)]
        [Category("Filter Options")]
        public bool AllowPrinting
        {
            get { return _options.AllowPrinting; }
            set { _options.AllowPrinting = value; }
        }

        [DefaultValue(false)]
        [Category("Filter Options")]
        public bool AllowCommenting
        {
            get { return _options.AllowCommenting; }
            set { _options.AllowCommenting = value; }
        }

        [DefaultValue(false)]
        [Category("Filter Options")]
        public bool AllowChangingDocument
        {
            get { return _options.AllowChangingDocument; }
            set { _options.AllowChangingDocument = value; }
        }

        [Category("Filter Options")]
        [DefaultValue(false)]
        public bool AllowCopyingContent
        {
            get { return _options.AllowCopyingContent; }
            set { _options.AllowCopyingContent = value; }
        }

        #endregion

        #region Document Password

        [DefaultValue("")]
        [Category("Filter Options")]
        public string UserPassword
        {
            get { return _options.UserPassword; }
            set { _options.UserPassword = value; }
        }

        [Category("Filter Options")]
        [DefaultValue("")]
        public string ChangePermissionsPassword
        {
            get { return _options.ChangePermissionsPassword; }
            set { _options.ChangePermissionsPassword = value; }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating a range of exported pages.
        /// </summary>
        [DefaultValue("")]
        [Category("Filter Options")]
        public string PagesRange
        {
            get { return _options.PagesRange; }
            set
            {
                // The value goes to both the base filter and the options copy; the getter reads
                // only the options copy, so the two stay equal only while changes go through this
                // setter.
                base.PagesRange = value;
                _options.PagesRange = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to reuse similar images to save memory.
        /// </summary>
        [DefaultValue(false)]
        [Category("Filter Options")]
        public bool ReuseImage
        {
            get { return _reuseImage; }
            set { _reuseImage = value; }
        }

        #endregion

        #region Save
        /// <summary>
        /// Exports document to Pdf file.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="fileName">The appropriate file name, where the output file would be saved.</param>
        protected override void ExportDocument(Document document, string fileName)
        {
            // The file is closed here even when the PDF writer leaves its stream open.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                ExportDocument(document, stream);
        }

        /// <summary>
        /// Exports document to Pdf stream.
        /// </summary>
        /// <param name="document">The document to export.</param>
        /// <param name="stream">An output stream, where generated data should be written.</param>
        protected override void ExportDocument(Document document, Stream stream)
        {
            // The iTextSharp Document collects the pages, and GetInstance binds it to the output
            // stream. The project's own PdfWriter wrapper carries that writer to the adapters.
            iTextSharp.text.Document pdfDocument = new iTextSharp.text.Document();
            PdfWriter myWriter = new PdfWriter();

            myWriter.Writer = iTextSharp.text.pdf.PdfWriter.GetInstance(pdfDocument, stream);

            // Closing the iTextSharp document normally closes its stream as well; leaving a
            // MemoryStream open lets the caller still read the finished bytes afterwards.
            if (stream is MemoryStream)
                myWriter.Writer.CloseStream = false;

            myWriter.Writer.PdfVersion = iTextSharp.text.pdf.PdfWriter.VERSION_1_6;
            myWriter.Writer.ViewerPreferences = iTextSharp.text.pdf.PdfWriter.PageLayoutOneColumn;

            // Encryption has to be configured before the document is opened. Only the two RC4
            // levels encrypt; SecurityLevel.None and any other value leave the file unprotected
            // and ignore the passwords and permissions.
            switch (SecurityLevel)
            {
                case SecurityLevel.Low40RC4:
                    myWriter.Writer.SetEncryption(iTextSharp.text.pdf.PdfWriter.STANDARD_ENCRYPTION_40, _options.UserPassword, _options.ChangePermissionsPassword, GetDocumentPermissions());
                    break;
                case SecurityLevel.High128RC4:
                    myWriter.Writer.SetEncryption(iTextSharp.text.pdf.PdfWriter.STANDARD_ENCRYPTION_128, _options.UserPassword, _options.ChangePermissionsPassword, GetDocumentPermissions());
                    break;
            }

            // Full compression also packs objects and the cross-reference table into compressed
            // streams, which needs PDF 1.5 or later and is covered by the 1.6 version set above;
            // otherwise, level 0 stores content streams uncompressed.
            if (_options.Compress)
                myWriter.Writer.SetFullCompression();
            else
                myWriter.Writer.CompressionLevel = 0;

            // Title and keywords are document metadata, so they are set before Open; the report
            // description is written as the PDF keywords.
            pdfDocument.AddTitle(document.Title);
            pdfDocument.AddKeywords(document.Description);

            pdfDocument.Open();

            foreach (Page page in SelectPages(document.Pages))
            {
                // Sizes and margins are converted from internal units to points and rounded to
                // whole points, so a width that converts to 595.3 points becomes 595. They are set
                // before NewPage because iText applies them to the page it starts next.
                pdfDocument.SetPageSize(new iTextSharp.text.Rectangle(
                    (float)Math.Round(Unit.Convert(page.Size.Width, Unit.InternalUnit, Unit.Point)),
                    (float)Math.Round(Unit.Convert(page.Size.Height, Unit.InternalUnit, Unit.Point))));
                pdfDocument.SetMargins(
                    (float)Math.Round(Unit.Convert(page.Margins.Left, Unit.InternalUnit, Unit.Point)),
                    (float)Math.Round(Unit.Convert(page.Margins.Right, Unit.InternalUnit, Unit.Point)),
                    (float)Math.Round(Unit.Convert(page.Margins.Top, Unit.InternalUnit, Unit.Point)),
                    (float)Math.Round(Unit.Convert(page.Margins.Bottom, Unit.InternalUnit, Unit.Point))
                    );
                pdfDocument.NewPage();
                // iText skips NewPage while the current page is empty, and this blank paragraph
                // makes sure every selected page is emitted, even one with no controls.
                pdfDocument.Add(new Paragraph(" "));
                foreach (ReportControl control in page.Controls)
                {
                    // A fresh adapter is built for each control and disposed right after
                    // rendering, even if Render throws.
                    using (PdfAdapter adapter = CreateAdapter(control))
                    {
                        if (adapter != null)
                            adapter.Render(myWriter, _options);
                    }
                }
                // Ends the page once its controls are drawn, so the size and margins set in the
                // next pass apply to a new page.
                pdfDocument.NewPage();
            }
            // Finishes the PDF and, unless CloseStream was turned off above, closes the stream
            // too.
            pdfDocument.Close();
        }

        /// <summary>
        /// Builds the iText permission bit mask used only by SetEncryption. Allowing printing
        /// grants both full and degraded printing; for example, printing plus copying gives
        /// AllowPrinting | AllowDegradedPrinting | AllowCopy.
        /// </summary>
        private int GetDocumentPermissions()
        {
            int permissions = 0;
            if (AllowPrinting)
                permissions |= iTextSharp.text.pdf.PdfWriter.AllowPrinting |
                               iTextSharp.text.pdf.PdfWriter.AllowDegradedPrinting;
            if (AllowCopyingContent)
                permissions |= iTextSharp.text.pdf.PdfWriter.AllowCopy;
            if (AllowCommenting)
                permissions |= iTextSharp.text.pdf.PdfWriter.AllowModifyAnnotations;
            if (AllowChangingDocument)
                permissions |= iTextSharp.text.pdf.PdfWriter.AllowModifyContents;
            return permissions;
        }

        #endregion
        #region Inherited

        /// <summary>
        /// Returns a filter factory for this type of documents.
        /// </summary>
        /// <returns></returns>
        public override ExportFilterFactory GetFactory()
        {
            return PdfExportFilterFactory.Factory;
        }

        /// <summary>
        /// Registers an adapter for specified control type. 
        /// </summary>
        /// <param name="controlType"></param>
        /// <param name="adapterType"></param>
        public static void RegisterAdapter(Type controlType, Type adapterType)
        {
            // Removing first makes a second registration for the same control type replace the
            // earlier adapter instead of throwing on a duplicate key; Remove does nothing when the
            // key is absent.
            Adapters.Remove(controlType);
            Adapters.Add(controlType, adapterType);
        }

        /// <summary>
        /// Finds an adapter for specified control type. Returns the nearest type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type FindAdapterType(Type type)
        {
            // Walks up from the control's exact type to its base classes and returns the first
            // match. A class derived from TextBox with no entry of its own gets TextBoxPdfAdapter,
            // and unregistered controls fall back to ReportControlPdfAdapter.
            while (type != typeof(object))
            {
                if (Adapters.ContainsKey(type))
                    return (Type)Adapters[type];
                type = type.BaseType;
            }

            return null;
        }

        /// <summary>
        /// Creates an adapter for specified element.
        /// </summary>
        /// <param name="control">The control, for whis an adapter is created.</param>
        public static PdfAdapter CreateAdapter(ReportControl control)
        {
            // The adapter type must declare a public constructor taking exactly one ReportControl;
            // if it does not, GetConstructor returns null and the Invoke call fails.
            Type type = FindAdapterType(control.GetType());
            ConstructorInfo info = type.GetConstructor(new Type[] { typeof(ReportControl) });
            return (PdfAdapter)info.Invoke(new object[] { control });
        }

        /// <summary>
        /// Show options dialog.
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.DialogResult ShowDialog()
        {
            // The dialog gets the filter's own options object, not a copy, so it works on the same
            // settings the export uses.
            var dialog = new PdfOptionsDialog(_options);
            var result = dialog.ShowDialog();
            return result;
        }
        
        #endregion
    }
}
