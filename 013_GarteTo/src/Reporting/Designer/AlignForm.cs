/*
 * A dialog for aligning the selected report controls. The user picks horizontal and vertical
 * alignment and a reference area in AlignControl, and Apply moves the controls between one
 * BeginCommand/EndCommand pair. Apply computes the target rectangles through Aligner, records a
 * property-change command for each control, assigns the new bounds and refreshes the view. A close
 * by the user only hides the form, so its settings persist between uses.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;


namespace GarteTo.Reporting.Designer
{
	/// <summary>
	/// Represents the form for aligning report controls.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="AlignForm"/> class represents the form that can be used to align
	/// report controls in the report designer. It contains <see cref="AlignControl"/> control.</para>
	/// </remarks>
	public class AlignForm : Form
	{
		private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private AlignControl alignControl;
        private Button applyButton;
        private Button closeButton;
        private Framework.Localization.LocalizationProvider lp;
		/// <summary>
		/// The designer supplies the selection, the current page, command bracketing and the view
		/// refresh that Apply uses.
		/// </summary>
		ReportDesigner designer;

		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources;
		/// false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns the localization provider created in InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignForm));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.alignControl = new AlignControl();
            this.applyButton = new Button();
            this.closeButton = new Button();
            this.lp = new Framework.Localization.LocalizationProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.alignControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.applyButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.closeButton, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                }));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(455, 225);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // alignControl
            // 
            this.alignControl.AutoSize = true;
            this.alignControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this.alignControl, 2);
            this.alignControl.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.alignControl, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                }));
            this.alignControl.Location = new System.Drawing.Point(3, 3);
            this.alignControl.Name = "alignControl";
            this.alignControl.Size = new System.Drawing.Size(449, 188);
            this.alignControl.TabIndex = 0;
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.applyButton.AutoSize = true;
            this.applyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.applyButton.DialogResult = DialogResult.OK;
            this.lp.SetLocalization(this.applyButton, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                    new Framework.Localization.LocalizationBind("Common.Dialogs", "Apply", "Text", "Apply")}));
            this.applyButton.Location = new System.Drawing.Point(296, 197);
            this.applyButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
            this.applyButton.MinimumSize = new System.Drawing.Size(75, 22);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 1;
            this.applyButton.Text = "OK";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)));
            this.closeButton.AutoSize = true;
            this.closeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.lp.SetLocalization(this.closeButton, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                    new Framework.Localization.LocalizationBind("Common.Dialogs", "Close", "Text", "&Close")}));
            this.closeButton.Location = new System.Drawing.Point(377, 197);
            this.closeButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.closeButton.MinimumSize = new System.Drawing.Size(75, 22);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "&Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                }));
            this.AcceptButton = this.applyButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(455, 225);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.lp.SetLocalization(this, new Framework.Localization.LocalizationBindCollection(this.lp, new Framework.Localization.LocalizationBind[] {
                    new Framework.Localization.LocalizationBind("Reporting.Designer.AlignForm", "Align", "Text", "Align")}));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlignForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Align";
            this.FormClosing += new FormClosingEventHandler(this.AlignForm_FormClosing);
            this.KeyDown += new KeyEventHandler(this.AlignForm_KeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            this.KeyPreview = true;
        }
        #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="AlignForm"/> class.
		/// </summary>
		/// <param name="designer">The report designer.</param>
		public AlignForm(ReportDesigner designer)
		{
			this.designer = designer;
			InitializeComponent();
		}

		void Apply()
		{
			// With an empty selection nothing happens and no command is opened.
			if (!designer.Selection.IsEmpty)
			{
				// BeginCommand and EndCommand bracket all the per-control commands added below.
				designer.BeginCommand();
				ReportControlCollection controls = new ReportControlCollection();
				// Band mode aligns only the main selection, while Page mode and the selection mode
				// use the full selection.
				if (alignControl.AlignBoundKind == AlignBoundKind.Band)
				{
					controls = designer.Selection.MainSelection;
				}
				else
				{
					controls = designer.Selection.Selection;
				}
				VectorRectangle[] items = new VectorRectangle[controls.Count];
				for (int i = 0; i < controls.Count; i++)
				{
					items[i] = controls[i].PageBounds;
				}

				VectorRectangle boundsRect;
				switch (alignControl.AlignBoundKind)
				{
					case AlignBoundKind.Band:
						// In Band mode the reference area is the bounds of the main control's
						// parent, or the page's internal rectangle when the main item is itself a
						// page.
						if (!(designer.Selection.Main is Page))
						{
							boundsRect = (designer.Selection.Main.Parent as ReportControl).PageBounds;
						}
						else
						{
							boundsRect = designer.CurrentPage.GetInternalRectangle();
						}
						break;

					case AlignBoundKind.Page:
						boundsRect = designer.CurrentPage.GetInternalRectangle();
						break;

					default:
						// Any other kind aligns within the combined bounds of the selection.
						boundsRect = designer.Selection.SelectionBounds;
						break;
				}

				VectorRectangle[] result = Aligner.Align(items, alignControl.HAlign, alignControl.VAlign, boundsRect);

				for (int i = 0 ; i < result.Length; i++)
				{
					// The command is created before the assignment because its last argument reads
					// the current, pre-alignment bounds. Each result[i] is paired with controls[i]
					// by index.
					designer.AddCommand(new GarteTo.Reporting.CommandModel.ChangePropertyCommand(controls[i], "PageBounds", result[i], controls[i].PageBounds));
					controls[i].PageBounds = result[i];
				}

				designer.EndCommand();
				// The view is repainted after the command has been closed.
				designer.UpdateView();
			}
		}

		private void applyButton_Click(object sender, EventArgs e)
		{
			Apply();
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			// Hiding keeps this instance and its alignment settings for the next use.
			Hide();
		}

		/// <summary>
		/// When the user closes the form, closing is cancelled and the form is only hidden, so the same
		/// instance and its alignment settings are reused the next time.
		/// </summary>
		private void AlignForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
		}

		/// <summary>
		/// Overrides the <see cref="Form.OnLoad"/> method.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Localize runs after the base load, so the bound texts replace the defaults set in
			// InitializeComponent.
			lp.Localize();
		}

		private void AlignForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == (Keys.LButton | Keys.MButton | Keys.Back | Keys.Control))
			{
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
