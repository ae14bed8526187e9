/*
 * Adapts reflection-based member lookup to VBScript trees: the root counts as partial, its globals
 * are never skipped, and type nodes are listed recursively.
 */
using System;
using global::QWhale.Syntax;
using global::QWhale.Syntax.Parsers;

namespace GarteTo.Reporting.QWhale.Syntax.Parsers
{
	public class VbScriptRepository : ReflectionRepository
	{
		public VbScriptRepository( bool caseSensitive, ISyntaxTree syntaxTree )
			: base( caseSensitive, syntaxTree )
		{
		}

		protected override bool IsNodePartial( ISyntaxNode node )
		{
			// A node with no parent counts as partial even when the base check says no.
			return base.IsNodePartial( node ) || node.Parent == null;
		}

		protected override ISyntaxNode GetDeclaration( ISyntaxTree tree, ISyntaxNode node )
		{
			// This repository's own root maps straight to the other tree's root.
			if ( node == this.SyntaxTree.Root )
				return tree.Root;

			return base.GetDeclaration( tree, node );
		}

		protected override void AddUnitMember( IListMembers members, ISyntaxNode node, string filter, StaticScope scope )
		{
			base.AddUnitMember( members, node, filter, scope );

			if ( ( node.Options & SyntaxNodeOptions.CodeCompletion ) != 0 )
				FillMember( members, node, filter, scope );

			// Each child passes back through this method, so nested types recurse.
			if ( node.NodeType == SyntaxNodeType.Type && node.HasChildren )
			{
				foreach ( ISyntaxNode child in node.ChildList )
					AddUnitMember( members, child, filter, scope );
			}
		}

		protected override bool SkipGlobalMembers( ISyntaxNode node )
		{
			return base.SkipGlobalMembers( node ) && node != this.SyntaxTree.Root;
		}

		protected override bool HasSnippetMembers( string language )
		{
			// Ordinal, case-sensitive match.
			return language == "vbscript";
		}
	}
}
