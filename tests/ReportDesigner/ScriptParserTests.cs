using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using QWhale.Syntax.Parsers;
using Xunit;
using RequestCodeSnippetsEventArgs = GarteTo.Reporting.Designer.RequestCodeSnippetsEventArgs;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// Code completion of report scripts: ScriptParser builds the parser of the report's script
	/// language, which lists the members a script can use where the caret is.
	/// </summary>
	public class ScriptParserTests
	{
		private static Document Report(ScriptLanguage language, string commonScript)
		{
			Document doc = new Document();
			doc.Name = "Sales";
			doc.ScriptLanguage = language;
			doc.CommonScript = commonScript;
			Page page = new Page();
			page.Name = "page1";
			doc.Pages.Add(page);
			DataBand band = new DataBand();
			band.Name = "dataBand1";
			page.Controls.Add(band);
			TextBox title = new TextBox();
			title.Name = "title";
			band.Controls.Add(title);
			return doc;
		}

		private static string[] Members(Document doc, ScriptParserType type, string script, string filter, string qualifier = null)
		{
			NetSyntaxParser parser = (NetSyntaxParser)new ScriptParser(doc, type).CreateParser();
			parser.Strings.Text = script;
			parser.ReparseText();
			Point at = new Point(script.Length - filter.Length, 0);
			IListMembers members = qualifier == null ? parser.ListMembers(at, filter) : parser.ListMembers(at, qualifier, filter);
			return Enumerable.Range(0, members.Count).Select(i => members.GetName(i) + ":" + members.GetDescription(i)).ToArray();
		}

		[Fact]
		public void VisualBasicEventScriptListsTheReportMembersTheCommonScriptsFunctionsAndTheControls()
		{
			Document doc = Report(ScriptLanguage.VisualBasicNET, "Function Discount(amount As Decimal) As Decimal\r\n  Return amount * 0.9D\r\nEnd Function");
			string[] members = Members(doc, ScriptParserType.MethodBody, "Dim d = ", "");
			Assert.Contains("Discount:Decimal", members);
			Assert.Contains("GetData:object", members);
			Assert.Contains("PageNumber:int", members);
			Assert.Contains("title:GarteTo.Reporting.DOM.TextBox", members);
			// After "title." the members of the text box.
			Assert.Equal(new[] { "TextAlign:Property TextBox.TextAlign" }, Members(doc, ScriptParserType.MethodBody, "Dim d = title.TextA", "TextA", "title"));
		}

		/// <summary>
		/// The C# parsers: the members starting with the word typed, and the code snippets the host
		/// hands in through ReportDesigner.RequestCodeSnippets.
		/// </summary>
		[Fact]
		public void CSharpExpressionListsTheMembersStartingWithTheWordTypedAndTheHostsSnippets()
		{
			Document doc = Report(ScriptLanguage.CSharp, "decimal Discount(decimal amount) { return amount * 0.9m; }");
			Assert.Contains("Discount:", Members(doc, ScriptParserType.Expression, "1 + ", ""));
			Assert.Equal(new[] { "GetData:object", "GetTotal:object", "GetRunningTotal:object", "GetParameter:object" },
				Members(doc, ScriptParserType.Expression, "1 + Get", "Get"));

			string snippets = "<CodeSnippets><CodeSnippet><Header><Title>total</Title><Description>A total</Description></Header>"
				+ "<Snippet><Code>GetTotal(\"Total\")</Code></Snippet></CodeSnippet></CodeSnippets>";
			EventHandler<RequestCodeSnippetsEventArgs> handler = (sender, e) => e.Stream = new MemoryStream(Encoding.UTF8.GetBytes(snippets));
			GarteTo.Reporting.Designer.ReportDesigner.RequestCodeSnippets += handler;
			try
			{
				NetSyntaxParser parser = (NetSyntaxParser)new ScriptParser(doc, ScriptParserType.Expression).CreateParser();
				Assert.Equal(1, parser.CodeSnippets.Count);
				Assert.Equal("total", parser.CodeSnippets.GetName(0));
				Assert.Equal("GetTotal(\"Total\")", parser.CodeSnippets.GetText(0));
			}
			finally
			{
				GarteTo.Reporting.Designer.ReportDesigner.RequestCodeSnippets -= handler;
			}
		}
	}
}
