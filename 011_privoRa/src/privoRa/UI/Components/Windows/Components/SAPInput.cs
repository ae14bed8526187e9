/*
 * Combines a label, a one-pixel lead line and a text box into one input row. The public properties
 * pass straight through to the label and the text box. Focus given to the control is handed on to
 * the text box, so callers can treat the row as a single field.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SwissAddonFramework.UI.Components.Windows
{
    public class SAPInput : UserControl
    {
        #region Fields

        public String LabelText
        {
            get { return this.sapLabel.Text; }
            set { this.sapLabel.Text = value; }
        }

        public String TextBoxText
        {
            get { return this.sapTextBox.Text; }
            set { this.sapTextBox.Text = value; }
        }

        public Boolean TextBoxEnabled
        {
            get { return this.sapTextBox.Enabled; }
            set { this.sapTextBox.Enabled = value; }
        }

        #endregion

        #region Components

        private System.ComponentModel.IContainer components;
        private SAPLabel sapLabel;
        private SAPTextBoxLeadLine sapTextBoxLeadLine;
        private SAPTextBox sapTextBox;

        #endregion

        #region Constructor(s)

        public SAPInput()
        {
            InitializeComponent();
            this.GotFocus += new EventHandler(SAPInput_GotFocus);
            // Copies the control's TabIndex once, at construction; later changes to it are not
            // passed on.
            this.sapTextBox.TabIndex = this.TabIndex;
        }

        #endregion

        #region Event handling
        /// <summary>
        /// The user control holds no editable content itself, so focus is handed on to the inner
        /// text box.
        /// </summary>
        private void SAPInput_GotFocus(object sender, EventArgs e)
        {
            this.sapTextBox.Focus();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sapTextBox = new SAPTextBox();
            this.sapTextBoxLeadLine = new SAPTextBoxLeadLine(this.components);
            this.sapLabel = new SAPLabel();
            this.SuspendLayout();
            // 
            // sapTextBox
            // 
            this.sapTextBox.BackColor = System.Drawing.Color.White;
            this.sapTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sapTextBox.Font = new System.Drawing.Font("Tahoma", 8F);
            this.sapTextBox.ForeColor = System.Drawing.Color.Black;
            this.sapTextBox.Location = new System.Drawing.Point(72, 1);
            this.sapTextBox.Name = "sapTextBox";
            this.sapTextBox.Size = new System.Drawing.Size(137, 13);
            this.sapTextBox.TabIndex = 2;
            // 
            // sapTextBoxLeadLine
            // 
            this.sapTextBoxLeadLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(247)))));
            this.sapTextBoxLeadLine.Location = new System.Drawing.Point(2, 13);
            this.sapTextBoxLeadLine.Name = "sapTextBoxLeadLine";
            this.sapTextBoxLeadLine.Size = new System.Drawing.Size(70, 1);
            this.sapTextBoxLeadLine.TabIndex = 1;
            // 
            // sapLabel
            // 
            this.sapLabel.AutoSize = true;
            this.sapLabel.Font = new System.Drawing.Font("Tahoma", 8F);
            this.sapLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(77)))), ((int)(((byte)(74)))));
            this.sapLabel.Location = new System.Drawing.Point(-1, 1);
            this.sapLabel.Name = "sapLabel";
            this.sapLabel.Size = new System.Drawing.Size(55, 13);
            this.sapLabel.TabIndex = 0;
            this.sapLabel.Text = "sapLabel1";
            // 
            // SAPInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sapTextBox);
            this.Controls.Add(this.sapTextBoxLeadLine);
            this.Controls.Add(this.sapLabel);
            this.Name = "SAPInput";
            this.Size = new System.Drawing.Size(210, 15);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        /// <summary>
        /// Exposes the inner text box for settings the pass-through properties don't cover, such as
        /// SupportChooseFromList.
        /// </summary>
        public SAPTextBox SapTextBox
        {
            get { return sapTextBox; }
        }
    }
}
