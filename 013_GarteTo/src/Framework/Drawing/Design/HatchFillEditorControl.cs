/*
 * Lets the user edit a hatch fill through back and fore color editors and an owner-drawn list of
 * hatch styles. Edits reach EditorControl_ValueChanged, which builds a new HatchFill and assigns
 * it to Fill. The Fill setter stores a clone, pushes it back into the controls with their handlers
 * detached, and raises ValueChanged. The style list is filled only in OnLoad, so no edit reaches
 * Fill before then.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using GarteTo.Framework.Localization;

namespace GarteTo.Framework.Drawing.Design
{
    /// <exclude/>
    internal class HatchFillEditorControl : UserControl, IFillEditorControl
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private ColorEditorControl backColorEditorControl;
        private ColorEditorControl foreColorEditorControl;
        private ComboBox styleComboBox;
        private LocalizationProvider lp;
        private GroupBox backColorGroupBox;
        private GroupBox foreColorGroupBox;
        private GroupBox styleGroupBox;

        HatchFill fill = new HatchFill();

        public HatchFill Fill
        {
            get { return fill; }
            set
            {
                // Assigning an equal fill does nothing, so pushing a value back into the controls
                // raises no second event.
                if (!fill.Equals(value))
                {
                    if (value == null) throw ExceptionBuilder.ArgumentNull("Fill");
                    fill = value.Clone() as HatchFill;
                    SetControlsValue();
                    OnValueChanged(new FillChangedEventArgs(fill));
                }
            }
        }


        public HatchFillEditorControl()
        {
            InitializeComponent();
        }

        public HatchFillEditorControl(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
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
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.backColorGroupBox = new GroupBox();
            this.backColorEditorControl = new ColorEditorControl();
            this.foreColorGroupBox = new GroupBox();
            this.foreColorEditorControl = new ColorEditorControl();
            this.styleGroupBox = new GroupBox();
            this.styleComboBox = new ComboBox();
            this.lp = new LocalizationProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.backColorGroupBox.SuspendLayout();
            this.foreColorGroupBox.SuspendLayout();
            this.styleGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.backColorGroupBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.foreColorGroupBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.styleGroupBox, 1, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.tableLayoutPanel1, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(193, 221);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // backColorGroupBox
            // 
            this.backColorGroupBox.AutoSize = true;
            this.backColorGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.backColorGroupBox.Controls.Add(this.backColorEditorControl);
            this.backColorGroupBox.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.backColorGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Framework.Drawing.Design.HatchFillEditorControl", "backColor", "Text", "Back Color")}));
            this.backColorGroupBox.Location = new Point(3, 3);
            this.backColorGroupBox.Name = "backColorGroupBox";
            this.backColorGroupBox.Size = new Size(187, 82);
            this.backColorGroupBox.TabIndex = 0;
            this.backColorGroupBox.TabStop = false;
            this.backColorGroupBox.Text = "Back Color";
            // 
            // backColorEditorControl
            // 
            this.backColorEditorControl.AutoSize = true;
            this.backColorEditorControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.backColorEditorControl.Color = Color.Empty;
            this.backColorEditorControl.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.backColorEditorControl, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.backColorEditorControl.Location = new Point(3, 16);
            this.backColorEditorControl.MinimumSize = new Size(181, 63);
            this.backColorEditorControl.Name = "backColorEditorControl";
            this.backColorEditorControl.Size = new Size(181, 63);
            this.backColorEditorControl.TabIndex = 0;
            this.backColorEditorControl.ValueChanged += new EventHandler(this.EditorControl_ValueChanged);
            // 
            // foreColorGroupBox
            // 
            this.foreColorGroupBox.AutoSize = true;
            this.foreColorGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.foreColorGroupBox.Controls.Add(this.foreColorEditorControl);
            this.foreColorGroupBox.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.foreColorGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Framework.Drawing.Design.HatchFillEditorControl", "foreColor", "Text", "Fore Color")}));
            this.foreColorGroupBox.Location = new Point(3, 91);
            this.foreColorGroupBox.Name = "foreColorGroupBox";
            this.foreColorGroupBox.Size = new Size(187, 82);
            this.foreColorGroupBox.TabIndex = 1;
            this.foreColorGroupBox.TabStop = false;
            this.foreColorGroupBox.Text = "Fore Color";
            // 
            // foreColorEditorControl
            // 
            this.foreColorEditorControl.AutoSize = true;
            this.foreColorEditorControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.foreColorEditorControl.Color = Color.Empty;
            this.foreColorEditorControl.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.foreColorEditorControl, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.foreColorEditorControl.Location = new Point(3, 16);
            this.foreColorEditorControl.MinimumSize = new Size(181, 63);
            this.foreColorEditorControl.Name = "foreColorEditorControl";
            this.foreColorEditorControl.Size = new Size(181, 63);
            this.foreColorEditorControl.TabIndex = 0;
            this.foreColorEditorControl.ValueChanged += new EventHandler(this.EditorControl_ValueChanged);
            // 
            // styleGroupBox
            // 
            this.styleGroupBox.AutoSize = true;
            this.styleGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.styleGroupBox.Controls.Add(this.styleComboBox);
            this.styleGroupBox.Dock = DockStyle.Fill;
            this.lp.SetLocalization(this.styleGroupBox, new LocalizationBindCollection(this.lp, new LocalizationBind[] {
                new LocalizationBind("Framework.Drawing.Design.HatchFillEditorControl", "style", "Text", "Style")}));
            this.styleGroupBox.Location = new Point(3, 179);
            this.styleGroupBox.Name = "styleGroupBox";
            this.styleGroupBox.Size = new Size(187, 39);
            this.styleGroupBox.TabIndex = 2;
            this.styleGroupBox.TabStop = false;
            this.styleGroupBox.Text = "Style";
            // 
            // styleComboBox
            // 
            this.styleComboBox.Dock = DockStyle.Bottom;
            this.styleComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.styleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.styleComboBox.FormattingEnabled = true;
            this.lp.SetLocalization(this.styleComboBox, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.styleComboBox.Location = new Point(3, 15);
            this.styleComboBox.Name = "styleComboBox";
            this.styleComboBox.Size = new Size(181, 21);
            this.styleComboBox.TabIndex = 0;
            this.styleComboBox.DrawItem += new DrawItemEventHandler(this.styleComboBox_DrawItem);
            this.styleComboBox.SelectedIndexChanged += new EventHandler(this.EditorControl_ValueChanged);
            // 
            // lp
            // 
            this.lp.SetLocalization(this.lp, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            // 
            // HatchFillEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.lp.SetLocalization(this, new LocalizationBindCollection(this.lp, new LocalizationBind[0]));
            this.Name = "HatchFillEditorControl";
            this.Size = new Size(193, 221);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.backColorGroupBox.ResumeLayout(false);
            this.backColorGroupBox.PerformLayout();
            this.foreColorGroupBox.ResumeLayout(false);
            this.foreColorGroupBox.PerformLayout();
            this.styleGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Selects the first item equal to the current style. If none matches, for example before
        /// OnLoad has filled the list, the selection is left as it was.
        /// </summary>
        private void SetStyleCombobox()
        {
            for (int i = 0; i < this.styleComboBox.Items.Count; i++)
            {
                if (fill.Style.Equals((HatchStyle)styleComboBox.Items[i]))
                {
                    this.styleComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        private void SetControlsValue()
        {
            // The handlers are detached during the three updates. Otherwise the first update would
            // fire EditorControl_ValueChanged and build a fill that mixes the new back color with
            // the old fore color and style.
            DetachEventHandlers();
            this.backColorEditorControl.Color = fill.BackColor;
            this.foreColorEditorControl.Color = fill.ForeColor;
            this.SetStyleCombobox();
            AttachEventHandlers();
        }

        private void AttachEventHandlers()
        {
            foreColorEditorControl.ValueChanged += EditorControl_ValueChanged;
            backColorEditorControl.ValueChanged += EditorControl_ValueChanged;
            styleComboBox.SelectedIndexChanged += EditorControl_ValueChanged;
        }

        private void DetachEventHandlers()
        {
            foreColorEditorControl.ValueChanged -= EditorControl_ValueChanged;
            backColorEditorControl.ValueChanged -= EditorControl_ValueChanged;
            styleComboBox.SelectedIndexChanged -= EditorControl_ValueChanged;
        }

        private void EditorControl_ValueChanged(object sender, EventArgs e)
        {
            // With no style selected, as before OnLoad, color edits are ignored. Example: changing
            // the fore color to red while Cross is selected assigns new HatchFill(red, current
            // back color, Cross) to Fill.
            if (styleComboBox.SelectedIndex >= 0)
            {
                this.Fill = new HatchFill(foreColorEditorControl.Color, backColorEditorControl.Color,
                    (HatchStyle)styleComboBox.Items[styleComboBox.SelectedIndex]);
            }
        }

        private void FillStyleCombobox()
        {
            foreach (HatchStyle item in Enum.GetValues(typeof(HatchStyle)))
            {
                styleComboBox.Items.Add(item);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The items must exist before SetControlsValue runs, so that the current style can be
            // matched and selected.
            this.FillStyleCombobox();
            this.SetControlsValue();
            this.lp.Localize();
        }

        private void styleComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= styleComboBox.Items.Count)
            {
                return;
            }
            GDIPlusStream gdiStream = new GDIPlusStream(e.Graphics); 
            // Each item previews its style as a black-on-white hatch, whatever colors are being
            // edited.
            HatchFill fill = new HatchFill(Color.Black, Color.White, (HatchStyle)styleComboBox.Items[e.Index]);
            // Item bounds arrive in pixels and are converted to Unit.InternalUnit for the stream's
            // rectangle.
            VectorRectangle rect = new VectorRectangle(
                ((Vector)e.Bounds.Location).ConvertUnits(Unit.Pixel, Unit.InternalUnit),
                ((Vector)e.Bounds.Size).ConvertUnits(Unit.Pixel, Unit.InternalUnit));

            gdiStream.FillRectangle(fill, rect);
            // A blue border marks the highlighted item in the open list. The closed box's edit
            // area and unselected items get a white border.
            if ((e.State & DrawItemState.Selected) != DrawItemState.Selected
                || (e.State & DrawItemState.ComboBoxEdit) != DrawItemState.None)
            {
                gdiStream.DrawRectangle(Color.White, rect);
            }
            else
            {
                gdiStream.DrawRectangle(Color.Blue, rect);
            }
        }

        protected virtual void OnValueChanged(FillChangedEventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }

        #region IFillEditorControl Members
        public Fill GetFill()
        {
            return this.Fill;
        }

        public void SetFill(Fill fill)
        {
            // A fill that is not a HatchFill makes this cast throw InvalidCastException.
            this.Fill = (HatchFill)fill;
        }
        public event FillChangedEventHandler ValueChanged;

        #endregion
    }
}
