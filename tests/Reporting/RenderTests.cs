using System.Linq;
using GarteTo.Reporting.DOM;
using Xunit;

namespace Tests.Reporting
{
	public class RenderTests
	{
		[Fact]
		public void DataBandWithGroupBandRendersEachGroupWithItsTotalAndTheGrandTotal()
		{
			Document result = ReportFixture.Render(ReportFixture.SalesReport(), 9);

			Assert.Single(result.Pages.Cast<Page>());
			Page page = result.Pages[0];
			Assert.Equal(new[] { "Sales report" }, ReportFixture.Texts(page, "title"));
			Assert.Equal(new[] { "Customer: Acme", "Customer: Bolt", "Customer: Cargo" }, ReportFixture.Texts(page, "gName"));
			Assert.Equal(new[] { "Item1", "Item4", "Item7", "Item2", "Item5", "Item8", "Item3", "Item6", "Item9" }, ReportFixture.Texts(page, "dItem"));
			Assert.Equal(new[] { "Group total: 120", "Group total: 150", "Group total: 180" }, ReportFixture.Texts(page, "gTotal"));
			Assert.Equal(new[] { "Grand total: 450" }, ReportFixture.Texts(page, "grand"));
		}

		[Fact]
		public void AClonedAggregateKeepsGroupsOfItsOwn()
		{
			Aggregate total = new Aggregate();
			total.Name = "total";
			AggregateGroup customer = new AggregateGroup();
			customer.Expression = "Customer";
			total.Groups.Add(customer);

			Aggregate copy = (Aggregate)total.Clone();
			Assert.Equal("Customer", copy.Groups[0].Expression);
			copy.Groups[0].Expression = "Region";
			copy.Groups.Add(new AggregateGroup());

			Assert.Equal(1, total.Groups.Count);
			Assert.Equal("Customer", total.Groups[0].Expression);
		}

		[Fact]
		public void BandsAreStackedDownThePageInRenderOrder()
		{
			Page page = ReportFixture.Render(ReportFixture.SalesReport(), 3).Pages[0];

			double header = page.Controls.Cast<ReportControl>().First(c => c.Name == "hCustomer").Location.Y;
			double[] groups = page.Controls.Cast<ReportControl>().Where(c => c.Name == "gName").Select(c => c.Location.Y).ToArray();
			double grand = page.Controls.Cast<ReportControl>().First(c => c.Name == "grand").Location.Y;
			double footer = page.Controls.Cast<ReportControl>().First(c => c.Name == "pageNo").Location.Y;

			// The page header takes the top 10 mm below the 10 mm margin; the page footer sits at
			// the bottom of the printable area.
			Assert.Equal(ReportFixture.Mm(20), header, 3);
			Assert.True(groups[0] > header && groups[1] > groups[0] && groups[2] > groups[1]);
			Assert.True(grand > groups[2]);
			Assert.Equal(ReportFixture.Mm(297 - 10 - 10), footer, 3);
		}

		[Fact]
		public void TextBoxExpressionsAreEvaluatedForEveryRecord()
		{
			Document template = ReportFixture.SalesReport();
			TextBox amount = (TextBox)template.ControlByName("dAmount");
			amount.DataBindings[0].Expression = "GetData(\"Orders.Item\") + \"=\" + ((decimal)GetData(\"Orders.Amount\") * 2)";

			Page page = ReportFixture.Render(template, 3).Pages[0];

			Assert.Equal(new[] { "Item1=20", "Item2=40", "Item3=60" }, ReportFixture.Texts(page, "dAmount"));
		}

		[Fact]
		public void VisualBasicExpressionsAreCompiledAndEvaluated()
		{
			// Mono runs "vbnc" from PATH for VB.NET; the repository's stand-in is stubs/vbnc.
			string dir = System.AppDomain.CurrentDomain.BaseDirectory;
			while (dir != null && !System.IO.File.Exists(System.IO.Path.Combine(dir, "stubs/vbnc/vbnc")))
				dir = System.IO.Path.GetDirectoryName(dir);
			if (dir != null)
				System.Environment.SetEnvironmentVariable("PATH", System.IO.Path.Combine(dir, "stubs/vbnc") + ":" + System.Environment.GetEnvironmentVariable("PATH"));
			Document template = ReportFixture.SalesReport();
			template.ScriptLanguage = ScriptLanguage.VisualBasicNET;
			((TextBox)template.ControlByName("gTotal")).DataBindings[0].Expression = "\"Group total: \" & GetTotal(\"Total\")";
			((TextBox)template.ControlByName("grand")).DataBindings[0].Expression = "\"Grand total: \" & GetTotal(\"Total\")";
			((TextBox)template.ControlByName("gName")).DataBindings[0].Expression = "\"Customer: \" & GetData(\"Orders.Customer\")";
			((TextBox)template.ControlByName("pageNo")).DataBindings[0].Expression = "\"Page \" & PageNumber";

			Page page = ReportFixture.Render(template, 9).Pages[0];

			Assert.Equal(new[] { "Group total: 120", "Group total: 150", "Group total: 180" }, ReportFixture.Texts(page, "gTotal"));
			Assert.Equal(new[] { "Page 1" }, ReportFixture.Texts(page, "pageNo"));
		}

