using System;
using System.Drawing;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Reporting.Designer.RibbonUI.Localization;

namespace GarteTo.Reporting.Designer.RibbonUI
{
	/// <summary>
	/// A split ribbon button that picks a colour: the button applies SelectedColor, its drop-down
	/// chooses one from the palette ("No fill" is transparent). A choice ends the preview through
	/// ColorTracking with an empty colour and raises ColorChanged.
	/// </summary>
	public class KriptonRibbonGroupColorPicker : KryptonRibbonGroupButton
	{
		public delegate void ColorChangedEventHandler(object sender, ColorEventArgs e);

		private readonly ReportDesigner designer;
		private Color selectedColor = Color.Black;

		public KriptonRibbonGroupColorPicker(ReportDesigner designer, ObjectLocalizer localizer)
		{
			this.designer = designer;
			ButtonType = GroupButtonType.Split;
			KryptonContextMenu = new KryptonContextMenu();
			DropDown += delegate { FillPalette.Build(KryptonContextMenu, fill => Choose(fill.GetReplaceColor())); };
			Click += delegate
			{
				if (ColorChanged != null)
					ColorChanged(this, EventArgs.Empty);
			};
		}

		public Color SelectedColor
		{
			get { return selectedColor; }
			set { selectedColor = value; }
		}

		public event EventHandler ColorChanged;

		public event ColorChangedEventHandler ColorTracking;

		private void Choose(Color color)
		{
			selectedColor = color.IsEmpty ? Color.Transparent : color;
			if (ColorTracking != null)
				ColorTracking(this, new ColorEventArgs(Color.Empty));
			PerformClick();
		}
	}
}
