using GarteTo.Framework.Localization;
namespace GarteTo.Reporting.Components.Design
{
    partial class ObjectPointerCollectionEditorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.dataBindingsListGroupBox = new System.Windows.Forms.GroupBox();
            this.nameListBox = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.editButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.lp = new LocalizationProvider(components);
            this.dataBindingsListGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataBindingsListGroupBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.dataBindingsListGroupBox, 4);
            this.dataBindingsListGroupBox.Controls.Add(this.nameListBox);
            this.dataBindingsListGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.dataBindingsListGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            new LocalizationBind("Reporting.Components.Design.ObjectPointerCollectionEditorForm", "DataBindingsList", "Text", "Data bindings list")}));
            this.dataBindingsListGroupBox.Location = new System.Drawing.Point(3, 3);
            this.dataBindingsListGroupBox.Name = "dataBindingsListGroupBox";
            this.dataBindingsListGroupBox.Size = new System.Drawing.Size(616, 458);
            this.dataBindingsListGroupBox.TabIndex = 0;
            this.dataBindingsListGroupBox.TabStop = false;
            this.dataBindingsListGroupBox.Text = "Data bindings list";
            // 
            // nameListBox
            // 
            this.nameListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nameListBox.FormattingEnabled = true;
            this.lp.SetLocalization(this.nameListBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            }));
            this.nameListBox.Location = new System.Drawing.Point(3, 16);
            this.nameListBox.Margin = new System.Windows.Forms.Padding(8, 3, 8, 3);
            this.nameListBox.Name = "nameListBox";
            this.nameListBox.Size = new System.Drawing.Size(610, 433);
            this.nameListBox.TabIndex = 0;
            this.nameListBox.SelectedIndexChanged += new System.EventHandler(this.nameListBox_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.editButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.addButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.dataBindingsListGroupBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.deleteButton, 2, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            }));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(622, 496);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // editButton
            // 
            this.editButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top 
               | System.Windows.Forms.AnchorStyles.Bottom));
            this.editButton.AutoSize = true;
            this.editButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lp.SetLocalization(this.editButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            new LocalizationBind("Common.Dialogs", "Edit", "Text", "&Edit")}));
            this.editButton.Location = new System.Drawing.Point(87, 467);
            this.editButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.editButton.MinimumSize = new System.Drawing.Size(75, 22);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(75, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "&Edit";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top 
               | System.Windows.Forms.AnchorStyles.Bottom));
            this.addButton.AutoSize = true;
            this.addButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lp.SetLocalization(this.addButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            new LocalizationBind("Common.Dialogs", "Add", "Text", "&Add")}));
            this.addButton.Location = new System.Drawing.Point(6, 467);
            this.addButton.Margin = new System.Windows.Forms.Padding(6, 3, 3, 6);
            this.addButton.MinimumSize = new System.Drawing.Size(75, 22);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "&Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles.Top 
               | System.Windows.Forms.AnchorStyles.Bottom));
            this.deleteButton.AutoSize = true;
            this.deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lp.SetLocalization(this.deleteButton, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            new LocalizationBind("Common.Dialogs", "Delete", "Text", "&Delete")}));
            this.deleteButton.Location = new System.Drawing.Point(168, 467);
            this.deleteButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.deleteButton.MinimumSize = new System.Drawing.Size(75, 22);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 3;
            this.deleteButton.Text = "&Delete";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // lp
            // 
            this.lp.SetLocalization(lp, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            }));
            // 
            // ObjectPointerCollectionEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
            }));
            this.Name = "ObjectPointerCollectionEditorControl";
            this.Size = new System.Drawing.Size(622, 496);
            this.dataBindingsListGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox dataBindingsListGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private LocalizationProvider lp;
        private System.Windows.Forms.ListBox nameListBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Button deleteButton;
    }
}
