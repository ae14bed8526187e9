/*
 * Parses editor text as the body of one C# method, wrapping it in a namespace, class and method
 * that the text itself never declares. ParseUnit prepares the root, then ParseEmptyClass adds a
 * namespace node and a partial class node built from the constructor arguments. ParseEmptyMethod
 * nests a method node under them. That node gets parameter nodes split from a semicolon-separated
 * string, and then the real tokens are parsed as its block body. Each node is pushed onto
 * SyntaxTree's stack while its children are parsed and popped in a finally block, so the stack is
 * unwound even when parsing throws.
 */
#region Using Directives

using System;
using System.Drawing;

using QWhale.Editor;

using QWhale.Syntax.CodeCompletion;
using QWhale.Syntax.Parsers;

#endregion

namespace QWhale.Syntax
{
    public class CsMethodBodyParser2 : CsParser
    {
        /// <summary>
        /// Node type numbers passed to SyntaxNode for each kind of node this parser builds.
        /// </summary>
        private const int UnitNodeType = 1;

        private const int NamespaceNodeType = 7;

        private const int ClassNodeType = 8;

        private const int MethodNodeType = 17;

        private const int ParameterNodeType = 26;

        private const int ParametersNodeType = 27;

        private const int BlockStatementNodeType = 106;

        /// <summary>
        /// Token numbers compared against Token in ParseBlock to find the braces around the body.
        /// </summary>
        private const int LeftCurlyToken = 103;

        private const int RightCurlyToken = 104;

        private const SyntaxNodeOptions DeclarationOption = SyntaxNodeOptions.Declaration;

        private const SyntaxNodeOptions OutlineIgnoreOption = SyntaxNodeOptions.OutlineIgnore;

        private const SyntaxNodeOptions MethodOptions = (SyntaxNodeOptions)25;

        private const NetNodeType TypeNameAttribute = NetNodeType.TypeName;

        private const NetNodeType PartialAttribute = NetNodeType.Partial;

        /// <summary>
        /// Names for the synthetic wrapper nodes, fixed at construction; each parse of the text
        /// builds its wrappers from them.
        /// </summary>
        private string namespaceName = string.Empty;

        private string className = string.Empty;

        private string methodName = string.Empty;

        /// <summary>
        /// Parameters as "type name" entries separated by semicolons, e.g. "int count;string
        /// label".
        /// </summary>
        private string methodParameters = string.Empty;


        public CsMethodBodyParser2(string namespaceName, string className, string methodName, string methodParameters)
        {
            this.namespaceName = namespaceName;

            this.className = className;

            this.methodName = methodName;

            this.methodParameters = methodParameters;
        }


        /// <summary>
        /// Builds the namespace and partial class wrappers and parses the method inside them. It
        /// returns false if the method parse failed, but the nodes are added and the stack unwound
        /// either way.
        /// </summary>
        protected bool ParseEmptyClass()
        {
            bool result = true;

            // The wrappers have no place in the text, so they start at (-1, -1).
            Point empty = new Point(-1, -1);

            ISyntaxNode nsNode = new SyntaxNode(empty, TokenString, NamespaceNodeType, DeclarationOption);
            nsNode.Name = namespaceName;
            nsNode.Options |= OutlineIgnoreOption;

            ISyntaxNode classNode = new SyntaxNode(empty, TokenString, ClassNodeType, DeclarationOption);
            classNode.Name = className;
            classNode.Options |= OutlineIgnoreOption;
            // The partial attribute is the only attribute either wrapper receives.
            classNode.AddAttribute(new SyntaxAttribute(TokenPosition, PartialAttribute.ToString(), "partial"));

            // Start namespace

            this.AddNode(nsNode);

            SyntaxTree.Push(nsNode); // push the namespace node

            try
            {
                this.AddNode(classNode);

                this.SyntaxTree.Push(classNode);

                try
                {
                    if (!this.ParseEmptyMethod())
                    {
                        result = false;
                    }
                }
                finally
                {
                    // Pop Class node

                    this.SyntaxTree.Pop();
                }

                // Ends on the line after the current token, after whatever the body parse
                // consumed; e.g. a token at (4, 10) gives an end of (4, 11).
                classNode.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);
            }
            finally
            {
                // Pop namespace node

                this.SyntaxTree.Pop();
            }

            // Uses the same token position as the class end, since nothing is parsed between the
            // two pops.
            nsNode.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);

