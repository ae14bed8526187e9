using System.Data;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.Data.Olap;
using GarteTo.Reporting.DOM;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.Reporting
{
	/// <summary>
	/// A sales report built in code as the designer would save it: page header and footer, a data
	/// band over "Orders" with a header, a group band per customer (header, detail, footer with
	/// the group total) and a footer with the grand total. Expressions are C#.
	/// </summary>
	internal static class ReportFixture
	{
		public static double Mm(double mm)
		{
			return Unit.Convert(mm, Unit.Millimeter, Unit.InternalUnit);
		}

		public static TextBox Text(string name, double x, double width, string textOrExpression)
		{
			TextBox box = new TextBox();
			box.Name = name;
			box.Location = new Vector(Mm(x), 0);
			box.Size = new Vector(Mm(width), Mm(6));
			if (textOrExpression.StartsWith("="))
				box.DataBindings.Add(new ReportDataBinding("Value", textOrExpression.Substring(1)));
			else
				box.Text = textOrExpression;
			return box;
		}

		public static T Band<T>(string name, double height, params ReportControl[] controls) where T : ContainerControl, new()
		{
			T band = new T();
			band.Name = name;
			band.Size = new Vector(Mm(210), Mm(height));
			foreach (ReportControl control in controls)
				band.Controls.Add(control);
			return band;
		}

		public static Document SalesReport()
		{
			Document document = new Document();
			document.Name = "Sales";
			document.Title = "Sales";
			document.ScriptLanguage = ScriptLanguage.CSharp;
			Page page = new Page();
			page.Name = "page1";
			document.Pages.Add(page);
			page.Controls.Add(Band<PageHeader>("pageHeader1", 10, Text("title", 10, 100, "Sales report")));
			page.Controls.Add(Band<PageFooter>("pageFooter1", 10, Text("pageNo", 10, 60, "=\"Page \" + PageNumber + \" of \" + PageCount")));

			DataBand data = Band<DataBand>("dataBand1", 60);
			data.DataSource = "Orders";
			DataBandTotal total = new DataBandTotal();
			total.Name = "Total";
			total.Expression = "GetData(\"Orders.Amount\")";
			total.AggregateFunction = new AggregateFunctionFactory.Sum();
			data.Totals.Add(total);
			page.Controls.Add(data);
			data.Controls.Add(Band<Header>("header1", 8, Text("hCustomer", 10, 60, "Customer"), Text("hAmount", 80, 40, "Amount")));

			GroupBand group = Band<GroupBand>("groupBand1", 40);
			group.GroupExpression = "GetData(\"Orders.Customer\")";
			data.Controls.Add(group);
			group.Controls.Add(Band<Header>("groupHeader", 8, Text("gName", 10, 80, "=\"Customer: \" + GetData(\"Orders.Customer\")")));
			group.Controls.Add(Band<Detail>("detail1", 7,
				Text("dItem", 20, 50, "=GetData(\"Orders.Item\")"),
				Text("dAmount", 80, 40, "=GetData(\"Orders.Amount\")")));
			group.Controls.Add(Band<Footer>("groupFooter", 8, Text("gTotal", 20, 100, "=\"Group total: \" + GetTotal(\"Total\")")));
			data.Controls.Add(Band<Footer>("footer1", 8, Text("grand", 10, 100, "=\"Grand total: \" + GetTotal(\"Total\")")));
			return document;
		}

		/// <summary>
		/// Rows cycle through the customers Acme, Bolt, Cargo; row i (from 1) is "Item i" with
		/// amount 10 * i.
		/// </summary>
		public static DataTable Orders(int rows)
		{
			DataTable table = new DataTable("Orders");
			table.Columns.Add("Customer", typeof(string));
			table.Columns.Add("Item", typeof(string));
			table.Columns.Add("Amount", typeof(decimal));
			string[] customers = { "Acme", "Bolt", "Cargo" };
			for (int i = 0; i < rows; i++)
				table.Rows.Add(customers[i % 3], "Item" + (i + 1), (decimal)(i + 1) * 10);
			return table;
		}

		public static ReportGenerator Generator(Document template, int rows)
		{
			ReportGenerator generator = new ReportGenerator();
			generator.Template = template;
			generator.DataSources.Add("Orders", Orders(rows));
			return generator;
		}

		/// <summary>
		/// Renders the template over the given number of order rows, as a host without its own
		/// render site does.
		/// </summary>
		public static Document Render(Document template, int rows)
		{
			ReportGenerator generator = Generator(template, rows);
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);
			return generator.Document;
		}

		/// <summary>
		/// The texts of the text boxes of a rendered page with the given name, in page order.
		/// Without a licence the engine runs as a trial and now and then marks a text "(TRIAL)";
		/// the mark is left out here.
		/// </summary>
		public static string[] Texts(Page page, string name)
		{
			System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
			foreach (ReportControl control in page.Controls)
			{
				TextBox box = control as TextBox;
				if (box != null && box.Name == name)
					result.Add(box.Text.StartsWith("(TRIAL)") ? box.Text.Substring(7) : box.Text);
			}
			return result.ToArray();
		}
	}
}
