using System;
using System.Drawing;
using global::QWhale.Syntax;
using global::QWhale.Syntax.CodeCompletion;
using global::QWhale.Syntax.Parsers;
using GarteTo.Reporting.QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.DOM.Design
{
    /// <summary>
    /// Parses the whole editor text as the body of one synthetic method (an event script, or with
    /// expression set a binding expression, whose method returns a value), as VbMethodBodyParser does
    /// for VB.NET. It then adds the members of the common script and the members a report script
    /// may use, so that code completion can list them.
    /// </summary>
    internal class CsMethodBodyParser : CsParser
    {
        private const string sEmptyMethod = "EmptyMethod";
        private const SyntaxNodeOptions MemberOptions = SyntaxNodeOptions.Declaration | SyntaxNodeOptions.CodeCompletion;
        private Document document;
        private bool expression;

        public CsMethodBodyParser(Document document) : this(document, false)
        {
        }

        public CsMethodBodyParser(Document document, bool expression)
        {
            this.document = document;
            this.expression = expression;
        }

        /// <summary>
        /// The position is ignored. The single method spans the whole text, so any edit reparses
        /// everything.
        /// </summary>
        public override bool ReparseBlock(Point position)
        {
            ReparseText();
            return true;
        }

        protected override bool ParseUnit()
        {
            ISyntaxNode root = SyntaxTree.Root;
            root.NodeType = ParserNodeType.CompilationUnit;
            root.Position = Point.Empty;
            ISyntaxNode node = AddMember(sEmptyMethod, ParserNodeType.MethodDeclarationStatement, expression ? "object" : "void");
            bool result;
            SyntaxTree.Push(node);
            try
            {
                result = ParseBlockStatement();
            }
            finally
            {
                SyntaxTree.Pop();
            }
            node.Range.EndPoint = prevPosition;
            ParseCommon();
            foreach (string name in new string[] { "GetData", "GetTotal", "GetRunningTotal", "GetParameter" })
                AddMember(name, ParserNodeType.MethodDeclarationStatement, "object");
            AddMember("Document", ParserNodeType.PropertyDeclaration, "GarteTo.Reporting.DOM.Document");
            AddMember("Engine", ParserNodeType.PropertyDeclaration, "GarteTo.Reporting.Rendering.RenderEngine");
            AddMember("DataObjects", ParserNodeType.PropertyDeclaration, "GarteTo.Reporting.Components.ObjectPointerCollection");
            foreach (string name in new string[] { "PageNumber", "PageCount", "ColumnNumber" })
                AddMember(name, ParserNodeType.PropertyDeclaration, "int");
            AddMember("Now", ParserNodeType.PropertyDeclaration, "DateTime");
            AddMember("Group", ParserNodeType.PropertyDeclaration, "object");
            root.Range.EndPoint = prevPosition;
            if (!ClearStack())
                result = false;
            if (!FixupRegions(SyntaxTree.Current))
                result = false;
            return result;
        }

        private ISyntaxNode AddMember(string name, int nodeType, string type)
        {
            ISyntaxNode node = new SyntaxNode(TokenPosition, name, nodeType, MemberOptions);
            node.Name = name;
            node.AddAttribute(new SyntaxAttribute(TokenPosition, NetNodeType.Type.ToString(), type));
            AddNode(node);
            return node;
        }

        /// <summary>The methods of the common script's class, with their parameters.</summary>
        private void ParseCommon()
        {
            if (document.CommonScript == String.Empty)
                return;
            CsClassBodyParser parser = (CsClassBodyParser)new ScriptParser(document, ScriptParserType.ClassBody).CreateParser();
            parser.Strings.Text = document.CommonScript;
            parser.ReparseText();
            foreach (ISyntaxNode classNode in parser.SyntaxTree.Root.ChildList)
                foreach (ISyntaxNode child in classNode.ChildList)
                {
                    if (child.NodeType != ParserNodeType.MethodDeclarationStatement)
                        continue;
                    ISyntaxNode method = AddMember(child.Name, child.NodeType, String.Empty);
                    foreach (ISyntaxNode list in child.ChildList)
                        if (list.NodeType == ParserNodeType.VariableDeclaratorStatement)
                        {
                            list.Parent = method;
                            method.ChildList.Add(list);
                        }
                }
        }
    }
}
