/*
 * Walks every combination of a data source's records with their nested child records, one
 * combination per MoveNext. Nested paths are sorted shallow-first and turned into a tree of
 * JointPassTreeNode. The root navigates the data source, and each child navigates a nested path
 * under its parent's current record. Nodes are chained through Neighbor, starting at the working
 * node, the deepest last leaf. MoveNext advances the first navigator on the chain that has more
 * items and resets the ones before it, like an odometer. Call StartNavigation, then MoveNext while
 * HasMoreItems, reading GetFieldValue and IsFiltered after each move, then EndNavigation.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Data.Olap
{
    [GarteTo.Framework.ExcludeDocumentation]
    public class DataCubeDataSite
    {
        #region Private Fields

        string dataSource = null;
        DataNavigationManager manager = null;
        DataNavigator navigator = null;

        /// <summary>
        /// Replaced by the calculate delegate on each MoveNext. GetFieldValue before the first
        /// MoveNext has no table to read.
        /// </summary>
        Hashtable fieldValues;
        /// <summary>
        /// Holds every prefix of every nested path once, ordered by path depth through
        /// NestedFieldsComparer.
        /// </summary>
        SortedList nestedFieldNames;

        JointPassTreeNode root;
        /// <summary>
        /// First node of the Neighbor chain, and the one that varies fastest.
        /// </summary>
        JointPassTreeNode workingNode;

        /// <summary>
        /// Result of the last IsFiltered call, the inverse of what byPass returned.
        /// </summary>
        bool pass;

        ByPassRecordDelegate byPass;
        CalculateRecordDelegate calculate;

        #endregion

        #region Constructor
        public DataCubeDataSite(NestedFieldCollection nestedFields, string dataSource, DataNavigationManager manager, ByPassRecordDelegate byPass, CalculateRecordDelegate calculate)
        {
            this.dataSource = dataSource;
            this.manager = manager;
            this.byPass = byPass;
            this.calculate = calculate;
            nestedFieldNames = GetNestedFieldNames(nestedFields);
        }
        #endregion

        #region Public Methods
        public bool HasMoreItems
        {
            get { return HasMoreItem(); }
        }

        public DataNavigator Navigator
        {
            get { return navigator; }
        }

        public void StartNavigation()
        {
            // A NullNavigator means the source name was not found, which is reported as an
            // exception.
            navigator = manager.StartNavigator(dataSource);
            if (navigator is NullNavigator)
                throw ReportingExceptionBuilder.CanNotFindDataSource(dataSource);
            root = new JointPassTreeNode(navigator);
            // With nested fields the root stands on its first record and the last child before its
            // first, so the first MoveNext gives the first record's first combination.
            if (nestedFieldNames.Count > 0)
                navigator.MoveNext();
            // With no nested fields, the root itself is the working node and is neither moved nor
            // reset here, so the first MoveNext lands on its first record.
            BuildTree();
            workingNode = GetWorkingNode();
            if (workingNode != root)
                workingNode.Navigator.Reset();
            // Threads the Neighbor chain from the working node up to the root.
            SewTree(workingNode);
        }
        
        public void EndNavigation()
        {
            EndNavigation(root);
            manager.EndNavigator(root.Navigator);
        }

        /// <summary>
        /// Ends children depth-first before the node itself, so nested navigators are released
        /// before their parent's.
        /// </summary>
        private void EndNavigation(JointPassTreeNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++){
                EndNavigation(node.ChildNodes[i]);
            }
            manager.EndNavigator(node.Navigator);
        }

        public object GetFieldValue(string fieldName)
        {
            return fieldValues[fieldName];
        }

        public bool IsFiltered()
        {
            // Any exception from the delegate is rethrown with a "Filtration" prefix.
            try { pass = !byPass(); }
            catch (Exception ex) { throw GetCalculateException("Filtration", ex); }

            return pass;
        }

        public void MoveNext()
        {
            MoveNext(workingNode);
            // Field values are calculated only after the tree has moved, so they always describe
            // the new combination.
            try { fieldValues = calculate(); }
            catch (Exception ex) { throw GetCalculateException("Calculating", ex); }
        }
        #endregion

        #region Private Methods

        #region Buil Tree
        
        /// <summary>
        /// The first navigator on the chain that has more items advances. Each exhausted one before
        /// it is reset to its first record. Call this only while HasMoreItems is true, because
        /// otherwise moveNode ends as null.
        /// </summary>
        private void MoveNext(JointPassTreeNode node)
        {
            JointPassTreeNode moveNode = node;
            for (; moveNode != null; moveNode = moveNode.Neighbor) {
                if (moveNode.Navigator.HasMoreItems){
                    moveNode.Navigator.MoveNext();
                    break;
                }
                moveNode.Navigator.Reset();
                moveNode.Navigator.MoveNext();
            }
            // moveNode is the node that advanced. Its old children belonged to its previous
            // record, so they are ended, cleared, rebuilt for the new record, and the chain is
            // resewn. For example, with root R and one child C, the chain is C then R. While C has
            // rows, only C moves. Once C is exhausted, R advances and C is rebuilt on R's new
            // record, giving R2 with C1. Child navigators are built already on their first record,
            // so the new working node is not reset here.
            if (moveNode.ChildNodes.Count != 0){
                //reset current nesting
                for (int i = 0; i < moveNode.ChildNodes.Count; i++)
                    EndNavigation(moveNode.ChildNodes[i]);
                moveNode.ChildNodes.Clear();
                //build next nesting
                BuildTree(moveNode);
                workingNode = GetWorkingNode();
                SewTree(workingNode);
            }
        }

        /// <summary>
        /// Paths arrive shallow-first, so each parent node exists before FindNode looks for it.
        /// </summary>
        private void BuildTree()
        {
            for (int i = 0; i < nestedFieldNames.Count; i++)
                BuildTree(nestedFieldNames.GetByIndex(i).ToString());
        }
        private void BuildTree(string path)
        {
            JointPassTreeNode Parent = FindNode(path);
            // The child's navigator path is the data source combined with the nested path; it is
            // moved onto its first record right after creation.
            DataNavigator navigator = manager.StartNavigator(DataNavigationManager.CombinePathItem(dataSource, path));
            Parent.ChildNodes.Add(new JointPassTreeNode(navigator, Parent));

            navigator.MoveNext();
        }

        /// <summary>
        /// Drops the last path item and recombines the rest, so a path of items Src, Orders, Lines
        /// gives Src combined with Orders. A single-item path gives an empty string.
        /// </summary>
        private string JointParent(string path)
        {
            string jointParent = String.Empty;
            string[] namesSet = DataNavigationManager.StringToPath(path);
            for (int i = 0; i < namesSet.Length - 1; i++){
                if (jointParent.Length == 0)
                    jointParent = namesSet[i];
                else
                    jointParent = DataNavigationManager.CombinePathItem(jointParent, namesSet[i]);
            }
            return jointParent;
        }

        /// <summary>
        /// Recreates the subtree under a node that moved, taking each nested path whose parent path
        /// equals that node's navigator Name. This relies on navigator names being full combined
        /// paths.
        /// </summary>
        private void BuildTree(JointPassTreeNode root)
        {
            for (int i = 0; i < nestedFieldNames.Count; i++){
                string path = DataNavigationManager.CombinePathItem(
                    dataSource, nestedFieldNames.GetByIndex(i).ToString());
                if (root.Navigator.Name == JointParent(path)){
                    JointPassTreeNode pass = new JointPassTreeNode(manager.StartNavigator(path), root);
                    root.ChildNodes.Add(pass);
                    pass.Navigator.MoveNext();
                    BuildTree(pass);
                }
            }
        }

        /// <summary>
        /// Walks down from the root through every path item but the last, at each level stepping
        /// into the child named dataSource combined with the prefix so far. For items Orders and
        /// Lines, it stops at the Orders node, the parent for Lines. If no child matches at a
        /// level, the node stays where it is.
        /// </summary>
        private JointPassTreeNode FindNode(string path)
        {
            JointPassTreeNode node = root;
            string[] sets = DataNavigationManager.StringToPath(path);
            string current = sets[0];
            for (int i = 0; i < sets.Length - 1; i++){
                for (int j = 0; j < node.ChildNodes.Count; j++){
                    if (node.ChildNodes[j].Navigator.Name == DataNavigationManager.CombinePathItem(dataSource, current)){
                        node = node.ChildNodes[j];
                        break;
                    }
                }
                current = DataNavigationManager.CombinePathItem(current, sets[i + 1]);
            }
            return node;
        }

        #endregion

        #region Sew Tree

        private JointPassTreeNode GetWorkingNode()
        {
            return GetWorkingNode(root);
        }

        /// <summary>
        /// Descends through the last child at every level until it reaches a leaf; a node without
        /// children is returned as is.
        /// </summary>
        private JointPassTreeNode GetWorkingNode(JointPassTreeNode node)
        {
            while (node.ChildNodes.Count > 0) {
                for(int i = 0; i < node.ChildNodes.Count; i++, node = node.ChildNodes[node.ChildNodes.Count - 1]){;}
            }
            return node;
        }

        /// <summary>
        /// Sets each node's Neighbor in turn until the root, whose Neighbor is null. With root R
        /// and children A and B, the chain is B, A, R.
        /// </summary>
        private void SewTree(JointPassTreeNode node)
        {
            JointPassTreeNode Neighbour;
            for (;node != null; node = Neighbour){
                Neighbour = FindNeighbour(node);
                node.Neighbor = Neighbour;
            }
        }

        /// <summary>
        /// The next node is the deepest last leaf of the previous sibling, or the parent when the
        /// node is the first child. The root has no neighbour.
        /// </summary>
        private JointPassTreeNode FindNeighbour(JointPassTreeNode node)
        {
            if (node.Parent != null){
                int i = node.Parent.ChildNodes.IndexOf(node);
                if (i > 0){
                    node = node.Parent.ChildNodes[i - 1];
                    node = GetWorkingNode(node);
                }
                else
                    node = node.Parent;
            }
            else{
                node = null;
            }
            return node;
        }

        #endregion

        private Exception GetCalculateException(string s, Exception ex)
        {
            // Only the message of the original exception is kept; it is not attached as the inner
            // exception.
            return new Exception(string.Format("An error was occurs during {0}: {1}", s, ex.Message));
        }

        /// <summary>
        /// Adds every prefix of every nested path, so a path of items X and Y contributes X and X
        /// combined with Y.
        /// </summary>
        private SortedList GetNestedFieldNames(NestedFieldCollection nestedFields)
        {
            SortedList sortedList = new SortedList(new NestedFieldsComparer());
            for (int i = 0; i < nestedFields.Count; i++){
                string[] pathItems = DataNavigationManager.StringToPath(nestedFields[i].Path);
                string path = "";
                for (int j = 0; j < pathItems.Length; j++){
                    string s = DataNavigationManager.PathItemToString(pathItems[j]);
                    path = path.Length > 0 ? DataNavigationManager.CombinePathItem(path, s) : s;
                    // The comparer never returns 0, so SortedList cannot reject a duplicate key
                    // itself; ContainsValue is what keeps each prefix to one entry.
                    if (!sortedList.ContainsValue(path))
                        sortedList.Add(path, path);
                }
            }
            return sortedList;
        }

        /// <summary>
        /// True if any navigator on the chain has more records, which is the condition MoveNext
        /// needs to avoid running off the chain.
        /// </summary>
        private bool HasMoreItem()
        {
            for (JointPassTreeNode n = workingNode; n != null; n = n.Neighbor)
                if (n.Navigator.HasMoreItems)
                    return true;
            return false;
        }
        #endregion
    }
}
