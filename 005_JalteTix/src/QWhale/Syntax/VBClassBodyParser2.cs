/*
 * Parses editor text as the members of one Visual Basic partial class inside one namespace,
 * neither of which the text declares. ParseUnit turns the root into the unit node and calls
 * ParseEmptyClass. That method adds the namespace and class nodes from the constructor arguments,
 * pushes each in turn, and lets the base ParseClassBody read the actual tokens under the class.
 * Pops sit in finally blocks, so the tree stack is unwound even when parsing throws.
 */
using System;
using System.Drawing;

using QWhale.Editor;

using QWhale.Syntax.CodeCompletion;
using QWhale.Syntax.Parsers;

namespace QWhale.Syntax
{
    public class VBClassBodyParser2 : VbParser
    {
        private const int UnitNodeType = 1;

        private const int NamespaceNodeType = 7;

        private const int ClassNodeType = 8;

        private const SyntaxNodeOptions DeclarationOption = SyntaxNodeOptions.Declaration;

        private const SyntaxNodeOptions OutlineIgnoreOption = SyntaxNodeOptions.OutlineIgnore;

        private const NetNodeType PartialAttribute = NetNodeType.Partial;

        private string namespaceName = string.Empty;
        
        private string className = string.Empty;


        public VBClassBodyParser2(string namespaceName, string className)
        {
            this.namespaceName = namespaceName;
            
            this.className = className;
        }


        /// <summary>
        /// Returns false when the class body parse fails; the wrappers are added and popped
        /// regardless.
        /// </summary>
        protected bool ParseEmptyClass()
        {
            bool result = true;

            // Unlike the method-body parsers, the wrappers here start at the first token's
            // position rather than at (-1, -1).
            ISyntaxNode nsNode = new SyntaxNode(TokenPosition, TokenString, NamespaceNodeType, DeclarationOption);
            nsNode.Name = namespaceName;
            nsNode.Options |= OutlineIgnoreOption;

            ISyntaxNode classNode = new SyntaxNode(TokenPosition, TokenString, ClassNodeType, DeclarationOption);
            classNode.Name = className;
            classNode.Options |= OutlineIgnoreOption;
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
                    if (!this.ParseClassBody())
                    {
                        result = false;
                    }
                }
                finally
                {
                    // Pop Class node

                    this.SyntaxTree.Pop();
                }

                // Open-ended range, so the class and the namespace around it contain every
                // position of the text.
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
        /// The class parse, ClearStack and FixupRegions all run; any one failing makes the result
        /// false.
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
    }
}
