/*
 * A typed list of JointPassTreeNode items that can add a node, read one by index and find a node's
 * position.
 */
using System.Collections;
using System.Collections.Generic;

namespace GarteTo.Reporting.Data.Olap
{
    public class JointPassTreeNodeCollection : System.Collections.CollectionBase
    {
        public void Add(JointPassTreeNode node)
        {
            this.List.Add(node);
        }

        public JointPassTreeNode this[int index]
        {
            get
            {
                return (JointPassTreeNode)this.List[index];
            }
        }

        public int IndexOf(JointPassTreeNode node)
        {
            // Compares by reference, so a different but equal object is not found; -1 means the
            // node is absent.
            for (int i = 0; i < this.Count; i++)
            {
                if (this.List[i] == node)
                    return i;
            }
            return -1;
        }
    }
}
