using System.Drawing;
using global::QWhale.Syntax;
using global::QWhale.Syntax.CodeCompletion;
using global::QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.QWhale.Syntax.Parsers
{
	/// <summary>
	/// Parses the common script of a C# report: members of the report's class without the class
	/// declaration. They are parsed inside one synthetic class under the root; each method gets its
	/// parameters with their types.
	/// </summary>
	public class CsClassBodyParser : CsParser
	{
		protected override bool ParseUnit()
		{
			ISyntaxNode root = SyntaxTree.Root;
			root.NodeType = ParserNodeType.CompilationUnit;
			ISyntaxNode classNode = new SyntaxNode(TokenPosition, string.Empty, ParserNodeType.ClassDeclarationStatement, SyntaxNodeOptions.Declaration);
			AddNode(classNode);
			bool parsed;
			SyntaxTree.Push(classNode);
			try
			{
				parsed = ParseClassBody();
			}
			finally
			{
				SyntaxTree.Pop();
			}
			classNode.Range.EndPoint = new Point(int.MaxValue, int.MaxValue);
			root.Range.EndPoint = prevPosition;
			return ClearStack() && FixupRegions(SyntaxTree.Current) && parsed;
		}

		/// <summary>"(T a, ref U b)": one ParameterDeclaration per parameter, its type the word before its name.</summary>
		protected override bool ParseParameterListDeclaration()
		{
			ISyntaxNode list = new SyntaxNode(TokenPosition, string.Empty, ParserNodeType.VariableDeclaratorStatement, SyntaxNodeOptions.OutlineIgnore);
			AddNode(list);
			if (!Expected(CSToken.OpenParen))
				return false;
			int depth = 1;
			string type = null, name = null;
			while (!Eof && depth > 0)
			{
				if (Token == CSToken.OpenParen)
					depth++;
				else if (Token == CSToken.CloseParen)
					depth--;
				if (depth == 1 && Token == IdentifierToken)
				{
					type = name;
					name = TokenString;
				}
				if (depth == 0 || depth == 1 && TokenString == ",")
				{
					if (name != null)
					{
						ISyntaxNode parameter = new SyntaxNode(TokenPosition, string.Empty, ParserNodeType.ParameterDeclaration, SyntaxNodeOptions.CodeCompletion);
						parameter.Name = name;
						parameter.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), type));
						parameter.Parent = list;
						list.ChildList.Add(parameter);
					}
					type = name = null;
				}
				MoveNext();
			}
			list.Range.EndPoint = prevPosition;
			return depth == 0;
		}
	}
}
