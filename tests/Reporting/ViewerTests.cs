using System.Reflection;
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

		[Fact]
		public void DraggingTheVerticalThumbToTheBottomShowsTheLastPage()
		{
			ReportGenerator generator = ReportFixture.Generator(ReportFixture.SalesReport(), 120);
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);

			using (PreviewForm form = new PreviewForm(generator))
			{
				form.Show();
				Application.DoEvents();
				ReportViewer viewer = FindViewer(form);
				// One page at a time, each fitted whole: the bar's positions are the page numbers.
				viewer.ViewMode = ViewMode.SinglePage;
				viewer.Zoom = new Zoom(ZoomMode.WholePage);
				Application.DoEvents();
				VScrollBar bar = (VScrollBar)typeof(ReportViewer).GetField("vScrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);

				// The thumb dragged down to its end raises Scroll with the bar's last position.
				int end = bar.Maximum - bar.LargeChange + 1;
				typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, bar.Value, end, ScrollOrientation.VerticalScroll) });
				Application.DoEvents();
				Assert.Equal(3, viewer.PageIndex);
				form.Close();
			}
		}
	}
}
