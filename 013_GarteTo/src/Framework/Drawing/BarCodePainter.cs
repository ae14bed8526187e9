using System;
using System.Collections.Generic;
using System.Drawing;
using GarteTo.Framework.Drawing.PDF417BarCode;
using GarteTo.Framework.Drawing.QRBarCode;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// Holds the settings of a bar code and draws it into a rectangle: Code 39 with its label,
	/// the Japan Post customer bar code in its own size (BarPoint), PDF417, QR and Micro QR
	/// through their encoders. A code the symbology cannot encode is painted as the encoder's
	/// message in red, as the QR encoder does.
	/// </summary>
	public class BarCodePainter
	{
		private bool showCheckDigit;
		private bool showLabel = true;
		private bool checkSumm;
		private BarCodeType codeType = BarCodeType.Code39;
		private Color barColor = Color.Black;
		private Color backColor = Color.Transparent;
		private Color textColor = Color.Black;
		private BarCodeLabelPosition labelPosition = BarCodeLabelPosition.BottomCenter;
		private float barRatio = 2f;
		private string code = string.Empty;
		private double barPoint = 10;
		private FontDescriptor font;
		private Pdf417Settings pdf417Settings = new Pdf417Settings();
		private QRCodeSettings qrCodeSettings = new QRCodeSettings();
		private MicroQRCodeSettings microQRCodeSettings = new MicroQRCodeSettings();
		private SizeF barCodeSize;

		public bool ShowCheckDigit { get { return showCheckDigit; } set { showCheckDigit = value; } }

		public bool ShowLabel { get { return showLabel; } set { showLabel = value; } }

		public bool CheckSumm { get { return checkSumm; } set { checkSumm = value; } }

		public BarCodeType CodeType { get { return codeType; } set { codeType = value; } }

		public Color BarColor { get { return barColor; } set { barColor = value; } }

		public Color BackColor { get { return backColor; } set { backColor = value; } }

		public Color TextColor { get { return textColor; } set { textColor = value; } }

		public BarCodeLabelPosition LabelPosition { get { return labelPosition; } set { labelPosition = value; } }

		/// <summary>Width of a wide element over a narrow one (Code 39).</summary>
		public float BarRatio { get { return barRatio; } set { barRatio = value; } }

		public string Code { get { return code; } set { code = value ?? string.Empty; } }

		/// <summary>Size in points of the Japan Post bar code (10: bars 0.6 mm wide, 3.6 mm long).</summary>
		public double BarPoint { get { return barPoint; } set { barPoint = value; } }

		public FontDescriptor Font { get { return font; } set { font = value; } }

		public Pdf417Settings Pdf417Settings { get { return pdf417Settings; } set { pdf417Settings = value; } }

		public QRCodeSettings QRCodeSettings { get { return qrCodeSettings; } set { qrCodeSettings = value; } }

		public MicroQRCodeSettings MicroQRCodeSettings { get { return microQRCodeSettings; } set { microQRCodeSettings = value; } }

		/// <summary>The size the last drawn Japan Post bar code takes, in the internal unit.</summary>
		public SizeF BarCodeSize { get { return barCodeSize; } }

		public void DrawBarCode(Graphics graphics, RectangleF rect)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			if (backColor.A != 0)
				using (SolidBrush brush = new SolidBrush(backColor))
					graphics.FillRectangle(brush, rect);
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			graphics.TranslateTransform(rect.Left, rect.Top);
			try
			{
				float side = Math.Min(rect.Width, rect.Height);
				switch (codeType)
				{
					case BarCodeType.QRCode:
						QRCodeMatrix.RepaintBarCode(graphics, qrCodeSettings, new SizeF(side, side), code);
						break;
					case BarCodeType.MicroQRCode:
						MicroQRCodeMatrix.RepaintBarCode(graphics, microQRCodeSettings, new SizeF(side, side), code);
						break;
					case BarCodeType.PDF417:
						DrawPdf417(graphics, rect.Size);
						break;
					case BarCodeType.Japan_Postal:
						DrawJapanPostal(graphics);
						break;
					default:
						DrawCode39(graphics, rect.Size);
						break;
				}
			}
			catch (Exception ex)
			{
				using (Font messageFont = new Font("Times New Roman", 10f))
					graphics.DrawString(ex.Message, messageFont, Brushes.Red, new PointF(0, 0));
			}
			finally
			{
				graphics.Restore(state);
			}
		}

		private void DrawCode39(Graphics graphics, SizeF size)
		{
			// Ten narrow units of quiet zone on each side.
			List<float> widths = Code39Encoder.Encode(code, checkSumm, barRatio);
			float total = 20;
			foreach (float width in widths)
				total += width;
			string label = code;
			if (checkSumm && showCheckDigit)
				label += Code39Encoder.CheckCharacter(code);
			float top = 0;
			float height = size.Height;
			if (showLabel && font != null)
			{
				using (Font labelFont = font.GetFont())
				using (SolidBrush brush = new SolidBrush(textColor))
				using (StringFormat format = new StringFormat())
				{
					float labelHeight = Math.Min(graphics.MeasureString(label, labelFont).Height, height / 2);
					bool onTop = labelPosition <= BarCodeLabelPosition.TopRight;
					int column = (int)labelPosition % 3;
					format.Alignment = column == 0 ? StringAlignment.Near : column == 1 ? StringAlignment.Center : StringAlignment.Far;
					graphics.DrawString(label, labelFont, brush, new RectangleF(0, onTop ? 0 : height - labelHeight, size.Width, labelHeight), format);
					height -= labelHeight;
					if (onTop)
						top = labelHeight;
				}
			}
			float unit = size.Width / total;
			float x = 10 * unit;
			using (SolidBrush bar = new SolidBrush(barColor))
				for (int i = 0; i < widths.Count; i++)
				{
					if (i % 2 == 0)
						graphics.FillRectangle(bar, x, top, widths[i] * unit, height);
					x += widths[i] * unit;
				}
		}

		private void DrawPdf417(Graphics graphics, SizeF size)
		{
			bool digits = code.Length > 0;
			foreach (char c in code)
				digits &= c >= '0' && c <= '9';
			PDF417Logic logic = digits ? new PDF417NumericMode().Create(code, pdf417Settings.Columns, pdf417Settings.Rows, pdf417Settings.ErrorLevel)
				: new PDF417ByteMode().Create(code, pdf417Settings.Columns, pdf417Settings.Rows, pdf417Settings.ErrorLevel);
			SymbolBitsImage symbol = logic.GetSymbolBitsImage();
			// Start, row indicators, data columns and stop (17 modules each, the stop 18), with a
			// quiet zone of two modules on each side.
			float width = size.Width / (17 * (logic.ColCount + 4) + 1 + 4);
			Module module = new Module(width, size.Height / symbol.RowCount);
			new Painter { Symbol = symbol }.Draw(graphics, barColor, module, 2 * width, 0, size.Width, size.Height);
		}

		private void DrawJapanPostal(Graphics graphics)
		{
			// At 10 points a bar is 0.6 mm wide with a 0.6 mm space; the long bar is six widths.
			// 67 bars whatever the code.
			float unit = (float)Unit.Convert(0.6 * barPoint / 10, Unit.Millimeter, Unit.InternalUnit);
			barCodeSize = new SizeF(unit * (2 * 67 - 1), 6 * unit);
			string kinds = JapanPostalEncoder.Encode(code);
			using (SolidBrush bar = new SolidBrush(barColor))
				for (int i = 0; i < kinds.Length; i++)
				{
					float top = kinds[i] == '1' || kinds[i] == '2' ? 0 : 2 * unit;
					float bottom = kinds[i] == '1' || kinds[i] == '3' ? 6 * unit : 4 * unit;
					graphics.FillRectangle(bar, 2 * i * unit, top, unit, bottom - top);
				}
		}
	}
}
