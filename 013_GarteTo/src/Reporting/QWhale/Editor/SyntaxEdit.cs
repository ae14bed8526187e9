// The engine's one-line script box (the binding expression of the selected control), built on
// the QWhale editor stand-in (stubs/QWhale): the same editor with the single-line, border and
// scrolling settings and the lexer the designer sets.
using System.Windows.Forms;

namespace GarteTo.Reporting.QWhale.Editor
{
	public enum EditBorderStyle
	{
		None,
		FixedSingle,
		Fixed3D
	}

	public class SyntaxEdit : global::QWhale.Editor.SyntaxEdit
	{
		/// <summary>
		/// The scroll bars the editor shows.
		/// </summary>
		public class ScrollingOptions
		{
			private readonly SyntaxEdit owner;

			internal ScrollingOptions(SyntaxEdit owner)
			{
				this.owner = owner;
			}

			public RichTextBoxScrollBars ScrollBars
			{
				get { return owner.ScrollBars; }
				set { owner.ScrollBars = value; }
			}
		}

		/// <summary>
		/// The gutter beside the text (line numbers, outlining); a width of 0 hides it.
		/// </summary>
		public class GutterOptions
		{
			public int Width { get; set; }
		}

		private readonly ScrollingOptions scrolling;
		private readonly GutterOptions gutter = new GutterOptions();
		private global::QWhale.Syntax.SyntaxParser lexer;

		public SyntaxEdit()
		{
			scrolling = new ScrollingOptions(this);
		}

		public SyntaxEdit(System.ComponentModel.IContainer container) : this()
		{
			container.Add(this);
		}

		public new GutterOptions Gutter
		{
			get { return gutter; }
		}

		public ScrollingOptions Scrolling
		{
			get { return scrolling; }
		}

		/// <summary>
		/// One line only: Enter is not taken as text.
		/// </summary>
		public bool SingleLineMode
		{
			get { return !Multiline; }
			set
			{
				Multiline = !value;
				AcceptsTab = !value;
			}
		}

		public new EditBorderStyle BorderStyle
		{
			get { return (EditBorderStyle)(int)base.BorderStyle; }
			set { base.BorderStyle = value == EditBorderStyle.None ? System.Windows.Forms.BorderStyle.None : value == EditBorderStyle.FixedSingle ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D; }
		}

		/// <summary>
		/// The parser of the edited text (the report's script language).
		/// </summary>
		public global::QWhale.Syntax.Parser Lexer
		{
			get { return Source != null ? Source.Lexer : lexer; }
			set
			{
				lexer = value as global::QWhale.Syntax.SyntaxParser;
				if (Source != null)
					Source.Lexer = lexer;
			}
		}
	}
}
