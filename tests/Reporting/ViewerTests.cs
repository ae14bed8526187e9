using System.Windows.Forms;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.View;
using Xunit;

namespace Tests.Reporting
{
	public class ViewerTests
	{
		internal static ReportViewer FindViewer(Control control)
		{
			if (control is ReportViewer)
				return (ReportViewer)control;
			foreach (Control child in control.Controls)
			{
				ReportViewer viewer = FindViewer(child);
				if (viewer != null)
					return viewer;
			}
			return null;
		}

		[Fact]
		public void PreviewFormShowsTheRenderedDocumentAndTurnsItsPages()
		{
			ReportGenerator generator = ReportFixture.Generator(ReportFixture.SalesReport(), 120);
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);

			using (PreviewForm form = new PreviewForm(generator))
			{
				form.Show();
				Application.DoEvents();
				ReportViewer viewer = FindViewer(form);

				Assert.Same(generator.Document, viewer.Document);
				Assert.Equal(0, viewer.PageIndex);
				viewer.NextPage();
				Application.DoEvents();
				Assert.Equal(1, viewer.PageIndex);
				viewer.LastPage();
				Assert.Equal(3, viewer.PageIndex);
				viewer.FirstPage();
				Assert.Equal(0, viewer.PageIndex);
				form.Close();
			}
		}
	}
}
