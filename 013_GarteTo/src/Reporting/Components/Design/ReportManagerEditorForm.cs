/*
 * Dialog for editing a report manager's reports and data sources on two tabs. Assigning Manager
 * loads both editors, and every change to the data source list is copied into the report editor so
 * reports work against the current sources. After the dialog closes, the caller reads the edited
 * collections, deletions and change flags through the pass-through properties. Window settings and
 * the selected tab are restored on load and saved on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

using GarteTo.Framework.Localization;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Components.Design
{
    /// <exclude />
	internal partial class ReportManagerEditorForm : Form
	{
		private ReportManager manager;

		public ReportManagerEditorForm()
		{
			InitializeComponent();
			objectPointerCollectionEditorControl1.ValueChanged += objectPointerCollectionEditorControl1_ValueChanged;
		}

		public ReportManagerEditorForm(ReportManager manager) : this() {
			Manager = manager;
			// Seeds the report editor with the data sources the Manager setter just loaded; later
			// edits reach it through ValueChanged.
			reportSlotCollectionEditorControl1.Objects = objectPointerCollectionEditorControl1.Objects;
		}
               
		private void objectPointerCollectionEditorControl1_ValueChanged(object sender, EventArgs e) {
			reportSlotCollectionEditorControl1.Objects = objectPointerCollectionEditorControl1.Objects;
		}

		public ReportSlotCollection ReportCollection
		{
			get { return reportSlotCollectionEditorControl1.ReportCollection; }
		}

		public IDesignerHost Host
		{
			set
			{
				reportSlotCollectionEditorControl1.Host = value;
				objectPointerCollectionEditorControl1.Host = value;
			}
		}
		
		public ReportManager Manager
		{
			get { return manager; }
			set
			{
				// manager starts null, so assigning null again does nothing; any different value
				// goes to UpdateControls, which reads its DataSources.
				if (manager != value)
				{
					manager = value;
					UpdateControls(manager);
				}
			}
		}
		
		public IReferenceService ReferenceService
		{
			set { objectPointerCollectionEditorControl1.Reference = value; }
		}

		public ObjectPointerCollection Objects
		{
			get { return objectPointerCollectionEditorControl1.Objects; }
		}

		public List<ReportSlot> DeleteReports
		{
			get { return reportSlotCollectionEditorControl1.DeleteReports; }
		}
		
		public bool IsObjectPointerCollectionChange
		{
			get { return objectPointerCollectionEditorControl1.IsObjectPointerCollectionChange; }
		}

		public bool IsReportSlotCollectionChange {
			get { return reportSlotCollectionEditorControl1.IsReportSlotCollectionChange; }
		}

		private void UpdateControls(ReportManager manager)
		{
			reportSlotCollectionEditorControl1.Manager = manager;
			objectPointerCollectionEditorControl1.Objects = manager.DataSources;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Both buttons carry a DialogResult set in InitializeComponent, so the caller tells OK
			// from Cancel by that value; these handlers only close.
			Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			UserSettingsManager.SaveSettings(this);
			UserSettingsManager.SaveParam(this, tabControl1.SelectedIndex);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lp.Localize();
			UserSettingsManager.LoadSettings(this);
			tabControl1.SelectedIndex = UserSettingsManager.LoadParam(this);
		}

		private void ReportManagerEditorForm_KeyDown(object sender, KeyEventArgs e) {
			// These flags combine to Enter with Control, so Ctrl+Enter accepts the dialog like OK;
			// KeyPreview lets the form see the key before the focused control does.
			if (e.KeyData == (Keys.LButton | Keys.MButton | Keys.Back |	Keys.Control)) {
				DialogResult = DialogResult.OK;
			}
		}				
	}
}
