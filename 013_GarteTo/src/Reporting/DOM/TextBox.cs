using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Design;

using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Text;
using GarteTo.Framework.Localization;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Licensing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Export;
using GarteTo.Reporting.View;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Represents a TextBox control.
	/// </summary>
	[ToolboxImage(typeof(GarteTo.Reporting.DOM.TextBox))]
	[DefaultBindingProperty("Value")]
	public class TextBox : TextControl
	{
		#region Serialization info
		[XSerializable]
		[LocalizableDescription("Reporting.Descriptions", "TextBox.StringTrimming", "Determines how to trim characters from a string that does not completely fit into a TextBox.")]
		[Category("Appearance")]
		[DefaultValue(StringTrimming.Character)]
		public StringTrimming StringTrimming
		{
			get { return this.stringTrimming; }
			set { this.stringTrimming = value; }
		}
		StringTrimming stringTrimming = StringTrimming.Character;
        #endregion

        #region public bool ClipText
        /// <summary>
        /// ClipText
        /// </summary>
        [LocalizableDescription("Reporting.Descriptions", "TextBox.ClipText", "Indicates whether if the text height greater than control size it will be clipped or hidden.")]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue(false)]
		public bool ClipText { get { return clipText; } set { clipText = value; } }
		private bool clipText = false;
        #endregion public bool ClipText

        # region private object value
        private object value;
        # endregion private object value

        # region public string Text
        [Editor(typeof(GarteTo.Reporting.DOM.Design.TextEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		[XSerializable]
		[DefaultValue("")]
		[LocalizableDescription("Reporting.Descriptions", "TextBox.Text", "Determines the string that contains the text.")]
		public string Text
		{
			get { return this.value == null ? String.Empty : this.value.ToString(); }
			set
			{      
                if (value == String.Empty)
                    this.value = null;
                else
                    this.value = value;
			}
        }
        #endregion public string Text

        #region public object Value
        [Category("Appearance")]
		[ReportBindable]
		[LocalizableDescription("Reporting.Descriptions", "TextBox.Value", "Determines the data displayed in this control.")]
		[Browsable(false)]
		[DefaultValue(null)]
		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
        #endregion public object Value

        # region public override void RunPropertyDesigner(IReportDesignerService service)
        public override void RunPropertyDesigner(GarteTo.Reporting.Designer.IReportDesignerService service)
        {
#			if !SRSDK_NOFORMS
			using (Design.TextEditorForm editor = new Design.TextEditorForm())
			{
				editor.ResultText = Text;

				if (editor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
                    if (service != null)
                    {
						service.AddCommand(new ChangePropertyCommand(this, "Text", editor.ResultText, Text));
					}
					Text = editor.ResultText;
				}
			}
#			endif
        }
        #endregion public override void RunPropertyDesigner(IReportDesignerService service)

        # region public override string GetDesignerToolTip()
        public override string GetDesignerToolTip()
        {
            string txt = base.GetDesignerToolTip();
            ReportDataBinding binding = DataBindings.FindBinding("Value");
            if (binding != null && binding.Expression != null && binding.Expression.Length!=0)
                txt = binding.Expression;
            else if (Text != null && Text.Length!= 0)
				txt=Text;
			return txt;
        }
        #endregion public override string GetDesignerToolTip()

        # region private StringFormat GetStringFormat()
        private StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming;

			if (!ClipText)
				format.FormatFlags = StringFormatFlags.LineLimit;
			
			if (RightToLeft)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

            switch (TextAlign)
            {
                case ContentAlignment.BottomCenter:
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomLeft:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomRight:
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.MiddleCenter:
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleLeft:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleRight:
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.TopCenter:
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopLeft:
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopRight:
                    format.Alignment = StringAlignment.Far;
                    format.LineAlignment = StringAlignment.Near;
                    break;

                default:
                    break;
            }

            if (RightToLeft)
            {
                if (format.Alignment == StringAlignment.Far)
                {
                    format.Alignment = StringAlignment.Near;
                }
                else if (format.Alignment == StringAlignment.Near)
                {
                    format.Alignment = StringAlignment.Far;
                }
            }

            return format;
        }
        #endregion private StringFormat GetStringFormat()

        #region private string GetOutText()
        private string GetOutText()
        {
            string outText = Text;

            if (this.Value == null)
            {
                if (DataBindings.FindBinding("Value") != null)
                {
                    outText = "<" + DataBindings.FindBinding("Value").Expression + ">";
                }
            }
            else if (this.TextFormat != null)
            {
                outText = TextFormat.FormatValue(this.Value);
            }

            return outText;
        }
        #endregion private string GetOutText()

        # region protected override void PaintText(Graphics g, Brush textBrush, VectorRectangle textRect)
        protected override void PaintText(Graphics g, Brush textBrush, VectorRectangle textRect)
        {
            string outText = GetOutText();
            using (StringFormat format = GetStringFormat())
            using (Font font = this.Font.GetFont())
            {
                if (textRect.Width > 0 && textRect.Height > 0)
                {
					GraphicsText.DrawString(g, outText, font, textBrush, textRect, format);
                }
            }
        }
        #endregion protected override void PaintText(Graphics g, Brush textBrush, VectorRectangle textRect)

        # region protected override float CalculateTextHeight(Graphics g)
        protected override float CalculateTextHeight(Graphics g)
        {
            VectorRectangle rect = ContentRectangle;
            SizeF size = rect.Size;
            size.Height = float.PositiveInfinity;
            
            using (StringFormat format = GetStringFormat())
            using (Font f = this.Font.GetFont())
            {
                string content = this.Text;
                if (this.Value != null && this.TextFormat != null)
                    content = TextFormat.FormatValue(this.Value);
                SizeF newSize = GraphicsText.MeasureString(g, content, f, size, format);
                return newSize.Height;
            }
        }
        #endregion protected override float CalculateTextHeight(Graphics g)

        #region public override bool FindText(string pattern, FindTextOptions options)
        public override bool FindText(string pattern, FindTextOptions options)
        {
            string ReportText = Text;
            string SerchPattern = pattern;

            if (!options.MatchCase)
            {
                ReportText = ReportText.ToUpper();
                SerchPattern = SerchPattern.ToUpper();
            }

            return !(ReportText.IndexOf(SerchPattern) == -1);
        }
        #endregion

        # region DemoMode
        private static int trialCount = 0;
        # endregion DemoMode

        #region Overrided methods

        #region protected override void PopulateProperties(ReportControl production)
        protected override void PopulateProperties(ReportControl production)
        {
            base.PopulateProperties(production);

            TextBox production_text = production as TextBox;
            if (TextFormat != null)
            {
                production_text.Text = TextFormat.FormatValue(this.Value);
            }
            else
            {
                production_text.Text = Text;
            }
            production_text.clipText = ClipText;

            # region DemoMode
            if (!ReportLicenseProvider.RssRegistered)
            {
                trialCount += ((int)(DateTime.Now.Ticks % 3)) + 1;
                if (trialCount % 400 == 0)
                    production_text.Text = "(TRIAL)" + production_text.Text;
            }
            #endregion DemoMode
            production_text.Angle = Angle;
            production_text.StringTrimming = this.StringTrimming;
        }
        #endregion protected override void PopulateProperties(ReportControl production)

        #region public override void Render()
        public override void Render()
        {
            TextBox production_textbox = (TextBox)CreateBlankControl();
            PopulateProperties(production_textbox);

            RenderLocation(production_textbox);
            this.Engine.ProductionPage.Controls.Add(production_textbox);
        }
        #endregion public override void Render()

        #region protected override ReportControl CreateBlankControl()
        protected override ReportControl CreateBlankControl()
        {
            return new GarteTo.Reporting.DOM.TextBox();
        }
        #endregion protected override ReportControl CreateBlankControl()

        #endregion Overrided methods
    }
}
