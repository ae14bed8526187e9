using System.Runtime.InteropServices;

namespace GarteTo.Framework.Text
{
	[ComVisible(true)]
	public enum ParagraphAlignment
	{
		Left,
		Center,
		Right,
		Justify
	}

	/// <summary>
	/// Where a paragraph may be broken between pages.
	/// </summary>
	[ComVisible(true)]
	public enum ParagraphBreakType
	{
		None,
		Top,
		Bottom,
		All
	}

	/// <summary>
	/// How a fragment behaves at a line end.
	/// </summary>
	[ComVisible(true)]
	public enum FragmentType
	{
		CanBreak,
		NeverBreak,
		AlwaysBreak,
		BreakFragment,
		WordsSplit
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public enum HtmlToken
	{
		EndOfText,
		Text,
		OpeningTag,
		ClosingTag,
		Identificator,
		Equality,
		Value
	}

	[ExcludeDocumentation]
	[ComVisible(true)]
	public enum RtfToken
	{
		Unknow,
		EndOfText,
		Text,
		OpeningBraket,
		ClosingBraket,
		Semicolon,
		AnsiSymbol,
		Rtf,
		Ansicpg,
		Info,
		Stylesheet,
		Fonttbl,
		Fnil,
		Froman,
		Fswiss,
		Fmodern,
		Fscript,
		Fdecor,
		Ftech,
		Fbidi,
		Fdeff,
		F,
		Fs,
		Colortbl,
		Red,
		Green,
		Blue,
		Cb,
		Cf,
		Highlight,
		I,
		B,
		Ul,
		Ulnone,
		Tab,
		Line,
		Par,
		Pard,
		Sl,
		Slmult,
		Sa,
		Sb,
		Ql,
		Qr,
		Qc,
		Qj,
		Fi,
		Li,
		Ri,
		U
	}
}
