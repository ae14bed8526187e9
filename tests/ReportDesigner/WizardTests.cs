using System.Data;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Wizards;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// The report wizards (GarteTo.Reporting.Wizards).
	/// </summary>
	[Collection("gdiplus")]
	public class WizardTests
	{
		private static StandardWizard OrdersWizard()
		{
			StandardWizard wizard = new StandardWizard();
			wizard.ScriptLanguage = ScriptLanguage.CSharp;
			wizard.ReportTitle = "Orders";
			DataWizardInfo section = new DataWizardInfo();
			section.DataSource = "Orders";
			foreach (string name in new string[] { "Customer", "Item", "Amount" })
			{
				FieldWizardInfo field = new FieldWizardInfo();
				field.DataMember = "Orders." + name;
				field.Title = name;
				field.Width = 40;
				if (name == "Amount")
					field.AggregateType = WizardAggregateType.Sum;
				section.Fields.Add(field);
			}
			GroupWizardInfo group = new GroupWizardInfo();
			group.DataMember = "Orders.Customer";
			section.Groups.Add(group);
			wizard.DataSections.Add(section);
			return wizard;
		}

		[Fact]
		public void StandardWizardBuildsADataBandWithColumnTitlesAGroupAndItsTotals()
		{
			Document doc = OrdersWizard().BuildTemplate();

			Page page = doc.Pages[0];
			DataBand band = (DataBand)page.ControlByName("dataBand1");
			Assert.Equal("Orders", band.DataSource);
			Header header = (Header)band.Controls[0];
			Assert.Equal(new string[] { "Customer", "Item", "Amount" }, new string[] { ((TextBox)header.Controls[0]).Text, ((TextBox)header.Controls[1]).Text, ((TextBox)header.Controls[2]).Text });
			GroupBand group = (GroupBand)band.Controls[1];
			Assert.Equal("GetData(\"Orders.Customer\")", group.GroupExpression);
			Detail detail = (Detail)group.Controls[1];
			Assert.Equal("GetData(\"Orders.Amount\")", detail.Controls[2].DataBindings.FindBinding("Value").Expression);
			// The summed field gets a band total shown in the group footer and the band footer.
			Assert.Equal(1, band.Totals.Count);
			Assert.Equal("GetTotal(\"Orders_AmountSum\")", ((Footer)group.Controls[2]).Controls[0].DataBindings.FindBinding("Value").Expression);
			Assert.Equal("GetTotal(\"Orders_AmountSum\")", ((Footer)band.Controls[2]).Controls[0].DataBindings.FindBinding("Value").Expression);
		}

		[Fact]
		public void StandardWizardStacksTheSectionsOfABandOneBelowTheOther()
		{
			Document doc = OrdersWizard().BuildTemplate();

			// Column titles, the group band and the totals footer: each starts below the one
			// before it, and the band holds them all.
			DataBand band = (DataBand)doc.Pages[0].ControlByName("dataBand1");
			double bottom = 0;
			foreach (ReportControl section in band.Controls)
			{
				Assert.True(section.Location.Y >= bottom, section.Name + " overlaps the section above it");
				bottom = section.Location.Y + section.Size.Height;
			}
			Assert.True(bottom <= band.Size.Height);
		}

		[Fact]
		public void StandardWizardReportRendersGroupsWithTheirSums()
		{
			DataTable orders = new DataTable("Orders");
			orders.Columns.Add("Customer", typeof(string));
			orders.Columns.Add("Item", typeof(string));
			orders.Columns.Add("Amount", typeof(decimal));
			orders.Rows.Add("Acme", "Bolts", 10m);
			orders.Rows.Add("Acme", "Nuts", 5m);
			orders.Rows.Add("Bolt", "Gears", 7m);
			ReportGenerator generator = new ReportGenerator();
			generator.Template = OrdersWizard().BuildTemplate();
			generator.DataSources.Add("Orders", orders);

			Document result = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);

			System.Text.StringBuilder texts = new System.Text.StringBuilder();
			Collect(result.Pages[0], texts);
			// Without a licence the engine marks a text "(TRIAL)" now and then.
			texts.Replace("(TRIAL)", "");
			Assert.Equal("[Customer][Item][Amount][Acme][Acme][Bolts][10][Acme][Nuts][5][15][Bolt][Bolt][Gears][7][7][22]", texts.ToString().Substring(texts.ToString().IndexOf("[Customer]")));
		}

		private static void Collect(ReportControl control, System.Text.StringBuilder texts)
		{
			if (control is TextBox)
				texts.Append("[" + ((TextBox)control).Text + "]");
			if (control is GarteTo.Reporting.DOM.IContainerControl)
				foreach (ReportControl child in ((GarteTo.Reporting.DOM.IContainerControl)control).Controls)
					Collect(child, texts);
		}

		[Fact]
		public void BlankWizardMakesADocumentWithOneEmptyPage()
		{
			Document doc = new BlankReportWizard().BuildTemplate();

			Assert.Equal("document1", doc.Name);
			Assert.Equal(1, doc.Pages.Count);
			Assert.Equal("page1", doc.Pages[0].Name);
			Assert.Equal(0, doc.Pages[0].Controls.Count);
		}
	}
}
