using System.Windows.Forms;
using SwissAddonFramework.UI.Components.Windows;

namespace rensaFen
{
    /// <summary>
    /// Shows the data a layout prepared (its tables in "B1_Data", the parameters in "LD") in a
    /// window that stands in the client as form TALLANIX_DATAVIEW, for checking a layout's queries.
    /// </summary>
    public class DataViewer : SAPDotNetForm
    {
        private Layout layout;

        public DataViewer(Layout layout)
            : base(true, "TALLANIX_DATAVIEW", SwissAddonFramework.Utils.UniqueStringGenerator.Next())
        {
            this.layout = layout;
            Text = layout.Code + " - " + layout.Desc;
        }

        protected override void InitComponents()
        {
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            AddPage(tabs, layout.DataSet);
            AddPage(tabs, layout.LDParams.Param);
            Controls.Add(tabs);
        }

        private static void AddPage(TabControl tabs, System.Data.DataSet dataSet)
        {
            TabPage page = new TabPage(dataSet.DataSetName);
            DataGrid grid = new DataGrid();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.SetDataBinding(dataSet, "");
            page.Controls.Add(grid);
            tabs.TabPages.Add(page);
        }
    }
}
