// Stand-in for the ERP client's UI API (SAPbouiCOM): the client's Query Manager form (type 952, Tools > Query
// Manager 4865) in its plainest form. Matrix 6 is the tree of the saved queries: one row per query category (OQCN,
// column 1 its name, column 3 "0"), a click on a category row expands it with its queries (OUQR, column 1 the
// query's name, column 3 "1") or collapses it again; a click on a query row selects it, and the form shows its
// name in edit 8 and its category in edit 20. Button 19 has no action of the client here (016 takes it over).
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public partial class Application
    {
        /// <summary>The client's Query Manager (form type 952) on the saved queries as they are now.</summary>
        internal Form OpenQueryManager()
        {
            System.Data.DataTable categories = RunQuery("SELECT \"CategoryId\", \"CatName\" FROM \"OQCN\" ORDER BY \"CatName\"");
            System.Data.DataTable queries = RunQuery("SELECT \"QCategory\", \"QName\" FROM \"OUQR\" ORDER BY \"QName\"");
            int n = 1;
            while (Forms.All.Any(f => f.UniqueID == "C_952_" + n))
                n++;
            FormCreationParams cp = new FormCreationParams();
            cp.UniqueID = "C_952_" + n;
            cp.FormType = "952";
            Form form = AddFromXml(cp, "<form title=\"Query Manager\" left=\"100\" top=\"50\" width=\"420\" height=\"320\">"
                + "<items><action type=\"add\">"
                + "<item uid=\"6\" type=\"127\" left=\"5\" top=\"5\" width=\"400\" height=\"220\"><specific><columns><action type=\"add\">"
                + "<column uid=\"1\" type=\"16\" title=\"Query\" editable=\"0\"/><column uid=\"3\" type=\"16\" title=\"Level\" editable=\"0\"/>"
                + "</action></columns></specific></item>"
                + "<item uid=\"8\" type=\"16\" left=\"5\" top=\"230\" width=\"200\" height=\"14\" enabled=\"0\"/>"
                + "<item uid=\"20\" type=\"16\" left=\"210\" top=\"230\" width=\"195\" height=\"14\" enabled=\"0\"/>"
                + "<item uid=\"19\" type=\"4\" left=\"5\" top=\"255\" width=\"65\" height=\"19\"/>"
                + "</action></items></form>");
            Matrix tree = (Matrix)form.Items.Item("6").Specific;
            // the category id of each category row, null on a query row
            List<object> rowCategory = new List<object>();
            foreach (System.Data.DataRow c in categories.Rows)
            {
                tree.AddRow(1, -1);
                rowCategory.Add(c["CategoryId"]);
                Column.SetCellValue(tree.Columns.Item("1").cells[tree.RowCount - 1], System.Convert.ToString(c["CatName"]));
                Column.SetCellValue(tree.Columns.Item("3").cells[tree.RowCount - 1], "0");
            }
            tree.RowClicked = row =>
            {
                object category = rowCategory[row - 1];
                if (category == null)
                {
                    int at = row - 1;
                    while (rowCategory[at] == null)
                        at--;
                    ((EditText)form.Items.Item("8").Specific).Value = Column.CellValue(tree.Columns.Item("1").cells[row - 1]);
                    ((EditText)form.Items.Item("20").Specific).Value = Column.CellValue(tree.Columns.Item("1").cells[at]);
                    return;
                }
                // an expanded category (its queries follow it) collapses
                if (row < rowCategory.Count && rowCategory[row] == null)
                {
                    while (row < rowCategory.Count && rowCategory[row] == null)
                    {
                        tree.DeleteRow(row + 1);
                        rowCategory.RemoveAt(row);
                    }
                    return;
                }
                List<System.Data.DataRow> categoryQueries = queries.Rows.Cast<System.Data.DataRow>().Where(q => q["QCategory"].Equals(category)).ToList();
                if (categoryQueries.Count > 0)
                    tree.AddRow(categoryQueries.Count, row);
                for (int i = 0; i < categoryQueries.Count; i++)
                {
                    rowCategory.Insert(row + i, null);
                    ((EditText)tree.Columns.Item("1").cells[row + i]).Value = System.Convert.ToString(categoryQueries[i]["QName"]);
                    ((EditText)tree.Columns.Item("3").cells[row + i]).Value = "1";
                }
            };
            form.Visible = true;
            return form;
        }
    }
}
