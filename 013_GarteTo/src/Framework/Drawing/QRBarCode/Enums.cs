namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Data modes; the value is the column of the mode in the character-count table.
	/// </summary>
	public enum QRCodeMode
	{
		NumericMode,
		AlphanumericMode,
		ByteMode,
		Kanji
	}

	/// <summary>
	/// Error-correction levels; the values are the two format bits of each level.
	/// </summary>
	public enum QRCodeErrorCorrectionLevel
	{
		L = 1,
		M = 0,
		Q = 3,
		H = 2
	}

	/// <summary>
	/// QR data masks, named by their three-bit reference.
	/// </summary>
	public enum QRCodeMask
	{
		Mask000,
		Mask001,
		Mask010,
		Mask011,
		Mask100,
		Mask101,
		Mask110,
		Mask111
	}

	/// <summary>
	/// Micro QR data masks, named by their two-bit reference.
	/// </summary>
	public enum MicroQRCodeMask
	{
		Mask00,
		Mask01,
		Mask10,
		Mask11
	}
}
