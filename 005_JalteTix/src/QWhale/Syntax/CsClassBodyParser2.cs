/*
 * Parses a C# fragment that holds only class members by wrapping it in a made-up namespace node
 * and a partial class node, named from the constructor arguments, and parsing the members beneath
 * them. ParseUnit retypes the root, then calls ParseEmptyClass. ParseEmptyClass pushes the
 * namespace node and then the class node onto the SyntaxTree stack, parses the body, and pops both
 * in finally blocks so the stack stays balanced even if parsing throws. ParseDeclarationBody
 * handles nested declarations: it marks where each body's scope starts and ends and picks the
 * class or enum body parser by node type.
 */
using QWhale.Common;
using QWhale.Syntax.Parsers;
namespace QWhale.Syntax
{
	public class CsClassBodyParser2: CsParser
	{
		private const int DeclarationStartToken = 103;
		private string namespaceName = string.Empty;
		private string className = string.Empty;
		public CsClassBodyParser2(string namespaceName, string className)
		{
			this.namespaceName = namespaceName;
			this.className = className;
		}
		/// <summary>
		/// Class nodes are treated as already at their body start, so nothing is skipped. Any other
		/// node type advances to DeclarationStartToken, and SkipTo's result decides whether a body
		/// was found.
		/// </summary>
		protected override bool SkipToDeclarationStart(int nodeType)
		{
			if(nodeType == (int)CodeCompletion.NetNodeType.Class)
				return true;
			return SkipTo(DeclarationStartToken);
		}
		protected override bool ParseDeclarationBody(ISyntaxNode node, int nodeType)
		{
			bool parsed = true;
			// Taken before any skipping, so the DefinitionScope attribute added below marks the
			// position where the declaration body was entered.
			System.Drawing.Point bodyStart = TokenPosition;
			// While the node is on the stack, members parsed by ParseClassBody or ParseEnumBody
			// attach under it; the finally block pops it even if parsing throws.
			SyntaxTree.Push(node);
			bool parsedBodyStart = false;
			try
			{
				parsedBodyStart = SkipToDeclarationStart(nodeType);
				if(parsedBodyStart)
				{
					node.AddAttribute(new SyntaxAttribute(bodyStart, SyntaxConsts.DefinitionScope));
					node.Options |= SyntaxNodeOptions.Selectable;
					if(Token == DeclarationStartToken)
						MoveNext();
					// Namespaces, classes, interfaces and structs share the class-body parser and
					// enums use the enum parser. Any other type only sets the result to false, and
					// the scope end below is still attempted.
					switch((CodeCompletion.NetNodeType)node.NodeType)
					{
						case CodeCompletion.NetNodeType.Namespace:
						case CodeCompletion.NetNodeType.Class:
						case CodeCompletion.NetNodeType.Interface:
						case CodeCompletion.NetNodeType.Struct:
							if(!ParseClassBody())
								parsed = false;
							break;
						case CodeCompletion.NetNodeType.Enum:
							if(!ParseEnumBody())
								parsed = false;
							break;
						default:
							parsed = false;
							break;
					}
				}
			}
			finally
			{
				SyntaxTree.Pop();
			}
			// The scope end is recorded only when a body start was found. It uses prevPosition,
			// the position before the current token, and the closing brace is then consumed.
			if(parsedBodyStart && ParseDeclarationBodyEnd(node))
			{
				node.AddAttribute(new SyntaxAttribute(prevPosition, SyntaxConsts.DefinitionScopeEnd));
				if(Token == CSToken.CloseBrace)
					MoveNext();
			}
			else
				parsed = false;
			return parsed;
		}
		protected bool ParseEmptyClass()
		{
			bool parsed = true;
			// namespace
			ISyntaxNode namespaceNode = new SyntaxNode(TokenPosition, TokenString, (int)CodeCompletion.NetNodeType.Namespace, SyntaxNodeOptions.Expandable);
			namespaceNode.Name = this.namespaceName;
			namespaceNode.Options |= SyntaxNodeOptions.ParsedVisibleRange;
			// class
			ISyntaxNode classNode = new SyntaxNode(TokenPosition, TokenString, (int)CodeCompletion.NetNodeType.Class, SyntaxNodeOptions.Expandable);
			classNode.Name = this.className;
			classNode.Options |= SyntaxNodeOptions.ParsedVisibleRange;
			// Marks the made-up class as partial, so its parsed members read as one part of a
			// larger class.
			classNode.AddAttribute(new SyntaxAttribute(TokenPosition, ((CodeCompletion.NetNodeType.Modifier).ToString()), "partial"));
			AddNode(namespaceNode); // add to root
			SyntaxTree.Push(namespaceNode);
			try
			{
				AddNode(classNode); // add to namespace
				SyntaxTree.Push(classNode);
				try
				{
					if (!ParseClassBody())
					{
						parsed = false;
					}
				}
				finally
				{
					SyntaxTree.Pop(); // !class
				}
				// The class range ends one line below the current token, after the class node has
				// been popped.
				classNode.Range.EndPoint = new System.Drawing.Point(this.TokenPosition.X, this.TokenPosition.Y + 1);
			}
			finally
			{
				SyntaxTree.Pop(); // !namespace
			}
			namespaceNode.Range.EndPoint = new System.Drawing.Point(this.TokenPosition.X, this.TokenPosition.Y + 1);
			return parsed;
		}
		protected override bool ParseUnit()
		{
			bool parsed = true;
			ISyntaxNode rootNode = SyntaxTree.Root;
			// The root is retyped as a compilation unit at the origin before the made-up namespace
			// and class are built under it.
			rootNode.NodeType = (int)CodeCompletion.NetNodeType.Unit;
			rootNode.Position = System.Drawing.Point.Empty;
			parsed = ParseEmptyClass();
			SyntaxTree.Root.Range.EndPoint = prevPosition;
			// Both cleanup steps still run when parsing failed; each can only turn the result to
			// false.
			if(!ClearStack())
				parsed = false;
			if(!FixupRegions(SyntaxTree.Current))
				parsed = false;
			return parsed;
		}
	}
}
