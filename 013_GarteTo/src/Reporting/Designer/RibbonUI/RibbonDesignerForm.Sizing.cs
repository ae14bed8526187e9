/*
 * Lets the user change the current page's paper size, give several selected report controls a
 * common width, height or size, snap the selection to the document grid, restyle the designer from
 * the Krypton palette, and preview styles from the ribbon gallery. Page-size and width/height
 * changes follow one pattern: build a ChangePropertyCommand while the property still holds its
 * current value, assign the new value directly, group the commands in a CompositeCommand passed to
 * Designer.AddCommand, then call Designer.UpdateView. UpdateResizeControls and ResizeControls
 * choose the reference control by the same rule, so a change to one must be copied to the other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Navigator;
using ComponentFactory.Krypton.Docking;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.View;
using ContainerControl = GarteTo.Reporting.DOM.ContainerControl;

using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer.RibbonUI
{
	public partial class RibbonDesignerForm : KryptonForm, IDesignerTool
	{
		#region COMPONENTS

		/// <summary>
		/// The components container is disposed only on an explicit dispose, not from the finalizer
		/// path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region PAGESIZE
		/// <summary>
		/// Does nothing without a designer and a current page; otherwise it records and applies the
		/// changes and redraws, even when no command was added.
		/// </summary>
		private void SetNewPageSize(PaperKind paperKind, Vector customSize)
		{
			if (this.Designer != null && this.Designer.CurrentPage != null)
			{
				var compositeCommand = new CompositeCommand();
				if (this.Designer.CurrentPage.PaperKind != paperKind)
				{
					// The current PaperKind is read into the command before the assignment below
					// overwrites it.
					var changePropertyCommand = new ChangePropertyCommand(this.Designer.CurrentPage, "PaperKind", paperKind, this.Designer.CurrentPage.PaperKind);
					compositeCommand.Commands.Add(changePropertyCommand);
					this.Designer.CurrentPage.PaperKind = paperKind;
				}
				// For a Custom page the size command is added even when neither the kind nor the
				// size differs from the current values.
				if (paperKind == PaperKind.Custom)
				{
					var changePropertyCommand = new ChangePropertyCommand(this.Designer.CurrentPage, "CustomSize", customSize, this.Designer.CurrentPage.CustomSize);
					compositeCommand.Commands.Add(changePropertyCommand);
					this.Designer.CurrentPage.CustomSize = customSize;
				}
				// An empty composite is not added, so choosing the current non-custom size adds no
				// command.
				if (compositeCommand.Commands.Count > 0)
					this.Designer.AddCommand(compositeCommand);
				this.Designer.UpdateView();
			}
		}

		/// <summary>
		/// Enables the page-size button only when a document is open, and checks the menu item
		/// whose Tag equals the current page's PaperKind.
		/// </summary>
		private void UpdatePageSizeView()
		{
			if (this.Designer != null && this.Designer.Document != null)
			{
				_rgBtnPageSize.Enabled = true;
				var paperKind = this.Designer.CurrentPage.PaperKind;

				foreach (var childItem in _pageSizeContextMenuItems.Items)
				{
					// Every menu item is cast to KryptonContextMenuItem, so an item of another
					// type would throw InvalidCastException.
					var childMenuItem = (KryptonContextMenuItem)childItem;
					// Items with a null Tag are always left unchecked.
					if (childMenuItem.Tag != null && (PaperKind)childMenuItem.Tag == paperKind)
						childMenuItem.Checked = true;
					else
						childMenuItem.Checked = false;
				}
			}
			else
				_rgBtnPageSize.Enabled = false;
		}

		#endregion

		#region PAGESIZE

		private void _rgBtnPageSize_DropDown(object sender, ContextMenuArgs e)
		{
			// Check marks are refreshed each time the menu opens, after InitializePageSizeView.
			InitializePageSizeView();
			UpdatePageSizeView();
		}

		#endregion

		#region RESIZE

		/// <summary>
		/// Needs a document and at least two selected controls. If the main selection is a
		/// container, the reference is the first selected non-container with a non-empty Size;
		/// otherwise it is the main selection. Example: a container as main plus text boxes A
		/// (empty size) and B (40×10) makes B the reference, and the menu reads "Same Width as B".
		/// </summary>
		private void UpdateResizeControls()
		{
			ReportControl reportControl = null;
			if (this.Designer.Document != null && !this.Designer.Selection.IsEmpty && !this.Designer.Selection.IsSingle)
			{
				if (this.Designer.Selection.Main is ContainerControl)
				{
					foreach (ReportControl control in this.Designer.Selection.SelectedObjects)
						if (!(control is ContainerControl))
						{
							var vector = control.Size;
							if (!vector.IsEmpty)
							{
								reportControl = control;
								break;
							}
						}
				}
				else
				{
					reportControl = this.Designer.Selection.Main;
				}

				if (reportControl != null)
				{
					_controlsSameWidthContextMenuItem.Text = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "SizeSameWidth", "Same Width as {0}"), reportControl.Name);
					_controlsSameHeightContextMenuItem.Text = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "SizeSameHeight", "Same Height as {0}"), reportControl.Name);
					_controlsSameSizeContextMenuItem.Text = string.Format(GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Reporting.Designer.RibbonUI.RibbonDesignerForm", "SizeSameSize", "Same Size as {0}"), reportControl.Name);
				}
			}
			// The size button is enabled only when a reference control was found.
			_rgBtnSize.Enabled = (!(reportControl == null));
		}

		/// <summary>
		/// Picks the reference control by the same rule as UpdateResizeControls and copies its
		/// width, height or whole Size to the other selected controls.
		/// </summary>
		private void ResizeControls(ResizeMode mode)
		{
			if (this.Designer.Document != null && !this.Designer.Selection.IsEmpty && !this.Designer.Selection.IsSingle)
			{
				ReportControl reportControl = null;
				if (this.Designer.Selection.Main is ContainerControl)
				{
					foreach (ReportControl control in this.Designer.Selection.SelectedObjects)
						if (!(control is ContainerControl))
						{
							var vector = control.Size;
							if (!vector.IsEmpty)
							{
								reportControl = control;
								break;
							}
						}
				}
				else
				{
					reportControl = this.Designer.Selection.Main;
				}

				if (reportControl != null)
				{
					// Size is read once, so the reference's own change in the loops below cannot
					// affect the value copied to later controls.
					var size = reportControl.Size;
					switch (mode)
					{
						case ResizeMode.SameWidth:
							var compositeCommand = new CompositeCommand();
							// Containers are skipped; the reference itself is included, so it also
							// gets a command with identical old and new values.
							foreach (ReportControl control in this.Designer.Selection.SelectedObjects)
								if (!(control is ContainerControl))
								{
									// Example: reference 50×20 and control 30×10 give 50×10.
									var vector = new Vector(size.Width, control.Size.Height);
									var changePropertyCommand = new ChangePropertyCommand(control, "Size", vector, control.Size);
									compositeCommand.Commands.Add(changePropertyCommand);
									// The command receives the current Size as its last argument
									// before this assignment replaces it.
									control.Size = vector;
								}
							if (compositeCommand.Commands.Count > 0)
								this.Designer.AddCommand(compositeCommand);
							break;
						case ResizeMode.SameHeight:
							compositeCommand = new CompositeCommand();
							foreach (ReportControl control in this.Designer.Selection.SelectedObjects)
								if (!(control is ContainerControl))
								{
									var vector = new Vector(control.Size.Width, size.Height);
									var changePropertyCommand = new ChangePropertyCommand(control, "Size", vector, control.Size);
									compositeCommand.Commands.Add(changePropertyCommand);
									control.Size = vector;
								}
							if (compositeCommand.Commands.Count > 0)
								this.Designer.AddCommand(compositeCommand);
							break;
						case ResizeMode.SameSize:
							// SameSize goes through SetSelectionPropertyValue instead of the
							// composite loop used for width and height.
							this.Designer.SetSelectionPropertyValue("Size", typeof(Vector), size);
							break;
					}
					this.Designer.UpdateView();
				}
			}
		}

		private void _controlsSameWidthContextMenuItem_Click(object sender, EventArgs e)
		{
			ResizeControls(ResizeMode.SameWidth);
		}

		private void _controlsSameHeightContextMenuItem_Click(object sender, EventArgs e)
		{
			ResizeControls(ResizeMode.SameHeight);
		}

		private void _controlsSameSizeContextMenuItem_Click(object sender, EventArgs e)
		{
			ResizeControls(ResizeMode.SameSize);
		}

		#endregion


		protected virtual void SetDesignerCaption()
		{
			this.Text = ((this.Designer.Document != null) ? this.Designer.Document.Name + " - " : "") + this.FormCaption;
		}

		private void _exitButtonSpecAppMenu_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#region SETTINGS
		private void _settingsButtonSpecAppMenu_Click(object sender, EventArgs e)
		{
			// The dialog starts from the current global palette mode, and its mode is copied back
			// whatever way the dialog closes.
			var settingsForm = new GarteTo.Reporting.Designer.RibbonUI.Forms.PaletteSettings();
			settingsForm.DesignerPaletteMode = this._kryptonManager.GlobalPaletteMode;
			settingsForm.ShowDialog();
			this._kryptonManager.GlobalPaletteMode = settingsForm.DesignerPaletteMode;
			// Ruler colors and background brush are rebuilt so they match the newly selected
			// palette.
			SetRulerStyle();
			SetDesignerBackgrounBrush();
		}

		/// <summary>
		/// Gives a DesignerViewController a vertical gradient over the designer's bounds using the
		/// palette's tool-strip content colors; other view controllers get no brush.
		/// </summary>
		private void SetDesignerBackgrounBrush()
		{
			if (_reportDesigner.ViewController != null && _reportDesigner.ViewController is DesignerViewController)
			{
				// At zero height no brush is built, and any previous brush is kept.
				if (_reportDesigner.Bounds.Height > 0)
				{
					_reportDesigner.BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(_reportDesigner.Bounds, _kryptonManager.GlobalPalette.ColorTable.ToolStripContentPanelGradientBegin, _kryptonManager.GlobalPalette.ColorTable.ToolStripContentPanelGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				}
			}
			else
			{
				_reportDesigner.BackgroundBrush = null;
			}
			_reportDesigner.UpdateView();
		}

		private void SetRulerStyle()
		{
			// Every ruler color comes from the global palette, and Refresh repaints the rulers
			// with them.
			_reportDesigner.RulerBackgroundColor = _kryptonManager.GlobalPalette.GetBackColor1(PaletteBackStyle.HeaderForm, PaletteState.Normal);
			_reportDesigner.RulerMarginBorderColor = _kryptonManager.GlobalPalette.GetRibbonGroupSeparatorLight(PaletteState.Normal);
			_reportDesigner.RulerMarginColor = _kryptonManager.GlobalPalette.GetBackColor1(PaletteBackStyle.HeaderSecondary, PaletteState.Normal);
			_reportDesigner.RulerPageContentBorderColor = _kryptonManager.GlobalPalette.GetRibbonGroupSeparatorLight(PaletteState.Disabled);
			_reportDesigner.RulerTextColor = _kryptonManager.GlobalPalette.ColorTable.MenuItemText;
			_reportDesigner.Refresh();
		}
		#endregion
	

		#region IStyleSettable
		private void _rgGalleryStyle_TrackingImage(object sender, ComponentFactory.Krypton.Toolkit.ImageSelectEventArgs e)
		{
			// An index of -1 resets the preview and forces the view to update.
			if (e.ImageIndex == -1)
			{
				this.ResetPreview();
				this.Designer.UpdateView(new DesignerToolArgs { UpdateView = true });
				return;
			}
			// Otherwise the style at the tracked index is applied to the selection by name; with
			// no styles the gallery selection is cleared.
			if (this.Designer != null &&  this.Designer.Document != null && this.Designer.Document.StyleSheet.Styles.Count > 0)
				this.SetSelectionPropertyValue("StyleName", this.Designer.Document.StyleSheet.Styles[e.ImageIndex].Name, true);
			else
				_rgGalleryStyle.SelectedIndex = -1;
		}

		private void _rgGalleryStyle_GalleryDropMenu(object sender, GalleryDropMenuEventArgs e)
		{
			// A separator and three style commands are appended after the gallery's own drop-down
			// items.
			e.KryptonContextMenu.Items.Add(new KryptonContextMenuSeparator());
			e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _saveStyle }));
			e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _selectSameStyleStyle }));
			e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _useStyleOnlyStyle }));
		}
		#endregion


		
		internal static RibbonDesignerForm CreateUnlicenseDesignerForm()
		{
			// The form is constructed with its own type as the argument.
			return new RibbonDesignerForm(typeof(RibbonDesignerForm));
		}

		/// <summary>
		/// Rounds each selected control's position and size to the nearest multiple of GridStep;
		/// values are assigned directly and no command is added.
		/// </summary>
		private void _rgBtnSizeToGrid_Click(object sender, EventArgs e)
		{
			if (!this.Designer.Selection.IsEmpty)
			{
				foreach (ReportControl control in this.Designer.Selection.SelectedObjects)
				{
					double grid = this.Designer.Document.GridStep;
					double x = control.Location.X;
					double y = control.Location.Y;
					double width = control.Size.Width;
					double height = control.Size.Height;
					// Example with grid 10: y=27 has remainder 7 > 5, so y -= 7−10 gives 30; y=23
					// gives 20; an exact half such as 25 rounds down to 20.
					if (Math.Abs(y % grid) > (grid / 2))
					{
						y -= y % grid - grid;
					}
					else
					{
						y -= y % grid;
					}

					if (Math.Abs(height % grid) > (grid / 2))
					{
						height -= height % grid - grid;
					}
					else
					{
						height -= height % grid;
					}

					// For a container only Y is applied: X and width are not snapped and its Size
					// is left unchanged.
					if (!(control is ContainerControl))
					{
						if (Math.Abs(x % grid) > (grid / 2))
						{
							x -= x % grid - grid;
						}
						else
						{
							x -= x % grid;
						}

						if (Math.Abs(width % grid) > (grid / 2))
						{
							width -= width % grid - grid;
						}
						else
						{
							width -= width % grid;
						}

						control.Size = new Vector(width, height);
					}
					control.Location = new Vector(x, y);
				}
				this.Designer.UpdateView();
			}
		}
		
	}
}
