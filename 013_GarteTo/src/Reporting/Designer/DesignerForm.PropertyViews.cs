/*
 * Connects the designer form's formatting toolbar to the current selection in the report designer.
 * Most property groups follow one pattern: an Update…View method reads a merged value for the
 * selection with GetSelectionMergablePropertyValue and sets the controls' Checked, Text or Enabled
 * state, and a SetNew… method writes the control's value back with SetSelectionPropertyValue.
 * Init… methods build drop-down editors, wire their events to the same read and write calls, and
 * register them in components. Click, key and leave handlers only forward to these methods. The
 * toolbar shows the selection only as of the last Update call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Text;
using GarteTo.Framework.Text.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Windows.Forms;
using System.ComponentModel.Design;
using System.Text;
using GarteTo.Reporting.DOM.Design;
using Border = GarteTo.Framework.Drawing.Border;
using Margins = GarteTo.Framework.Drawing.Margins;
using PaperKind = System.Drawing.Printing.PaperKind;
using GarteTo.Reporting.CommandModel;
using GarteTo.Reporting.Components;

namespace GarteTo.Reporting.Designer
{
	public partial class DesignerForm : Form, IDesignerTool, ILocalize
	{
		/// <summary>
		/// Asks for confirmation, then resets Font, Fill, TextFill, Border and TextAlign on the
		/// selection as one composite command, so one undo restores all five.
		/// </summary>
		private void ResetSettings()
		{
			string message = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm",
				"ClearSettingsAndUseStyleSettingsMessage", "Clear all settings and use style settings?");
			if (MessageBox.Show(message, FormCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				// Each ResetSelectionProperty call returns a command for one property, and the
				// composite collects them in reset order.
				CompositeCommand command = new CompositeCommand();
				try
				{
					command.Commands.Add(Designer.ResetSelectionProperty("Font", typeof(FontDescriptor)));
					command.Commands.Add(Designer.ResetSelectionProperty("Fill", typeof(Fill)));
					command.Commands.Add(Designer.ResetSelectionProperty("TextFill", typeof(Fill)));
					command.Commands.Add(Designer.ResetSelectionProperty("Border", typeof(Border)));
					command.Commands.Add(Designer.ResetSelectionProperty("TextAlign", typeof(ContentAlignment)));
				}
				catch
				{
					// If any reset throws, the commands gathered so far are undone and the
					// composite is never handed to the designer service, so the selection is not
					// left with only some properties reset.
					command.Undo();
					return;
				}
				((IReportDesignerService)Designer).AddCommand(command);
				Designer.UpdateView();
			}
		}

		private void UpdateResetSettingsView()
		{
			// The button is enabled when at least one of the five properties that ResetSettings
			// touches can be reset on the selection.
			resetSettingsToolStripButton.Enabled = Designer.CanResetSelectionProperty("Font", typeof(FontDescriptor)) ||
				Designer.CanResetSelectionProperty("Fill", typeof(Fill)) ||
				Designer.CanResetSelectionProperty("TextFill", typeof(Fill)) ||
				Designer.CanResetSelectionProperty("Border", typeof(Border)) ||
				Designer.CanResetSelectionProperty("TextAlign", typeof(ContentAlignment));

			// Same test as the toolbar button, so the ResetStyleToDefaults action and the button
			// are always enabled together.
			Designer.ActionByItem["ResetStyleToDefaults"].Enabled = Designer.CanResetSelectionProperty("Font", typeof(FontDescriptor)) ||
				Designer.CanResetSelectionProperty("Fill", typeof(Fill)) ||
				Designer.CanResetSelectionProperty("TextFill", typeof(Fill)) ||
				Designer.CanResetSelectionProperty("Border", typeof(Border)) ||
				Designer.CanResetSelectionProperty("TextAlign", typeof(ContentAlignment));
		}

		private void styleToolStripComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetNewStyleName();
		}

		private void styleNameToolStripComboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Return commits the typed style name; marking the key handled stops it from being
			// processed further.
			if (e.KeyData == Keys.Return)
			{
				e.Handled = true;
				SetNewStyleName();
			}
		}

		/// <summary>
		/// Leaving the box does not commit; it only refreshes through UpdateStyleNameView, so only
		/// Return or a list selection applies a style name.
		/// </summary>
		private void styleNameToolStripComboBox_Leave(object sender, System.EventArgs e)
		{
			UpdateStyleNameView();
		}

		private void documentStylesToolStripButton_Click(object sender, System.EventArgs e)
		{
			ShowDocumentStyles();
		}

		private void resetSettingsToolStripButton_Click(object sender, System.EventArgs e)
		{
			ResetSettings();
		}

		/// <summary>
		/// Maps the three check states onto font style modes: Checked gives On, Unchecked gives
		/// Off, and Indeterminate falls through to Default.
		/// </summary>
		private FontStyleMode GetFontStyleMode(CheckState chekState)
		{
			if (chekState == CheckState.Checked)
				return FontStyleMode.On;
			if (chekState == CheckState.Unchecked)
				return FontStyleMode.Off;
			return FontStyleMode.Default;
		}

		private void UpdateFontBoldView()
		{
			// Reads the Bold field of the selection's Font with Off as the default value; the
			// button is checked only for On and disabled when the selection has no Font property.
			ReportDesigner.MergablePropertyValue value = Designer.GetSelectionMergablePropertyValue(
				FontStyleMode.Off, "Font", typeof(FontDescriptor), "Bold", typeof(FontStyleMode));
			fontBoldToolStripButton.Checked = (FontStyleMode)value.Value == FontStyleMode.On;
			fontBoldToolStripButton.Enabled = !value.IsEmpty;
		}

		private void SetNewFontBold()
		{
			// The delegate receives an existing Font value and the new mode; it builds a new
			// descriptor only when Bold actually changes and returns the old instance otherwise,
			// so the existing descriptor itself is never modified.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor),
				delegate(object oldValue, object newValue)
				{
					if (((FontDescriptor)oldValue).Bold != (FontStyleMode)newValue)
					{
						// A new descriptor is built from the old one, so every field except Bold
						// keeps its old value.
						FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
						descriptor.Bold = (FontStyleMode)newValue;
						return descriptor;
					}
					return oldValue;
				},
				GetFontStyleMode(fontBoldToolStripButton.CheckState));
		}

		private void UpdateFontItalicView()
		{
			// Same reading as for Bold, applied to the Italic field of Font.
			ReportDesigner.MergablePropertyValue value = Designer.GetSelectionMergablePropertyValue(
				FontStyleMode.Off, "Font", typeof(FontDescriptor), "Italic", typeof(FontStyleMode));
			fontItalicToolStripButton.Checked = (FontStyleMode)value.Value == FontStyleMode.On;
			fontItalicToolStripButton.Enabled = !value.IsEmpty;
		}

		private void SetNewFontItalic()
		{
			// Same copy-on-change update as SetNewFontBold, for the Italic field.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor),
				delegate(object oldValue, object newValue)
				{
					if (((FontDescriptor)oldValue).Italic != (FontStyleMode)newValue)
					{
						FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
						descriptor.Italic = (FontStyleMode)newValue;
						return descriptor;
					}
					return oldValue;
				},
				GetFontStyleMode(fontItalicToolStripButton.CheckState));
		}

		private void UpdateFontUnderlineView()
		{
			// Same reading as for Bold, applied to the Underline field of Font.
			ReportDesigner.MergablePropertyValue value = Designer.GetSelectionMergablePropertyValue(
				FontStyleMode.Off, "Font", typeof(FontDescriptor), "Underline", typeof(FontStyleMode));
			fontUnderlineToolStripButton.Checked = (FontStyleMode)value.Value == FontStyleMode.On;
			fontUnderlineToolStripButton.Enabled = !value.IsEmpty;
		}

		private void SetNewFontUnderline()
		{
			// Same copy-on-change update as SetNewFontBold, for the Underline field.
			Designer.SetSelectionPropertyValue("Font", typeof(FontDescriptor),
				delegate(object oldValue, object newValue)
				{
					if (((FontDescriptor)oldValue).Underline != (FontStyleMode)newValue)
					{
						FontDescriptor descriptor = new FontDescriptor((FontDescriptor)oldValue);
						descriptor.Underline = (FontStyleMode)newValue;
						return descriptor;
					}
					return oldValue;
				},
				GetFontStyleMode(fontUnderlineToolStripButton.CheckState));
		}

		private void fontBoldToolStripButton_Click(object sender, System.EventArgs e)
		{
			SetNewFontBold();
		}

		private void fontItalicToolStripButton_Click(object sender, System.EventArgs e)
		{
			SetNewFontItalic();
		}

		private void fontUnderlineToolStripButton_Click(object sender, System.EventArgs e)
		{
			SetNewFontUnderline();
		}

		private void InitTextFormatView()
		{
			// InitControl loads the selection's merged TextFormat into the editor each time it is
			// initialised, using a new TextFormat as the default; EnterControl writes the editor's
			// format back to the selection.
			var textFormatEditor = new ToolStripDropDownFormControl<FormatEditorControl>();
			textFormatEditor.InitControl += delegate(object sender, ToolStripDropDownFormControl<FormatEditorControl>.ControlEventArgs e)
			{
				e.Control.TextFormat = (TextFormat)Designer.GetSelectionMergablePropertyValue(new TextFormat(),
					"TextFormat", typeof(TextFormat)).Value;
			};
			textFormatEditor.EnterControl += delegate(object sender, ToolStripDropDownFormControl<FormatEditorControl>.ControlEventArgs e)
			{
				Designer.SetSelectionPropertyValue("TextFormat", typeof(TextFormat), e.Control.TextFormat);
			};
			textFormatToolStripDropDownButton.DropDown = textFormatEditor;
			components.Add(textFormatEditor);
		}

		private void UpdateTextFormatView()
		{
			// Text format is editable only when a document is open, it is a template, and the
			// selection has a TextFormat property.
			textFormatToolStripDropDownButton.Enabled = (Designer.Document != null && Designer.Document.IsTemplate)
				&& !Designer.GetSelectionMergablePropertyValue(null, "TextFormat", typeof(TextFormat)).IsEmpty;
		}

		private void InitBorderView()
		{
			var borderEditor = new ToolStripDropDownFormControl<BorderEditorControl>();
			borderEditor.InitControl += delegate(object sender, ToolStripDropDownFormControl<BorderEditorControl>.ControlEventArgs e)
			{
				// The editor starts from the selection's merged Border, with a new Border as the
				// default value.
				e.Control.Border = (Border)Designer.GetSelectionMergablePropertyValue(new Border(),
					"Border", typeof(Border)).Value;
			};
			borderEditor.EnterControl += delegate(object sender, ToolStripDropDownFormControl<BorderEditorControl>.ControlEventArgs e)
			{
				SetNewBorder(e.Control.Border);
			};
			borderToolStripDropDownButton.DropDown = borderEditor;
			components.Add(borderEditor);
		}

		private void UpdateBorderView()
		{
			borderToolStripDropDownButton.Enabled = !Designer.GetSelectionMergablePropertyValue(null, "Border", typeof(Border)).IsEmpty;
		}

		private void SetNewBorder(Border border)
		{
			Designer.SetSelectionPropertyValue("Border", typeof(Border), border);
		}

		private void InitTextFillView()
		{
			// The arrow opens a drop-down that hosts a fill editor; picking a fill applies it as
			// TextFill and closes the drop-down, while clicking the button part reapplies the
			// editor's current fill.
			var textFillEditor = new SimpleFillEditorControl();
			var dropDown = new ToolStripDropDown();
			// Focus moves to the editor when the drop-down opens, so the editor handles input
			// right away.
			dropDown.Opened += delegate { textFillEditor.Focus(); };
			textFillEditor.FillChanged += delegate
			{
				SetNewTextFill();
				textFillToolStripSplitButton.DropDown.Close();
			};

			dropDown.Items.Add(new ToolStripControlHost(textFillEditor));
			textFillToolStripSplitButton.DropDown = dropDown;
			components.Add(dropDown);

			// Draws a 15 by 4 swatch of the editor's current fill on the button, 3 pixels from the
			// left and 15 from the top of the clip rectangle, so the button shows the fill a click
			// would apply.
			textFillToolStripSplitButton.Paint += delegate(object sender, PaintEventArgs e)
			{
				textFillEditor.DrawIcon(e.Graphics, textFillEditor.Fill,
					new System.Drawing.Rectangle(e.ClipRectangle.Left + 3,
					e.ClipRectangle.Top + 15, 15, 4));
			};
		}

		private void SetNewTextFill()
		{
			// The editor is found again as the control hosted by the first drop-down item, which
			// depends on InitTextFillView having added it as the only item.
			SimpleFillEditorControl textFillEditor = (SimpleFillEditorControl)((ToolStripControlHost)textFillToolStripSplitButton.DropDown.Items[0]).Control;
			// A clone is stored rather than the editor's own Fill instance.
			Designer.SetSelectionPropertyValue("TextFill", typeof(Fill), textFillEditor.Fill.Clone());
			// Repainting the button brings its swatch up to date with the fill just applied.
			textFillToolStripSplitButton.Invalidate();
			return;
		}

		private void textFillToolStripSplitButton_ButtonClick(object sender, System.EventArgs e)
		{
			SetNewTextFill();
		}

		private void InitBackFillView()
		{
			// Same layout as the text fill button, applying the editor's fill to the Fill
			// property.
			var backFillEditor = new SimpleFillEditorControl();
			var dropDown = new ToolStripDropDown();
			dropDown.Opened += delegate { backFillEditor.Focus(); };
			backFillEditor.FillChanged += delegate
			{
				SetNewBackFill();
				backFillToolStripSplitButton.DropDown.Close();
			};

			dropDown.Items.Add(new ToolStripControlHost(backFillEditor));
			backFillToolStripSplitButton.DropDown = dropDown;
			components.Add(dropDown);

			backFillToolStripSplitButton.Paint += delegate(object sender, PaintEventArgs e)
			{
				backFillEditor.DrawIcon(e.Graphics, backFillEditor.Fill,
					new System.Drawing.Rectangle(e.ClipRectangle.Left + 3,
					e.ClipRectangle.Top + 15, 15, 4));
			};
		}

		private void SetNewBackFill()
		{
			// Like SetNewTextFill, this finds the editor as the first drop-down item and stores a
			// clone of its fill.
			SimpleFillEditorControl backFillEditor = (SimpleFillEditorControl)((ToolStripControlHost)backFillToolStripSplitButton.DropDown.Items[0]).Control;
			Designer.SetSelectionPropertyValue("Fill", typeof(Fill), backFillEditor.Fill.Clone());
			return;
		}

		private void backFillToolStripSplitButton_ButtonClick(object sender, System.EventArgs e)
		{
			SetNewBackFill();
		}

		private void UpdateNameView()
		{
			// An empty string is the default name; the box is editable only when exactly one
			// element is selected.
			ReportDesigner.MergablePropertyValue value = Designer.GetSelectionMergablePropertyValue("", "Name", typeof(string));
			nameToolStripTextBox.Text = value.Value.ToString();
			nameToolStripTextBox.Enabled = value.IsSingle;
		}

		private void SetNewName()
		{
			// Input is trimmed first; an empty or invalid name and a name already in use each show
			// their own error, and only a valid, unused name on a single selection is written.
			string newName = nameToolStripTextBox.Text.Trim();
			if (newName.Length == 0 || !Designer.CheckName(newName))
			{
				string message = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm",
					"ElementNameIsNotValid", "The value for element's name is not valid.");
				MessageBox.Show(message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
				if (!Designer.CheckExistName(newName))
				{
					string message = Language.CurrentLanguage.GetString("Reporting.Designer.DesignerForm",
						"ElemnetNameAlreadyExist", "This element name already exists.");
					MessageBox.Show(message, FormCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					if (Designer.Selection.IsSingle)
						Designer.SetSelectionPropertyValue("Name", typeof(string), newName);
				}
			// The box is always reloaded afterwards, so rejected input is replaced by the stored
			// name.
			UpdateNameView();
		}

		private void nameToolStripTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == Keys.Return)
			{
				e.Handled = true;
				SetNewName();
			}
		}

		private void nameToolStripTextBox_Leave(object sender, System.EventArgs e)
		{
			UpdateNameView();
		}

		/// <summary>
		/// The six buttons are enabled together when the selection has a TextAlign property; the
		/// alignment is then split into one horizontal and one vertical button, e.g. MiddleRight
		/// checks right and middle.
		/// </summary>
		private void UpdateAlignView()
		{
			ReportDesigner.MergablePropertyValue mergableValue = Designer.GetSelectionMergablePropertyValue(null,
				"TextAlign", typeof(ContentAlignment));
			horizontalLeftAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			horizontalCenterAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			horizontalRightAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			verticalTopAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			verticalMidleAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			verticalBottomAlignToolStripButton.Enabled = !mergableValue.IsEmpty;
			if (!mergableValue.IsEmpty)
			{
				// A null value matches none of the comparisons, so all six buttons end up
				// unchecked.
				ContentAlignment? value = (ContentAlignment?)mergableValue.Value;
				horizontalLeftAlignToolStripButton.Checked = value == ContentAlignment.TopLeft || value == ContentAlignment.MiddleLeft || value == ContentAlignment.BottomLeft;
				horizontalCenterAlignToolStripButton.Checked = value == ContentAlignment.TopCenter || value == ContentAlignment.MiddleCenter || value == ContentAlignment.BottomCenter;
				horizontalRightAlignToolStripButton.Checked = value == ContentAlignment.TopRight || value == ContentAlignment.MiddleRight || value == ContentAlignment.BottomRight;
				verticalTopAlignToolStripButton.Checked = value == ContentAlignment.TopLeft || value == ContentAlignment.TopCenter || value == ContentAlignment.TopRight;
				verticalMidleAlignToolStripButton.Checked = value == ContentAlignment.MiddleLeft || value == ContentAlignment.MiddleCenter || value == ContentAlignment.MiddleRight;
				verticalBottomAlignToolStripButton.Checked = value == ContentAlignment.BottomLeft || value == ContentAlignment.BottomCenter || value == ContentAlignment.BottomRight;
			}
		}

		/// <summary>
		/// Combines the checked flags of both groups into one alignment: bottom with left gives
		/// BottomLeft, top with center gives TopCenter, right alone gives MiddleRight, and nothing
		/// checked gives MiddleCenter. The center and middle flags are never read; they apply
		/// whenever neither of the other flags in their group is set.
		/// </summary>
		private ContentAlignment GetAligment(bool left, bool center, bool right, bool top, bool middle, bool bottom)
		{
			if (bottom)
			{
				if (left) return ContentAlignment.BottomLeft;
			}
			if (bottom && right) return ContentAlignment.BottomRight;
			if (top)
			{
				if (left) return ContentAlignment.TopLeft;
			}
			if (top)
			{
				if (right) return ContentAlignment.TopRight;
			}
			if (bottom) return ContentAlignment.BottomCenter;
			if (top) return ContentAlignment.TopCenter;
			if (left) return ContentAlignment.MiddleLeft;
			if (right) return ContentAlignment.MiddleRight;
			return ContentAlignment.MiddleCenter;
		}

		/// <summary>
		/// Makes the button group act like radio buttons: the clicked button becomes checked and
		/// every other button in the group is cleared.
		/// </summary>
		private void ResetButtons(ToolStripButton button, params ToolStripButton[] buttons)
		{
			button.Checked = true;
			foreach (ToolStripButton buttonItem in buttons)
				if (buttonItem != button) buttonItem.Checked = false;
		}

		private void SetNewAlign()
		{
			// The buttons already hold the new choice for one group and the old state for the
			// other, so only the clicked axis changes.
			ContentAlignment align = GetAligment(horizontalLeftAlignToolStripButton.Checked,
				horizontalCenterAlignToolStripButton.Checked, horizontalRightAlignToolStripButton.Checked,
				verticalTopAlignToolStripButton.Checked, verticalMidleAlignToolStripButton.Checked,
				verticalBottomAlignToolStripButton.Checked);
			Designer.SetSelectionPropertyValue("TextAlign", typeof(ContentAlignment), align);
			// Refreshing from the stored value makes the buttons show what the selection actually
			// holds after the write.
			UpdateAlignView();
		}

		private void horizontalAlignToolStripButton_Click(object sender, System.EventArgs e)
		{
			// Only the horizontal group is reset; the vertical buttons keep their state and supply
			// the other half of the alignment.
			ResetButtons((ToolStripButton)sender, horizontalLeftAlignToolStripButton,
				horizontalCenterAlignToolStripButton, horizontalRightAlignToolStripButton);
			SetNewAlign();
		}

		private void verticalAlignToolStripButton_Click(object sender, System.EventArgs e)
		{
			ResetButtons((ToolStripButton)sender, verticalTopAlignToolStripButton,
				verticalMidleAlignToolStripButton, verticalBottomAlignToolStripButton);
			SetNewAlign();
		}

		private void InitMarginsView()
		{
			var marginsEditor = new ToolStripDropDownFormControl<MarginsEditorControl>();
			marginsEditor.InitControl += delegate(object sender, ToolStripDropDownFormControl<MarginsEditorControl>.ControlEventArgs e)
			{
				// The editor is given the document's metric unit before loading the merged
				// Margins, which default to a new Margins.
				e.Control.Unit = Designer.Document.MetricUnit;
				e.Control.Margins = (Margins)Designer.GetSelectionMergablePropertyValue(new Margins(),
					"Margins", typeof(Margins)).Value;
			};
			marginsEditor.EnterControl += delegate(object sender, ToolStripDropDownFormControl<MarginsEditorControl>.ControlEventArgs e)
			{
				Designer.SetSelectionPropertyValue("Margins", typeof(Margins), e.Control.Margins);
			};
			marginsToolStripDropDownButton.DropDown = marginsEditor;
			components.Add(marginsEditor);
		}

		private void UpdateMarginsView()
		{
			marginsToolStripDropDownButton.Enabled = !Designer.GetSelectionMergablePropertyValue(null,
				"Margins", typeof(Margins)).IsEmpty;
		}

		private void InitPropertyBindingView()
		{
			bindingScriptToolStripTextBox.PreviewKeyDown += bindingScriptToolStripTextBox_PreviewKeyDown;
		}

		private void UpdatePropertyBindingView()
		{
			// A null result means the selection offers no bindable properties, which disables the
			// binding controls.
			string[] names = Designer.GetSelectionPropertyBindingNames();

			bool enabled = (Designer.Document != null) && Designer.Document.IsTemplate && (names != null);
			// The list and script text are cleared on every update, so entries from an earlier
			// selection never remain.
			bindingsToolStripComboBox.Items.Clear();
			bindingScriptToolStripTextBox.Text = "";
			bindingsToolStripComboBox.Enabled = enabled;
			bindingScriptToolStripTextBox.Enabled = enabled;
			showScriptEditorToolStripButton.Enabled = enabled;
			if (enabled)
			{
				bool isLocalizeProperties = Language.LocalizeProperties;
				string defaultBindingName = GetSelectedObjectDefaultBindingName();
				object defaultListItem = null;
				foreach (string name in names)
				{
					string localizedName = isLocalizeProperties ?
						Language.CurrentLanguage.GetString("Common.Properties", name, name)
						: name;
					// Each list item keeps the property's own name and shows a localized label
					// when property localization is on.
					object item = new ListItem<string>(name, localizedName);
					bindingsToolStripComboBox.Items.Add(item);
					if (name == defaultBindingName)
						defaultListItem = item;
				}
				// Selects the selected object's default binding; when TrySelectBinding returns
				// false, for example because no name matched, it falls back to the first listed
				// binding.
				if (!TrySelectBinding(defaultListItem))
					TrySelectBinding(bindingsToolStripComboBox.Items[0]);
			}
		}
	}
}
