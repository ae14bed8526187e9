using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.View;
using GarteTo.Framework.Localization;
using System.IO;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Representation of a control that displays formatted rich text from a relevant database field or string.
	/// </summary>
	[ToolboxImage(typeof(RichText))]
	[DefaultBindingProperty("RTFText")]
	public class RichText : Box
	{
        /// <summary>
        /// Prefix for text and control to as rich text.
        /// </summary>
        internal const string RTFPrefix = @"{\rtf";
        private const int WM_USER = 0x400;
        /// <summary>
        /// Win32 rich edit message that formats or measures a character range for a device context.
        /// </summary>
        private const int EM_FORMATRANGE = WM_USER + 57;
        private const int WM_ZOOM_FACTOR = WM_USER + 201;
		/// <summary>
		/// These structs are marshalled to EM_FORMATRANGE, so field order and types must keep the
		/// Win32 CHARRANGE, RECT and FORMATRANGE layout.
		/// </summary>
		private struct STRUCT_CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}
		private struct STRUCT_RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}
		private struct STRUCT_FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public STRUCT_RECT rc;
			public STRUCT_RECT rcPage;
			public STRUCT_CHARRANGE chrg;
        }
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        /// <summary>
        /// Starts true so that the first paint builds the metafile.
        /// </summary>
        private bool refreshMetafile = true;
        private string rtfText = string.Empty;
        private bool canGrow = false;
        private bool canShrink = false;
        private Image metaFile = null;
        RichEditExtended box = new RichEditExtended();
        Vector oldSize = new Vector(0d, 0d);

		/// <summary>
		/// Initializes the RichText
		/// </summary>
		public RichText()
		{
		}

		/// <summary>
		/// Specifies the rich text to be displayed.
		/// </summary>
		[XSerializable]
		[ReportBindable]
		[DefaultValue("")]
        [Category("Appearance")]
        [LocalizableDescription("Reporting.Descriptions", "RichText.RTFText",
             "Determines the string that contains rich text.")]
        [Editor(typeof(RichTextEditor), typeof(UITypeEditor))]
		public string RTFText
		{
			get
			{
				return rtfText;
			}
		    set 
            { 
                // The cached metafile is marked stale only when the text really changes, so
                // assigning the same text keeps the cache.
                if (rtfText != value)
                {
                    rtfText = value;
                    refreshMetafile = true;
                }
            }
		}

        /// <summary>
        /// Specifies the text extracted from RTF.
        /// </summary>
        [Browsable(false)]
        public string Text
        {
            // The text is parsed again from RTFText on every read.
            get { UpdateRichTextBox(); return box.Text; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can grow. 
        /// </summary>
        /// <remarks>
        /// CanGrow property allows you to define wether the control may change its size.
        /// The control may either grow up. If the contents do not fit in the current control's Size.
        /// The control must change its Height so that it allows its contents to print fully on the report page.
        /// </remarks>
        [XSerializable]
        [ReportBindable]
        [DefaultValue(false)]
        [Category("Render")]
        [LocalizableDescription("Reporting.Descriptions", "RichText.CanGrow",
             "Indicates whether the control can grow in size during rendering to match a bigger size of its rendered content regardless of the control's size in the report template.")]
        public bool CanGrow
        {
            get { return canGrow; }
            set { canGrow = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control can shrink. 
        /// </summary>
        /// <remarks>
        /// CanShrink property allows you to define wether the control may change its size.
        /// The control may either shrink down. If the contents do not fit in the current control's Size.
        /// The control must change its Heiht so that it allows its contents to print fully on the report page.
        /// </remarks>
        [XSerializable]
        [ReportBindable]
        [DefaultValue(false)]
        [Category("Render")]
        [LocalizableDescription("Reporting.Descriptions", "RichText.CanShrink",
             "Indicates whether the control can shrink in size during rendering to match a smaller size of its rendered content regardless of the control's size in the report template.")]
        public bool CanShrink
        {
            get { return canShrink; }
            set { canShrink = value; }
        }

        /// <summary>
        /// Populates the specified production with rich text control's properties.
        /// </summary>
        /// <param name="production"></param>
        protected override void PopulateProperties(ReportControl production)
        {
            base.PopulateProperties(production);
            // This assumes the production is a RichText, as CreateBlankControl creates.
            RichText _production = production as RichText;
            _production.RTFText = RTFText;
        }

		/// <summary>
		/// Implements rendering the report item using rendering engine.
		/// </summary>
		public override void Render()
		{
			RichText production = (RichText)CreateBlankControl();
			PopulateProperties(production);
			RenderLocation(production);
			Engine.ProductionPage.Controls.Add(production);
        }

        /// <summary>
        /// Creates rich text control.
        /// </summary>
        /// <returns></returns>
        protected override ReportControl CreateBlankControl()
        {
            return new RichText();
        }

        private void DoControlImage(Vector sizeRect)
        {
            // The image is rebuilt only after a text or fill change, or when the content size
            // differs from the last one rendered.
            if (refreshMetafile || oldSize != sizeRect)
            {
                if (metaFile != null)
                {
                    metaFile.Dispose();
                }
                using (Graphics g1 = box.CreateGraphics())
                {
                    // The box's device context is only the reference for the metafile, and it is
                    // released before anything is drawn.
                    IntPtr dc = g1.GetHdc();
                    metaFile = new Metafile(new MemoryStream(), dc, EmfType.EmfPlusDual);
                    g1.ReleaseHdc(dc);
                    using (Graphics g2 = Graphics.FromImage(metaFile))
                    {
                        // Document units are 1/300 inch.
                        g2.PageUnit = GraphicsUnit.Document;
                        FormatRange(false, g2, sizeRect);
                        refreshMetafile = false;
                    }
                    oldSize = sizeRect;
                }
            }
        }

        /// <summary>
        /// Paints the content of the control within specified graphics and rectangle.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="contentRectangle"></param>
        protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
            Graphics g = args.Graphics;
            UpdateRichTextBox();
            DoControlImage(new Vector(contentRectangle.Width, contentRectangle.Height));
            if (metaFile != null)
            {
                // The image is drawn at its own size divided by the view scale factor, not
                // stretched to the content rectangle.
                VectorRectangle containerRectangle = new VectorRectangle(
                    (Vector)contentRectangle.Location, 
                    new Vector(metaFile.Width / (double)ViewController.ScaleFactor, metaFile.Height / (double)ViewController.ScaleFactor));
                g.DrawImage(metaFile, (RectangleF)containerRectangle);
            }
		}

        private void UpdateRichTextBox()
        {
            // Text counts as RTF only when it starts with "{\rtf", ignoring case. RTF that the box
            // rejects is shown as plain text instead of throwing.
            if (RTFText.ToLower().IndexOf(RTFPrefix) == 0)
            {   // rtf format text
                try
                {
                    box.Rtf = RTFText;
                }
                catch
                {
                    box.Text = RTFText;
                }
            }
            else
            {   // plain format text
                box.Text = RTFText;
            }
        }

        private int CalcMaxHeight() 
        {
            UpdateRichTextBox();
            int res = 0;
            // Empty text measures as height 0.
            if (box.Text.Length != 0)
            {
                res = CalcMaxHeight1();
                // If the search ends below 2, the height is instead the tallest character font at
                // 300 dpi, which is again 1/300-inch units.
                if (res < 2)
                {
                    for (int i = 0; i < box.TextLength; i++)
                    {
                        box.SelectionStart = i;
                        box.SelectionLength = 1;
                        res = Math.Max(res, (int)box.SelectionFont.GetHeight(300));
                    }
                }
            }
            return res;
        }

        private int CalcMaxHeight1()
        {
            Graphics g;
            g = box.CreateGraphics();
            g.PageUnit = GraphicsUnit.Document;
            Vector pageSize = Page.Size;
            // This is a binary search between 0 and the page height for the smallest height at
            // which all text fits. Fitting means the measure call returns the text length plus
            // one. Example: for a page height of 1100, it tries 550 first, then 275 or 825. If
            // nothing fits, the page height is returned.
            int end = (int)pageSize.Height;  // end
            int start = 0;      // start
            int mid = (end - start) / 2;
            int lastLength = 0;
            Vector sizeRect = new Vector(ContentRectangle.Width, mid);
            do
            {
                sizeRect.Height = mid;
                lastLength = FormatRange(true, g, sizeRect);
                if (lastLength - 1 != box.Text.Length)
                {
                    start = mid;
                    mid += (end - start) / 2;
                }
                else 
                { 
                    end = mid;
                    mid -= (end - start) / 2;
                }
            } while (end - start > 1);
            return end;
        }

        /// <summary>
        /// Calculates height of the control area to be rendered.
        /// </summary>
        protected internal override void CalculateRenderHeight()
        {
            RenderHeight = Size.Height;
            if ((CanGrow || CanShrink))
            {
                double calcHeight = CalcMaxHeight();
                // Margins are added because the measured height covers only the text.
                double height = calcHeight + this.Margins.Top + this.Margins.Bottom;
                // The control only grows above its template height and only shrinks below it.
                // Otherwise the template height is kept.
                if (CanGrow && height > this.Size.Height) { RenderHeight = height; }
                if (CanShrink && height < this.Size.Height) { RenderHeight = height; }
            }            
        }

        /// <summary>
        /// Searches the rich text code for the pattern specified.
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public override bool FindText(string pattern, FindTextOptions options)
        {
            UpdateRichTextBox();
            // The search runs over the plain text, not the RTF codes. A null or empty pattern
            // always matches.
            string text = box.Text ?? string.Empty;
            string _pattern = pattern ?? string.Empty;
            if (!options.MatchCase)
            {
                // Both sides are upper-cased to make the match ignore case.
                text = text.ToUpper(); _pattern = _pattern.ToUpper();
            }
            return text.IndexOf(_pattern) != -1;
        }

        int FormatRange(bool measure, Graphics g, Vector sizeRect)
        {
            STRUCT_CHARRANGE chrg;
            chrg.cpMin = 0;
            // cpMax -1 together with cpMin 0 selects all of the text.
            chrg.cpMax = -1;

            STRUCT_RECT rc;
            rc.top = HundredthInchToTwips(0);
            rc.bottom = HundredthInchToTwips((int)sizeRect.Y);
            rc.left = HundredthInchToTwips(0);
            rc.right = HundredthInchToTwips((int)sizeRect.X);
            // The page rectangle equals the layout rectangle, so the text wraps to the given
            // width.
            STRUCT_RECT rcPage = rc;
            IntPtr dc = g.GetHdc();

            STRUCT_FORMATRANGE fr;
            fr.chrg = chrg;
            fr.hdc = dc;
            fr.hdcTarget = dc;
            fr.rc = rc;
            fr.rcPage = rcPage;

            IntPtr pfr = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
            Marshal.StructureToPtr(fr, pfr, false);
            int res = SendMessage(
                box.Handle, EM_FORMATRANGE, measure ? 0 : 1, pfr);
            // SendMessage is synchronous, so the buffer can be freed as soon as it returns.
            Marshal.FreeCoTaskMem(pfr);
            g.ReleaseHdc(dc);
            // A null lParam makes the control drop its cached formatting data.
            SendMessage(box.Handle, EM_FORMATRANGE, 0, IntPtr.Zero);
            return res;
        }

        private int HundredthInchToTwips(int n)
        {
            // This multiplies by 4.8 and truncates. For example, 300 becomes 1440 twips and 100
            // becomes 480.
            return (int)(n * 14.4f / 3f);
        }

        /// <summary>
        /// Dispatches change of the fill changes.
        /// </summary>
        protected override void OnFillChanged()
        {
            base.OnFillChanged();
            // A fill change invalidates the cached image as well.
            refreshMetafile = true;
        }

        /// <summary>
        /// Displays the rich text editor.
        /// </summary>
        /// <param name="service"></param>
        public override void RunPropertyDesigner(IReportDesignerService service)
        {
            using (RichTextEditorForm frm = new RichTextEditorForm())
            {
                frm.RtfText = RTFText;
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (service != null)
                    {
                        // The undo command captures the old value before the assignment below
                        // overwrites it.
                        service.AddCommand(
                            new GarteTo.Reporting.CommandModel.ChangePropertyCommand(this, "RTFText", frm.RtfText, RTFText));
                    }
                    RTFText = frm.RtfText;
                }
            }
        }
	}
}
