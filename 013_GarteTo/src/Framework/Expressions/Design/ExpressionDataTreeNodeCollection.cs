/*
 * Typed list of ExpressionDataTreeNode objects over CollectionBase. Every member forwards to List,
 * so CollectionBase validation applies and a null node is rejected with ArgumentNullException.
 */
using System.Collections;



namespace GarteTo.Framework.Expressions.Design

{
	[ExcludeDocumentation]

	[System.Runtime.InteropServices.ComVisible(true)]

	public class ExpressionDataTreeNodeCollection : CollectionBase

	{

		public ExpressionDataTreeNode this[int index]{get{return (ExpressionDataTreeNode)this.List[index];}}



		public ExpressionDataTreeNodeCollection()

		{



		}



		public void Add(ExpressionDataTreeNode dataNode){this.List.Add(dataNode);}

		public void AddRange(ExpressionDataTreeNode[] dataNodes)

		{

			// Nodes are appended one by one in array order; the array itself must not be null.
			foreach (ExpressionDataTreeNode node in dataNodes) {this.List.Add(node);}

		}

		public void Insert(int index, ExpressionDataTreeNode node){this.List.Insert(index, node);}



		public void Remove(ExpressionDataTreeNode node){this.List.Remove(node);}



	}

}