		[Fact]
		public void RowsThatDoNotFitContinueOnNewPagesWithThePageBandsRepeated()
		{
			Document result = ReportFixture.Render(ReportFixture.SalesReport(), 120);

			Assert.Equal(4, result.Pages.Count);
			Assert.All(result.Pages.Cast<Page>(), p => Assert.Equal(new[] { "Sales report" }, ReportFixture.Texts(p, "title")));
			Assert.Equal(120, result.Pages.Cast<Page>().Sum(p => ReportFixture.Texts(p, "dItem").Length));
			// Without a second pass the page count is the count so far.
			Assert.Equal(new[] { "Page 2 of 2" }, ReportFixture.Texts(result.Pages[1], "pageNo"));
			Assert.Equal(new[] { "Grand total: 72600" }, ReportFixture.Texts(result.Pages[3], "grand"));
			// No band crosses the printable area's bottom (the page footer).
			double limit = ReportFixture.Mm(297 - 10 - 10);
			Assert.All(result.Pages.Cast<Page>(), p => Assert.All(p.Controls.Cast<ReportControl>().Where(c => c.Name != "pageNo"),
				c => Assert.True(c.Location.Y + c.Size.Height <= limit + 0.01, c.Name + " at " + c.Location.Y)));
		}

		[Fact]
		public void ANewRowOfPagesAfterCrossPagesGetsEachPageOnceWithItsPageBands()
		{
			Document template = ReportFixture.SalesReport();
			// A band is as wide as the page, so each record's cross band goes to a cross page of its own.
			((GroupBand)template.ControlByName("groupBand1")).Controls.Add(ReportFixture.Band<CrossBand>("cross1", 7, ReportFixture.Text("cItem", 0, 50, "=GetData(\"Orders.Item\")")));

			Document result = ReportFixture.Render(template, 30);

			// The grand total no longer fits: it starts the next row of pages at the last cross page.
			Assert.All(result.Pages.Cast<Page>(), p => Assert.Equal(new[] { "Sales report" }, ReportFixture.Texts(p, "title")));
			Assert.Equal(new[] { "Grand total: 4650" }, result.Pages.Cast<Page>().SelectMany(p => ReportFixture.Texts(p, "grand")));
		}

		[Fact]
		public void CanGrowTextBoxesAndBandsGrowToTheirWrappedText()
		{
			Document template = ReportFixture.SalesReport();
			TextBox item = (TextBox)template.ControlByName("dItem");
			item.DataBindings[0].Expression = "GetData(\"Orders.Item\") + \" is an item with a long description that wraps\"";
			item.CanGrow = true;
			((Detail)template.ControlByName("detail1")).CanGrow = true;

			Page page = ReportFixture.Render(template, 3).Pages[0];

			ReportControl[] items = page.Controls.Cast<ReportControl>().Where(c => c.Name == "dItem").ToArray();
			// 50 mm wide at 12 pt: two lines or more (8.5 mm or more) in any font, above the 6 mm of the template.
			Assert.True(items[0].Size.Height > ReportFixture.Mm(8), "height " + items[0].Size.Height);
			Assert.True(items[1].Location.Y >= items[0].Location.Y + items[0].Size.Height);
		}

		[Fact]
		public void BorderLinesOfATemplateReachTheRenderedControls()
		{
			// Rendering works on a copy of the template made by writing and reading it, so every
			// property has to survive that round trip.
			Document template = ReportFixture.SalesReport();
			TextBox title = (TextBox)template.ControlByName("title");
			title.Border = new GarteTo.Framework.Drawing.Border(new GarteTo.Framework.Drawing.BorderLine(GarteTo.Framework.Drawing.LineStyle.Dash, System.Drawing.Color.Red, 2.5));

			Page page = ReportFixture.Render(template, 3).Pages[0];

			TextBox rendered = (TextBox)page.Controls.Cast<ReportControl>().First(c => c.Name == "title");
			Assert.Equal(GarteTo.Framework.Drawing.LineStyle.Dash, rendered.Border.TopLine.Style);
			Assert.Equal(System.Drawing.Color.Red.ToArgb(), rendered.Border.BottomLine.Color.ToArgb());
			Assert.Equal(2.5, rendered.Border.LeftLine.Width);
		}

