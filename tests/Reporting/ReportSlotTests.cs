using System.IO;
using GarteTo.Framework.Serialization;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using Xunit;

namespace Tests.Reporting
{
	public class ReportSlotTests
	{
		private static string Save(Document document)
		{
			StringWriter writer = new StringWriter();
			XSerializationManager.Write(document, writer);
			return writer.ToString();
		}

		/// <summary>
		/// The master layout: its own page header and footer around a Content band that takes
		/// the bands of the report naming it as MasterReport.
		/// </summary>
		private static Document Master()
		{
			Document master = new Document();
			master.Name = "Master";
			master.ScriptLanguage = ScriptLanguage.CSharp;
			Page page = new Page();
			page.Name = "masterPage";
			master.Pages.Add(page);
			page.Controls.Add(ReportFixture.Band<PageHeader>("masterHeader", 10, ReportFixture.Text("company", 10, 100, "ACME Ltd.")));
			page.Controls.Add(ReportFixture.Band<Content>("content1", 20));
			page.Controls.Add(ReportFixture.Band<PageFooter>("masterFooter", 10, ReportFixture.Text("masterPageNo", 10, 60, "=\"Page \" + PageNumber")));
			return master;
		}

		[Fact]
		public void InlineSlotOfAManagerRendersItsLayoutInsideTheMasterLayout()
		{
			Document layout = ReportFixture.SalesReport();
			// The content report brings only its data bands; the master gives the page bands.
			Page layoutPage = layout.Pages[0];
			layoutPage.Controls.Remove(layout.ControlByName("pageHeader1"));
			layoutPage.Controls.Remove(layout.ControlByName("pageFooter1"));
			layout.MasterReport = "Master";

			// As 016 prepares a report: the layouts travel as XML strings in inline slots.
			ReportManager manager = new ReportManager();
			manager.DataSources.Add("Orders", ReportFixture.Orders(120));
			InlineReportSlot masterSlot = new InlineReportSlot();
			masterSlot.ReportName = "Master";
			masterSlot.DocumentStream = Save(Master());
			manager.Reports.Add(masterSlot);
			InlineReportSlot slot = new InlineReportSlot();
			slot.DocumentStream = Save(layout);
			manager.Reports.AddRange(new ReportSlot[] { slot });

			Document result = slot.RenderDocument();

			Assert.Same(result, slot.Document);
			Assert.Equal(4, result.Pages.Count);
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(new[] { "ACME Ltd." }, ReportFixture.Texts(result.Pages[i], "company"));
				Assert.Equal(new[] { "Page " + (i + 1) }, ReportFixture.Texts(result.Pages[i], "masterPageNo"));
			}
			Assert.Equal(new[] { "Customer: Acme" }, ReportFixture.Texts(result.Pages[0], "gName"));
			Assert.Equal(new[] { "Grand total: 72600" }, ReportFixture.Texts(result.Pages[3], "grand"));
		}
	}
}
