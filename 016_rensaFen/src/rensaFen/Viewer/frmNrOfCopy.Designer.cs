namespace rensaFen.Viewer {
    partial class frmNrOfCopy {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lblCopies = new System.Windows.Forms.Label();
            this.btnOk = new SwissAddonFramework.UI.Components.Windows.SAPButton(this.components);
            this.txtCopies = new SwissAddonFramework.UI.Components.Windows.SAPTextBox();
            this.SuspendLayout();
            // 
            // lblCopies
            // 
            this.lblCopies.AutoSize = true;
            this.lblCopies.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopies.Location = new System.Drawing.Point(3, 9);
            this.lblCopies.Name = "lblCopies";
            this.lblCopies.Size = new System.Drawing.Size(51, 20);
            this.lblCopies.TabIndex = 3;
            this.lblCopies.Text = "label1";
            this.lblCopies.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.btnOk.Location = new System.Drawing.Point(189, 85);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 32);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // txtCopies
            // 
            this.txtCopies.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCopies.BackColor = System.Drawing.Color.White;
            this.txtCopies.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCopies.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCopies.ForeColor = System.Drawing.Color.Black;
            this.txtCopies.Location = new System.Drawing.Point(392, 10);
            this.txtCopies.Name = "txtCopies";
            this.txtCopies.Size = new System.Drawing.Size(60, 19);
            this.txtCopies.SupportChooseFromList = false;
            this.txtCopies.TabIndex = 5;
            this.txtCopies.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // frmNrOfCopy
            // 
            this.Controls.Add(this.txtCopies);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblCopies);
            this.Name = "frmNrOfCopy";
            this.Size = new System.Drawing.Size(455, 120);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCopies;
        private SwissAddonFramework.UI.Components.Windows.SAPButton btnOk;
        private SwissAddonFramework.UI.Components.Windows.SAPTextBox txtCopies;
    }
}
