/*
 * Runs a modal dialog that edits a scale colorizer as one of three modes: none, a single color, or
 * a list of color sections. Assigning Colorizer builds a fresh preview instrument, copies the
 * given colorizer's color or sections into new objects on that preview, and shows it in widget1;
 * the getter returns that copy, and the value passed in is never written to. In sections mode each
 * section is a Separator: a Slider with a Needle on the preview scale, tied to a ColorSection in
 * the copied colorizer, so dragging a needle changes that section's portion. MouseMove records the
 * pointer so that Click and DoubleClick can find the needle under it. UpdateActions runs after
 * each change to set the radio buttons and to enable or disable the buttons and menu items.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Model;

namespace GarteTo.Instrumentation.Model.Drawing.Design
{
	internal class ColorizerEditorForm : Form
	{
		#region UI controls
		private Button okButton;
		private Button cancelButton;
		private Button deleteButton;
		private Button colorEditButton;
		private Button addButton;
		private ColorDialog colorDialog1;
		private ContextMenu contextMenu;
		private MenuItem deleteMenuItem;
		private MenuItem editMenuItem;
		private RadioButton noneColorizerRadioButton;
		private RadioButton singleColorColorizerRadioButton;
		private RadioButton sectionColorizerRadioButton;
		private MenuItem addMenuItem;
		private LocalizationProvider lp;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanel2;
		private TableLayoutPanel tableLayoutPanel3;
		private GarteTo.Instrumentation.Windows.Forms.Widget.UnlicenseWidget widget1;
		private TableLayoutPanel tableLayoutPanel4;
		private System.ComponentModel.IContainer components;

		#endregion UI controls
		#region Protected members

		/// <summary>
		/// Keeps one ColorSection and its on-scale Slider in step: Portion is a fraction and the
		/// slider value is that fraction times 100, so portion 0.25 gives Slider.Value 25.
		/// </summary>
		private class Separator
		{
			public readonly Needle Needle;
			public readonly Slider Slider;
			public readonly ColorSection ColorSection;

			private bool isSelected;

			public Separator(Color color, double portion)
			{
				Slider = new Slider();
				Slider.Value = portion * 100;
				// nameNumber is static, so it is shared by all separators of all forms and keeps
				// counting across Colorizer resets; the slider and its needle get the same number.
				Slider.Name = "Separator" + (++nameNumber);

				Needle = new Needle();
				Needle.Name = "Pointer" + nameNumber;
				Needle.StartWidth = 0;
				// Sets the end point binding and end width before Recalculate, so the needle is
				// first drawn in its unselected shape.
				IsSelected = false;
				Needle.Expressions.Add(new ExpressionBinding("StartPoint", "r(50)"));
				Needle.Recalculate();

				Needle.Fill = new SolidFill(color);
				Needle.Stroke = new SimpleStroke(LineStyle.Solid, Color.Black, 3);
				Slider.Elements.Add(Needle);

				Slider.ValueChanged += new PropertyEventHandler(Slider_ValueChanged);

				ColorSection = new ColorSection(color, portion);
			}

			public Color Color
			{
				get { return ColorSection.Color; }
				set
				{
					Needle.Fill = new SolidFill(value);
					ColorSection.Color = value;
				}
			}
			public double Portion
			{
				get { return ColorSection.Portion; }
				set
				{
					ColorSection.Portion = value;
					Slider.Value = value * 100;
				}
			}
			/// <summary>
			/// Selection is shown only by needle shape: a selected needle ends at r(180) with end
			/// width 50, and an unselected one ends at r(150) with end width 30.
			/// </summary>
			public bool IsSelected
			{
				get { return isSelected; }
				set
				{
					isSelected = value;
					if (value)
					{
						Needle.Expressions.Add(new ExpressionBinding("EndPoint", "r(180)"));
						Needle.EndWidth = 50;
					}
					else
					{
						Needle.Expressions.Add(new ExpressionBinding("EndPoint", "r(150)"));
						Needle.EndWidth = 30;
					}
				}
			}

			/// <summary>
			/// Runs when the user drags the needle; Slider.Value 40 becomes portion 0.4.
			/// </summary>
			private void Slider_ValueChanged(object sender, PropertyEventArgs args)
			{
				ColorSection.Portion = Slider.Value / 100;
			}
			static int nameNumber;
		}

		/// <summary>
		/// Change this through CurrentSeparator so that the old needle is deselected and the new
		/// one highlighted.
		/// </summary>
		private Separator currentSeparator;

		private Scale scale;
		private ArrayList separators = new ArrayList();

		/// <summary>
		/// Last pointer position over widget1; Click and DoubleClick receive plain EventArgs with
		/// no coordinates, so they hit-test at this point.
		/// </summary>
		private int x;
		private int y;

		#endregion Protected members
		#region Public members
		public ColorizerEditorForm()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.addButton = new System.Windows.Forms.Button();
			this.colorEditButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.editMenuItem = new System.Windows.Forms.MenuItem();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.singleColorColorizerRadioButton = new System.Windows.Forms.RadioButton();
			this.noneColorizerRadioButton = new System.Windows.Forms.RadioButton();
			this.sectionColorizerRadioButton = new System.Windows.Forms.RadioButton();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.widget1 = new GarteTo.Instrumentation.Windows.Forms.Widget.UnlicenseWidget();
			this.tableLayoutPanel3.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.cancelButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Cancel", "Text", "Cancel") }));
			this.cancelButton.Location = new System.Drawing.Point(87, 6);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.cancelButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 22);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.AutoSize = true;
			this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.okButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "OK", "Text", "OK") }));
			this.okButton.Location = new System.Drawing.Point(3, 6);
			this.okButton.Margin = new System.Windows.Forms.Padding(3, 6, 6, 3);
			this.okButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 22);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 2;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.Controls.Add(this.addButton, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.colorEditButton, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.deleteButton, 0, 1);
			this.lp.SetLocalization(this.tableLayoutPanel3, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel3.Location = new System.Drawing.Point(557, 33);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 4;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(81, 84);
			this.tableLayoutPanel3.TabIndex = 11;
			// 
			// addButton
			// 
			this.addButton.AutoSize = true;
			this.addButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.addButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.addButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Add", "Text", "&Add") }));
			this.addButton.Location = new System.Drawing.Point(3, 3);
			this.addButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(75, 22);
			this.addButton.TabIndex = 0;
			this.addButton.Text = "Add";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// colorEditButton
			// 
			this.colorEditButton.AutoSize = true;
			this.colorEditButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.colorEditButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.colorEditButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.colorEditButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "EditColor", "Text", "Edit color") }));
			this.colorEditButton.Location = new System.Drawing.Point(3, 59);
			this.colorEditButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.colorEditButton.Name = "colorEditButton";
			this.colorEditButton.Size = new System.Drawing.Size(75, 22);
			this.colorEditButton.TabIndex = 2;
			this.colorEditButton.Text = "Edit color";
			this.colorEditButton.Click += new System.EventHandler(this.colorEditButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.AutoSize = true;
			this.deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.deleteButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Delete", "Text", "&Delete") }));
			this.deleteButton.Location = new System.Drawing.Point(3, 31);
			this.deleteButton.MinimumSize = new System.Drawing.Size(75, 22);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(75, 22);
			this.deleteButton.TabIndex = 1;
			this.deleteButton.Text = "&Delete";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// contextMenu
			// 
			this.lp.SetLocalization(this.contextMenu, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.editMenuItem});
			// 
			// addMenuItem
			// 
			this.addMenuItem.Index = 0;
			this.lp.SetLocalization(this.addMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Add", "Text", "&Add") }));
			this.addMenuItem.Text = "Add";
			this.addMenuItem.Click += new System.EventHandler(this.addButton_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Index = 1;
			this.lp.SetLocalization(this.deleteMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Common.Dialogs", "Delete", "Text", "&Delete") }));
			this.deleteMenuItem.Text = "&Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Index = 2;
			this.lp.SetLocalization(this.editMenuItem, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "EditColor", "Text", "Edit color") }));
			this.editMenuItem.Text = "Edit color";
			this.editMenuItem.Click += new System.EventHandler(this.colorEditButton_Click);
			// 
			// colorDialog1
			// 
			this.lp.SetLocalization(this.colorDialog1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.ColumnCount = 5;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 66.66666F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel2.Controls.Add(this.singleColorColorizerRadioButton, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.noneColorizerRadioButton, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.sectionColorizerRadioButton, 2, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel2, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(548, 24);
			this.tableLayoutPanel2.TabIndex = 8;
			// 
			// singleColorColorizerRadioButton
			// 
			this.singleColorColorizerRadioButton.AutoSize = true;
			this.singleColorColorizerRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.singleColorColorizerRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "SingleColorColorizer", "Text", "Single color colorizer") }));
			this.singleColorColorizerRadioButton.Location = new System.Drawing.Point(108, 3);
			this.singleColorColorizerRadioButton.Name = "singleColorColorizerRadioButton";
			this.singleColorColorizerRadioButton.Size = new System.Drawing.Size(128, 18);
			this.singleColorColorizerRadioButton.TabIndex = 1;
			this.singleColorColorizerRadioButton.Text = "Single color colorizer";
			// 
			// noneColorizerRadioButton
			// 
			this.noneColorizerRadioButton.AutoSize = true;
			this.noneColorizerRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.noneColorizerRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "NoneColorizer", "Text", "None colorizer") }));
			this.noneColorizerRadioButton.Location = new System.Drawing.Point(3, 3);
			this.noneColorizerRadioButton.Name = "noneColorizerRadioButton";
			this.noneColorizerRadioButton.Size = new System.Drawing.Size(99, 18);
			this.noneColorizerRadioButton.TabIndex = 0;
			this.noneColorizerRadioButton.Text = "None colorizer";
			this.noneColorizerRadioButton.UseCompatibleTextRendering = true;
			// 
			// sectionColorizerRadioButton
			// 
			this.sectionColorizerRadioButton.AutoSize = true;
			this.sectionColorizerRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lp.SetLocalization(this.sectionColorizerRadioButton, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "SectionColorizer", "Text", "Section colorizer") }));
			this.sectionColorizerRadioButton.Location = new System.Drawing.Point(242, 3);
			this.sectionColorizerRadioButton.Name = "sectionColorizerRadioButton";
			this.sectionColorizerRadioButton.Size = new System.Drawing.Size(109, 18);
			this.sectionColorizerRadioButton.TabIndex = 2;
			this.sectionColorizerRadioButton.Text = "Section colorizer";
			// 
			// lp
			// 
			this.lp.SetLocalization(this.lp, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(641, 229);
			this.tableLayoutPanel1.TabIndex = 10;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.widget1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.panel1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.panel1.Location = new System.Drawing.Point(3, 33);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(548, 153);
			this.panel1.TabIndex = 11;
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.AutoSize = true;
			this.tableLayoutPanel4.ColumnCount = 3;
			this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel4, 2);
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel4.Controls.Add(this.okButton, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.cancelButton, 1, 0);
			this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lp.SetLocalization(this.tableLayoutPanel4, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 192);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 1;
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel4.Size = new System.Drawing.Size(635, 34);
			this.tableLayoutPanel4.TabIndex = 0;
			// 
			// widget1
			// 
			this.widget1.Cursor = System.Windows.Forms.Cursors.Default;
			this.widget1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.widget1.InstrumentationStream = "";
			this.lp.SetLocalization(this.widget1, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]));
			this.widget1.Location = new System.Drawing.Point(0, 0);
			this.widget1.Name = "widget1";
			this.widget1.Size = new System.Drawing.Size(548, 153);
			this.widget1.TabIndex = 0;
			this.widget1.TabStop = false;
			this.widget1.DoubleClick += new System.EventHandler(this.widget1_DoubleClick);
			this.widget1.Click += new System.EventHandler(this.widget1_Click);
			this.widget1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.widget1_MouseMove);
			// 
			// ColorizerEditorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(641, 229);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.lp.SetLocalization(this, new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] { new GarteTo.Framework.Localization.LocalizationBind("Instrumentation.Model.Drawing.Design.ColorizerEditorForm", "FormCaption", "Text", "Colorizer editor") }));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(500, 200);
			this.Name = "ColorizerEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Colorizer editor";
			this.Activated += new System.EventHandler(this.ColorizerEditorForm_Activated);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public Colorizer Colorizer
		{
			get
			{
				// Returns null before the setter has run once, because scale is still null.
				return scale == null ? null : scale.Colorizer;
			}
			set
			{
				currentSeparator = null;
				separators.Clear();

				// Each assignment makes a new scale, so sliders and sections from the previous
				// colorizer are dropped with it.
				scale = CreateScale();

				widget1.Instrument = null; // уведомление виджета о необходимости сброса кэша
				widget1.Instrument = scale.Instrument;

				if (value is SectionsColorizer)
				{
					SectionsColorizer colorizer = new SectionsColorizer();
					// Must come before the loop, because AddSeparator casts scale.Colorizer to
					// SectionsColorizer and adds each section to it.
					scale.Colorizer = colorizer;

					SectionsColorizer original = value as SectionsColorizer;
					foreach (ColorSection section in original.ColorSections)
						AddSeparator(section.Color, section.Portion);
				}
				else if (value is SingleColorColorizer)
				{
					SingleColorColorizer colorizer = new SingleColorColorizer();
					colorizer.Color = (value as SingleColorColorizer).Color;

					scale.Colorizer = colorizer;
				}
				else
				{
					scale.Colorizer = null;
				}

				widget1.Instrument = null; // уведомление виджета о необходимости сброса кэша
				widget1.Instrument = scale.Instrument;

				UpdateActions();
				widget1.Instrument.Recalculate();
				widget1.Refresh();
			}

		}
		/// <summary>
		/// Called once from OnLoad; a second call would attach every handler twice.
		/// </summary>
		private void SetEventRadioButtonClick()
		{
			sectionColorizerRadioButton.Click += new EventHandler(ColorizerRadioButton_Click);
			noneColorizerRadioButton.Click += new EventHandler(ColorizerRadioButton_Click);
			singleColorColorizerRadioButton.Click += new EventHandler(ColorizerRadioButton_Click);
		}
		#endregion Public members
		#region Private members

		private Separator CurrentSeparator
		{
			get { return currentSeparator; }
			set
			{
				if (currentSeparator != null)
					currentSeparator.IsSelected = false;

				currentSeparator = value;

				if (currentSeparator != null)
					currentSeparator.IsSelected = true;
			}
		}
		/// <summary>
		/// Builds a horizontal guide from x 50 to x 1350 at y 125 inside a raised frame whose size
		/// and center are bound to the instrument size; callers reach the instrument through
		/// scale.Instrument.
		/// </summary>
		private Scale CreateScale()
		{
			// гайд
			Guide guide = new Guide();
			guide.StartPoint = new Vector(50, 125);
			guide.EndPoint = new Vector(1350, 125);
			guide.GuideDirection = GuideDirection.LeftToRight;
			guide.Margins = new Margins(0.0, 0.0, 50, 50);
			guide.Name = "Guide1";

			// шкала
			Scale scale = new Scale();
			scale.Name = "Scale1";
			scale.Colorizer = null;

			// деления и надписи
			Ticks ticks = new Ticks();
			ticks.Distance = -15;
			ticks.Length = 50;
			ticks.SubLength = 25;
			ticks.SubTicksPosition = SubTicksPosition.Far;
			ticks.SubDivisions = 10;

			ScaleLabels scaleLabels = new ScaleLabels();
			scaleLabels.Distance = -50;
			scaleLabels.TextRotationMode = TextRotationMode.Screen;
			scaleLabels.Font = new FontDescriptor("Arial", 8);

			// прибор
			Instrument instrument = new Instrument();
			instrument.Name = "Instrument";

			Frame frame = new Frame();
			frame.BevelStyle = BevelStyle.Raised;
			ExpressionBinding b0 = new ExpressionBinding("Size", "Instrument.Size");
			ExpressionBinding b1 = new ExpressionBinding("Center", "Instrument.Size / 2");
			frame.Expressions.Add(b0);
			frame.Expressions.Add(b1);

			instrument.Elements.Add(frame);

			guide.Elements.Add(scale);
			scale.Elements.Add(ticks);
			scale.Elements.Add(scaleLabels);
			instrument.Elements.Add(guide);

			return scale;
		}

		/// <summary>
		/// Adds a black separator at portion 0 and refreshes the enabled actions.
		/// </summary>
		private void AddSeparator()
		{
			AddSeparator(Color.Black, 0);
			UpdateActions();
		}
		/// <summary>
		/// Requires scale.Colorizer to be a SectionsColorizer; otherwise the cast gives null and
		/// the add throws. The new separator becomes the current one.
		/// </summary>
		private void AddSeparator(Color color, double portion)
		{
			CurrentSeparator = new Separator(color, portion);

			// отдельное хранение разделителей в фомрате, пригодном для таблицы, пока будет использоваться только в этой форме
			separators.Add(CurrentSeparator);

			// разделитель как элемент модели
			scale.Elements.Add(CurrentSeparator.Slider);

			// раскраска сразу записывается в сюжетный объект. это фактическая инфоормация, которую можно будет получить в окне свойств.
			(scale.Colorizer as SectionsColorizer).ColorSections.Add(CurrentSeparator.ColorSection);

			widget1.Instrument.Recalculate();
			widget1.Invalidate();
		}

		/// <summary>
		/// After removal the last separator in the list becomes current; with three separators,
		/// deleting the first selects the third. With no current separator only the actions are
		/// refreshed.
		/// </summary>
		private void DeleteSeparator()
		{
			if (CurrentSeparator != null)
			{
				separators.Remove(CurrentSeparator);
				scale.Elements.Remove(CurrentSeparator.Slider);
				(scale.Colorizer as SectionsColorizer).ColorSections.Remove(CurrentSeparator.ColorSection);

				if (separators.Count > 0)
					CurrentSeparator = separators[separators.Count - 1] as Separator;
				else
					CurrentSeparator = null;

				widget1.Invalidate();
			}
			UpdateActions();
		}
		/// <summary>
		/// In sections mode edits the current separator's color; in single-color mode edits the
		/// colorizer's color directly; with no colorizer does nothing. Cancelling the dialog keeps
		/// the old color.
		/// </summary>
		private void EditSeparator()
		{
			if (Colorizer is SectionsColorizer)
				EditSeparator(currentSeparator);
			else if (Colorizer is SingleColorColorizer)
			{
				SingleColorColorizer coloriser = Colorizer as SingleColorColorizer;
				colorDialog1.Color = coloriser.Color;
				if (colorDialog1.ShowDialog(this) == DialogResult.OK)
				{
					coloriser.Color = colorDialog1.Color;
					widget1.Instrument.Invalidate();
				}
			}
		}

		private void EditSeparator(Separator separator)
		{
			colorDialog1.Color = separator.Color;
			if (colorDialog1.ShowDialog(this) == DialogResult.OK)
			{
				separator.Color = colorDialog1.Color;
				widget1.Instrument.Invalidate();
			}
		}

		/// <summary>
		/// Returns the separator whose needle is under the point, or null if the hit is another
		/// element or empty space.
		/// </summary>
		private Separator GetSeparator(int x, int y)
		{
			Element element = widget1.GetElementAt(x, y);
			if (element is Needle)
			{
				Needle needle = element as Needle;
				if (needle != null)
					foreach (Separator separator in separators)
						if (separator.Needle == needle)
							return separator;
			}

			return null;
		}

		/// <summary>
		/// Radio buttons follow the colorizer's type. Add needs sections mode, delete also needs at
		/// least one separator, and edit needs that or single-color mode; each button and its menu
		/// item get the same state.
		/// </summary>
		private void UpdateActions()
		{
			bool sepExist = separators.Count != 0;
			bool sections = this.Colorizer is SectionsColorizer;
			bool notexist = this.Colorizer == null;
			bool aSingleColor = Colorizer is SingleColorColorizer;
			noneColorizerRadioButton.Checked = notexist;
			sectionColorizerRadioButton.Checked = sections;
			singleColorColorizerRadioButton.Checked = aSingleColor;

			addButton.Enabled = sections;
			addMenuItem.Enabled = sections;
			deleteButton.Enabled = sepExist && sections;
			deleteMenuItem.Enabled = sepExist && sections;
			colorEditButton.Enabled = (sepExist && sections) || aSingleColor;
			editMenuItem.Enabled = (sepExist && sections) || aSingleColor;
		}
		#endregion Private members
		#region Events members

		private void addButton_Click(object sender, EventArgs e)
		{
			AddSeparator();
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			DeleteSeparator();
		}

		private void colorEditButton_Click(object sender, EventArgs e)
		{
			EditSeparator();
		}

		/// <summary>
		/// Selects the needle under the pointer; clicks anywhere else leave the selection
		/// unchanged.
		/// </summary>
		private void widget1_Click(object sender, EventArgs e)
		{
			Separator separator = GetSeparator(x, y);
			if (separator != null)
				CurrentSeparator = separator;
		}

		/// <summary>
		/// Opens the color dialog for the needle under the pointer without changing which separator
		/// is current.
		/// </summary>
		private void widget1_DoubleClick(object sender, EventArgs e)
		{
			Separator separator = GetSeparator(x, y);
			if (separator != null)
				EditSeparator(separator);
		}

		private void widget1_MouseMove(object sender, MouseEventArgs e)
		{
			x = e.X;
			y = e.Y;
		}
		#endregion Events members

		private void ColorizerRadioButton_Click(object sender, EventArgs e)
		{
			// Clicking the mode that is already active returns here, so existing sections or color
			// are kept.
			if ((sender == noneColorizerRadioButton && Colorizer == null)
				|| (sender == singleColorColorizerRadioButton && Colorizer is SingleColorColorizer)
				|| (sender == sectionColorizerRadioButton && Colorizer is SectionsColorizer))
				return;
			// Changing mode installs a new empty colorizer, so the previous sections or color are
			// discarded.
			if (sender == noneColorizerRadioButton)
				Colorizer = null;
			else if (sender == singleColorColorizerRadioButton)
				Colorizer = new SingleColorColorizer();
			else
				Colorizer = new SectionsColorizer();
			UpdateActions();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Applies localized texts before the radio buttons are hooked up.
			lp.Localize();
			SetEventRadioButtonClick();
		}


		private void ColorizerEditorForm_Activated(object sender, EventArgs e)
		{
			// Runs on every activation and turns TabStop on for all three radio buttons.
			sectionColorizerRadioButton.TabStop = true;
			singleColorColorizerRadioButton.TabStop = true;
			noneColorizerRadioButton.TabStop = true;
		}

	}
}
