using System.Runtime.InteropServices;

namespace GarteTo.Framework.Drawing
{
	/// <summary>
	/// The symbologies a bar code control draws; layouts store the member's name.
	/// </summary>
	[ComVisible(true)]
	public enum BarCodeType
	{
		Code39,
		Japan_Postal,
		PDF417,
		QRCode,
		MicroQRCode
	}

	/// <summary>
	/// Where the text label of a linear bar code stands.
	/// </summary>
	[ComVisible(true)]
	public enum BarCodeLabelPosition
	{
		TopLeft,
		TopCenter,
		TopRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
}
