using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer.RibbonUI;
using GarteTo.Reporting.Designer.RibbonUI.ContextTabs;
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

		private static GroupBase Group(GarteTo.Reporting.Designer.ReportDesigner designer, Type controlType, Type groupType)
		{
			foreach (object tool in designer.Tools)
				if (tool is ContextTabManager)
					foreach (GroupBase group in Field<Dictionary<Type, List<GroupBase>>>(tool, "_groups")[controlType])
						if (group.GetType() == groupType)
							return group;
			return null;
		}

		[Fact]
		public void ContextGroupsOfADataBandChangeItsColumnsAndDataAsOneUndoStepEach()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			DataBand band = (DataBand)detail.Parent;
			using (RibbonDesignerForm form = RibbonDesignerForm.CreateUnlicenseDesignerForm())
			{
				form.Show();
				GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
				designer.AttachDocument(string.Empty, doc);
				designer.Selection.Select(band);

				// Format > Columns: the count up-down writes ColumnsCount.
				GroupBase columns = Group(designer, typeof(DataBand), typeof(GroupColumns));
				Field<KryptonRibbonGroupNumericUpDown>(columns, "_udCount").Value = 3;
				Assert.Equal(3, band.ColumnsCount);

				// Format > Data: one editor per Data property; InstanceCount is an up-down.
				GroupBase data = Group(designer, typeof(DataBand), typeof(GroupDataSettings));
				KryptonRibbonGroupNumericUpDown instances = null;
				foreach (KryptonRibbonGroupItem editor in (IEnumerable)typeof(CategoryGroupBase).GetField("editors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(data))
					if (((PropertyDescriptor)editor.Tag).Name == "InstanceCount")
						instances = (KryptonRibbonGroupNumericUpDown)editor;
				instances.Value = 7;
				Assert.Equal(7, band.InstanceCount);

				// Selecting the band again shows its values without writing them.
				designer.Selection.Select(detail);
				designer.Selection.Select(band);
				Assert.Equal(3m, Field<KryptonRibbonGroupNumericUpDown>(columns, "_udCount").Value);
				Assert.Equal(7m, instances.Value);

				designer.Undo();
				Assert.Equal(0, band.InstanceCount);
				Assert.Equal(3, band.ColumnsCount);
				designer.Undo();
				Assert.Equal(0, band.ColumnsCount);
				Assert.False(designer.CanUndo);
				form.Close();
			}
		}

		[Fact]
		public void PageTabsShowThePagesAndADraggedTabMovesItsPageAsOneUndoStep()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			Page second = new Page();
			second.Name = "page2";
			doc.Pages.Add(second);
			using (RibbonDesignerForm form = RibbonDesignerForm.CreateUnlicenseDesignerForm())
			{
				form.Show();
				GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
				designer.AttachDocument(string.Empty, doc);
				GarteTo.Reporting.Designer.DesignerPageTabBase tabs = designer.DesignerPageTab;
				Assert.Equal(new string[] { "page1", "page2" }, tabs.Tabs);

				// A click on the second tab shows the second page.
				tabs.Index = 1;
				typeof(GarteTo.Reporting.Designer.DesignerPageTabBase).GetMethod("OnIndexChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabs, new object[] { tabs, EventArgs.Empty });
				Assert.Same(second, designer.CurrentPage);

				// The second tab dragged before the first: the pages swap, and one undo puts them back.
				typeof(GarteTo.Reporting.Designer.DesignerPageTabBase).GetMethod("OnOrderChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tabs, new object[] { tabs, new GarteTo.Reporting.Designer.PageOrderEventArgs(1, 0) });
				Assert.Same(second, doc.Pages[0]);
				Assert.Same(second, designer.CurrentPage);
				Assert.Equal(new string[] { "page2", "page1" }, tabs.Tabs);
				designer.Undo();
				Assert.Equal("page1", doc.Pages[0].Name);
				Assert.Equal("page2", doc.Pages[1].Name);
				Assert.Equal(new string[] { "page1", "page2" }, tabs.Tabs);
				Assert.False(designer.CanUndo);
				form.Close();
			}
		}

		[Fact]
		public void DesignTemplateOfASlotSavesTheRibbonEditBackIntoTheSlot()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			InlineReportSlot slot = new InlineReportSlot();
			slot.SaveReport(doc);
			string before = slot.DocumentStream;

			bool saved = false;
			bool modifiedAfterSave = true;
			Exception error = null;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					RibbonDesignerForm form = f as RibbonDesignerForm;
					if (form != null && !saved)
					{
						saved = true;
						try
						{
							// The slot's template is open: a text box goes into its detail and the
							// Save command (the application menu's Save) writes the template back.
							GarteTo.Reporting.Designer.ReportDesigner designer = form.Designer;
							designer.Selection.Select(designer.Document.ControlByName("detail1"));
							designer.InsertControl(typeof(TextBox));
							designer.Actions["Save"].ExecuteAction();
							modifiedAfterSave = designer.Modified;
						}
						catch (Exception e)
						{
							error = e;
						}
						form.BeginInvoke((MethodInvoker)form.Close);
					}
					else if (f.Text == "Report Designer")
						f.DialogResult = DialogResult.No;
				}
			};
			timer.Start();
			slot.DesignTemplate();
			timer.Dispose();

			Assert.True(saved);
			Assert.Null(error);
			Assert.False(modifiedAfterSave);
			Assert.NotEqual(before, slot.DocumentStream);
			Document reloaded = slot.LoadReport();
			Assert.NotNull(reloaded.ControlByName("textBox1"));
			Assert.Equal("detail1", ((ReportControl)reloaded.ControlByName("textBox1").Parent).Name);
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
			Exception error = null;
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
							try
							{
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
							}
							catch (Exception e)
							{
								error = e;
							}
							// Closed after this tick, so the timer can answer the designer's question.
							form.BeginInvoke((MethodInvoker)form.Close);
						}
						else if (f.Text == "Report Designer")
						{
							// The designer asks to save the changed report: "No" keeps the edit in
							// the viewer's document only.
							f.DialogResult = DialogResult.No;
						}
					}
				};
				timer.Start();
				viewer.ChangeReport();
				timer.Dispose();
			}

			Assert.Null(error);
			Assert.Same(doc, designed);
			Assert.Equal(new string[] { "Home", "Insert", "Layout", "View" }, tabs.ToArray());
			Assert.Equal("TextBox", context);
			Assert.Null(doc.ControlByName("textBox1"));
			Assert.Equal(0, detail.Controls.Count);
		}
	}
}
