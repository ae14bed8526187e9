/*
 * Shows a report designer a tree of data sources, their tables and fields, report bands and
 * special fields, and tags each node with a ReportDragData that carries a path, an expression text
 * and an optional DataNavigator. BuildTree picks one of three builders from DataSourceTreeType,
 * and each builder matches the existing nodes against the current names instead of clearing them,
 * so nodes that are kept also keep their children. Children are loaded lazily: a node with child
 * navigators gets an empty placeholder child, and OnBeforeExpand or SelectNode later call
 * UpdateSubNode to fill it. UpdateNode finds or adds a node by its text and, for leaf fields,
 * writes a tooltip that previews row values from a DataSet. The dataBands, groupBands and
 * dataBandsName fields are rebuilt on every ByBand build, and dataBandsName also holds the names
 * to keep when special fields are added.
 */
namespace GarteTo.Reporting.DOM.Design
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using IContainerControl = GarteTo.Reporting.DOM.IContainerControl;
  using System.Collections;

  using GarteTo.Reporting.Data;
  using GarteTo.Framework.Localization;

  /// <summary>
  /// Represents the tree control which can contain names of the data
  /// sources, bands and data fields.
  /// </summary>
  [GarteTo.Framework.ExcludeDocumentation()]
  [ToolboxItem(false)]
  public class DataSourceTreeView : TreeView
  {
    /// <summary>
    /// Source of data source names and objects; every builder does nothing while it is null, and
    /// UpdateNode also asks it for DataSets when it builds tooltips.
    /// </summary>
    private IDataSourceManager manager = null;
    /// <summary>
    /// Path resolved by FindNavigator in ByDataSource mode; while it is null that mode builds
    /// nothing.
    /// </summary>
    private string dataSource = null;
    private DataSourceTreeType dataSourceTreeType = DataSourceTreeType.All;
    /// <summary>
    /// In ByBand mode, a Page collects every band on the page; any other control collects only
    /// itself and the bands above it.
    /// </summary>
    private ReportControl currentControl = null;
    /// <summary>
    /// Chooses between round brackets and square brackets in GetDataFunction.
    /// </summary>
    private ScriptLanguage scriptLanguage = ScriptLanguage.VisualBasicNET;
    
    /// <summary>
    /// Gets or sets the value indicating the object which will be used to obtain 
    /// names in order to display them at the provided tree.
    /// </summary>
    public IDataSourceManager Manager
    {
      get
      {
        return this.manager;
      }
      // Assigning a value does not rebuild the tree; BuildTree must be called afterwards, and the
      // same holds for the other setters here.
      set
      {
        if (this.manager != value)
          this.manager = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating the data source and the band for which the tree will
    /// be constructed.
    /// </summary>
    [Browsable(false)]
    public string DataSource
    {
      get
      {
        return this.dataSource;
      }
      set
      {
        this.dataSource = value;
      }
    }

    /// <summary>
    /// Gets or sets the value indicating whether to display system field names as 
    /// nodes of the tree.
    /// </summary>
    public bool ShowSpecialFields
    {
      get
      {
        return this.showSpecialFields;
      }
      set
      {
        if (this.showSpecialFields != value)
          this.showSpecialFields = value;
      }
    }

    private bool showSpecialFields = true;

    /// <summary>
    /// Gets or sets the value indicating whether to display the empty node
    /// as a the tree's member.
    /// </summary>
    [DefaultValue(true)]
    public bool ShowNoneValue
    {
      get
      {
        return this.showNoneValue;
      }
      set
      {
        if (this.showNoneValue != value)
          this.showNoneValue = value;
      }
    }

    private bool showNoneValue = true;

    /// <summary>
    /// Gets or sets a name of the selected member written separated by "/".
    /// </summary>
    [DefaultValue("")]
    public string CurrentPath
    {
      get
      {
        // FullPath is joined with the PathSeparator set in the constructor, so the value
        // round-trips through SelectNode's StringToPath.
        if (this.SelectedNode != null)
          return this.SelectedNode.FullPath;
        return String.Empty;
      }
      set
      {
        // A segment with no matching node is skipped and the next segment is searched at the same
        // level; if nothing matches, the selection becomes null.
        this.SelectNode(value);
      }
    }

    /// <summary>
    /// Gets or sets the value indicating type of the tree view's behaviour.
    /// </summary>
    [DefaultValue(DataSourceTreeType.All)]
    public DataSourceTreeType DataSourceTreeType
    {
      get
      {
        return this.dataSourceTreeType;
      }
      set
      {
        if (this.dataSourceTreeType != value)
          this.dataSourceTreeType = value;
      }
    }

    /// <summary>
    /// Gets or sets a control for which the tree is to be built if
    /// DataSourceTreeType.ByBand was chosen.
    /// </summary>
    [Browsable(false)]
    public ReportControl CurrentControl
    {
      get
      {
        return this.currentControl;
      }
      set
      {
        if (this.currentControl != value)
          this.currentControl = value;
      }
    }

    /// <summary>
    /// Gets or sets a value to define path viewing style.
    /// </summary>
    [DefaultValue(ScriptLanguage.VisualBasicNET)]
    [Category("Script")]
    public ScriptLanguage ScriptLanguage
    {
      get { return this.scriptLanguage; }
      set { this.scriptLanguage = value; }
    }
    
    #region Overriding methods...

    /// <summary>
    /// Raises the BeforeExpand event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      // Tag must be null or a ReportDragData, or the cast throws; nodes without a navigator, such
      // as special fields and placeholders, keep their children as they are.
      if (((ReportDragData)e.Node.Tag) != null && ((ReportDragData)e.Node.Tag).DataNavigator != null)
        this.UpdateSubNode(e.Node, ((ReportDragData)e.Node.Tag).DataNavigator);
    }

    /// <summary>
    /// Determines whether the specified key is a regular input key that should
    /// be handled by the control or a special key that required preprocesing.
    /// (Default)
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected override bool IsInputKey(Keys key)
    {
      // Returning true for Enter makes the key reach the control instead of being handled by the
      // form as a dialog key.
      return key == Keys.Return ? true : base.IsInputKey(key);
    }

    #endregion
  
    #region Constructors and Methods...
    
    /// <summary>
    /// Filled by MakeDataBandsList or MakeAllDataBandsList and cleared at the start of each ByBand
    /// build.
    /// </summary>
    ArrayList dataBands = new ArrayList();
    ArrayList groupBands = new ArrayList();
    /// <summary>
    /// Keyed by control name, so a band name is added only once; it also lists the top-level nodes
    /// that survive the removal pass.
    /// </summary>
    Hashtable dataBandsName = new Hashtable();

    /// <summary>
    /// Initialize a DataSourceTreeView instance.
    /// </summary>
    public DataSourceTreeView()
    {
      // Initialize the proper path sepatator...
      this.PathSeparator = DataNavigationManager.PathSeparator;
      // Needed for the data-preview tooltips written by UpdateNode to appear.
      this.ShowNodeToolTips = true;
    }


    /// <summary>
    /// Reuses the first child whose text matches, so a repeated build keeps that node's children
    /// and expansion state; Tag and ForeColor are always overwritten.
    /// </summary>
    private TreeNode UpdateNode(string text, ReportDragData data, TreeNodeCollection nodes)
    {
      TreeNode node = null;
      // Get the node with the specified name...
      foreach (TreeNode dnode in nodes)
      {
        if (dnode.Text == text)
        {
          node = dnode;
          break;
        }
      }
      // If there's no such node - just create it...
      if (node == null)
        node = nodes.Add(text);

      try
      {
        // The preview is computed only while the tooltip is empty, which is once per node, and
        // only for nodes that have both a parent and drag data.
        if (String.IsNullOrEmpty(node.ToolTipText) && node.Parent != null && data != null)
        {
          // The parent band's source is inherited, so a field under a band node knows which data
          // source and table it belongs to.
          if (node.Parent.Tag != null)
            data.BandSource = ((ReportDragData)node.Parent.Tag).BandSource;

          // Only navigators without children, that is fields, get a preview.
          if (data.DataNavigator != null && data.DataNavigator.GetChildNavigators().Length == 0)
          {
            string bandSource = data.BandSource;
            string dataSources = data.DataField;
            if (String.IsNullOrEmpty(bandSource))
            {
              bandSource = data.DataField;
            }
            // The data source name is the text before the first dot; a source with no dot, or one
            // that starts with a dot, gets no tooltip.
            int index = bandSource.IndexOf(".");
            if (index > 0)
            {
              // Example: DataField "Sales.Orders.Amount" with no BandSource gives lastField
              // "Amount", otherField "Sales.Orders", table "Orders" and data source "Sales".
              int nd = dataSources.LastIndexOf(".");
              string lastField = dataSources.Substring(nd + 1, dataSources.Length - nd - 1);
              string otherField = "";
              otherField = dataSources.Replace("." + lastField, "");
              int other = otherField.LastIndexOf(".");
              // When the rest holds no dot, the table comes from BandSource instead: DataField
              // "Band1.Amount" with BandSource "Sales.Orders" gives table "Orders".
              if (other < 0)
              {
                otherField = data.BandSource;
                other = otherField.LastIndexOf(".");
              }
              bandSource = bandSource.Substring(0, index);
              string table = otherField.Substring(other + 1, otherField.Length - other - 1);
              string toolTipText = "";
              int tableRowsCount = 0;
              // The data source must be a DataSet; any other type throws here, and the catch below
              // leaves the node without a tooltip.
              System.Data.DataSet ds = (System.Data.DataSet)this.Manager.GetDataSource(bandSource);
              System.Data.DataTable dataTable = null;
              System.Data.DataRowCollection dataRows = null;
              // The name is tried first as a table and then as a relation; for a relation, every
              // row of the child table is used.
              if (ds.Tables.Contains(table))
              {
                dataTable = ds.Tables[table];
                tableRowsCount = dataTable.Rows.Count;
                dataRows = ds.Tables[table].Rows;
              }
              else if (ds.Relations.Contains(table))
              {
                dataTable = ds.Relations[table].ChildTable;
                tableRowsCount = dataTable.Rows.Count;
                dataRows = ds.Relations[table].ChildTable.Rows;
              }
              else
              {
                // A name that is neither a table nor a relation yields "Not supported", and the
                // no-rows branch below then adds nothing.
                tableRowsCount = 0;
                toolTipText += "Not supported";
              }
              if (tableRowsCount > 0)
              {
                string otherRowsText = "";
                // With more than five rows, only five are listed and the total is added as a line
                // such as "...(12 Rows)".
                if (tableRowsCount > 5)
                {
                  otherRowsText = "...(" + dataRows.Count.ToString() + " Rows)" + Environment.NewLine;
                  tableRowsCount = 5;
                }
                for (int i = 0; i < tableRowsCount; i++)
                {
                  System.Data.DataRow r = dataRows[i];
                  // DBNull shows as NULL and an empty string shows as Empty.
                  string text1 = "NULL";
                  if (!r.IsNull(lastField))
                  {
                    text1 = r[lastField].ToString();
                    if (text1 == "")
                      text1 = "Empty";
                  }
                  toolTipText += text1 + Environment.NewLine;
                }
                if (otherRowsText != "")
                  toolTipText += otherRowsText;
                // The last line always names the column's .NET type.
                toolTipText += dataTable.Columns[lastField].DataType.ToString();
              }
              else
              {
                // A table with zero rows shows "No Data" followed by the column type.
                if (toolTipText == "")
                  toolTipText += "No Data" + Environment.NewLine + dataTable.Columns[lastField].DataType.ToString();
              }
              node.ToolTipText = toolTipText;
            }
          }
        }
      }
      catch (Exception) { }
      // Any failure while building the preview was swallowed above, so the node is still tagged
      // and returned.
      node.Tag = data;
      // Resets any red colour left on a reused node from an earlier failed load.
      node.ForeColor = this.ForeColor;

      return node;
    }

    /// <summary>
    /// Build the tree using the specified path, showNoneValue and showSpecialFields flags.
    /// </summary>
    public void BuildTree(string path, bool showNoneValue, bool showSpecialFields)
    {
      // The path is applied after the build, so the nodes along it exist and get expanded.
      this.BuildTree(showNoneValue, showSpecialFields);
      this.CurrentPath = path;
    }

    /// <summary>
    /// Build the tree using the specified showNoneValue and showSpecialFields flags.
    /// </summary>
    public void BuildTree(bool showNoneValue, bool showSpecialFields)
    {
      // Stores the flags, so later calls to BuildTree without arguments use them.
      this.showNoneValue = showNoneValue;
      this.showSpecialFields = showSpecialFields;
      this.BuildTree();
    }

    /// <summary>
    /// Build the tree using the stored showNoneValue and showSpecialFields values.
    /// </summary>
    public void BuildTree()
    {
      switch (this.DataSourceTreeType)
      {
        case DataSourceTreeType.All:
          this.BuildAll();
          break;
        case DataSourceTreeType.ByBand:
          this.BuildByBand();
          break;
        default:
          this.BuildByDataSource();
          break;
      }
      // Each build ends by selecting the empty path; the overload that takes a path then selects
      // its path afterwards.
      this.SelectNode(string.Empty);
    }

    private void BuildAll()
    {
      // BeginUpdate and EndUpdate stop repainting while nodes are matched, added and removed.
      this.BeginUpdate();
      this.UpdateTopLevelNodes(this.showNoneValue, this.showSpecialFields);
      this.EndUpdate();
    }

    private void BuildByBand()
    {
      this.BeginUpdate();
      if (this.CurrentControl != null)
        this.UpdateBandsLevelNodes();
      this.EndUpdate();
    }

    private void BuildByDataSource()
    {
      this.BeginUpdate();
      if (this.dataSource != null)
        this.UpdateDataSourceLevelNodes();
      this.EndUpdate();
    }

    private void SelectNode(string dataMember)
    {
      // Walks the path one level at a time and fills each matched node from its navigator, so
      // deeper segments can be found.
      string[] names = DataNavigationManager.StringToPath(dataMember);
      TreeNodeCollection nodes = this.Nodes;
      TreeNode node = null;
      for (int i = 0; i < names.Length; i++)
      {
        foreach (TreeNode snode in nodes)
        {
          if (snode.Text == names[i])
          {
            node = snode;
            ReportDragData data = (ReportDragData)node.Tag;
            if (data != null && data.DataNavigator != null)
              this.UpdateSubNode(node, data.DataNavigator);
            nodes = node.Nodes;
            break;
          }
        }
      }
      this.SelectedNode = node;
    }

    /// <summary>
    /// In All mode the result is GetData("path"); otherwise the first segment is followed by the
    /// rest of the path quoted inside brackets, giving Band1("Amount") in VB.NET and
    /// Band1["Amount"] in C#.
    /// </summary>
    private string GetDataFunction(string path)
    {
      if (this.DataSourceTreeType == DataSourceTreeType.All)
        return "GetData(\"" + path + "\")";
      string[] names = DataNavigationManager.StringToPath(path);
      string brackets = "()";
      if (this.ScriptLanguage == GarteTo.Reporting.DOM.ScriptLanguage.CSharp)
        brackets = "[]";
      // The Substring skips the first name plus one separator character.
      return names[0] + brackets[0] + "\"" + path.Substring(names[0].Length + 1) + "\"" + brackets[1];
    }

    /// <summary>
    /// Adds the LineNumber and DataItem pseudo-fields under a band node and registers them in h, so
    /// the removal pass in UpdateSubNode keeps them.
    /// </summary>
    private void UpdateBandsProperties(Hashtable h, TreeNode node)
    {
      this.UpdateNode(h, "LineNumber", new ReportDragData(node.Text + ".LineNumber", node.Text + ".LineNumber"), node.Nodes);
      this.UpdateNode(h, "DataItem", new ReportDragData(node.Text + ".DataItem", node.Text + ".DataItem"), node.Nodes);
    }

    private void UpdateSubNode(TreeNode node, DataNavigator nav)
    {
      try
      {
        DataNavigator[] nvs = nav.GetChildNavigators();
        Hashtable h = new Hashtable();

        // Building the nodes tree...
        if (DataNavigationManager.StringToPath(node.FullPath).Length == 1 && this.DataSourceTreeType == DataSourceTreeType.ByBand)
          this.UpdateBandsProperties(h, node);

        // Two navigators with the same name make Add throw, and the outer catch then stops the
        // update part-way.
        foreach (DataNavigator nv in nvs)
          h.Add(nv.Name, nv);
        // Removing old nodes...
        ArrayList remNodes = new ArrayList();
        // Children missing from h are removed, and this includes the empty placeholder once real
        // children exist.
        foreach (TreeNode sub in node.Nodes)
          if (!h.Contains(sub.Text))
            remNodes.Add(sub);
        foreach (TreeNode sub in remNodes)
          node.Nodes.Remove(sub);
        // Updating new nodes...
        foreach (DataNavigator nv in nvs)
        {
          // The node text is the path-item form of the navigator name, which is also the segment
          // that SelectNode later compares.
          string subpath = DataNavigationManager.PathItemToString(nv.Name);
          string path = DataNavigationManager.CombinePathItem(node.FullPath, subpath);
          TreeNode newnode = this.UpdateNode(subpath, new ReportDragData(path, GetDataFunction(path), nv), node.Nodes);
          try
          {
           // A node with child navigators but no child nodes gets an empty placeholder, so the
           // expand glyph appears and BeforeExpand fires.
           if (newnode.Nodes.Count == 0 && nv.GetChildNavigators().Length > 0)
              this.UpdateNode("", new ReportDragData("", null), newnode.Nodes);
          }
          catch { }
        }
      }
      catch { }
    }

    /// <summary>
    /// h starts with the known source names; the "(none)" node and the special-field nodes are
    /// added through the registering UpdateNode overload, so the removal pass keeps them too.
    /// </summary>
    private void UpdateTopLevelNodes(bool showNoneValue, bool showSpecialFields)
    {
      if (this.Manager != null)
      {
        string[] names = this.Manager.GetKnownDataSourceNames();
        // The hash table is used to indicate which nodes are to be removed...
        Hashtable h = new Hashtable();
        foreach (string name in names)
          h.Add(name, name);
        // Build the nodes tree...
        if (showNoneValue)
          this.UpdateNode(h, "(none)", null, this.Nodes);
        if (showSpecialFields)
          this.UpdateSpecialFields(h);
        ArrayList rems = new ArrayList();
        foreach (TreeNode node in this.Nodes)
          if (!h.Contains(node.Text))
            rems.Add(node);
        foreach (TreeNode node in rems)
          this.Nodes.Remove(node);
        foreach (string name in names)
        {
          try
          {
            DataNavigator nav = DataNavigator.CreateNavigator(this.Manager.GetDataSource(name));
            TreeNode node = this.UpdateNode(name, new ReportDragData(name, GetDataFunction(name), nav), this.Nodes);
            // A node that is already expanded is refreshed now, because no BeforeExpand event will
            // fire for it.
            if (node.IsExpanded)
              this.UpdateSubNode(node, ((ReportDragData)node.Tag).DataNavigator);
            try
            {
              if (node.Nodes.Count == 0 && nav.GetChildNavigators().Length > 0)
                this.UpdateNode("", new ReportDragData("", null), node.Nodes);
            }
            catch { };
          }
          catch (Exception e)
          {
            // If the navigator cannot be created, the node turns red, shows the error as its
            // tooltip, and gets the message as its only child.
            string s = e.Message;
            TreeNode node = this.UpdateNode(name, new ReportDragData(name, GetDataFunction(name), null), this.Nodes);
            node.ToolTipText = s;
            node.ForeColor = System.Drawing.Color.Red;
            node.Nodes.Clear();
            TreeNode tNode = this.UpdateNode(s, new ReportDragData(name, GetDataFunction(name), null), node.Nodes);
            tNode.ToolTipText = s;
            tNode.ForeColor = System.Drawing.Color.Red;
          }
        }
      }
    }

    /// <summary>
    /// Resolves a path one segment at a time; it returns null for an empty name, for a segment that
    /// has no match, or when an exception occurs.
    /// </summary>
    private DataNavigator FindNavigator(string name)
    {
      if (name == String.Empty)
        return null;
      string[] items = DataNavigationManager.StringToPath(name);
      DataNavigator nav = null;
      try
      {
        nav = new DataNavigationManager(this.Manager).GetNavigator(items[0]);
        for (int i = 1; i < items.Length; i++)
        {
          DataNavigator[] navs = nav.GetChildNavigators();
          nav = null;
          foreach (DataNavigator nv in navs)
            if (nv.Name == items[i])
              nav = nv;
          if (nav == null)
            break;
        }
      }
      catch { }
      return nav;
    }
    /// <summary>
    /// Walks up the Parent chain to the nearest DataBand.
    /// </summary>
    private DataBand ParentDataBand(ReportControl control)
    {
      ReportControl pControl = control.Parent as ReportControl;
      if (pControl is DataBand)
        return (DataBand)pControl;
      return ParentDataBand(pControl);

    }

    /// <summary>
    /// Walks from the control up to the Page, collecting DataBand and GroupBand controls, including
    /// the control itself; a GroupBand goes into groupBands only.
    /// </summary>
    private void MakeDataBandsList(ReportControl control)
    {
      if (control is DataBand && !dataBandsName.Contains(control.Name))
      {
        dataBands.Add(control);
        dataBandsName.Add(control.Name, control);
      }
      if (control is GroupBand && !dataBandsName.Contains(control.Name))
      {
        groupBands.Add(control);
      }
      if (!(control.Parent is Page))
        MakeDataBandsList(control.Parent as ReportControl);

    }
    /// <summary>
    /// Descends only into container controls and collects every DataBand and GroupBand under them
    /// by name.
    /// </summary>
    private void MakeAllDataBandsList(IContainerControl container)
    {
      foreach (ReportControl ctrl in container.Controls)
      {
        if (ctrl is IContainerControl)
        {
          if (ctrl is DataBand && !dataBandsName.Contains(ctrl.Name))
          {
            dataBands.Add(ctrl);
            dataBandsName.Add(ctrl.Name, ctrl);
          }
          if (ctrl is GroupBand && !dataBandsName.Contains(ctrl.Name))
          {
            groupBands.Add(ctrl);
            dataBandsName.Add(ctrl.Name, ctrl);
          }
          MakeAllDataBandsList(ctrl as IContainerControl);
        }
      }
    }

    /// <summary>
    /// Builds a single root node for the DataSource path, with its children loaded from the
    /// navigator, or an empty node when the path does not resolve.
    /// </summary>
    private void UpdateDataSourceLevelNodes()
    {
      if (this.Manager != null)
      {
        if (this.showSpecialFields)
          UpdateSpecialFields(dataBandsName);
        try
        {
          DataNavigator nav = this.FindNavigator(this.DataSource);
          TreeNode rnode = this.UpdateNode(this.DataSource, new ReportDragData(this.DataSource, this.DataSource, nav), Nodes);
          if (nav != null)
            UpdateSubNode(rnode, nav);
          else
            rnode.Nodes.Clear();
        }
        catch { };
      }
    }

    private void UpdateBandsLevelNodes()
    {
      if (this.Manager != null)
      {
        dataBands.Clear();
        dataBandsName.Clear();
        groupBands.Clear();
        // A Page collects all bands on it; any other control collects only its chain of ancestors.
        if (CurrentControl is Page)
          MakeAllDataBandsList(CurrentControl as IContainerControl);
        else
          this.MakeDataBandsList(CurrentControl);
        if (this.showSpecialFields)
          UpdateSpecialFields(dataBandsName);
        ArrayList rems = new ArrayList();
        foreach (TreeNode node in this.Nodes)
          if (!dataBandsName.Contains(node.Text))
            rems.Add(node);
        foreach (TreeNode node in rems)
          this.Nodes.Remove(node);
        // A group band takes its navigator and BandSource from its nearest parent DataBand, so its
        // fields preview that band's data.
        foreach (GroupBand band in groupBands)
        {
          try
          {
            DataBand parentBand = ParentDataBand(band);
            DataNavigator nav = this.FindNavigator(parentBand.DataSource);
            ReportDragData data = new ReportDragData(band.Name, band.Name, nav);
            data.BandSource = parentBand.DataSource;
            TreeNode rnode = this.UpdateNode(band.Name, data, Nodes);
            if (nav != null)
              UpdateSubNode(rnode, nav);
            else
              rnode.Nodes.Clear();
          }
          catch { }
        }
        foreach (DataBand band in dataBands)
        {
          try
          {
            DataNavigator nav = this.FindNavigator(band.DataSource);
            ReportDragData data = new ReportDragData(band.Name, band.Name, nav);
            data.BandSource = band.DataSource;
            TreeNode rnode = this.UpdateNode(band.Name, data, Nodes);
            if (nav != null)
              UpdateSubNode(rnode, nav);
            else
              rnode.Nodes.Clear();
          }
          catch { }
        }

      }
    }

    #region Updating methods

    /// <summary>
    /// Registers the node's text in h, so the removal pass keeps it; a name that is already
    /// registered keeps its first entry.
    /// </summary>
    private TreeNode UpdateNode(Hashtable h, string text, ReportDragData data, TreeNodeCollection nodes)
    {
      TreeNode node = this.UpdateNode(text, data, nodes);
      if (!h.Contains(node.Text))
        h.Add(node.Text, node);
      return node;
    }

    /// <summary>
    /// The node labels are localized, while the drag data uses fixed expressions such as PageNumber
    /// or Document.Title.
    /// </summary>
    private void UpdateSpecialFields(Hashtable h)
    {
      string name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "SpecialFields", "Special Fields");
      TreeNode rnode = this.UpdateNode(h, name, null, this.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "PageNumber", "Page Number");
      this.UpdateNode(h, name, new ReportDragData("PageNumber", "PageNumber"), rnode.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "PageCount", "Page Count");
      this.UpdateNode(h, name, new ReportDragData("PageCount", "PageCount"), rnode.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "Now", "Now");
      this.UpdateNode(h, name, new ReportDragData("Now", "Now"), rnode.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "ColumnNumber", "Column Number");
      this.UpdateNode(h, name, new ReportDragData("ColumnNumber", "ColumnNumber"), rnode.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "DocumentTitle", "Document Title");
      this.UpdateNode(h, name, new ReportDragData("Document.Title", "Document.Title"), rnode.Nodes);

      name = Language.CurrentLanguage.GetString("Reporting.CommonStrings", "DocumentDescription", "Document Description");
      this.UpdateNode(h, name, new ReportDragData("Document.Description", "Document.Description"), rnode.Nodes);

    }
    #endregion

    #endregion
  }
}
