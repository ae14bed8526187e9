/*
 * Parses editor text as the body of one Visual Basic method, giving it a namespace, a partial
 * class, a method and typed parameters that the text never declares. ParseUnit prepares the root
 * and calls ParseEmptyClass, which pushes the namespace and class nodes and calls
 * ParseEmptyMethod. That method adds the method node, builds parameter nodes from a
 * semicolon-separated string and hands the tokens to the base ParseMethodBody with SubToken.
 * Nested blocks go through the ParseBlockStatement override, which copies scope attributes to the
 * enclosing node. Each push has its pop in a finally block, so the tree stack is unwound even when
 * parsing throws.
 */
using System;
using System.Drawing;

using QWhale.Editor;

using QWhale.Syntax.CodeCompletion;
using QWhale.Syntax.Parsers;

namespace QWhale.Syntax
{
    public class VBMethodBodyParser2 : VbParser
    {
        private const int UnitNodeType = 1;

        private const int NamespaceNodeType = 7;

        private const int ClassNodeType = 8;

        private const int MethodNodeType = 17;

        private const int ParameterNodeType = 26;

        private const int ParametersNodeType = 27;

        private const int BlockStatementNodeType = 106;

        /// <summary>
        /// Passed to the base ParseMethodBody together with the method node.
        /// </summary>
        private const int SubToken = 56;

        private const SyntaxNodeOptions DeclarationOption = SyntaxNodeOptions.Declaration;

        private const SyntaxNodeOptions OutlineIgnoreOption = SyntaxNodeOptions.OutlineIgnore;

        private const SyntaxNodeOptions MethodOptions = (SyntaxNodeOptions)25;

        private const NetNodeType TypeNameAttribute = NetNodeType.TypeName;

        private const NetNodeType PartialAttribute = NetNodeType.Partial;

        private string namespaceName = string.Empty;

        private string className = string.Empty;

        private string methodName = string.Empty;

        /// <summary>
        /// Semicolon-separated "type name" entries, e.g. "Integer count;String label".
        /// </summary>
        private string methodParameters = string.Empty;

        public VBMethodBodyParser2(string namespaceName, string className, string methodName, string methodParameters)
        {
            this.namespaceName = namespaceName;

            this.className = className;

            this.methodName = methodName;

            this.methodParameters = methodParameters;
        }


        /// <summary>
        /// Returns false only when the method parse fails; both wrappers are still added and
        /// popped.
        /// </summary>
        protected bool ParseEmptyClass()
        {
            bool result = true;

            // The wrapper nodes have no place in the text, so they use (-1, -1); the partial
            // attribute still records the current token position.
            Point empty = new Point(-1, -1);

            ISyntaxNode nsNode = new SyntaxNode(empty, TokenString, NamespaceNodeType, DeclarationOption);
            nsNode.Name = namespaceName;
            nsNode.Options |= OutlineIgnoreOption;

            ISyntaxNode classNode = new SyntaxNode(empty, TokenString, ClassNodeType, DeclarationOption);
            classNode.Name = className;
            classNode.Options |= OutlineIgnoreOption;
            classNode.AddAttribute(new SyntaxAttribute(TokenPosition, PartialAttribute.ToString(), "partial"));

            this.AddNode(nsNode);

            this.SyntaxTree.Push(nsNode);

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

                // Open-ended ranges, unlike the C# method parser, so class and namespace span all
                // of the text.
                classNode.Range.EndPoint = new Point(int.MaxValue, int.MaxValue);
            }
            finally
            {
                // Pop namespace node

                this.SyntaxTree.Pop();
            }

            nsNode.Range.EndPoint = new Point(int.MaxValue, int.MaxValue);

            return result;
        }


        /// <summary>
        /// Adds the method node at the current token and parses the parameters, then the body,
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

                if (!this.ParseMethodBody(methodNode, SubToken))
                {
                    result = false;
                }
            }
            finally
            {
                // Pop MethodNameNode node

                this.SyntaxTree.Pop();
            }

            methodNode.Range.EndPoint = new Point(int.MaxValue, int.MaxValue);

            return result;
        }


        /// <summary>
        /// Wraps a nested block in a block-statement node that starts at prevPosition, parses it
        /// with the given tokens while that node is current, and ends it at prevPosition once
        /// parsing stops. It then copies any DefinitionScope, DefinitionScopeEnd and
        /// DefinitionScopeEndExpected attributes on the block node to the node that is current
        /// after the pop.
        /// </summary>
        protected override bool ParseBlockStatement(int[] tokens, int endToken)
        {
            bool result = true;

            ISyntaxNode node = new SyntaxNode(prevPosition, string.Empty, BlockStatementNodeType);

            this.AddNode(node);

            this.SyntaxTree.Push(node);

            try
            {
                if (!ParseBlock(tokens))
                {
                    result = false;
                }
            }
            finally
            {
                this.SyntaxTree.Pop();
            }

            node.Range.EndPoint = prevPosition;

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

            attr = node.FindAttribute(SyntaxConsts.DefinitionScopeEndExpected);

            if (attr != null)
            {
                this.AddAttribute(attr);
            }
            return result;
        }


        /// <summary>
        /// Splits one entry at its first space: "Integer count" gives type "Integer" and name
        /// "count". Entries without a space, such as the empty piece after a trailing semicolon,
        /// add no node and return false.
        /// </summary>
        private bool ParseParameterDeclaration(string parameter)
        {
            string trimParam = parameter.Trim();

            int i = trimParam.IndexOf(' ');

            bool result = true;

            ISyntaxNode node = new SyntaxNode(new Point(-1, -1), string.Empty, ParameterNodeType, OutlineIgnoreOption);

            if (i >= 0)
            {
                string typeName = trimParam.Substring(0, i).Trim();

                string varName = trimParam.Substring(i).Trim();

                node.Name = varName;

                // The type is stored as an attribute on the parameter node, not as a separate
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
        /// Builds the parameters node and one child per entry; it returns true regardless, because
        /// the per-entry results are discarded.
        /// </summary>
        protected override bool ParseParameterListDeclaration()
        {
            bool result = true;

            ISyntaxNode node = new SyntaxNode(new Point(-1, -1), string.Empty, ParametersNodeType);

            this.AddNode(node);

            this.SyntaxTree.Push(node);

            try
            {
                // An empty string splits into a single empty entry, leaving the parameters node
                // without children.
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
        /// Makes the root the unit node at (0, 0), parses the wrapped method and ends the root at
        /// the last consumed token. ClearStack and FixupRegions still run after a failure, and any
        /// failing step makes the result false.
        /// </summary>
        protected override bool ParseUnit()
        {
            bool result = true;

            ISyntaxNode node = this.SyntaxTree.Root;
            node.NodeType = UnitNodeType;
            node.Position = System.Drawing.Point.Empty;

            result = ParseEmptyClass();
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

        /// <summary>
        /// Rebuilds the whole tree rather than a single block, then reports whether a node lies at
        /// position and returns it through node.
        /// </summary>
        public override bool ReparseBlock(Point position, string text, out ISyntaxNode node, CodeCompletionType completionType)
        {
            this.ReparseText();

            node = GetNodeAt(position);

            return node != null;
        }
    }
}
