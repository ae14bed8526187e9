using System;
using GarteTo.Reporting.DOM.Design;

namespace GarteTo.Reporting.Data.Design
{
	/// <summary>
	/// Edits the SQL query of a data source in a plain text window.
	/// </summary>
	internal class SqlTextEditorForm : TextEditorForm
	{
		public SqlTextEditorForm()
		{
			Title = "SQL";
		}

		public string SqlText
		{
			get { return ResultText; }
			set { ResultText = value; }
		}
	}
}
