using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.ComponentModel;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.DOM
{
	/// <summary>
	/// Provides a special control that represents a ZIP code. 
	/// </summary>
	[
		ToolboxImage(typeof(ZipCode)),
		DefaultBindingProperty("Code")
	]
	public class ZipCode : Box
	{
		private string code = string.Empty;

		private Color color = Color.Black;

		private ZipCodePainter painter = new ZipCodePainter();

		/// <summary>
		/// Indicates the string that represents ZIP code.
		/// </summary>
		[
		ReportBindable,
		XSerializable,
		Category("Appearance"),
		DefaultValue(""),
		LocalizableDescription("Reporting.Descriptions", "ZipCode.Code", 
		"Determines the string that represents the ZIP code.")
		]
		public string Code
		{
			get { return code; }
			set	{	code = value;	}
		}


		/// <summary>
		/// Indicates the color of the ZIP code.
		/// </summary>
		[
		ReportBindable,
		XSerializable,
		Category("Appearance"),
		LocalizableDescription("Reporting.Descriptions", "ZipCode.Color", 
		"Indicates the color of the ZIP code.")
		]
		public Color Color
		{
			get	{	return color;	}
			set	{	color = value;	}
		}

		/// <summary>
		/// Sets a ZIP code to a predefined value.
		/// </summary>
		public override void InitNew()
		{
			// Gives a newly created control a ten-digit sample to show.
			code = "1234567890";
		}

		/// <summary>
		/// Paints the ZIP code.
		/// </summary>
		protected override void PaintContent(PaintArguments args, RectangleF contentRectangle)
		{
			Graphics g = args.Graphics;

			// Margins larger than the control leave no room, and every painter size below is
			// derived from this height.
			if (contentRectangle.Height <= 0 || contentRectangle.Width <= 0) return; 

			painter.ActiveColor   = color;
			painter.InactiveColor = color;

			// Arrange painter's parameters according to the control's size.
			painter.DigitWidth       = contentRectangle.Height / 2f;
			// All sizes scale with the height: at 60 the digit is 30 wide, spaced 6, with segments
			// 1 thick and a digit height of 59.
			painter.DigitSpace       = contentRectangle.Height / 10f;
			painter.SegmentThickness = contentRectangle.Height / 60f;
			// Uses SegmentThickness, so it must be assigned after it.
			painter.DigitHeight      = contentRectangle.Height - painter.SegmentThickness;

			painter.PaintString(g, contentRectangle, code);
		}

		/// <summary>
		/// Makes control a deep copy of the prototype.
		/// </summary>
		protected override void PopulateProperties(ReportControl production)
		{
			// Returns before calling base, so for another target type none of Box's properties are
			// copied either.
			if (!(production is ZipCode)) return;

			base.PopulateProperties (production);

			ZipCode zipCode       = production as ZipCode;
			zipCode.Color         = Color;
			zipCode.Code          = Code;
		}

		/// <exclude/>
		public override void Render()
		{
			// Each render adds a fresh copy positioned by RenderLocation to the production page.
			ZipCode blank = (ZipCode)CreateBlankControl();
			PopulateProperties(blank);
			RenderLocation(blank);
			Engine.ProductionPage.Controls.Add(blank);
		}

		/// <exclude/>
		protected override ReportControl CreateBlankControl()
		{
			return new ZipCode();
		}
	}
}
