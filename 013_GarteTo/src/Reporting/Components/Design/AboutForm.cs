namespace GarteTo.Reporting.Components.Design {
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GarteTo.Reporting.Designer;
	using GarteTo.Framework.Localization;

	class AboutForm : Form {

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label copyrightLabel;
		private System.Windows.Forms.Label productNameLabel;
		private System.Windows.Forms.Label verNumLabel;
		private LocalizationProvider lp;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The container owns the localization provider created in InitializeComponent, so
			// disposing it releases the provider with the form.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.button1 = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.copyrightLabel = new System.Windows.Forms.Label();
			this.productNameLabel = new System.Windows.Forms.Label();
			this.verNumLabel = new System.Windows.Forms.Label();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// button1
			//
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.button1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
			this.button1.Location = new System.Drawing.Point(113, 98);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			//
			// linkLabel1
			//
			this.linkLabel1.BackColor = System.Drawing.Color.White;
			this.lp.SetLocalization(this.linkLabel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
                    }));
			this.linkLabel1.Location = new System.Drawing.Point(14, 35);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(272, 26);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "www.layoutstudio.example";
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			//
			// productNameLabel
			//
			this.productNameLabel.BackColor = System.Drawing.Color.White;
			this.productNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.productNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lp.SetLocalization(this.productNameLabel, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
						}));
			this.productNameLabel.Location = new System.Drawing.Point(14, 14);
			this.productNameLabel.Name = "productNameLabel";
			this.productNameLabel.Size = new System.Drawing.Size(272, 19);
			this.productNameLabel.TabIndex = 4;
			this.productNameLabel.Text = "Product";
			this.productNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// $this
			//
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            }));
			this.AcceptButton = this.button1;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(370, 275);
			this.ControlBox = false;
			this.Controls.Add(this.productNameLabel);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Reporting.Designer.DesignerForm", "About", "Text", "About")}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.ResumeLayout(false);

		}
		#endregion

		public AboutForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These texts are assigned after InitializeComponent so they replace the placeholder
			// texts that the designer code sets.
			productNameLabel.Text = ProductName;
			verNumLabel.Text = "Version "+ReportingVersionManager.AssemblyVersion;
			copyrightLabel.Text = Copyright;
      // Localize runs last, after every text assignment above, so the bound caption wins over the
      // designer's "About".
      lp.Localize();
		}

		public static String Copyright {
			get {
				// The end year comes from parsing the build date string with DateTime.Parse, which
				// throws FormatException if that string does not parse in the current culture.
				return String.Format("(c) 2002-{0} GarteTo LLC",
					DateTime.Parse(ReportingVersionManager.AssemblyBuildDate).Year.ToString());
			}
		}

		public static String ProductName {
			get { 
			return "Layout Studio";
		}
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			String url = "";

			url = "http://www.layoutstudio.example/designer.html";
			// If the URL isn't empty, attempt to launch the link
			if (url != "") {
				// Process.Start with a URL hands it to the shell, which opens it with the default
				// handler for that scheme.
				Process.Start(url);
			}
		}
	}
}
