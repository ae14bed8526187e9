using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Olap;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.Reporting
{
	public class PivotTableTests
	{
		/// <summary>
		/// Sales by customer and month: Acme 10 + 7 in month 1 and 20 in 2, Bolt 5 in 1 and 1 in 3.
		/// </summary>
		private static DataTable Sales(bool withRows)
		{
			DataTable table = new DataTable("Sales");
			table.Columns.Add("Customer", typeof(string));
			table.Columns.Add("Month", typeof(int));
			table.Columns.Add("Item", typeof(string));
			table.Columns.Add("Amount", typeof(decimal));
			if (withRows)
			{
				table.Rows.Add("Bolt", 1, "B", 5m);
				table.Rows.Add("Acme", 1, "A", 10m);
				table.Rows.Add("Acme", 2, "B", 20m);
				table.Rows.Add("Bolt", 3, "A", 1m);
				table.Rows.Add("Acme", 1, "B", 7m);
			}
			return table;
		}

		private static Field Field(string name)
		{
			Field field = new Field();
			field.Caption = name;
			field.Expression = "GetData(\"Sales." + name + "\")";
			return field;
		}

		private static DataCubeLayout Layout(string[] rows, string[] columns, string fact)
		{
			DataCubeLayout layout = new DataCubeLayout();
			foreach (string name in rows)
				layout.YDimensions.Add(Field(name));
			foreach (string name in columns)
				layout.XDimensions.Add(Field(name));
			if (fact != null)
				layout.Facts.Add(Field(fact));
			return layout;
		}

		/// <summary>
		/// Renders a pivot table over the sales (or the given table, walked with the nested field)
		/// and reads its cells back as rows of texts (top to bottom, left to right), the table
		/// caption row left out.
		/// </summary>
		private static string[][] Render(DataCubeLayout layout, bool withRows, string filter = "", DataTable source = null, string nested = null)
		{
			Document document = new Document();
			document.ScriptLanguage = ScriptLanguage.CSharp;
			Page page = new Page();
			page.Name = "page1";
			document.Pages.Add(page);
			PivotTable pivot = new PivotTable();
			pivot.Name = "pivotTable1";
			pivot.DataSource = source == null ? "Sales" : source.TableName;
			if (nested != null)
				pivot.NestedFields.Add(new NestedField { Path = nested });
			pivot.Layout = layout;
			pivot.FilterExpression = filter;
			pivot.ShowTableCaption = false;
			page.Controls.Add(pivot);

			ReportGenerator generator = new ReportGenerator();
			generator.Template = document;
			generator.DataSources.Add(pivot.DataSource, source ?? Sales(withRows));
			Document result = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);
			return result.Pages[0].Controls.OfType<TextBox>()
				.GroupBy(box => Math.Round(box.Location.Y, 3))
				.OrderBy(row => row.Key)
				.Select(row => row.OrderBy(box => box.Location.X).Select(box => box.Text.StartsWith("(TRIAL)") ? box.Text.Substring(7) : box.Text).ToArray())
				.ToArray();
		}

		[Fact]
		public void APivotTableRendersTheSumsByRowAndColumnItemWithTotals()
		{
			string[][] table = Render(Layout(new[] { "Customer" }, new[] { "Month" }, "Amount"), true);

			// The header: the corner and the column field's caption, then the row field's caption
			// beside the months and the total column.
			Assert.Equal(new[] { "", "Month" }, table[0]);
			Assert.Equal(new[] { "Customer", "1", "2", "3", "Total" }, table[1]);
			Assert.Equal(new[] { "Acme", "17", "20", "", "37" }, table[2]);
			Assert.Equal(new[] { "Bolt", "5", "", "1", "6" }, table[3]);
			Assert.Equal(new[] { "Total", "22", "20", "1", "43" }, table[4]);
			Assert.Equal(5, table.Length);
		}

		[Fact]
		public void FilterExpressionLeavesRecordsOutAndAnEmptySourceGivesOnlyTheTotal()
		{
			string[][] filtered = Render(Layout(new[] { "Customer" }, new[] { "Month" }, "Amount"), true, "(decimal)GetData(\"Sales.Amount\") > 5");
			Assert.Equal(new[] { "Customer", "1", "2", "Total" }, filtered[1]);
			Assert.Equal(new[] { "Acme", "17", "20", "37" }, filtered[2]);
			Assert.Equal(new[] { "Total", "17", "20", "37" }, filtered[3]);

			// No records: no items, only the total row and column, with no sum.
			string[][] empty = Render(Layout(new[] { "Customer" }, new[] { "Month" }, "Amount"), false);
			Assert.Equal(new[] { "Customer", "Total" }, empty[1]);
			Assert.Equal(new[] { "Total", "" }, empty[2]);
			Assert.Equal(3, empty.Length);
		}

		[Fact]
		public void ANestedFieldGivesOneRecordPerOrderAndLine()
		{
			DataSet data = new DataSet();
			DataTable orders = data.Tables.Add("Orders");
			orders.Columns.Add("Id", typeof(int));
			orders.Columns.Add("Customer", typeof(string));
			orders.Rows.Add(1, "Acme");
			orders.Rows.Add(2, "Bolt");
			DataTable lines = data.Tables.Add("Lines");
			lines.Columns.Add("OrderId", typeof(int));
			lines.Columns.Add("Item", typeof(string));
			lines.Columns.Add("Amount", typeof(decimal));
			lines.Rows.Add(1, "A", 10m);
			lines.Rows.Add(1, "B", 7m);
			lines.Rows.Add(2, "A", 5m);
			lines.Rows.Add(2, "C", 1m);
			data.Relations.Add("Lines", orders.Columns["Id"], lines.Columns["OrderId"]);
			DataCubeLayout layout = new DataCubeLayout();
			layout.YDimensions.Add(new Field { Caption = "Customer", Expression = "GetData(\"Orders.Customer\")" });
			layout.XDimensions.Add(new Field { Caption = "Item", Expression = "GetData(\"Orders.Lines.Item\")" });
			layout.Facts.Add(new Field { Caption = "Amount", Expression = "GetData(\"Orders.Lines.Amount\")" });

			string[][] table = Render(layout, true, "", orders, "Lines");

			Assert.Equal(new[] { "Customer", "A", "B", "C", "Total" }, table[1]);
			Assert.Equal(new[] { "Acme", "10", "7", "", "17" }, table[2]);
			Assert.Equal(new[] { "Bolt", "5", "", "1", "6" }, table[3]);
			Assert.Equal(new[] { "Total", "15", "7", "1", "23" }, table[4]);
		}

		[Fact]
		public void TheLayoutDialogListsTheFieldsOfAQueryOfTheLayoutsDataSet()
		{
			// As in the designer module: the manager holds the layout's DataSet B1_Data, its query Sales a table of it.
			DataSet data = new DataSet("B1_Data");
			data.Tables.Add(Sales(true));
			ObjectPointerCollection sources = new ObjectPointerCollection();
			sources.Add("B1_Data", data);
			PivotTable pivot = new PivotTable();
			pivot.DataSource = "B1_Data.Sales";
			string[] fields = null;
			using (GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner())
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				designer.DataSourceManager = sources;
				// The dialog is modal: read its field list once it shows, then cancel it.
				timer.Tick += delegate
				{
					System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.Text == "Pivot table layout");
					if (dialog == null)
						return;
					timer.Stop();
					fields = ((System.Windows.Forms.ListBox)dialog.Controls.Find("Fields", true)[0]).Items.Cast<object>().Select(field => field.ToString()).ToArray();
					dialog.Close();
				};
				timer.Start();
				pivot.RunPropertyDesigner(designer);
			}

			Assert.Equal(new[] { "Customer", "Month", "Item", "Amount" }, fields);
		}

		/// <summary>
		/// Builds the cube over the sales with field values read straight from the records, and
		/// the records whose amount passes the filter.
		/// </summary>
		private static DataCube Cube(DataCubeLayout layout, bool withRows, Func<decimal, bool> byAmount, string source = "Sales")
		{
			ObjectPointerCollection sources = new ObjectPointerCollection();
			sources.Add("Sales", Sales(withRows));
			DataNavigationManager manager = new DataNavigationManager(sources);
			DataCube cube = new DataCube();
			cube.Layout = Serialize(layout);
			CalculateRecordDelegate calculate = delegate
			{
				Hashtable values = new Hashtable();
				foreach (Field field in layout.XDimensions.Cast<Field>().Concat(layout.YDimensions.Cast<Field>()).Concat(layout.Facts.Cast<Field>()))
					values[field.Expression] = manager.GetFieldValue("Sales." + field.Caption);
				return values;
			};
			ByPassRecordDelegate byPass = delegate { return byAmount((decimal)manager.GetFieldValue("Sales.Amount")); };
			cube.DataSource = new DataCubeDataSite(new NestedFieldCollection(), source, manager, byPass, calculate);
			return cube;
		}

		private static string Serialize(DataCubeLayout layout)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			GarteTo.Framework.Serialization.XSerializationManager.Write(layout, new System.IO.StringWriter(sb));
			return sb.ToString();
		}

		private static string Items(FieldItem item)
		{
			if (item.ChildItems == null || item.ChildItems.Count == 0)
				return item.DisplayValue + "@" + item.Index;
			return (item.Parent == null ? "" : item.DisplayValue + "@" + item.Index) + "(" + string.Join(" ", item.ChildItems.Cast<FieldItem>().Select(Items)) + ")";
		}

		[Fact]
		public void TheCubeGroupsItemsInValueOrderWithEachGroupsTotalLastAndAggregatesIntoTotals()
		{
			Field amount = Field("Amount");
			DataCubeLayout layout = Layout(new[] { "Customer", "Item" }, new[] { "Month" }, null);
			amount.Aggregate = new AggregateFunctionFactory.Count();
			layout.Facts.Add(amount);
			DataCube cube = Cube(layout, true, amount => true);
			DataPivotTable pivot = cube.PivotTable;

			Assert.Null(pivot.Error);
			// Leaves are numbered in order; a group's index is its total's, the last child's.
			Assert.Equal("(Acme@2(A@0 B@1 Total@2) Bolt@5(A@3 B@4 Total@5) Total@6)", Items(pivot.YRoot));
			Assert.Equal("(1@0 2@1 3@2 Total@3)", Items(pivot.XRoot));
			FactTable counts = pivot.GetTable(cube.Facts[0]);
			Assert.Equal(1, counts.GetResult(1, 0));  // Acme, B, month 1
			Assert.Equal(2, counts.GetResult(2, 0));  // Acme total, month 1
			Assert.Equal(3, counts.GetResult(2, 3));  // Acme total
			Assert.Equal(1, counts.GetResult(5, 2));  // Bolt total, month 3
			Assert.Equal(5, counts.GetResult(6, 3));  // grand total
			Assert.False(counts.IsValid(3, 1));       // Bolt, A, month 2: no record
		}

		[Fact]
		public void TheCubeFiltersRecordsAndReportsWhatStopsTheBuild()
		{
			DataCubeLayout layout = Layout(new[] { "Customer" }, new string[0], "Amount");
			DataCube cube = Cube(layout, true, amount => amount > 5 || amount < 2);
			FieldItem root = cube.PivotTable.YRoot;
			// Bolt 5 is left out.
			Assert.Equal("(Acme@0 Bolt@1 Total@2)", Items(root));
			Assert.Equal(37, cube.PivotTable.GetTable(cube.Facts[0]).GetResult(0, 0));
			Assert.Equal(1, cube.PivotTable.GetTable(cube.Facts[0]).GetResult(1, 0));
			Assert.Equal(38, cube.PivotTable.GetTable(cube.Facts[0]).GetResult(2, 0));

			Assert.NotNull(Cube(Layout(new[] { "Customer" }, new string[0], null), true, amount => true).PivotTable.Error);
			Assert.NotNull(Cube(layout, true, amount => true, "Nowhere").PivotTable.Error);
		}
	}
}
