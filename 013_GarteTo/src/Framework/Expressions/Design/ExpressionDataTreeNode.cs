using System.Runtime.InteropServices;

namespace GarteTo.Framework.Expressions.Design
{
	/// <summary>
	/// An item the expression editor offers: its text, a description, the text it inserts and
	/// where the caret goes after inserting, with child items.
	/// </summary>
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class ExpressionDataTreeNode
	{
		private string text;
		private string description;
		private string insertText;
		private int caretPosition;
		private bool insertable;
		private ExpressionDataTreeNodeCollection nodes = new ExpressionDataTreeNodeCollection();

		public ExpressionDataTreeNode(string text, string description, string insertText, int caretPosition, bool insertable)
		{
			this.text = text;
			this.description = description;
			this.insertText = insertText;
			this.caretPosition = caretPosition;
			this.insertable = insertable;
		}

		public ExpressionDataTreeNode(string text, string insertText, int caretPosition)
			: this(text, string.Empty, insertText, caretPosition, true)
		{
		}

		public ExpressionDataTreeNode(string text, bool insertable)
			: this(text, string.Empty, string.Empty, 0, insertable)
		{
		}

		public string Text { get { return text; } }

		public string Description { get { return description; } }

		public string InsertText { get { return insertText; } }

		public int CaretPosition { get { return caretPosition; } }

		public bool Insertable { get { return insertable; } }

		public ExpressionDataTreeNodeCollection Nodes { get { return nodes; } }

		public override string ToString()
		{
			return text;
		}
	}
}
