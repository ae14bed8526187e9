using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// The report designer form and its design surface (GarteTo.Reporting.Designer).
	/// </summary>
	[Collection("gdiplus")]
	public class DesignerTests
	{
		internal static Document Report(out Detail detail)
		{
			Document doc = new Document();
			doc.Name = "Sales";
			doc.ScriptLanguage = ScriptLanguage.CSharp;
			Page page = new Page();
			page.Name = "page1";
			doc.Pages.Add(page);
			DataBand band = new DataBand();
			band.Name = "dataBand1";
			page.Controls.Add(band);
			detail = new Detail();
			detail.Name = "detail1";
			detail.Size = new Vector(Unit.Convert(190, Unit.Millimeter, Unit.InternalUnit), Unit.Convert(20, Unit.Millimeter, Unit.InternalUnit));
			band.Controls.Add(detail);
			return doc;
		}

		private static void Mouse(GarteTo.Reporting.Designer.ReportDesigner designer, string kind, Point p)
		{
			MethodInfo handler = typeof(Control).GetMethod("OnMouse" + kind, BindingFlags.NonPublic | BindingFlags.Instance);
			handler.Invoke(designer, new object[] { new MouseEventArgs(MouseButtons.Left, kind == "Move" ? 0 : 1, p.X, p.Y, 0) });
		}

		/// <summary>A designer filling the form, shown at 1000x700, on the report with a 600x100 text box in its detail band.</summary>
		private static GarteTo.Reporting.Designer.ReportDesigner ShownWithTextBox(Form form, Document doc, Detail detail, out TextBox box)
		{
			form.Size = new Size(1000, 700);
			GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner();
			designer.Dock = DockStyle.Fill;
			form.Controls.Add(designer);
			form.Show();
			designer.AttachDocument(string.Empty, doc);
			designer.Selection.Select(detail);
			box = (TextBox)designer.InsertControl(typeof(TextBox));
			box.Size = new Vector(600, 100);
			return designer;
		}

		/// <summary>With the band selected, the user presses at p, moves a little, then to the end and lets go there.</summary>
		private static void Drag(GarteTo.Reporting.Designer.ReportDesigner designer, Detail detail, Point p, Point end)
		{
			designer.Selection.Select(detail);
			Mouse(designer, "Down", p);
			Mouse(designer, "Move", new Point(p.X + 2, p.Y));
			Mouse(designer, "Move", end);
			Mouse(designer, "Up", end);
		}

		[Fact]
		public void DesignerFormEditsATextBoxWithUndoAndSavesTheReportXml()
		{
			Detail detail;
			Document doc = Report(out detail);
			string file = Path.Combine(Path.GetTempPath(), "designer" + Guid.NewGuid().ToString("N") + ".xml");
			using (DesignerForm form = new DesignerForm())
			{
				form.Size = new Size(1000, 700);
				form.Show();
				GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
				designer.AttachDocument(string.Empty, doc);
				Assert.Same(doc.Pages[0], designer.Selection.Main);

				// Insert into the selected band: the text box gets a free name and is selected.
				designer.Selection.Select(detail);
				TextBox box = (TextBox)designer.InsertControl(typeof(TextBox));
				Assert.Equal("textBox1", box.Name);
				Assert.Same(detail, box.Parent);
				Assert.Same(box, designer.Selection.Main);
				box.Size = new Vector(600, 100);

				// Drag its middle 50 pixels right (the first move still over the box): it moves on
				// the grid, to the grid step nearest the distance dragged.
				RectangleF bounds = (RectangleF)designer.ViewController.ObjectBounds2Screen(box);
				Rectangle r = Rectangle.Round(bounds);
				Point p = new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
				Mouse(designer, "Down", p);
				Mouse(designer, "Move", new Point(p.X + 2, p.Y));
				Mouse(designer, "Move", new Point(p.X + 50, p.Y));
				Mouse(designer, "Up", new Point(p.X + 50, p.Y));
				double step = doc.GridStep;
				double moved = Math.Round(50 * box.Size.X / bounds.Width / step) * step;
				Assert.True(moved > 0);
				Assert.Equal(moved, box.Location.X, 3);
				Assert.Equal(0, box.Location.Y, 3);

				// Drag the bottom-right corner: it resizes, the location stays.
				r = Rectangle.Round((RectangleF)designer.ViewController.ObjectBounds2Screen(box));
				Mouse(designer, "Down", new Point(r.Right, r.Bottom));
				Mouse(designer, "Move", new Point(r.Right + 40, r.Bottom + 20));
				Mouse(designer, "Up", new Point(r.Right + 40, r.Bottom + 20));
				Assert.Equal(moved, box.Location.X, 3);
				Assert.True(box.Size.X > 600);
				Vector resized = box.Size;

				designer.Undo();
				Assert.Equal(new Vector(600, 100), box.Size);
				designer.Undo();
				Assert.Equal(0, box.Location.X, 3);
				designer.Redo();
				Assert.Equal(moved, box.Location.X, 3);
				designer.Redo();
				Assert.Equal(resized, box.Size);

				designer.SaveDocument(file);
				Assert.False(designer.Modified);
				designer.LoadDocument(file);
				TextBox loaded = (TextBox)designer.Document.ControlByName("textBox1");
				Assert.NotSame(box, loaded);
				Assert.Equal(box.Location.X, loaded.Location.X, 2);
				Assert.Equal(box.Size.X, loaded.Size.X, 2);
				Assert.Equal(box.Size.Y, loaded.Size.Y, 2);
				Assert.Equal("detail1", loaded.Parent.Name);
			}
			File.Delete(file);
		}

		[Fact]
		public void CommandStackUndoesOneGroupAsOneStepAndRedoIsLostAfterANewChange()
		{
			Detail detail;
			Document doc = Report(out detail);
			using (GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner())
			{
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(detail);
				TextBox a = (TextBox)designer.InsertControl(typeof(TextBox));
				designer.Selection.Select(detail);
				TextBox b = (TextBox)designer.InsertControl(typeof(TextBox));
				Assert.Equal("textBox2", b.Name);

				// Two property changes of the selection in one group: one undo step.
				designer.Selection.Select(new ReportControl[] { a, b });
				designer.BeginCommand();
				designer.SetSelectionPropertyValue("Text", typeof(string), "x");
				designer.SetSelectionPropertyValue("Visible", typeof(bool), false);
				designer.EndCommand();
				Assert.Equal("x", a.Text);
				Assert.False(b.Visible);
				ReportDesignerMerged(designer, "x");

				designer.Undo();
				Assert.Equal("", a.Text);
				Assert.True(a.Visible && b.Visible);
				Assert.True(designer.CanRedo);

				// Undoing the insert takes the control out of its band.
				designer.Undo();
				Assert.False(((System.Collections.IList)detail.Controls).Contains(b));
				designer.Redo();
				Assert.True(((System.Collections.IList)detail.Controls).Contains(b));

				// A new change drops what could be redone.
				designer.Selection.Select(a);
				designer.SetSelectionPropertyValue("Text", typeof(string), "y");
				Assert.False(designer.CanRedo);
				designer.Undo();
				designer.Undo();
				designer.Undo();
				Assert.Equal(0, detail.Controls.Count);
				Assert.False(designer.CanUndo);
			}
		}

		[Fact]
		public void AChangeMadeAfterUndoingPastTheSaveLeavesTheReportModified()
		{
			Detail detail;
			Document doc = Report(out detail);
			string file = Path.Combine(Path.GetTempPath(), "designer" + Guid.NewGuid().ToString("N") + ".xml");
			using (GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner())
			{
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(detail);
				designer.InsertControl(typeof(TextBox));
				designer.SetSelectionPropertyValue("Text", typeof(string), "saved");
				designer.SaveDocument(file);
				Assert.False(designer.Modified);

				// The saved change is undone and another one takes its place: the report now
				// differs from the file, so closing it must ask to save.
				designer.Undo();
				designer.SetSelectionPropertyValue("Text", typeof(string), "other");
				Assert.True(designer.Modified);
			}
			File.Delete(file);
		}

		[Fact]
		public void WholePageZoomWorksAfterTheAddedPageShownIsUndone()
		{
			Detail detail;
			Document doc = Report(out detail);
			using (GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner())
			{
				designer.AttachDocument(string.Empty, doc);
				designer.Actions["AddPage"].ExecuteAction();
				designer.Undo();
				Assert.Equal(1, doc.Pages.Count);

				designer.Actions["WholePage"].ExecuteAction();
				Assert.Equal(GarteTo.Reporting.View.ZoomMode.WholePage, designer.Zoom.Mode);
			}
		}

		[Fact]
		public void WithTheRulersShownThePageMovesPastThemAndTheMouseStillDragsTheControlUnderIt()
		{
			Detail detail;
			Document doc = Report(out detail);
			using (Form form = new Form())
			{
				TextBox box;
				GarteTo.Reporting.Designer.ReportDesigner designer = ShownWithTextBox(form, doc, detail, out box);
				designer.Actions["ShowRulers"].ExecuteAction();
				Assert.True(designer.ShowRulers);
				Assert.True(designer.Actions["ShowRulers"].Checked);

				// The view's bounds start after the 20-pixel rulers: the pointer is there.
				RectangleF bounds = (RectangleF)designer.ViewController.ObjectBounds2Screen(box);
				Point p = new Point(20 + (int)(bounds.X + bounds.Width / 2), 20 + (int)(bounds.Y + bounds.Height / 2));
				Drag(designer, detail, p, new Point(p.X + 50, p.Y));
				Assert.Same(box, designer.Selection.Main);
				Assert.True(box.Location.X > 0);
				Assert.Equal(0, box.Location.Y, 3);
			}
		}

		[Fact]
		public void ASelectModeMadeForAControlTypeStillDragsTheControlUnderTheMouse()
		{
			Detail detail;
			Document doc = Report(out detail);
			using (Form form = new Form())
			{
				TextBox box;
				GarteTo.Reporting.Designer.ReportDesigner designer = ShownWithTextBox(form, doc, detail, out box);
				designer.MouseMode = new SelectMouseMode(typeof(TextBox));

				// A move of more than ten pixels restarts the cycling through stacked controls.
				RectangleF bounds = (RectangleF)designer.ViewController.ObjectBounds2Screen(box);
				Point p = new Point((int)(bounds.X + bounds.Width / 2), (int)(bounds.Y + bounds.Height / 2));
				Drag(designer, detail, p, new Point(p.X + 50, p.Y));
				Assert.Same(box, designer.Selection.Main);
				Assert.True(box.Location.X > 0);
			}
		}

		[Fact]
		public void AControlDraggedOffThePageIsReleasedThereInItsOwnBand()
		{
			Detail detail;
			Document doc = Report(out detail);
			using (Form form = new Form())
			{
				TextBox box;
				GarteTo.Reporting.Designer.ReportDesigner designer = ShownWithTextBox(form, doc, detail, out box);

				// The pointer is released above the page, where no control lies.
				RectangleF page = (RectangleF)designer.ViewController.ObjectBounds2Screen(doc.Pages[0]);
				RectangleF bounds = (RectangleF)designer.ViewController.ObjectBounds2Screen(box);
				Point p = new Point((int)(bounds.X + bounds.Width / 2), (int)(bounds.Y + bounds.Height / 2));
				Point off = new Point(p.X, (int)page.Top - 10);
				Drag(designer, detail, p, off);
				Assert.Same(box, designer.Selection.Main);
				Assert.Same(detail, box.Parent);
			}
		}

		[Fact]
		public void AnRtfFileThatCannotBeReadLeavesTheFormattedTextAsItWas()
		{
			Detail detail;
			Document doc = Report(out detail);
			string file = Path.Combine(Path.GetTempPath(), "locked" + Guid.NewGuid().ToString("N") + ".rtf");
			File.WriteAllText(file, @"{\rtf1\ansi Other}");
			bool messageShown = false;
			// The user: picks the file in the open dialog and closes the error message.
			System.Threading.Thread user = new System.Threading.Thread(delegate ()
			{
				Form dialog = Tests.Reporting.ViewerExportTests.WaitForForm(f => f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic) != null && Tests.Reporting.ViewerExportTests.Field(f.GetType(), f, "owner") is FileDialog);
				FileDialog fileDialog = (FileDialog)Tests.Reporting.ViewerExportTests.Field(dialog.GetType(), dialog, "owner");
				dialog.Invoke((MethodInvoker)delegate
				{
					((ComboBox)Tests.Reporting.ViewerExportTests.Field(typeof(FileDialog), fileDialog, "fileNameComboBox")).Text = file;
					((Button)Tests.Reporting.ViewerExportTests.Field(typeof(FileDialog), fileDialog, "openSaveButton")).PerformClick();
				});
				Form message = Tests.Reporting.ViewerExportTests.WaitForForm(f => f.GetType().Name == "MessageBoxForm");
				messageShown = message != null;
				message.Invoke((MethodInvoker)message.Close);
			});
			using (GarteTo.Reporting.Designer.ReportDesigner designer = new GarteTo.Reporting.Designer.ReportDesigner())
			using (FormattedTextEditorForm editor = new FormattedTextEditorForm(designer))
			using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(detail);
				editor.Show();
				editor.FormattedText = "Hello <b>world</b>";
				user.Start();
				ToolStripButton open = (ToolStripButton)typeof(FormattedTextEditorForm).GetField("openRtfToolStripButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
				open.PerformClick();
				user.Join();
				Assert.True(messageShown);
				Assert.Equal("Hello <b>world</b>", editor.FormattedText);
			}
			File.Delete(file);
		}

		private static void ReportDesignerMerged(GarteTo.Reporting.Designer.ReportDesigner designer, string text)
		{
			// Both selected boxes show the same text: the merged value is it.
			GarteTo.Reporting.Designer.ReportDesigner.MergablePropertyValue value = designer.GetSelectionMergablePropertyValue("", "Text", typeof(string));
			Assert.False(value.IsEmpty);
			Assert.False(value.IsSingle);
			Assert.Equal(text, value.Value);
		}
	}
}
