/*
 * Builds a ribbon group for choosing the text format of the selected report elements and writes
 * the choice back through the base class's SaveValue. Create builds the group only when the
 * selection has a TextFormat property. It fills a combo box with one localized entry per
 * TextFormatStyle value and adds currency, percent and number buttons that just move the combo
 * selection. Update pushes the current value into the combo, and the combo's change handler turns
 * the chosen style into a TextFormat and saves it. The componentInit flag stops selection changes
 * made by code from being saved back. The dialog launcher and the Custom entry open the full
 * format editor.
 */
namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.ComponentModel;

	using ComponentFactory.Krypton.Ribbon;

	using GarteTo.Reporting.DOM;
	using GarteTo.Framework.Text;
	using GarteTo.Framework.Text.Design ;

	using GarteTo.Reporting.Designer.RibbonUI.Localization;

	internal class GroupTextFormat : GroupBase {
		TextFormat _currentFormat = null;

		/// <summary>
		/// Holds the styles in the same order as the combo items, so a combo index maps straight to
		/// a style and back.
		/// </summary>
		List<TextFormatStyle> _formats = new List<TextFormatStyle>();
		KryptonRibbonGroupComboBox _combobox;
		KryptonRibbonGroupClusterButton _btnCurrency;
		KryptonRibbonGroupClusterButton _btnPercent;
		KryptonRibbonGroupClusterButton _btnNumber;

		/// <summary>
		/// The format that was current before the last combo change; EditFormat restores it when
		/// the editor is cancelled.
		/// </summary>
		TextFormat _previousTextFormat;

		string propertyTextFormat = "TextFormat";

		public GroupTextFormat(ReportDesigner designer, Type type)
			: base(designer, type) {
		}

		void FillFormats() {
			_formats.Clear();
			_combobox.Items.Clear();
			foreach (object format in Enum.GetValues(typeof(TextFormatStyle))) {
				_formats.Add((TextFormatStyle)format);

				LocalizationWrap owItem = new LocalizationWrap();
				// Each item is a localization wrapper, and its TextChanged handler reassigns the
				// item to its own slot so the combo shows the new text.
				owItem.TextChanged += new EventHandler(owItem_TextChanged);
				Localizer.Add(owItem, "Framework.Text.Design.FormatEditorControl", format.ToString(), "Text", format.ToString(), false);
				_combobox.Items.Add(owItem);
			}
		}

		void owItem_TextChanged(object sender, EventArgs e) {
			this._combobox.Items[this._combobox.Items.IndexOf(sender)] = this._combobox.Items[this._combobox.Items.IndexOf(sender)];
		}

		protected override KryptonRibbonGroup Create() {
			// Clears the cached format; Update sets it again from the selection.
			_currentFormat = null;

			KryptonRibbonGroup group = null;
			// When the selected type has no TextFormat property, null is returned and the caller
			// gets no group.
			if (HasProperty(propertyTextFormat)) {
				group = new KryptonRibbonGroup();
				group.Image = RibbonResources.TextFormat16;
				group.KeyTipGroup = "T";
				group.KeyTipDialogLauncher = "TD";
				Localizer.Add(group, "TextFormat", "TextLine1", "Text Format");
				Localizer.Add(group, "TextFormat", "TextLine2", "");

				group.DialogBoxLauncherClick += new EventHandler(ribbonGroup_DialogBoxLauncherClick);

				KryptonRibbonGroupLines lines = new KryptonRibbonGroupLines();
				group.Items.Add(lines);

				_combobox = new KryptonRibbonGroupComboBox();
				_combobox.KeyTip = "TF";
				_combobox.DropDownStyle = ComboBoxStyle.DropDownList;
				_combobox.SelectedIndexChanged += new EventHandler(comboboxItemChanged);
				// Runs only after _combobox exists, because it clears and refills both the combo
				// items and _formats.
				this.FillFormats();
				lines.Items.Add(_combobox);

				KryptonRibbonGroupCluster cluster = new KryptonRibbonGroupCluster();
				lines.Items.Add(cluster);

				_btnCurrency = new KryptonRibbonGroupClusterButton();
				_btnCurrency.KeyTip = "TC";
				_btnCurrency.ImageSmall = RibbonResources.FormatCurrency16;
				// The Tag holds the style; formatButtonClick looks it up in _formats to pick the
				// matching combo entry.
				_btnCurrency.Tag = TextFormatStyle.Currency;
				Localizer.Add(_btnCurrency, "Framework.Text.Design.FormatEditorControl", "Currency", "ToolTipBody", "Currency", false);
				_btnCurrency.Click += new EventHandler(formatButtonClick);
				cluster.Items.Add(_btnCurrency);

				cluster = new KryptonRibbonGroupCluster();
				lines.Items.Add(cluster);

				_btnPercent = new KryptonRibbonGroupClusterButton();
				_btnPercent.KeyTip = "TP";
				_btnPercent.ImageSmall = RibbonResources.FormatPercent16;
				Localizer.Add(_btnPercent, "Framework.Text.Design.FormatEditorControl", "Percentage", "ToolTipBody", "Percentage", false);
				_btnPercent.Tag = TextFormatStyle.Percentage;
				_btnPercent.Click += new EventHandler(formatButtonClick);
				cluster.Items.Add(_btnPercent);

				cluster = new KryptonRibbonGroupCluster();
				lines.Items.Add(cluster);

				_btnNumber = new KryptonRibbonGroupClusterButton();
				_btnNumber.KeyTip = "TN";
				_btnNumber.ImageSmall = RibbonResources.FormatNumeral16;
				Localizer.Add(_btnNumber, "Framework.Text.Design.FormatEditorControl", "Number", "ToolTipBody", "Number", false);
				_btnNumber.Tag = TextFormatStyle.Number;
				_btnNumber.Click += new EventHandler(formatButtonClick);
				cluster.Items.Add(_btnNumber);
			}
			return group;
		}

		void ribbonGroup_DialogBoxLauncherClick(object sender, EventArgs e) {
			// EditFormat updates _currentFormat by reference, and the result, which may be null,
			// is saved whether the dialog was accepted or not.
			this.EditFormat(ref _currentFormat);
			this.SaveValue(propertyTextFormat, _currentFormat);
		}

		public override void Update() {
			componentInit = true;
			bool canProperty = false;
			// When canProperty is false, the combo is set to no selection (-1) and the cached
			// format is cleared.
			object oValue = GetOnlyPropertyValue(propertyTextFormat, out canProperty);
			if (canProperty) {
				_currentFormat = (TextFormat)oValue;
				int index = 0;
				// A null format, or a style not found in _formats, selects index 0.
				if (_currentFormat != null) {
					index = _formats.IndexOf(_currentFormat.FormatStyle);
					if (index == -1)
						index = 0;
				}
				this._combobox.SelectedIndex = index;
			} else {
				_currentFormat = null;
				this._combobox.SelectedIndex = -1;
			}
			componentInit = false;
		}

		void formatButtonClick(object sender, EventArgs e) {
			// componentInit is not set here, so the combo change handler runs and saves the chosen
			// style as a new format.
			this._combobox.SelectedIndex = this._formats.IndexOf((TextFormatStyle)((KryptonRibbonGroupClusterButton)sender).Tag);
		}

		void EditFormat(ref TextFormat format) {
			FormatEditorForm editorForm = new FormatEditorForm();
			editorForm.TextFormat = format;
			// On OK the edited format replaces the referenced one and the combo follows its style
			// without saving. On any other result the reference is reset to _previousTextFormat,
			// and the combo moves back to that format's style, or to index 0 when it is null.
			DialogResult result = editorForm.ShowDialog();
			if (result == DialogResult.OK) {
				format = editorForm.TextFormat;
				if (format != null) {
					componentInit = true;
					_combobox.SelectedIndex = _formats.IndexOf(format.FormatStyle);
					componentInit = false;
				}
			} else {
				format = _previousTextFormat;
				int index = 0;
				if (format != null)
					index = _formats.IndexOf(format.FormatStyle);
				componentInit = true;
				this._combobox.SelectedIndex = index;
				componentInit = false;
			}
		}

		void comboboxItemChanged(object sender, EventArgs e) {
			if (componentInit) {
				return;
			}

			// Indices outside _formats, including -1 for no selection, are ignored.
			if (_combobox.SelectedIndex >= 0 && _combobox.SelectedIndex < _formats.Count) {
				TextFormatStyle style = this._formats[_combobox.SelectedIndex];
				_previousTextFormat = _currentFormat;
				// General is stored as a null format; every other style gets a new TextFormat
				// holding only that style.
				if (style == TextFormatStyle.General) {
					_currentFormat = null;
				} else {
					_currentFormat = new TextFormat() { FormatStyle = style };
				}

				// If the editor is cancelled, _currentFormat reverts to the format from before
				// this change, and that format is what gets saved.
				if (style == TextFormatStyle.Custom) {
					EditFormat(ref _currentFormat);
				}

				this.SaveValue(propertyTextFormat, _currentFormat);
			}
		}
	}
}
