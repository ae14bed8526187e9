using System;
using System.Drawing;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Reporting.Designer.RibbonUI.Localization;

namespace GarteTo.Reporting.Designer.RibbonUI
{
	/// <summary>
	/// The fill the user points at in a fill button's palette (an empty fill when none).
	/// </summary>
	public class TrackingFillEventArgs : EventArgs
	{
		private Fill fill;

		public TrackingFillEventArgs(Fill fill)
		{
			this.fill = fill;
		}

		public Fill Fill
		{
			get { return fill; }
		}
	}

	/// <summary>
	/// The palette of a fill button: the standard colours and "No fill".
	/// </summary>
	internal static class FillPalette
	{
		private static readonly Color[] colors = new Color[]
		{
			Color.White, Color.Black, Color.Gray, Color.Silver, Color.Red, Color.Orange, Color.Yellow,
			Color.Lime, Color.Green, Color.Cyan, Color.Blue, Color.Navy, Color.Purple, Color.Magenta
		};

		/// <summary>
		/// Fills menu with one item per colour; choosing one calls choose with its fill.
		/// </summary>
		public static void Build(KryptonContextMenu menu, Action<Fill> choose)
		{
			menu.Items.Clear();
			KryptonContextMenuItems items = new KryptonContextMenuItems();
			KryptonContextMenuItem none = new KryptonContextMenuItem("No fill");
			none.Click += delegate { choose(new EmptyFill()); };
			items.Items.Add(none);
			foreach (Color color in colors)
			{
				Color c = color;
				KryptonContextMenuItem item = new KryptonContextMenuItem(c.Name);
				Bitmap swatch = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(swatch))
					g.Clear(c);
				item.Image = swatch;
				item.Click += delegate { choose(new SolidFill(c)); };
				items.Items.Add(item);
			}
			menu.Items.Add(items);
		}
	}

	/// <summary>
	/// A split ribbon button that applies a fill to the selection's FillPropertyName: the button
	/// applies SelectedFill, its drop-down chooses a colour (shown first as a preview through
	/// TrackingFill, then applied through Click).
	/// </summary>
	public class FillKryptonRibbonGroupButton : KryptonRibbonGroupButton
	{
		private readonly ReportDesigner designer;
		private Fill selectedFill = new SolidFill(Color.Yellow);

		public FillKryptonRibbonGroupButton(ReportDesigner designer, ObjectLocalizer localizer)
		{
			this.designer = designer;
			ButtonType = GroupButtonType.Split;
			KryptonContextMenu = new KryptonContextMenu();
			DropDown += delegate { FillPalette.Build(KryptonContextMenu, Choose); };
		}

		public string FillPropertyName { get; set; }

		public Fill SelectedFill
		{
			get { return selectedFill; }
			set { selectedFill = value; }
		}

		public event EventHandler<TrackingFillEventArgs> TrackingFill;

		private void Choose(Fill fill)
		{
			selectedFill = fill;
			if (TrackingFill != null)
				TrackingFill(this, new TrackingFillEventArgs(Fill.Empty));
			PerformClick();
		}
	}

	/// <summary>
	/// The fill button of a button cluster (the text colour of the font group).
	/// </summary>
	public class FillKryptonRibbonGroupClusterButton : KryptonRibbonGroupClusterButton
	{
		private readonly ReportDesigner designer;
		private Fill selectedFill = new SolidFill(Color.Red);

		public FillKryptonRibbonGroupClusterButton(ReportDesigner designer) : this(designer, true)
		{
		}

		public FillKryptonRibbonGroupClusterButton(ReportDesigner designer, bool split)
		{
			this.designer = designer;
			ButtonType = split ? GroupButtonType.Split : GroupButtonType.Push;
			KryptonContextMenu = new KryptonContextMenu();
			DropDown += delegate { FillPalette.Build(KryptonContextMenu, Choose); };
		}

		public string FillPropertyName { get; set; }

		public Fill SelectedFill
		{
			get { return selectedFill; }
			set { selectedFill = value; }
		}

		public event EventHandler<TrackingFillEventArgs> TrackingFill;

		public void Localize()
		{
		}

		private void Choose(Fill fill)
		{
			selectedFill = fill;
			if (TrackingFill != null)
				TrackingFill(this, new TrackingFillEventArgs(Fill.Empty));
			PerformClick();
		}
	}

	/// <summary>
	/// The ribbon button that edits the border of the selected controls in the border dialog.
	/// </summary>
	public class BorderKryptonRibbonGroupButton : KryptonRibbonGroupButton
	{
		private readonly ReportDesigner designer;

		public BorderKryptonRibbonGroupButton(ReportDesigner designer, ObjectLocalizer localizer)
		{
			this.designer = designer;
			Click += delegate
			{
				ReportDesigner.MergablePropertyValue value = designer.GetSelectionMergablePropertyValue(new Border(), "Border", typeof(Border));
				if (value.IsEmpty)
					return;
				using (BorderForm form = new BorderForm(value.Value as Border))
					if (form.ShowDialog(designer) == System.Windows.Forms.DialogResult.OK)
						designer.SetSelectionPropertyValue("Border", typeof(Border), form.Border);
			};
		}
	}
}