		[Fact]
		public void AHeaderRepeatedOnEveryPageComesFirstOnEachPage()
		{
			Document template = ReportFixture.SalesReport();
			((Header)template.ControlByName("header1")).RepeatEveryPage = true;

			Document result = ReportFixture.Render(template, 120);

			Assert.Equal(4, result.Pages.Count);
			foreach (Page page in result.Pages)
			{
				double header = page.Controls.Cast<ReportControl>().Single(c => c.Name == "hCustomer").Location.Y;
				double firstRow = page.Controls.Cast<ReportControl>().Where(c => c.Name == "dItem" || c.Name == "gName").Min(c => c.Location.Y);
				Assert.Equal(ReportFixture.Mm(20), header, 3);
				Assert.True(firstRow > header);
			}
		}

		[Fact]
		public void DoublePassKnowsThePageCountOnEveryPage()
		{
			Document template = ReportFixture.SalesReport();
			template.DoublePass = true;

			Document result = ReportFixture.Render(template, 120);

			Assert.Equal(4, result.Pages.Count);
			Assert.Equal(new[] { "Page 1 of 4" }, ReportFixture.Texts(result.Pages[0], "pageNo"));
			Assert.Equal(new[] { "Page 4 of 4" }, ReportFixture.Texts(result.Pages[3], "pageNo"));
		}

		[Fact]
		public void NewPageBeforeOnTheGroupHeaderStartsEachGroupOnItsOwnPage()
		{
			Document template = ReportFixture.SalesReport();
			((Header)template.ControlByName("groupHeader")).NewPageBefore = true;

			Document result = ReportFixture.Render(template, 9);

			// The first page keeps the data band's header; every group then starts a page.
			Assert.Equal(4, result.Pages.Count);
			Assert.Equal(new[] { "Customer" }, ReportFixture.Texts(result.Pages[0], "hCustomer"));
			Assert.Empty(ReportFixture.Texts(result.Pages[0], "gName"));
			Assert.Equal(new[] { "Customer: Acme" }, ReportFixture.Texts(result.Pages[1], "gName"));
			Assert.Equal(new[] { "Customer: Bolt" }, ReportFixture.Texts(result.Pages[2], "gName"));
			Assert.Equal(new[] { "Customer: Cargo" }, ReportFixture.Texts(result.Pages[3], "gName"));
			Assert.Equal(new[] { "Group total: 180" }, ReportFixture.Texts(result.Pages[3], "gTotal"));
		}

		[Fact]
		public void AnEmptyDataSourceRendersNoHeaderOrFooterOfTheBand()
		{
			Document result = ReportFixture.Render(ReportFixture.SalesReport(), 0);

			Page page = result.Pages[0];
			Assert.Equal(new[] { "Sales report" }, ReportFixture.Texts(page, "title"));
			Assert.Empty(ReportFixture.Texts(page, "hCustomer"));
			Assert.Empty(ReportFixture.Texts(page, "grand"));
		}

		[Fact]
		public void ADynamicPictureInAnInchLayoutStaysWithinItsBox()
		{
			string file = System.IO.Path.GetTempFileName();
			try
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(960, 960))
					bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
				Document template = ReportFixture.SalesReport();
				template.MetricUnit = GarteTo.Framework.Drawing.Unit.Inch;
				rensaFen.Reporting.AdvancedPicture logo = new rensaFen.Reporting.AdvancedPicture();
				logo.Name = "logo";
				logo.Size = new GarteTo.Framework.Drawing.Vector(ReportFixture.Mm(100), ReportFixture.Mm(8));
				logo.FullPath = file;
				((PageHeader)template.ControlByName("pageHeader1")).Controls.Add(logo);

				Page page = ReportFixture.Render(template, 3).Pages[0];

				rensaFen.Reporting.AdvancedPicture rendered = (rensaFen.Reporting.AdvancedPicture)page.Controls.Cast<ReportControl>().First(c => c.Name == "logo");
				Assert.True(rendered.GetImageSize().Height <= ReportFixture.Mm(8), "height " + rendered.GetImageSize().Height);
			}
			finally
			{
				System.IO.File.Delete(file);
			}
		}
	}
}
