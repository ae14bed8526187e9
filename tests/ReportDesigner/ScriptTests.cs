using System.Reflection;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer;
using Xunit;
using TextBox = GarteTo.Reporting.DOM.TextBox;

namespace Tests.ReportDesigner
{
	/// <summary>
	/// Script checking in the designer: the error list and the script editor.
	/// </summary>
	[Collection("gdiplus")]
	public class ScriptTests
	{
		[Fact]
		public void CheckScriptListsASyntaxErrorOfABindingAndTheEditorShowsItsScript()
		{
			Detail detail;
			Document doc = DesignerTests.Report(out detail);
			TextBox total = new TextBox();
			total.Name = "total";
			total.DataBindings.Add(new ReportDataBinding("Value", "1 + * 2"));
			detail.Controls.Add(total);
			using (DesignerForm form = new DesignerForm())
			{
				form.Show();
				form.Designer.AttachDocument(string.Empty, doc);

				Assert.False(form.Designer.CheckScript());
				Assert.True(form.Designer.CompilerResults.Errors.HasErrors);
				DesignerErrorList list = (DesignerErrorList)typeof(DesignerForm).GetField("designerErrorList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				ListBox errors = (ListBox)typeof(DesignerErrorList).GetField("errorListBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
				Assert.NotEmpty(errors.Items);
				// The entry names the failing binding, so a double-click can open its script.
				Assert.StartsWith("total.DataBindings['Value'].Expression line: 1", (string)errors.Items[0]);

				// Double-click: the script editor opens on the binding's expression; the user
				// corrects it.
				string shown = null;
				Timer answer = new Timer();
				answer.Interval = 200;
				answer.Tick += delegate
				{
					foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
					{
						ScriptEditorForm editor = open as ScriptEditorForm;
						if (editor == null)
							continue;
						answer.Stop();
						shown = editor.ScriptText;
						editor.ScriptText = "1 + 2";
						editor.DialogResult = DialogResult.OK;
					}
				};
				answer.Start();
				errors.SelectedIndex = 0;
				typeof(DesignerErrorList).GetMethod("errorListBox_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { errors, System.EventArgs.Empty });
				answer.Stop();

				Assert.Equal("1 + * 2", shown);
				Assert.Equal("1 + 2", total.DataBindings.FindBinding("Value").Expression);
				// The check compiles the changed script, not the one it compiled before.
				Assert.True(form.Designer.CheckScript());
				Assert.Null(form.Designer.CompilerResults);

				// The edit is one undo step.
				form.Designer.Undo();
				Assert.Equal("1 + * 2", total.DataBindings.FindBinding("Value").Expression);
			}
		}
	}
}
