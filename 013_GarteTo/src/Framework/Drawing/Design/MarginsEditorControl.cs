/*
 * Edits a Margins value through four spinners, one per side, laid out around a central panel.
 * Margins are stored in Unit.InternalUnit but shown in the selected Unit, so every write to a
 * spinner goes through ToUnit and every read goes through FromUnit. Setting Margins or Unit
 * refreshes the spinners through UpdateView. A user edit in any spinner rebuilds the whole Margins
 * from all four values. The startUpdate flag keeps these two directions from feeding back into
 * each other.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using GarteTo.Framework.Drawing;

namespace GarteTo.Framework.Drawing.Design
{
	/// <summary>
	/// Represents the base class for the <see cref="Margins"/> values editing control.
	/// </summary>
    [ToolboxItem(false), System.Runtime.InteropServices.ComVisible(true)]
	public class MarginsEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// While true, NumericUpDown_ValueChanged ignores spinner changes, so values written by
		/// code are not read back as user edits.
		/// </summary>
		private bool startUpdate;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="MarginsEditorControl"/> class.
		/// </summary>
		public MarginsEditorControl()
		{
			InitializeComponent();
		}

		private Margins margins = Margins.Empty;
		/// <summary>
		/// <see cref="Margins"/> that is being edited.
		/// </summary>
		public Margins Margins
		{
			get { return margins; }
			set
			{
				if (margins != value)
				{
					margins = value;
					UpdateView();
				}
			}
		}

		private Unit unit = Unit.InternalUnit;
		/// <summary>
		/// Unit of measurement used for editing the value of <see cref="Margins"/>.
		/// </summary>
		public Unit Unit
		{
			get { return unit; }
			set
			{
				if (unit != value)
				{
					unit = value;
					// Raised before SetStep because changing Maximum or DecimalPlaces can alter a
					// spinner's Value and fire ValueChanged; UpdateView clears it afterwards.
					startUpdate = true;
					SetStep();
					UpdateView();
				}
			}
		}

		private void SetStep()
		{
			// The step is two pixels expressed in the edit unit, rounded to its first significant
			// decimal place. Example: if one pixel converts to 0.1, newStep is 0.2, Log10 gives
			// -0.7, which rounds to -1, so zeroCount is 1, the step is 0.2, Maximum is 200 and one
			// decimal place is shown. For Pixel itself the step is 2, with no decimals and a
			// Maximum of 2000.
			decimal newStep = (decimal)(double)Unit.Convert(1d, Unit.Pixel, Unit) * 2;
			int zeroCount = (int)System.Math.Round(System.Math.Log10((double)(double)newStep));
			zeroCount = zeroCount >= 0 ? 0 : -zeroCount;
			newStep = System.Math.Round(newStep, zeroCount);
			decimal max = newStep * 1000;

			NumericUpDown[] ctrls = new NumericUpDown[]{leftNumericUpDown, rightNumericUpDown, topNumericUpDown, bottomNumericUpDown};
			foreach (NumericUpDown ctrl in ctrls)
			{
				ctrl.Increment = newStep;
				ctrl.Maximum = max;
				ctrl.DecimalPlaces = zeroCount;
			}
		}

		/// <summary>
		/// Updates the control contents.
		/// </summary>
		private void UpdateView()
		{
			// All four spinners are written under the flag so that no partial set of values is
			// turned into Margins; finally clears the flag even when a Value outside the spinner's
			// range throws.
			startUpdate = true;
			try
			{
				leftNumericUpDown.Value = ToUnit(Margins.Left);
				rightNumericUpDown.Value = ToUnit(Margins.Right);
				topNumericUpDown.Value = ToUnit(Margins.Top);
				bottomNumericUpDown.Value = ToUnit(Margins.Bottom);
			}
			finally
			{
				startUpdate = false;
			}
		}

		private decimal ToUnit(double value)
		{
            // Converts a stored value from InternalUnit to the edit unit, passing through double
            // because the spinners hold decimals.
            return (decimal)(double)Drawing.Unit.Convert(value, Drawing.Unit.InternalUnit, Unit);
        }

		private double FromUnit(decimal value)
		{
            return Drawing.Unit.Convert((double)(double)value, Unit, GarteTo.Framework.Drawing.Unit.InternalUnit);
		}

		/// <summary>
		/// Shared by all four spinners. Setting Margins from here calls UpdateView, which rewrites
		/// the spinners under the flag, so this handler does not run again.
		/// </summary>
		private void NumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!startUpdate)
			{
				// Arguments are passed in the order top, bottom, left, right.
				Margins = new Margins(
					FromUnit(topNumericUpDown.Value),
					FromUnit(bottomNumericUpDown.Value),
					FromUnit(leftNumericUpDown.Value),
					FromUnit(rightNumericUpDown.Value));
			}
		}

		/// <summary>
		/// See <see cref="Control.Dispose"/>.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bottomNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.leftNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.topNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.rightNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.drawPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.bottomNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.leftNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.topNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rightNumericUpDown)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomNumericUpDown
			// 
			this.bottomNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.bottomNumericUpDown.DecimalPlaces = 1;
			this.bottomNumericUpDown.Increment = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.bottomNumericUpDown.Location = new System.Drawing.Point(69, 62);
			this.bottomNumericUpDown.Maximum = new System.Decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.bottomNumericUpDown.Name = "bottomNumericUpDown";
			this.bottomNumericUpDown.Size = new System.Drawing.Size(60, 20);
			this.bottomNumericUpDown.TabIndex = 3;
			this.bottomNumericUpDown.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// leftNumericUpDown
			// 
			this.leftNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.leftNumericUpDown.DecimalPlaces = 1;
			this.leftNumericUpDown.Increment = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.leftNumericUpDown.Location = new System.Drawing.Point(3, 32);
			this.leftNumericUpDown.Maximum = new System.Decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.leftNumericUpDown.Name = "leftNumericUpDown";
			this.leftNumericUpDown.Size = new System.Drawing.Size(60, 20);
			this.leftNumericUpDown.TabIndex = 0;
			this.leftNumericUpDown.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// topNumericUpDown
			// 
			this.topNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.topNumericUpDown.DecimalPlaces = 1;
			this.topNumericUpDown.Increment = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.topNumericUpDown.Location = new System.Drawing.Point(69, 3);
			this.topNumericUpDown.Maximum = new System.Decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.topNumericUpDown.Name = "topNumericUpDown";
			this.topNumericUpDown.Size = new System.Drawing.Size(60, 20);
			this.topNumericUpDown.TabIndex = 1;
			this.topNumericUpDown.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// rightNumericUpDown
			// 
			this.rightNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.rightNumericUpDown.DecimalPlaces = 1;
			this.rightNumericUpDown.Increment = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.rightNumericUpDown.Location = new System.Drawing.Point(135, 32);
			this.rightNumericUpDown.Maximum = new System.Decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.rightNumericUpDown.Name = "rightNumericUpDown";
			this.rightNumericUpDown.Size = new System.Drawing.Size(60, 20);
			this.rightNumericUpDown.TabIndex = 2;
			this.rightNumericUpDown.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.rightNumericUpDown, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.leftNumericUpDown, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.topNumericUpDown, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.bottomNumericUpDown, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.drawPanel, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(198, 85);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// drawPanel
			// 
			this.drawPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.drawPanel.Location = new System.Drawing.Point(69, 29);
			this.drawPanel.Name = "drawPanel";
			this.drawPanel.Size = new System.Drawing.Size(60, 27);
			this.drawPanel.TabIndex = 4;
			// 
			// MarginsEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "MarginsEditorControl";
			this.Size = new System.Drawing.Size(198, 85);
			((System.ComponentModel.ISupportInitialize)(this.bottomNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.leftNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.topNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rightNumericUpDown)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        private NumericUpDown bottomNumericUpDown;
        private NumericUpDown leftNumericUpDown;
        private NumericUpDown topNumericUpDown;
        private NumericUpDown rightNumericUpDown;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		/// <summary>
		/// Center cell of the layout, between the four spinners.
		/// </summary>
		private Panel drawPanel;
    }
}
