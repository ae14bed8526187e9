namespace GarteTo.Reporting.Export.Pdf
{
	/// <summary>
	/// The encryption of an exported PDF file.
	/// </summary>
	public enum SecurityLevel
	{
		None,
		Low40RC4,
		High128RC4
	}
}
