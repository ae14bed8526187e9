using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.View;
using Xunit;

namespace Tests.Reporting
{
	/// <summary>The viewer's export: the formats it offers and the file of the chosen one.</summary>
	public class ViewerExportTests
	{
		/// <summary>The open form that satisfies the test (the dialogs open on their own threads), within 30 s.</summary>
		internal static Form WaitForForm(Func<Form, bool> test)
		{
			for (int i = 0; i < 150; i++)
			{
				Thread.Sleep(200);
				try
				{
					Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(test);
					if (form != null)
						return form;
				}
				catch (InvalidOperationException)
				{
				}
			}
			return null;
		}

		internal static object Field(Type type, object target, string name)
		{
			return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		[Fact]
		public void ViewerOffersTheRegisteredFormatsAndWritesTheChosenImage()
		{
			ReportGenerator generator = ReportFixture.Generator(ReportFixture.SalesReport(), 9);
			generator.Document = generator.RenderDocument((GarteTo.Reporting.Rendering.IRenderSite)null);
			string file = Path.Combine(Path.GetTempPath(), "viewerexport" + Guid.NewGuid().ToString("N") + ".png");
			string filter = null;
			// The user: picks PNG in the save dialog, types the file name, saves and takes the export options.
			Thread user = new Thread(delegate ()
			{
				Form dialog = WaitForForm(f => f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic) != null && Field(f.GetType(), f, "owner") is FileDialog);
				if (dialog == null)
				{
					// No save dialog: the viewer's message is closed and the test fails below.
					Form message = WaitForForm(f => f.Modal);
					message.Invoke((MethodInvoker)message.Close);
					return;
				}
				FileDialog fileDialog = (FileDialog)Field(dialog.GetType(), dialog, "owner");
				dialog.Invoke((MethodInvoker)delegate
				{
					filter = fileDialog.Filter;
					((ComboBox)Field(typeof(FileDialog), fileDialog, "fileTypeComboBox")).SelectedIndex = filter.Split('|').ToList().IndexOf("*.png") / 2;
					((ComboBox)Field(typeof(FileDialog), fileDialog, "fileNameComboBox")).Text = file;
					((Button)Field(typeof(FileDialog), fileDialog, "openSaveButton")).PerformClick();
				});
				Form options = WaitForForm(f => f.Modal && f.AcceptButton != null);
				options.Invoke((MethodInvoker)delegate { options.AcceptButton.PerformClick(); });
			});
			using (PreviewForm form = new PreviewForm(generator))
			{
				form.Show();
				Application.DoEvents();
				user.Start();
				ViewerTests.FindViewer(form).ExportReport();
				user.Join();
				form.Close();
			}

			Assert.NotNull(filter);
			foreach (string format in new[] { "*.pdf", "*.rtf", "*.xls", "*.png", "*.jpg", "*.gif", "*.bmp", "*.tif" })
				Assert.Contains("(" + format, filter);
			using (Bitmap image = new Bitmap(file))
				Assert.True(image.Width > 500);
			File.Delete(file);
		}
	}
}
