using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer.RibbonUI;
using GarteTo.Reporting.View;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// The ribbon designer (GarteTo.Reporting.Designer.RibbonUI) as the viewer opens it.
	/// </summary>
	[Collection("gdiplus")]
	public class RibbonDesignerTests
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void ViewerEditReportOpensTheRibbonDesignerOnItsDocumentAndKeepsTheRibbonEdit()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			TextBox box = new TextBox();
			box.Name = "textBox1";
			box.Size = new Vector(600, 100);
			detail.Controls.Add(box);

			List<string> tabs = new List<string>();
			string context = null;
			Document designed = null;
			using (Form host = new Form())
			{
				ReportViewer viewer = new ReportViewer();
				viewer.Dock = DockStyle.Fill;
				host.Controls.Add(viewer);
				host.Show();
				InlineReportSlot slot = new InlineReportSlot();
				slot.Document = doc;
				viewer.Source = slot;

				Timer timer = new Timer();
				timer.Interval = 200;
				bool edited = false;
				timer.Tick += delegate
				{
					foreach (Form f in new ArrayList(Application.OpenForms))
					{
						RibbonDesignerForm form = f as RibbonDesignerForm;
						if (form != null && !edited)
						{
							edited = true;
							KryptonRibbon ribbon = Field<KryptonRibbon>(form, "_ribbon");
							foreach (KryptonRibbonTab tab in ribbon.RibbonTabs)
								if (string.IsNullOrEmpty(tab.ContextName))
									tabs.Add(tab.Text);
							designed = form.Designer.Document;
							// Selecting the text box shows its colored "Format" context.
							form.Designer.Selection.Select(box);
							context = ribbon.SelectedContext;
							// The Home tab's Delete button runs the designer's DeleteObjects command.
							Field<KryptonRibbonGroupButton>(form, "_rgBtnDelete").PerformClick();
							// Closed after this tick, so the timer can answer the designer's question.
							form.BeginInvoke((MethodInvoker)form.Close);
						}
						else if (f.Text == "Report Designer")
						{
							// The designer asks to save the changed report: "No" keeps the edit in
							// the viewer's document only.
							timer.Stop();
							f.DialogResult = DialogResult.No;
						}
					}
				};
				timer.Start();
				viewer.ChangeReport();
				timer.Dispose();
			}

			Assert.Same(doc, designed);
			Assert.Equal(new string[] { "Home", "Insert", "Layout", "View" }, tabs.ToArray());
			Assert.Equal("TextBox", context);
			Assert.Null(doc.ControlByName("textBox1"));
			Assert.Equal(0, detail.Controls.Count);
		}
	}
}
