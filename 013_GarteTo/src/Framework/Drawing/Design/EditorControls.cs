using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GarteTo.Framework.Drawing.Design
{
	[ComVisible(true)]
	public delegate void FillChangedEventHandler(object sender, FillChangedEventArgs e);

	/// <summary>
	/// An editor of one kind of fill.
	/// </summary>
	[ComVisible(true)]
	public interface IFillEditorControl
	{
		Fill GetFill();

		void SetFill(Fill fill);

		event FillChangedEventHandler ValueChanged;
	}

	/// <summary>
	/// Picks a colour: a swatch button that opens the colour dialog.
	/// </summary>
	[ComVisible(true)]
	public class ColorEditorControl : UserControl
	{
		private Color color = Color.Empty;
		private Button button = new Button();

		public ColorEditorControl()
		{
			button.Dock = DockStyle.Fill;
			button.FlatStyle = FlatStyle.Flat;
			button.Click += new EventHandler(ButtonClick);
			Controls.Add(button);
		}

		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				button.BackColor = value.IsEmpty ? SystemColors.Control : Color.FromArgb(255, value);
				button.Text = value.IsEmpty ? "" : value.Name;
				if(ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler ValueChanged;

		private void ButtonClick(object sender, EventArgs e)
		{
			using(ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = color;
				dialog.FullOpen = true;
				if(dialog.ShowDialog(this) == DialogResult.OK)
					Color = dialog.Color;
			}
		}
	}

	/// <summary>
	/// Picks a ContentAlignment from a 3 x 3 grid of buttons.
	/// </summary>
	[ComVisible(true)]
	public class AlignmentControl : UserControl
	{
		private static readonly ContentAlignment[] alignments = new ContentAlignment[] {
			ContentAlignment.TopLeft, ContentAlignment.TopCenter, ContentAlignment.TopRight,
			ContentAlignment.MiddleLeft, ContentAlignment.MiddleCenter, ContentAlignment.MiddleRight,
			ContentAlignment.BottomLeft, ContentAlignment.BottomCenter, ContentAlignment.BottomRight };
		private RadioButton[] buttons = new RadioButton[9];
		private ContentAlignment contentAlignment = ContentAlignment.MiddleCenter;

		public AlignmentControl()
		{
			TableLayoutPanel panel = new TableLayoutPanel();
			panel.ColumnCount = 3;
			panel.RowCount = 3;
			panel.Dock = DockStyle.Fill;
			for(int i = 0; i < 9; i++)
			{
				RadioButton button = new RadioButton();
				button.Appearance = Appearance.Button;
				button.Dock = DockStyle.Fill;
				button.Tag = alignments[i];
				button.CheckedChanged += new EventHandler(ButtonCheckedChanged);
				buttons[i] = button;
				panel.Controls.Add(button, i % 3, i / 3);
			}
			Controls.Add(panel);
			buttons[4].Checked = true;
		}

		public ContentAlignment ContentAlignment
		{
			get { return contentAlignment; }
			set
			{
				contentAlignment = value;
				buttons[Array.IndexOf(alignments, value)].Checked = true;
			}
		}

		public event EventHandler ValueChanged;

		private void ButtonCheckedChanged(object sender, EventArgs e)
		{
			RadioButton button = (RadioButton)sender;
			if(!button.Checked)
				return;
			contentAlignment = (ContentAlignment)button.Tag;
			if(ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Edits a fill: the kind is chosen from a list, its settings in a property grid.
	/// </summary>
	[ComVisible(true)]
	public class FillEditorControl : UserControl
	{
		private static readonly Type[] fillTypes = new Type[] {
			typeof(EmptyFill), typeof(SolidFill), typeof(LinearGradientFill), typeof(MultiGradientFill),
			typeof(HatchFill), typeof(SphericalFill), typeof(MultiGradientSphericalFill), typeof(ConicalFill) };
		private ComboBox typeComboBox = new ComboBox();
		private PropertyGrid propertyGrid = new PropertyGrid();
		private Fill fill;

		public FillEditorControl(Fill fill)
		{
			Size = new Size(260, 300);
			typeComboBox.Dock = DockStyle.Top;
			typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach(Type type in fillTypes)
				typeComboBox.Items.Add(type.Name);
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.ToolbarVisible = false;
			Controls.Add(propertyGrid);
			Controls.Add(typeComboBox);
			Fill = fill;
			typeComboBox.SelectedIndexChanged += new EventHandler(TypeChanged);
		}

		public Fill Fill
		{
			get { return fill; }
			set
			{
				fill = value == null ? new EmptyFill() : (value.IsImmutable ? (Fill)value.Clone() : value);
				typeComboBox.SelectedIndex = Array.IndexOf(fillTypes, fill.GetType());
				propertyGrid.SelectedObject = fill;
			}
		}

		private void TypeChanged(object sender, EventArgs e)
		{
			Type type = fillTypes[typeComboBox.SelectedIndex];
			if(fill.GetType() != type)
			{
				fill = (Fill)Activator.CreateInstance(type);
				propertyGrid.SelectedObject = fill;
			}
		}
	}

	/// <summary>
	/// The fill editor as a dialog with OK and Cancel.
	/// </summary>
	[ComVisible(true)]
	public class FillEditorForm : Form
	{
		private FillEditorControl editor;

		public FillEditorForm(Fill fill)
		{
			Text = "Fill";
			editor = new FillEditorControl(fill);
			editor.Dock = DockStyle.Fill;
			Controls.Add(editor);
			Controls.Add(CreateButtons(this));
			ClientSize = new Size(280, 340);
		}

		public Fill Fill
		{
			get { return editor.Fill; }
		}

		internal static Control CreateButtons(Form form)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Bottom;
			panel.FlowDirection = FlowDirection.RightToLeft;
			panel.Height = 32;
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			panel.Controls.Add(cancel);
			panel.Controls.Add(ok);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			return panel;
		}
	}

	/// <summary>
	/// Edits a stroke: none or a simple stroke and its settings.
	/// </summary>
	[ComVisible(true)]
	public class StrokeEditorControl : UserControl
	{
		private CheckBox noneCheckBox = new CheckBox();
		private PropertyGrid propertyGrid = new PropertyGrid();
		private Stroke stroke;

		public StrokeEditorControl() : this(null)
		{
		}

		public StrokeEditorControl(Stroke stroke)
		{
			Size = new Size(260, 240);
			noneCheckBox.Text = "None";
			noneCheckBox.Dock = DockStyle.Top;
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.ToolbarVisible = false;
			Controls.Add(propertyGrid);
			Controls.Add(noneCheckBox);
			Stroke = stroke;
			noneCheckBox.CheckedChanged += new EventHandler(NoneChanged);
		}

		public Stroke Stroke
		{
			get { return stroke; }
			set
			{
				stroke = value == null ? new EmptyStroke() : (value.IsImmutable ? (Stroke)value.Clone() : value);
				noneCheckBox.Checked = stroke is EmptyStroke;
				propertyGrid.SelectedObject = stroke is EmptyStroke ? null : stroke;
			}
		}

		private void NoneChanged(object sender, EventArgs e)
		{
			if(noneCheckBox.Checked && !(stroke is EmptyStroke))
				stroke = new EmptyStroke();
			else if(!noneCheckBox.Checked && stroke is EmptyStroke)
				stroke = new SimpleStroke();
			propertyGrid.SelectedObject = stroke is EmptyStroke ? null : stroke;
		}
	}

	/// <summary>
	/// Edits a copy of a border; Border holds the result.
	/// </summary>
	[ComVisible(true)]
	public class BorderForm : Form
	{
		private Border border;

		public BorderForm(Border border)
		{
			Text = "Border";
			this.border = border == null ? new Border() : (Border)border.Clone();
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = this.border;
			Controls.Add(grid);
			Controls.Add(FillEditorForm.CreateButtons(this));
			ClientSize = new Size(300, 360);
		}

		public Border Border
		{
			get { return border; }
		}
	}

	/// <summary>
	/// Shows a sample of each line style in the property grid.
	/// </summary>
	[ComVisible(true)]
	public class LineStyleEditor : UITypeEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			if(!(e.Value is LineStyle))
				return;
			BorderLine line = new BorderLine((LineStyle)e.Value, Color.Black, 1);
			using(Pen pen = line.CreatePen(Unit.Pixel, 1))
			{
				if(pen != null)
				{
					pen.Width = 1;
					int y = e.Bounds.Top + e.Bounds.Height / 2;
					e.Graphics.DrawLine(pen, e.Bounds.Left + 1, y, e.Bounds.Right - 1, y);
				}
			}
		}
	}

	/// <summary>
	/// Shows a border line as "style, color, width" and expands into its properties.
	/// </summary>
	[ComVisible(true)]
	public class BorderLineConverter : ExpandableObjectConverter
	{
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new BorderLine((LineStyle)propertyValues["Style"], (Color)propertyValues["Color"], (double)propertyValues["Width"]);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Reads "style, color, width" as ConvertTo writes it (the color by name, or as its ARGB
		/// hex value when it has no name), so layouts keep their lines.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string text = value as string;
			if(text == null)
				return base.ConvertFrom(context, culture, value);
			string[] parts = text.Split(',');
			if(parts.Length != 3)
				throw ExceptionBuilder.ArgumentInvalid("value");
			LineStyle style = (LineStyle)Enum.Parse(typeof(LineStyle), parts[0].Trim(), true);
			string colorName = parts[1].Trim();
			int argb;
			Color color = colorName.Length == 8 && int.TryParse(colorName, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out argb)
				? Color.FromArgb(argb) : Color.FromName(colorName);
			double width = double.Parse(parts[2].Trim(), culture ?? System.Globalization.CultureInfo.CurrentCulture);
			return new BorderLine(style, color, width);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(string) && value is BorderLine)
			{
				BorderLine line = (BorderLine)value;
				return line.Style + ", " + line.Color.Name + ", " + line.Width.ToString(culture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
