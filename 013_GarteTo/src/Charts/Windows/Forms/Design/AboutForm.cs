using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarteTo.Framework.Localization;

namespace GarteTo.Charts.Windows.Forms.Design
{
	internal class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private GarteTo.Framework.Localization.LocalizationProvider lp;
		private System.Windows.Forms.Label verNumLabel;
		private System.Windows.Forms.Label productNameLabel;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.ComponentModel.IContainer components;

		public AboutForm()
		{
			InitializeComponent();

			// The labels are filled after InitializeComponent, so these values replace the
			// placeholder texts the designer code assigns.
			productNameLabel.Text = ProductName;
			verNumLabel.Text = "Version 4.0.3.8";
			copyrightLabel.Text = Copyright;
		}

		/// <summary>
		/// Disposing the container also releases the localization provider, because lp was created
		/// with it.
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.okButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.verNumLabel = new System.Windows.Forms.Label();
			this.productNameLabel = new System.Windows.Forms.Label();
			this.copyrightLabel = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.okButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.okButton.Location = new System.Drawing.Point(111, 97);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 22);
			this.okButton.TabIndex = 1;
			this.okButton.TabStop = false;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Ivory;
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.lp.SetLocalization(this.pictureBox1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(366, 278);
			this.pictureBox1.TabIndex = 8;
			this.pictureBox1.TabStop = false;
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// verNumLabel
			// 
			this.verNumLabel.BackColor = System.Drawing.Color.White;
			this.verNumLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.verNumLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lp.SetLocalization(this.verNumLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.verNumLabel.Location = new System.Drawing.Point(12, 30);
			this.verNumLabel.Name = "verNumLabel";
			this.verNumLabel.Size = new System.Drawing.Size(272, 19);
			this.verNumLabel.TabIndex = 12;
			this.verNumLabel.Text = "Version";
			this.verNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// productNameLabel
			// 
			this.productNameLabel.BackColor = System.Drawing.Color.White;
			this.productNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.productNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lp.SetLocalization(this.productNameLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.productNameLabel.Location = new System.Drawing.Point(12, 9);
			this.productNameLabel.Name = "productNameLabel";
			this.productNameLabel.Size = new System.Drawing.Size(272, 19);
			this.productNameLabel.TabIndex = 11;
			this.productNameLabel.Text = "Product";
			this.productNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.BackColor = System.Drawing.Color.White;
			this.copyrightLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.copyrightLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.copyrightLabel.Location = new System.Drawing.Point(12, 51);
			this.copyrightLabel.Name = "copyrightLabel";
			this.copyrightLabel.Size = new System.Drawing.Size(272, 14);
			this.copyrightLabel.TabIndex = 10;
			this.copyrightLabel.Text = "Copyright";
			this.copyrightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// linkLabel1
			// 
			this.linkLabel1.BackColor = System.Drawing.Color.White;
			this.lp.SetLocalization(this.linkLabel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.linkLabel1.Location = new System.Drawing.Point(12, 65);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(272, 26);
			this.linkLabel1.TabIndex = 9;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "www.garteto.com";
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// AboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Ivory;
			this.ClientSize = new System.Drawing.Size(366, 278);
			this.Controls.Add(this.verNumLabel);
			this.Controls.Add(this.productNameLabel);
			this.Controls.Add(this.copyrightLabel);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
				new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Windows.Forms.Design.AboutForm", "FormCaption", "Text", "About")}));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(372, 306);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(372, 306);
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public static string Copyright
		{
			get { return string.Format("(c) 2005-{0} GarteTo LLC", DateTime.Parse("2010-12-06").Year); }
		}
		public static string ProductName
		{
			get { return string.Format("Chart ModelKit"); }
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (!string.IsNullOrEmpty("http://www.garteto.com/?from=Chart"))
			{
				System.Diagnostics.Process.Start("http://www.garteto.com/?from=Chart");
			}
		}

		/// <summary>
		/// Load fires inside base.OnLoad, so this runs before lp.Localize in OnLoad.
		/// </summary>
		private void AboutForm_Load(object sender, System.EventArgs e)
		{
			this.Text = this.Text + ProductName;
		}

		/// <summary>
		/// The base is called first so Load handlers run, and then the localization bindings
		/// registered in InitializeComponent are applied.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lp.Localize();
		}
	}
}
