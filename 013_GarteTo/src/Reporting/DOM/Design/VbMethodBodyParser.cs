/*
 * Parses VB text that holds only the statements of one method body, with no Sub header or End Sub.
 * ParseUnit wraps the whole text in one synthetic method node and parses the body into it. It then
 * appends declarations that are not in the typed text: members read from the document's common
 * script through a separate class-body parser, and a fixed set of report methods and properties.
 * These extra nodes carry code-completion options and Type attributes, so completion inside the
 * body can offer them. Each is anchored at the parser's current token position rather than at a
 * place in the typed text.
 */
using System;
using System.IO;
using System.Drawing;
using GarteTo.Reporting.QWhale.Syntax;
using global::QWhale.Syntax;
using global::QWhale.Syntax.CodeCompletion;
using TextSource = global::QWhale.Editor.TextSource.TextSource;
using SR = System.Reflection;
using System.ComponentModel.Design;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.QWhale.Editor;
using GarteTo.Reporting.QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// The text is parsed as one method body, never as a compilation unit with its own
	/// declarations.
	/// </summary>
	internal class VbMethodBodyParser : VbParser
	{
        /// <summary>
        /// Names the synthetic method node; ParseBlockStatementEnd looks for this same name to
        /// recognise that node, so the two uses must match.
        /// </summary>
        private const string sEmptyMethod = "EmptyMethod";
        private Document document = null;
        private Stream codeSnippetsStream = null;

        public VbMethodBodyParser(Document document, Stream codeSnippetsStream)
		: base()
		{
            this.document = document;
            this.codeSnippetsStream = codeSnippetsStream;
		}

        protected bool ParseEmptyMethod()
        {
            bool result = true;

            // The synthetic method starts at the first token without consuming a header, and it
            // becomes current so that statements parsed by ParseMethodBody become its children.
            ISyntaxNode node = new SyntaxNode(TokenPosition, TokenString, ParserNodeType.MethodDeclarationStatement, SyntaxNodeOptions.BackIndentation);
            node.Name = sEmptyMethod;
            node.Options |= SyntaxNodeOptions.CodeCompletion | SyntaxNodeOptions.Outlining | SyntaxNodeOptions.Indentation;

            AddNode(node);
            SyntaxTree.Push(node);
            try
            {
                if (!ParseMethodBody(node, StatementContext.Method))
                    result = false;
            }
            finally
            {
                // Popped in finally so the tree's current node is restored even when body parsing
                // throws.
                SyntaxTree.Pop();
            }

            // The method ends at the last consumed token, so it spans the whole body text.
            node.Range.EndPoint = prevPosition;

            // Runs after the pop, so nodes from the common script and the base members attach to
            // the node that was current before the method, as siblings of it.
            ParseCommon();

            AddBaseClassFunctionality();            

            return result;
        }

        /// <summary>
        /// The position is ignored and the whole text is reparsed, because the synthetic method
        /// covers all of it; the result is always true.
        /// </summary>
        public override bool ReparseBlock(Point position)
        {
            ReparseText();
            return true;
        }

		protected override bool ParseUnit()
		{
			bool result = true;

			ISyntaxNode root = SyntaxTree.Root;
			root.NodeType = ParserNodeType.CompilationUnit;
			root.Position = System.Drawing.Point.Empty;
    
                        // The entire unit is the single synthetic method plus the appended
                        // declarations.
                        result = ParseEmptyMethod();

			SyntaxTree.Root.Range.EndPoint = prevPosition;
			// A failure in ClearStack or FixupRegions only turns the result false; the remaining
			// steps still run.
			if (!ClearStack())
				result = false;
			if (!FixupRegions(SyntaxTree.Current))
				result = false;

			root.Range.EndPoint = prevPosition;
			return result;
		}

		/// <summary>
		/// When the current block's parent is the synthetic method, the end token is reported as
		/// handled and the base logic is skipped.
		/// </summary>
		protected override bool ParseBlockStatementEnd(int endToken)
		{
            //патчим баг-фичу парсера, к которой ведет внесенное отсутствие End Sub в ParseEmptyMethod
            if (SyntaxTree.Current.Parent != null && SyntaxTree.Current.Parent.Name == sEmptyMethod)
                return true;
            else
			    return base.ParseBlockStatementEnd(endToken);
		}

        /// <summary>
        /// Adds a code-completion variable node whose Type attribute holds the type name.
        /// Type.GetType searches only the calling assembly and mscorlib for a name without an
        /// assembly, so a name like int or one from another assembly yields only the node and no
        /// registered type.
        /// </summary>
        private void AddField(string name, string typeName)
        {
            SyntaxNode node = new SyntaxNode(TokenPosition, name, ParserNodeType.VariableDeclarator, SyntaxNodeOptions.CodeCompletion);
            node.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), typeName));
 
            AddNode(node);

            Type type = Type.GetType(typeName);
            if (type != null)
                RegisterType(type.Name, type);
        }

        /// <summary>
        /// Works like AddField but creates a PropertyDeclaration node, with the same
        /// type-registration rule.
        /// </summary>
        private void AddProperty(string name, string typeName)
        {
            SyntaxNode node = new SyntaxNode(TokenPosition, name, ParserNodeType.PropertyDeclaration, SyntaxNodeOptions.CodeCompletion);
            node.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), typeName));
 
            AddNode(node);

            Type type = Type.GetType(typeName);
            if (type != null)
                RegisterType(type.Name, type);
        }

        /// <summary>
        /// Builds a method node with its return type as a Type attribute, then nests a
        /// VariableDeclaratorStatement holding one ParameterDeclaration per entry. The pushes make
        /// each AddNode attach under the node just created.
        /// </summary>
        private void AddMethod(string methodName, string methodType, ParamNode[] paramNodes)
        {
            SyntaxNode node = new SyntaxNode(TokenPosition, methodName, ParserNodeType.MethodDeclarationStatement, SyntaxNodeOptions.CodeCompletion);
            node.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), methodType));
                 
            AddNode(node);
            
            SyntaxTree.Push(node);
            try
            {
                // With no parameters, the declarator statement is left out and the method has no
                // children.
                if (paramNodes.Length > 0)
                {
                    ISyntaxNode vdsRoot = new SyntaxNode(TokenPosition, String.Empty, ParserNodeType.VariableDeclaratorStatement);
                    AddNode(vdsRoot);

                    SyntaxTree.Push(vdsRoot);
                    try
                    {
                        for (int i = 0; i < paramNodes.Length; i++)
                        {
                            ISyntaxNode vdNode = new SyntaxNode(TokenPosition, String.Empty, ParserNodeType.ParameterDeclaration, SyntaxNodeOptions.CodeCompletion);
                            vdNode.Name = paramNodes[i].Name;
                            vdNode.AddAttribute(new SyntaxAttribute(paramNodes[i].TypePos, NetNodeType.Type.ToString(), paramNodes[i].Type));
                            AddNode(vdNode);
                            // Each parameter node ends at the same token position it starts at, so
                            // it has no real extent in the text.
                            vdNode.Range.EndPoint = TokenPosition;
                        }
                    }
                    finally
                    {
                        SyntaxTree.Pop();
                    }

                    vdsRoot.Range.EndPoint = prevPosition;
                }
                // The DeclarationScope attribute is added after the parameters and has a null
                // value.
                node.AddAttribute(new SyntaxAttribute(TokenPosition, SyntaxConsts.DeclarationScope, null));
            }
            finally
            {
                SyntaxTree.Pop();
            }

            // The method ends at TokenPosition, not at prevPosition, so it shares the anchor of
            // its parameters.
            node.Range.EndPoint = TokenPosition;
        }

        private void AddBaseClassFunctionality()
        {
            // Each member gets a fresh one-element array whose entry is filled in place: a single
            // string parameter and an object return type.
            ParamNode[] pn = new ParamNode[1];
            pn[0].Name = "dataMember";
            pn[0].TypePos = TokenPosition;
            pn[0].Type = "string";
            AddMethod("GetData", "object", pn);
            
            pn = new ParamNode[1];
            pn[0].Name = "name";
            pn[0].TypePos = TokenPosition;
            pn[0].Type = "string";
            AddMethod("GetTotal", "object", pn);
            
            pn = new ParamNode[1];
            pn[0].Name = "name";
            pn[0].TypePos = TokenPosition;
            pn[0].Type = "string";
            AddMethod("GetRunningTotal", "object", pn);

            pn = new ParamNode[1];
            pn[0].Name = "paramName";
            pn[0].TypePos = TokenPosition;
            pn[0].Type = "string";
            AddMethod("GetParameter", "object", pn);

            // The properties are registered only when Type.GetType resolves their names; this is
            // the same rule as in AddField.
            AddProperty("Document", "GarteTo.Reporting.DOM.Document");
            AddProperty("Engine", "GarteTo.Reporting.Rendering.RenderEngine");
            AddProperty("DataObjects", "GarteTo.Reporting.Components.ObjectPointerCollection");
            AddProperty("PageNumber", "int");
            AddProperty("PageCount", "int");
            AddProperty("ColumnNumber", "int");
            AddProperty("Now", "DateTime");
            AddProperty("Group", "object");
        }

        private void ParseCommon()
        {
            // With an empty common script, no shared members are added.
            if (document.CommonScript != String.Empty)
            {
                ScriptParser scriptParser = new ScriptParser(document, ScriptParserType.ClassBody);
                // The created parser is cast to VbClassBodyParser; if the factory returns another
                // type, the cast throws.
                VbClassBodyParser vbParser = (VbClassBodyParser)scriptParser.CreateParser();

                TextSource textSource = new TextSource();
                textSource.Text = document.CommonScript;
                // The common script is loaded into a TextSource so that its Lines can be handed to
                // the class-body parser as input.
                vbParser.Strings = textSource.Lines;

                vbParser.ReparseText();
                // If parsing gives no tree, no root, or a root without children, nothing is
                // copied.
                if (vbParser.SyntaxTree == null ||
                    vbParser.SyntaxTree.Root == null ||
                    vbParser.SyntaxTree.Root.ChildList.Count < 1)
                    return;

                ISyntaxNode csRoot = null;
                // Only the first class declaration at the root is read; members outside it are
                // ignored.
                for (int i = 0; i < vbParser.SyntaxTree.Root.ChildCount; i++)
                {
                    if (vbParser.SyntaxTree.Root.ChildList[i].NodeType == ParserNodeType.ClassDeclarationStatement)
                    {
                        csRoot = vbParser.SyntaxTree.Root.ChildList[i];
                        break;
                    }
                }

                if (csRoot == null ||
                    csRoot.ChildCount < 1)
                    return;

                for (int i = 0; i < csRoot.ChildCount; i++)
                {
                    ISyntaxNode child = csRoot.ChildList[i];
                    ISyntaxAttribute attr = null;
                    if (child.NodeType == ParserNodeType.MethodDeclarationStatement)
                    {
                        string methodType = String.Empty;
                        attr = child.FindAttribute(NetNodeType.Type.ToString());
                        if (attr != null)
                            methodType = attr.Value.ToString();
                            
                        // The method's first child is taken as its parameter list. The array is
                        // sized to that list's child count, and only ParameterDeclaration children
                        // fill their slot.
                        ISyntaxNode vdsNode = child.ChildList[0];
                        ParamNode[] paramNodes = new ParamNode[vdsNode.ChildCount];
                        for (int k = 0; k < vdsNode.ChildCount; k++)
                        {
                            if (vdsNode.ChildList[k].NodeType == ParserNodeType.ParameterDeclaration)
                            {
                                ISyntaxNode paramDecl = vdsNode.ChildList[k];
                                // The position comes from this parser and not from the common
                                // script's tree, so the copied parameter sits with the other
                                // appended nodes.
                                paramNodes[k].TypePos = TokenPosition;
                                paramNodes[k].Name = paramDecl.Name;
                                attr = paramDecl.FindAttribute(NetNodeType.Type.ToString());
                                if (attr != null)
                                    paramNodes[k].Type = attr.Value.ToString();
                            }
                        }
                        // A method without a Type attribute is still copied, with an empty type
                        // string.
                        AddMethod(child.Name, methodType, paramNodes);
                    }
                    // Fields and properties are copied only when they carry a Type attribute.
                    if (child.NodeType == ParserNodeType.VariableDeclarator)
                    {
                        attr = child.FindAttribute(NetNodeType.Type.ToString());
                        if (attr != null)
                            AddField(child.Name, attr.Value.ToString());
                    }
                    if (child.NodeType == ParserNodeType.PropertyDeclaration)
                    {
                        attr = child.FindAttribute(NetNodeType.Type.ToString());
                        if (attr != null)
                            AddProperty(child.Name, attr.Value.ToString());
                    }
                }
            }
        }
    }
}