            return result;
        }


        /// <summary>
        /// Splits one entry at its first space into type and name: "int count" gives type "int" and
        /// name "count". An entry with no space, such as the empty piece after a trailing
        /// semicolon, adds no node and returns false.
        /// </summary>
        private bool ParseParameterDeclaration(string parameter)
        {
            string trimParam = parameter.Trim();

            int i = trimParam.IndexOf(' ');

            bool result = true;

            // Created before the check so its range is closed either way; it joins the tree only
            // when a space is found.
            ISyntaxNode node = new SyntaxNode(new Point(-1, -1), string.Empty, ParameterNodeType, OutlineIgnoreOption);

            if (i >= 0)
            {
                string typeName = trimParam.Substring(0, i).Trim();

                string varName = trimParam.Substring(i).Trim();

                node.Name = varName;

                // The type is kept as an attribute on the parameter node rather than as a child
                // node.
                node.AddAttribute(new SyntaxAttribute(new Point(-1, -1), TypeNameAttribute.ToString(), typeName));

                this.AddNode(node);
            }
            else
            {
                result = false;
            }

            node.Range.EndPoint = new Point(-1, -1);

            return result;
        }


        /// <summary>
        /// Adds a parameters node and one parameter node per semicolon-separated entry. It returns
        /// true whatever the entries hold, because the per-entry results are discarded.
        /// </summary>
        protected override bool ParseParameterListDeclaration()
        {
            bool result = true;

            ISyntaxNode node = new SyntaxNode(new Point(-1, -1), string.Empty, ParametersNodeType);

            this.AddNode(node);

            this.SyntaxTree.Push(node);

            try
            {
                // An empty methodParameters splits into one empty entry, so the parameters node
                // ends up without children.
                string[] parametersArray = methodParameters.Split(';');

                for (int i = 0; i < parametersArray.Length; i++)
                {
                    this.ParseParameterDeclaration(parametersArray[i]);
                }
            }
            finally
            {
                // Pop Parameters node

                this.SyntaxTree.Pop();
            }

            node.Range.EndPoint = new Point(-1, -1);

            return result;
        }


        /// <summary>
        /// Adds the method node at the current token, then parses the parameter list and the body
        /// while it is current. Both steps run even if the first fails, and either failure makes
        /// the result false.
        /// </summary>
        protected bool ParseEmptyMethod()
        {
            bool result = true;

            ISyntaxNode methodNode = new SyntaxNode(this.TokenPosition, string.Empty, MethodNodeType, DeclarationOption);

            methodNode.Name = this.methodName;

            methodNode.Options |= MethodOptions;

            this.AddNode(methodNode);
            
            this.SyntaxTree.Push(methodNode);

            try
            {
                if (!this.ParseParameterListDeclaration())
                {
                    result = false;
                }

                if (!this.ParseMethodBody())
                {
                    result = false;
                }
            }
            finally
            {   
                // Pop MethodNameNode node

                this.SyntaxTree.Pop();
            }

            // Open-ended range, so the method covers every position after its start, whatever the
            // body spans.
            methodNode.Range.EndPoint = new Point(int.MaxValue, int.MaxValue);

            return result;
        }


        /// <summary>
        /// Delegates to the no-argument ParseBlockStatement and passes its result through.
        /// </summary>
        protected override bool ParseMethodBody()
        {
            bool result = true;

            if (!this.ParseBlockStatement())
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reparses the whole text, then returns whether a node lies at position, handing it out
        /// through node.
        /// </summary>
        public override bool ReparseBlock(Point position, string text, out ISyntaxNode node, CodeCompletionType completionType)
        {
            this.ReparseText();

            node = GetNodeAt(position);

            return node != null;
        }


        /// <summary>
        /// Wraps the block in a block-statement node that carries the given attributes and parses
        /// it while that node is current. It then copies any definition-scope start and end
        /// attributes found on that node to the node that is current after the pop.
        /// </summary>
        protected override bool ParseBlockStatement(ISyntaxAttributes attrs, SyntaxNodeOptions options)
        {
            bool result = false;

            ISyntaxNode node = new SyntaxNode(this.TokenPosition, string.Empty, BlockStatementNodeType, options);
            
            this.AddNode(node);

            if (attrs != null)
            {
                node.AddAttributes(attrs);
            }

            this.SyntaxTree.Push(node);

            try
            {
                result = this.ParseBlock();
            }
            finally
            {
                this.SyntaxTree.Pop();
            }

            // Ends one line past the current token, as the class node does.
            node.Range.EndPoint = new Point(this.TokenPosition.X, this.TokenPosition.Y + 1);

            // These are the two scope attributes ParseBlock adds while this block node is current.
            ISyntaxAttribute attr = node.FindAttribute(SyntaxConsts.DefinitionScope);

            if (attr != null)
            {
                this.AddAttribute(attr);
            }

            attr = node.FindAttribute(SyntaxConsts.DefinitionScopeEnd);

            if (attr != null)
            {
                this.AddAttribute(attr);
            }

            return result;
        }


        /// <summary>
        /// Consumes an opening brace if present, marks block and definition scope at the start, and
        /// parses statements unless the next token is a closing brace. A block that opened with a
        /// brace must close with one: "{ x = 1; }" ends with a DefinitionScopeEnd attribute, while
        /// "{ x = 1;" returns false. Text without a leading brace needs no closing brace.
        /// </summary>
        protected override bool ParseBlock()
        {
            bool result = true;

            // Captured before the brace is consumed, so the scope attributes start at the brace
            // itself.
            Point startBlock = this.TokenPosition;

            bool curly = false;

            if (this.Token == LeftCurlyToken)
            {
                this.MoveNext();

                curly = true;
            }

            this.AddAttribute(new SyntaxAttribute(startBlock, SyntaxConsts.BlockScope, null));

            this.AddAttribute(new SyntaxAttribute(startBlock, SyntaxConsts.DefinitionScope, null));

            // Skipping the list on an immediate '}' lets "{}" parse as an empty body.
            if (this.Token != RightCurlyToken && !this.ParseStatementList())
            {
                result = false;
            }

            if (curly)
            {
                if (base.Expected((CsLexerToken)RightCurlyToken))
                {
                    this.AddAttribute(new SyntaxAttribute(this.prevPosition, SyntaxConsts.DefinitionScopeEnd, null));
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }


        /// <summary>
        /// Entry point of a full parse: turns the root into the unit node at (0, 0), builds the
        /// wrapped tree and ends the root at the last consumed token. ClearStack and FixupRegions
        /// still run after an earlier failure, and any failing step makes the result false.
        /// </summary>
        protected override bool ParseUnit()
        {
            bool result = true;

            ISyntaxNode node = this.SyntaxTree.Root;
            node.NodeType = UnitNodeType;
            node.Position = System.Drawing.Point.Empty;

            result = this.ParseEmptyClass();
            this.SyntaxTree.Root.Range.EndPoint = this.prevPosition;

            if (!this.ClearStack())
            {
                result = false;
            }

            if (!this.FixupRegions(this.SyntaxTree.Current))
            {
                result = false;
            }
            return result;
        }

    }
}
