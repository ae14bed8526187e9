/*
 * Warning dialog that cannot be closed until a countdown ends. Becoming visible starts a
 * one-second timer. Each tick lowers the remaining seconds and shows them on the button. At zero,
 * the timer stops and Continue is enabled. Until then, the Closing handler cancels every close
 * attempt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Licensing
{
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class WarningForm : System.Windows.Forms.Form
	{
		private const string SalesEmail = "sales@vendor.example";

		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Button continueButton;
		private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Seconds left before closing is allowed. Starting at 5, the button unlocks after five
		/// ticks.
		/// </summary>
		private int restTime = 5;

		public WarningForm(string productName)
		{						
			InitializeComponent();

			this.Text = "Alvolia Software license" + (!string.IsNullOrEmpty(productName) ? " for " + productName : "");

			// The contact sentence is added only when the constant is non-empty.
			string add = string.IsNullOrEmpty(SalesEmail) ? "" : string.Format(" To do that, please contact at {0}", SalesEmail);
			textBox1.Text = "The program has detected that you are possibly using one and the same license key on more than one computer. In order to use this program on this computer, you should acquire an additional license." + add;
		}

		protected override void Dispose( bool disposing )
		{			
			if (disposing && components != null)				
				components.Dispose();			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.continueButton = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.continueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.continueButton.AutoSize = true;
			this.continueButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.continueButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.continueButton.Enabled = false;
			this.continueButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.continueButton.Location = new System.Drawing.Point(8, 122);
			this.continueButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
			this.continueButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.continueButton.Name = "continueButton";
			this.continueButton.Size = new System.Drawing.Size(75, 22);
			this.continueButton.TabIndex = 1;
			this.continueButton.Text = "Continue";
			this.continueButton.Click += new System.EventHandler(this.button1_Click);
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.textBox1.Location = new System.Drawing.Point(8, 8);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(422, 104);
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = "\r\n";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(440, 152);
			this.ControlBox = false;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(continueButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WarningForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Warning Form";
			this.VisibleChanged += new System.EventHandler(this.WarningForm_VisibleChanged);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WarningForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
 
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			restTime--;
			continueButton.Text = "Continue (" + restTime.ToString() + ")";

			if (restTime == 0)
			{
				timer1.Enabled = false;
				continueButton.Enabled = true;
			}
		}

		private void WarningForm_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible) 
				timer1.Enabled = true;
		}

		private void WarningForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled while any countdown remains, whichever way the close was
			// requested.
			e.Cancel = !(restTime == 0);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
