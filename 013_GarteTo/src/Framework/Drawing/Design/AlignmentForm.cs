/*
 * A dialog that lets the user pick a System.Drawing.ContentAlignment with an embedded
 * AlignmentControl. A caller sets ContentAlignment before showing the form and reads it back
 * afterwards. The OK and Cancel buttons carry DialogResult values, so when the form is shown
 * modally, clicking either one closes it with that result.
 */
#region Using directives

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Framework;

#endregion

namespace GarteTo.Framework.Drawing.Design
{
	public class AlignmentForm : System.Windows.Forms.Form
	{
    #region Поля
    private System.ComponentModel.IContainer components;
    private AlignmentControl alignmentControl;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private GarteTo.Framework.Localization.LocalizationProvider lp;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    #endregion

    #region Constructor
    public AlignmentForm()
		{
			InitializeComponent();
		}
    #endregion

    #region Свойства
    /// <summary>
    /// This property keeps no value of its own and passes reads and writes to the alignment
    /// control. The result is whatever the control holds when the dialog closes, and it starts as
    /// MiddleCenter.
    /// </summary>
    public System.Drawing.ContentAlignment ContentAlignment
    {
      get { return this.alignmentControl.ContentAlignment;}
      set { this.alignmentControl.ContentAlignment = value;}
    }
    #endregion

    #region Методы
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The container owns the localization provider, which was created with it, so the provider
      // is released only on explicit disposal.
      if ( disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignmentForm));
        this.alignmentControl = new GarteTo.Framework.Drawing.Design.AlignmentControl();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.cancelButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // alignmentControl
        // 
        this.alignmentControl.AutoSize = true;
        this.alignmentControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.alignmentControl.BackColor = System.Drawing.SystemColors.Control;
        this.tableLayoutPanel1.SetColumnSpan(this.alignmentControl, 2);
        this.alignmentControl.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
        this.alignmentControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lp.SetLocalization(this.alignmentControl, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        this.alignmentControl.Location = new System.Drawing.Point(3, 3);
        this.alignmentControl.MinimumSize = new System.Drawing.Size(210, 100);
        this.alignmentControl.Name = "alignmentControl";
        this.alignmentControl.Size = new System.Drawing.Size(210, 100);
        this.alignmentControl.TabIndex = 0;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanel1.ColumnCount = 3;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.alignmentControl, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.cancelButton, 2, 1);
        this.tableLayoutPanel1.Controls.Add(this.okButton, 1, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 3;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(217, 147);
        this.tableLayoutPanel1.TabIndex = 0;
        // 
        // cancelButton
        // 
        this.cancelButton.AutoSize = true;
        this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.lp.SetLocalization(this.cancelButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        this.cancelButton.Location = new System.Drawing.Point(139, 109);
        this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        this.cancelButton.MinimumSize = new System.Drawing.Size(75, 22);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 2;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        // 
        // okButton
        // 
        this.okButton.AutoSize = true;
        this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.lp.SetLocalization(this.okButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        this.okButton.Location = new System.Drawing.Point(58, 109);
        this.okButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
        this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 1;
        this.okButton.Text = "OK";
        this.okButton.UseVisualStyleBackColor = true;
        // 
        // lp
        // 
        this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        // 
        // AlignmentForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(217, 147);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
        this.Name = "AlignmentForm";
        this.Text = "Alignment Editor";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
  }
}
