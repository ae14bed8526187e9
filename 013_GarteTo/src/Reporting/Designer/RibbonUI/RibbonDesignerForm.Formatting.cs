/*
 * Ribbon handlers of the report designer form that show the formatting of the current selection
 * (font name, size, bold, italic, underline, content alignment, rotation angle and style) and
 * write the user's edits back. Each Update method asks Designer.GetSelectionMergablePropertyValue
 * for one value merged across the selected controls, disables its controls when IsEmpty is set,
 * and passes a default that is used when the selected values differ. Each Set method reads the
 * ribbon control and calls Designer.SetSelectionPropertyValue; for fonts, a delegate builds a new
 * FontDescriptor from the current one and changes a single field. Click, key and selection
 * handlers only forward to these Set methods, and several Set methods then call their Update
 * method so the ribbon shows the value actually stored. The style gallery relies on _styles and
 * _imageListStyles being rebuilt together, so a gallery index picks both an image and a style
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Ribbon;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.DOM.Design;
using GarteTo.Reporting.Designer.RibbonUI.Forms;
using ContentAlignment=System.Drawing.ContentAlignment;
using ContainerControl=GarteTo.Reporting.DOM.ContainerControl;

namespace GarteTo.Reporting.Designer.RibbonUI {
	/// <summary>
	/// The main form of the designer.
	/// </summary>
	public partial class RibbonDesignerForm : KryptonForm, IDesignerTool {
		#region Font

		#region Changing of font name
		/// <summary>
		/// Applies the text typed or picked in the font-name combo to every selected control. Blank
		/// text only restores the combo from the selection. A name that is not among the combo
		/// items needs the user's confirmation, and Cancel restores the combo without writing
		/// anything.
		/// </summary>
		private void SetNewFontName() {
			string newFontName = _rgCbFontName.Text.Trim();
			if (newFontName.Length == 0) {
				UpdateFontNameView();
				return;
			}
			if (!_rgCbFontName.Items.Contains(newFontName)) {
				string message =
					Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "FontIsNotInstaled", "The '{0}' font is not installed in the system. Still want to use it?", new object[] { newFontName });
				if (MessageBox.Show(message, FormCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel) {
					UpdateFontNameView();
					return;
				}
			}
			// The delegate returns the old descriptor when the family already matches. Otherwise
			// it builds a new descriptor from the old one and changes only FamilyName, so size and
			// style flags are kept for each control.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
				if (((FontDescriptor)oldValue).FamilyName != (string)newValue) {
					FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
					descriptor.FamilyName = (string)newValue;
					return descriptor;
				}
				return oldValue;
			},
				newFontName);
		}

		private void _rgCbFontName_SelectedIndexChanged(object sender, EventArgs e) {
			SetNewFontName();
		}

		/// <summary>
		/// Enter commits typed text in the same way as picking from the list. Marking the key
		/// handled keeps the control from processing it further.
		/// </summary>
		private void _rgCbFontName_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyData == Keys.Enter) {
				e.Handled = true;
				SetNewFontName();
			}
		}
		#endregion

		#region Changing of font size

		/// <summary>
		/// Preset sizes in ascending order. SetNewFontIncSize and SetNewFontDecSize rely on this
		/// order and on every item being a boxed int.
		/// </summary>
		private void InitializeFontSizeView() {
			_rgCbFontSize.Items.Clear();
			_rgCbFontSize.Items.AddRange(new object[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 });
		}

		/// <summary>
		/// Mixed sizes across the selection fall back to the empty-string default, so the combo
		/// shows blank text. The shrink, grow and size controls are enabled or disabled together.
		/// </summary>
		private void UpdateFontSizeView() {
			ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue(
				"", "Font", typeof(FontDescriptor), "Size", typeof(double));
			_rgCbFontSize.Text = emergablePropertyValue.Value.ToString();
			_rgBtnFontDecSize.Enabled = _rgBtnFontIncSize.Enabled = _rgCbFontSize.Enabled = !emergablePropertyValue.IsEmpty;
		}

		/// <summary>
		/// Parses the combo text as a double and writes it as the Size of each selected font. On a
		/// parse failure the user is warned and the combo is refilled from the selection, so the
		/// bad text does not stay visible.
		/// </summary>
		private void SetNewFontSize() {
			double fontSize = 0;
			if (!double.TryParse(_rgCbFontSize.Text, out fontSize)) {
				string errorMessage = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm", "WrongNumberSpecifiedMassage", "The wrong number is specified.");
				MessageBox.Show(errorMessage, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				UpdateFontSizeView();
				return;
			}
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
				if (((FontDescriptor)oldValue).Size != (double)newValue) {
					FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
					descriptor.Size = (double)newValue;
					return descriptor;
				}
				return oldValue;
			},
				fontSize);
			// Re-reads the merged size so the combo shows what was stored rather than the raw
			// typed text.
			UpdateFontSizeView();
		}

		/// <summary>
		/// Steps up to the first preset larger than the current size. Example: "13" becomes 14 and
		/// "10.5" becomes 11. "72" has no larger preset, so it stays 72 and is written back
		/// unchanged. Text that does not parse does nothing and shows no message.
		/// </summary>
		private void SetNewFontIncSize() {
			double fontSize;
			if (double.TryParse(_rgCbFontSize.Text, out fontSize)) {
				// The scan runs from the smallest preset, so the first match is the next one up.
				for (int i = 0; i < _rgCbFontSize.Items.Count; i++)
					if ((int)_rgCbFontSize.Items[i] - fontSize > 0) {
						fontSize = (int)_rgCbFontSize.Items[i];
						break;
					}
				Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
					if (((FontDescriptor)oldValue).Size != (double)newValue) {
						FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
						descriptor.Size = (double)newValue;
						return descriptor;
					}
					return oldValue;
				},
					fontSize);
				UpdateFontSizeView();
			}
		}

		/// <summary>
		/// Steps down to the largest preset smaller than the current size. Example: "13" becomes 12
		/// and "10.5" becomes 10. "8" has no smaller preset and stays 8. Unparsable text is ignored
		/// silently.
		/// </summary>
		private void SetNewFontDecSize() {
			double fontSize;
			if (double.TryParse(_rgCbFontSize.Text, out fontSize)) {
				// The scan runs from the largest preset, so the first match is the next one down.
				for (int i = _rgCbFontSize.Items.Count - 1; i >= 0; i--)
					if ((int)_rgCbFontSize.Items[i] - fontSize < 0) {
						fontSize = (int)_rgCbFontSize.Items[i];
						break;
					}
				Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
					if (((FontDescriptor)oldValue).Size != (double)newValue) {
						FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
						descriptor.Size = (double)newValue;
						return descriptor;
					}
					return oldValue;
				},
					fontSize);
				UpdateFontSizeView();
			}
		}

		private void _rgCbFontSize_SelectedIndexChanged(object sender, EventArgs e) {
			SetNewFontSize();
		}

		private void _rgCbFontSize_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyData == Keys.Enter) {
				e.Handled = true;
				SetNewFontSize();
			}
		}

		private void _rgBtnFontIncSize_Click(object sender, EventArgs e) {
			SetNewFontIncSize();
		}

		private void _rgBtnFontDecSize_Click(object sender, EventArgs e) {
			SetNewFontDecSize();
		}
		#endregion

		#region Changing Font's style

		#region Bold

		/// <summary>
		/// Mixed Bold values merge to the Off default, so a mixed selection shows the button
		/// unchecked. The button is disabled only when IsEmpty is set.
		/// </summary>
		private void UpdateFontBoldView() {
			ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue(FontStyleMode.Off
				, "Font", typeof(FontDescriptor), "Bold", typeof(FontStyleMode));
			_rgBtnFontBold.Checked = (FontStyleMode)emergablePropertyValue.Value == FontStyleMode.On ? true : false;
			_rgBtnFontBold.Enabled = !emergablePropertyValue.IsEmpty;
		}

		#endregion

		#region Italic
		private void UpdateFontItalicView() {
			ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue(FontStyleMode.Off
				, "Font", typeof(FontDescriptor), "Italic", typeof(FontStyleMode));
			_rgBtnFontItalic.Checked = (FontStyleMode)emergablePropertyValue.Value == FontStyleMode.On ? true : false;
			_rgBtnFontItalic.Enabled = !emergablePropertyValue.IsEmpty;
		}

		#endregion

		#region Underline
		private void UpdateFontUnderlineView() {
			ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue(FontStyleMode.Off
				, "Font", typeof(FontDescriptor), "Underline", typeof(FontStyleMode));
			_rgBtnFontUnderline.Checked = (FontStyleMode)emergablePropertyValue.Value == FontStyleMode.On ? true : false;
			_rgBtnFontUnderline.Enabled = !emergablePropertyValue.IsEmpty;

		}
		#endregion

		/// <summary>
		/// Writes the Bold button's Checked state at click time as On or Off to each selected font.
		/// Controls that already have that value keep their existing descriptor.
		/// </summary>
		private void SetNewFontBold() {
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
				if (((FontDescriptor)oldValue).Bold != ((FontStyleMode)newValue)) {
					FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
					descriptor.Bold = (FontStyleMode)newValue;
					return descriptor;
				}
				return oldValue;
			},
				GetFontStyleMode(_rgBtnFontBold.Checked));
		}
		//Font				  Italic
		private void SetNewFontItalic() {
			// Same pattern as SetNewFontBold, applied to the Italic flag.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
				if (((FontDescriptor)oldValue).Italic != ((FontStyleMode)newValue)) {
					FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
					descriptor.Italic = (FontStyleMode)newValue;
					return descriptor;
				}
				return oldValue;
			},
				 GetFontStyleMode(_rgBtnFontItalic.Checked));
		}
		//FontUnderline
		private void SetNewFontUnderline() {
			// Same pattern as SetNewFontBold, applied to the Underline flag.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor), delegate(object oldValue, object newValue) {
				if (((FontDescriptor)oldValue).Underline != ((FontStyleMode)newValue)) {
					FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
					descriptor.Underline = (FontStyleMode)newValue;
					return descriptor;
				}
				return oldValue;
			},
				 GetFontStyleMode(_rgBtnFontUnderline.Checked));
		}

		/// <summary>
		/// Maps a check state to the two FontStyleMode values these buttons use.
		/// </summary>
		private FontStyleMode GetFontStyleMode(bool chekState) {
			if (chekState)
				return FontStyleMode.On;
			else
				return FontStyleMode.Off;
		}

		private void _rgBtnFontBold_Click(object sender, EventArgs e) {
			SetNewFontBold();
		}

		private void _rgBtnFontItalic_Click(object sender, EventArgs e) {
			SetNewFontItalic();
		}

		private void _rgBtnFontUnderline_Click(object sender, EventArgs e) {
			SetNewFontUnderline();
		}

		/// <summary>
		/// Allow to use standard Font dialog.
		/// </summary>
		private void _rgFont_DialogBoxLauncherClick(object sender, EventArgs e) {
			// Without a document nothing happens. The dialog opens only when the merged Font is
			// not empty.
			if (Designer.Document != null) {
				FontDialog dialog = new FontDialog();
				ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue(null,
					"Font", typeof(FontDescriptor));
				if (!emergablePropertyValue.IsEmpty) {
					// A null merged value leaves the dialog on its own default font.
					if (emergablePropertyValue.Value != null) {
						dialog.Font = ((FontDescriptor)emergablePropertyValue.Value).GetFont();
					}
					if (dialog.ShowDialog() == DialogResult.OK) {
						// Unlike the single-field delegates, this writes a whole new descriptor
						// built from the dialog font, so family, size and every style flag are
						// replaced on all selected controls.
						Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor),
							new FontDescriptor(dialog.Font));
					}
				}
			}
		}

		#endregion

		#endregion

		#region Setting content alignment.

		/// <summary>
		/// Shows the alignment shared by TextAlign and ImageAlign. When both are available, a
		/// button is checked only if the two values are equal, so unequal values leave all nine
		/// buttons enabled but unchecked. When only one is available, its value is shown. When
		/// neither is available, the grid is disabled.
		/// </summary>
		private void UpdateContentAlignView() {
			ReportDesigner.MergablePropertyValue emergablePropertyValueImageAlign = Designer.GetSelectionMergablePropertyValue(null, "TextAlign", typeof(ContentAlignment));
			ReportDesigner.MergablePropertyValue emergablePropertyValueTextAlign = Designer.GetSelectionMergablePropertyValue(null, "ImageAlign", typeof(ContentAlignment));
			//Reset Align selection.
			ResetContentAlignView();
			// Enabling here makes the later disable in the else branch the only case where the
			// grid ends up disabled.
			SetContentAlignViewEnabled(true);
			if (!emergablePropertyValueImageAlign.IsEmpty || !emergablePropertyValueTextAlign.IsEmpty) {
				if (!emergablePropertyValueImageAlign.IsEmpty && !emergablePropertyValueTextAlign.IsEmpty) {
					if (emergablePropertyValueImageAlign.Value != null && emergablePropertyValueTextAlign.Value != null &&
						(ContentAlignment)emergablePropertyValueImageAlign.Value == (ContentAlignment)emergablePropertyValueTextAlign.Value) {
						ContentAlignment ca = (ContentAlignment)emergablePropertyValueImageAlign.Value;
						SetContentAlignmentView(ca);
					}
				} else if (!emergablePropertyValueImageAlign.IsEmpty && emergablePropertyValueImageAlign.Value != null) {
					ContentAlignment ca = (ContentAlignment)emergablePropertyValueImageAlign.Value;
					SetContentAlignmentView(ca);
				} else if (!emergablePropertyValueTextAlign.IsEmpty && emergablePropertyValueTextAlign.Value != null) {
					ContentAlignment ca = (ContentAlignment)emergablePropertyValueTextAlign.Value;
					SetContentAlignmentView(ca);
				}
			} else {
				SetContentAlignViewEnabled(false);
			}
		}

		/// <summary>
		/// Turns the checked grid button into a ContentAlignment. The MiddleCenter initial value is
		/// never written, because having no checked button clears saveAlignment.
		/// </summary>
		private void SetNewContentAlign() {
			ContentAlignment contentAlignment = ContentAlignment.MiddleCenter;
			bool saveAlignment = true;
			// Set Left-Right align. .
			if (_rgBtnAlignTL.Checked) {
				contentAlignment = ContentAlignment.TopLeft;
			} else if (_rgBtnAlignTC.Checked) {
				contentAlignment = ContentAlignment.TopCenter;
			} else if (_rgBtnAlignTR.Checked) {
				contentAlignment = ContentAlignment.TopRight;
			} else if (_rgBtnAlignML.Checked) {
				contentAlignment = ContentAlignment.MiddleLeft;
			} else if (_rgBtnAlignMC.Checked) {
				contentAlignment = ContentAlignment.MiddleCenter;
			} else if (_rgBtnAlignMR.Checked) {
				contentAlignment = ContentAlignment.MiddleRight;
			} else if (_rgBtnAlignBL.Checked) {
				contentAlignment = ContentAlignment.BottomLeft;
			} else if (_rgBtnAlignBC.Checked) {
				contentAlignment = ContentAlignment.BottomCenter;
			} else if (_rgBtnAlignBR.Checked) {
				contentAlignment = ContentAlignment.BottomRight;
			} else {
				saveAlignment = false;
			}
			if (saveAlignment) {
				// Both properties get the same value, which matches the equality test
				// UpdateContentAlignView uses to show a checked button.
				Designer.SetSelectionPropertyValue("TextAlign", typeof(ContentAlignment), contentAlignment);
				Designer.SetSelectionPropertyValue("ImageAlign", typeof(ContentAlignment), contentAlignment);
			}
			// The view is refreshed even when nothing was written.
			Designer.UpdateView();
		}

		private void SetContentAlignViewEnabled(bool enabled) {
			_rgBtnAlignTL.Enabled = _rgBtnAlignTC.Enabled = _rgBtnAlignTR.Enabled = _rgBtnAlignML.Enabled = _rgBtnAlignMC.Enabled = _rgBtnAlignMR.Enabled = _rgBtnAlignBL.Enabled = _rgBtnAlignBC.Enabled = _rgBtnAlignBR.Enabled = enabled;
		}

		/// <summary>
		/// Values outside the nine named alignments check no button.
		/// </summary>
		private void SetContentAlignmentView(ContentAlignment align) {
			switch (align) {
				case ContentAlignment.TopLeft:
					_rgBtnAlignTL.Checked = true;
					break;
				case ContentAlignment.TopCenter:
					_rgBtnAlignTC.Checked = true;
					break;
				case ContentAlignment.TopRight:
					_rgBtnAlignTR.Checked = true;
					break;
				case ContentAlignment.MiddleLeft:
					_rgBtnAlignML.Checked = true;
					break;
				case ContentAlignment.MiddleCenter:
					_rgBtnAlignMC.Checked = true;
					break;
				case ContentAlignment.MiddleRight:
					_rgBtnAlignMR.Checked = true;
					break;
				case ContentAlignment.BottomLeft:
					_rgBtnAlignBL.Checked = true;
					break;
				case ContentAlignment.BottomCenter:
					_rgBtnAlignBC.Checked = true;
					break;
				case ContentAlignment.BottomRight:
					_rgBtnAlignBR.Checked = true;
					break;
			}
		}

		private void ResetContentAlignView() {
			_rgBtnAlignTL.Checked = _rgBtnAlignTC.Checked = _rgBtnAlignTR.Checked = _rgBtnAlignML.Checked = _rgBtnAlignMC.Checked = _rgBtnAlignMR.Checked = _rgBtnAlignBL.Checked = _rgBtnAlignBC.Checked = _rgBtnAlignBR.Checked = false;

		}

		/// <summary>
		/// Handles click button "Set Align". 
		/// </summary>
		private void _rgBtnAlign_Click(object sender, EventArgs e) {
			// Makes the nine buttons behave like one radio group: everything is cleared, then only
			// the clicked button is checked before the value is stored. Clicks from any other kind
			// of sender are ignored.
			KryptonRibbonGroupButton groupButton = sender as KryptonRibbonGroupButton;
			if (groupButton != null) {
				//Reset Align selection.
				ResetContentAlignView();
				if (groupButton == _rgBtnAlignTL) {
					_rgBtnAlignTL.Checked = true;
				} else if (groupButton == _rgBtnAlignTC) {
					_rgBtnAlignTC.Checked = true;
				} else if (groupButton == _rgBtnAlignTR) {
					_rgBtnAlignTR.Checked = true;
				} else if (groupButton == _rgBtnAlignML) {
					_rgBtnAlignML.Checked = true;
				} else if (groupButton == _rgBtnAlignMC) {
					_rgBtnAlignMC.Checked = true;
				} else if (groupButton == _rgBtnAlignMR) {
					_rgBtnAlignMR.Checked = true;
				} else if (groupButton == _rgBtnAlignBL) {
					_rgBtnAlignBL.Checked = true;
				} else if (groupButton == _rgBtnAlignBC) {
					_rgBtnAlignBC.Checked = true;
				} else if (groupButton == _rgBtnAlignBR) {
					_rgBtnAlignBR.Checked = true;
				}
				SetNewContentAlign();
			}
		}
		#endregion

		#region Rotate Tool.

		/// <summary>
		/// The rotate button is enabled only when the merged Angle is not empty. Only 0, 90, 180
		/// and 270 have a menu item, so any other angle, or a null value from a mixed selection,
		/// leaves all four items unchecked.
		/// </summary>
		private void UpdateAngle() {
			ReportDesigner.MergablePropertyValue emergableAngle = Designer.GetSelectionMergablePropertyValue(null, "Angle", typeof(int));
			_rgBtnRotate.Enabled = !emergableAngle.IsEmpty;
			ResetAngleCheck();
			if (emergableAngle.Value != null) {
				if ((int)emergableAngle.Value == 0) {
					_contextMenuItem0.Checked = true;
				} else if ((int)emergableAngle.Value == 90) {
					_contextMenuItem90.Checked = true;
				} else if ((int)emergableAngle.Value == 180) {
					_contextMenuItem180.Checked = true;
				} else if ((int)emergableAngle.Value == 270) {
					_contextMenuItem270.Checked = true;
				}
			}
		}

		private void ResetAngleCheck() {
			_contextMenuItem0.Checked = _contextMenuItem90.Checked = _contextMenuItem180.Checked = _contextMenuItem270.Checked = false;
		}

		/// <summary>
		/// Reads the single checked menu item. If none is checked, the angle falls back to 0.
		/// </summary>
		private void SetNewAngle() {
			int newAngle = 0;
			if (_contextMenuItem0.Checked) {
				newAngle = 0;
			} else if (_contextMenuItem90.Checked) {
				newAngle = 90;
			} else if (_contextMenuItem180.Checked) {
				newAngle = 180;
			} else if (_contextMenuItem270.Checked) {
				newAngle = 270;
			}
			ResetPreview();
			Designer.SetSelectionPropertyValue("Angle", typeof(int), newAngle);
		}

		/// <summary>
		/// The sender must be one of the four angle items, since it is cast without a check.
		/// Clearing first keeps exactly one item checked.
		/// </summary>
		private void _contextMenuItemRotate_Click(object sender, EventArgs e) {
			ResetAngleCheck();
			((KryptonContextMenuItem)sender).Checked = true;
			SetNewAngle();
		}
		#endregion

		#region Try select Style Name.
		/// <summary>
		/// Initialize control _rgGalleryStyle
		/// </summary>
		private void InitializeStyleNameView() {
			// A new 64x48 32-bit image list is built on every call, matching the size of the
			// samples drawn by CreateStyleImage.
			_imageListStyles = new ImageList();
			_imageListStyles.ColorDepth = ColorDepth.Depth32Bit;
			_imageListStyles.ImageSize = new Size(64, 48);
			_styles.Clear();
			if (Designer.Document != null) {
				Bitmap bitmap;
				// Add styles in document.
				foreach (Style style in Designer.Document.StyleSheet.Styles) {
					bitmap = CreateStyleImage(style);
					_imageListStyles.Images.Add(bitmap);
					_styles.Add(style.Name);
				}
				//Add template styles.
				if (Designer.reportSlot != null && Designer.reportSlot.Manager != null) {
					// Template styles are appended only if their name is not empty and not already
					// listed. A document style therefore hides a template style with the same
					// name.
					Document templateDoc = Designer.reportSlot.Manager.GetSubReportTemplate(Designer.Document.MasterReport);
					if (templateDoc != null && templateDoc.StyleSheet != null) {
						foreach (Style style in templateDoc.StyleSheet.Styles) {
							if (style.Name.Length != 0 && !_styles.Contains(style.Name)) {
								bitmap = CreateStyleImage(style);
								_imageListStyles.Images.Add(bitmap);
								_styles.Add(style.Name);
							}
						}
					}
				}
			}
			// With no styles, a single placeholder image is shown but _styles stays empty, so
			// SetNewStyleName writes nothing for any selection.
			if (_styles.Count == 0) {
				Bitmap bitmap = CreateStyleImage(null);
				_imageListStyles.Images.Add(bitmap);
			}
			_rgGalleryStyle.ImageList = null;
			_rgGalleryStyle.ImageList = _imageListStyles;
		}

		/// <summary>
		/// Create new style for the current document.
		/// </summary>
		private void CreateSelectionStyle() {
			// Builds a style from the selected controls, gives it the first free name "New Style
			// N", and lets the user edit it. Only on OK is it added to the document, applied to
			// the selection and shown in the gallery.
			if (Designer != null && !Designer.Selection.IsEmpty) {
				Style style = GetSelectionStyle(Designer.Selection.Selection);
				string emptyName = "New Style {0}";
				int styleIndex = 0;
				// Example: with "New Style 0" and "New Style 1" already present, the loop stops at
				// index 2.
				while (Designer.Document.StyleSheet.Styles[String.Format(emptyName, styleIndex)] != null) {
					styleIndex++;
				}
				style.Name = String.Format(emptyName, styleIndex);
				CreateStyleForm styleForm = new CreateStyleForm(style);
				if (styleForm.ShowDialog() == DialogResult.OK) {
					Designer.Document.StyleSheet.Styles.Add(style);
					// The gallery is rebuilt before the style name is written, so
					// UpdateStyleNameView can find the new name in _styles.
					InitializeStyleNameView();
					Designer.SetSelectionPropertyValue("StyleName", typeof(string), delegate(object oldValue, object newValue) {
						return newValue;
					},
						style.Name);
					UpdateStyleNameView();

				}
			}
		}

		/// <summary>
		/// Returns Style by collection of selection.
		/// </summary>
		private Style GetSelectionStyle(ReportControlCollection selection) {
			// Border, Fill and TextFill come from the first selected control whose browsable
			// property has a non-null value. Font and TextAlign come from the first control that
			// exposes the property at all, even if its font is null. A selection where no control
			// has a property leaves that part of the style unset.
			Style style = new Style();
			bool setFont = true;
			bool setAlignment = true;
			foreach (ReportControl control in selection) {
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(control,
					new System.Attribute[] { BrowsableAttribute.Yes });
				if (style.Border == null) {
					PropertyDescriptor border = properties["Border"];
					if (border != null) {
						style.Border = (Border)border.GetValue(control);
					}
				}
				if (style.Fill == null) {
					PropertyDescriptor fill = properties["Fill"];
					if (fill != null) {
						style.Fill = (Fill)fill.GetValue(control);
					}
				}
				if (style.TextFill == null) {
					PropertyDescriptor textFill = properties["TextFill"];
					if (textFill != null) {
						style.TextFill = (Fill)textFill.GetValue(control);
					}
				}
				if (setFont) {
					PropertyDescriptor font = properties["Font"];
					if (font != null) {
						style.Font = (FontDescriptor)font.GetValue(control);
						setFont = false;
					}
				}
				if (setAlignment) {
					PropertyDescriptor textAlign = properties["TextAlign"];
					if (textAlign != null) {
						style.TextAlign = (ContentAlignment)textAlign.GetValue(control);
						setAlignment = false;
					}
				}
			}
			return style;
		}
		/// <summary>
		/// Create image of style sample.
		/// </summary>
		private Bitmap CreateStyleImage(Style style) {
			// Draws a 64x48 gallery sample. A 58x26 area inset by 3 pixels holds the fill, sample
			// text and border, and a 16-pixel strip from y=32 holds the caption.
			Bitmap bitmap = new Bitmap(64, 48);
			Rectangle bRect = new Rectangle(0, 0, 64, 48);
			RectangleF fillRect = new RectangleF(bRect.X + 3, bRect.Y + 3, bRect.Width - 6, 26);
			RectangleF textRect = new RectangleF(0, bRect.Y + 32, bRect.Width, 16);
			using (Graphics gr = Graphics.FromImage(bitmap)) {
				gr.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				gr.FillRectangle(Brushes.White, bRect);
				// A null style draws only the _lwNoStyles caption, which is used for the
				// placeholder of an empty gallery.
				if (style == null) {
					gr.DrawString(_lwNoStyles.Text, new Font("Tahoma", 8), Brushes.Black, textRect, new StringFormat() {
						Alignment = StringAlignment.Center,
						FormatFlags = StringFormatFlags.LineLimit,
						Trimming = StringTrimming.EllipsisCharacter
					});
				} else {
					Brush textBrush;
					// Draw background style.
					if (!Fill.IsNullOrEmpty(style.Fill)) {
						Brush fillBrush = style.Fill.CreateBrush((VectorRectangle)fillRect);
						gr.FillRectangle(fillBrush, fillRect);
					}

					//Choose color of text sample.
					if (!Fill.IsNullOrEmpty(style.TextFill)) {
						// The text brush uses the same rectangle as the background, so gradient
						// fills line up with the sample area.
						textBrush = style.TextFill.CreateBrush((VectorRectangle)fillRect);
					} else {
						textBrush = Brushes.Black;
					}
					if (style.Font != null) {
						// The sample text is drawn only when the style defines a font. The name
						// caption below is always drawn in 8-point Tahoma.
						gr.DrawString("AaBbCcDdEeFfGgHhIi", style.Font.GetFont(), textBrush, fillRect, new StringFormat() {
							Alignment = StringAlignment.Near,
							LineAlignment = StringAlignment.Center,
							FormatFlags = StringFormatFlags.NoWrap,
							Trimming = StringTrimming.None
						});
					}
					gr.DrawString(style.Name, new Font("Tahoma", 8), Brushes.Black, textRect, new StringFormat() {
						Alignment = StringAlignment.Center,
						FormatFlags = StringFormatFlags.LineLimit,
						Trimming = StringTrimming.EllipsisCharacter
					});
					
					//Draw border style.
					if (style.Border != null) {
						// The border is drawn last so it sits on top of the fill and text.
						style.Border.DrawBorder(gr, fillRect, Unit.Pixel);
					}
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Select control in container by style name.
		/// </summary>
		/// <param name="containerControl">Container control.</param>
		/// <param name="styleName">Style name.</param>
		private void SelectControlsWithSameStyle(ContainerControl containerControl, string styleName) {
			// Adds every control in the container and its nested containers whose StyleName
			// matches, ignoring case, to the current selection. Controls that are already selected
			// stay selected.
			if (Designer != null && Designer.Document != null) {
				foreach (ReportControl control in containerControl.Controls) {
					if (String.Compare(control.StyleName, styleName, StringComparison.OrdinalIgnoreCase) == 0) {
						Designer.Selection.Selection.Add(control);
					}
					if (control is ContainerControl) {
						SelectControlsWithSameStyle((ContainerControl)control, styleName);
					}
				}
			}
			Designer.UpdateView();
		}
		/// <summary>
		/// Update selected style name.
		/// </summary>
		private void UpdateStyleNameView() {
			// Mixed or missing style names give an index of -1, so the gallery shows no selection.
			ReportDesigner.MergablePropertyValue emergablePropertyValue = Designer.GetSelectionMergablePropertyValue("", "StyleName", typeof(string));
			int itemIndex = _styles.IndexOf((string)emergablePropertyValue.Value);
			_rgGalleryStyle.SelectedIndex = itemIndex;

		}

		/// <summary>
		/// Update set of styles.
		/// </summary>
		private void UpdateDocumentStylesView() {
			_rgBtnStyleEditor.Enabled = !(Designer.Document == null);
		}

		/// <summary>
		/// Show form of Document styles.
		/// </summary>
		private void ShowDocumentStyles() {
			// The editor works on the current style sheet. Only OK changes the document.
			using (StyleSheetEditorForm form = new StyleSheetEditorForm(Designer.Document.StyleSheet, Designer)) {
				if (form.ShowDialog() == DialogResult.OK) {
					// The command is recorded with the new and current sheets before the
					// assignment, while the document still holds the old sheet.
					Designer.AddCommand(new ChangePropertyCommand(Designer.Document, "StyleSheet", form.StyleSheet, Designer.Document.StyleSheet));
					Designer.Document.StyleSheet = form.StyleSheet;
					InitializeStyleNameView();
					DesignerToolArgs args = new DesignerToolArgs();
					// DocumentChanged tells the refreshed view that the document itself changed,
					// not only the selection.
					args.DocumentChanged = true;
					InitializeStyleNameView();
					Designer.UpdateView(args);

				}
			}
		}

		/// <summary>
		/// Handle change style name. 
		/// </summary>
		private void SetNewStyleName() {
			// Applies the gallery's selected style name to every selected control.
			ResetPreview();
			// Nothing is written unless the gallery lists at least one style.
			if (Designer != null && Designer.Document != null && _styles.Count > 0) {
				string styleName = null;
				if (_rgGalleryStyle.SelectedIndex != -1) {
					styleName = _styles[_rgGalleryStyle.SelectedIndex];
				}
				// No selection, or an empty name, only re-syncs the gallery with the controls.
				if (String.IsNullOrEmpty(styleName)) {
					UpdateStyleNameView();
					return;
				}
				Designer.SetSelectionPropertyValue("StyleName", typeof(string), delegate(object oldValue, object newValue) {
					return newValue;
				},
					styleName);
			}
		}

		private void _rgBtnStyleEditor_Click(object sender, EventArgs e) {
			ShowDocumentStyles();
		}

		/// <summary>
		/// This also runs when UpdateStyleNameView sets SelectedIndex in code, which writes back
		/// the same name the selection already has.
		/// </summary>
		private void _rgGalleryStyle_SelectedIndexChanged(object sender, EventArgs e) {
			SetNewStyleName();
		}
		#endregion
	}
}
