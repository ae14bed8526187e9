using System.Drawing;
using global::QWhale.Syntax;
using global::QWhale.Syntax.CodeCompletion;
using global::QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.QWhale.Syntax.Parsers
{
	/// <summary>
	/// Parses the common script of a VB.NET report: members of the report's class without the Class
	/// lines. They are parsed inside one synthetic class under the root; each Sub/Function gets its
	/// return type ("As T") and its parameters with their types, as VbMethodBodyParser reads them.
	/// </summary>
	public class VbClassBodyParser : VbParser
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

		/// <summary>"(a As T, ByVal b As U)": one ParameterDeclaration per parameter, then "As R" as the method's type.</summary>
		protected override bool ParseParameterListDeclaration()
		{
			ISyntaxNode method = SyntaxTree.Current;
			ISyntaxNode list = new SyntaxNode(TokenPosition, string.Empty, ParserNodeType.VariableDeclaratorStatement, SyntaxNodeOptions.OutlineIgnore);
			AddNode(list);
			int line = TokenPosition.Y;
			if (Token == OpenParenToken)
			{
				MoveNext();
				while (!Eof && Token != CloseParenToken)
				{
					string name = null;
					while (!Eof && Token != CloseParenToken && TokenString != "," && !IsAs())
					{
						name = TokenString;
						MoveNext();
					}
					ISyntaxNode parameter = new SyntaxNode(TokenPosition, string.Empty, ParserNodeType.ParameterDeclaration, SyntaxNodeOptions.CodeCompletion);
					parameter.Name = name;
					parameter.Parent = list;
					list.ChildList.Add(parameter);
					if (IsAs())
					{
						MoveNext();
						parameter.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), TokenString));
					}
					while (!Eof && Token != CloseParenToken && TokenString != ",")
						MoveNext();
					if (TokenString == ",")
						MoveNext();
				}
				MoveNext();
			}
			list.Range.EndPoint = prevPosition;
			if (IsAs() && TokenPosition.Y == line)
			{
				MoveNext();
				method.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), TokenString));
			}
			return true;
		}

		private bool IsAs()
		{
			return string.Equals(TokenString, "As", System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
