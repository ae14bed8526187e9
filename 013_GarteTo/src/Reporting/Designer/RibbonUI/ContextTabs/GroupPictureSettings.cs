/*
 * Builds a ribbon group with a drop-down button that has one menu item per PictureSizeMode value,
 * but only when the edited type has a SizeMode property. Hovering an item previews that mode
 * through PropertyAccessor, and leaving the items resets the preview and refreshes the view.
 * Clicking an item saves the mode. Update reads the current SizeMode and checks the matching item,
 * or clears every check when the lookup reports no value.
 */
using System.Collections.Generic;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using GarteTo.Reporting.Designer.RibbonUI.Controls;
using GarteTo.Reporting.DOM;

namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
	internal class GroupPictureSettings: GroupBase
	{
		PictureSizeMode _sizeMode;
		private string propertySizeMode = "SizeMode";
		private readonly List<KryptonContextMenuItem> _sizeModeList = new List<KryptonContextMenuItem>();

		#region ctor

		public GroupPictureSettings(ReportDesigner designer, System.Type type)
			: base (designer, type)
		{
		}

		#endregion



		protected override KryptonRibbonGroup Create()
		{
			KryptonRibbonGroup result = null;
			// With no SizeMode property the group is never built and Create returns null.
			if (HasProperty(propertySizeMode))
			{
				result = new KryptonRibbonGroup();
				result.KeyTipGroup = "S";
				result.Image = RibbonResources.InsertPicture16;

				Localizer.Add(result, "PictureSettings", "TextLine1", "Settings");
				Localizer.Add(result, "PictureSettings", "TextLine2", "");
				result.DialogBoxLauncher = false;

				KryptonRibbonGroupTriple groupTriple = new KryptonRibbonGroupTriple();
				groupTriple.MaximumSize = GroupItemSize.Large;
				result.Items.Add(groupTriple);

				KryptonRibbonGroupButton sizeModeButton = new KryptonRibbonGroupButton();
				sizeModeButton.ImageLarge = RibbonResources.SizeMode32;
				sizeModeButton.ImageSmall = RibbonResources.SizeMode16;
				sizeModeButton.KeyTip = "SM";

				Localizer.Add(sizeModeButton, "PictureSettings.SizeMode", "TextLine1", "Size");
				Localizer.Add(sizeModeButton, "PictureSettings.SizeMode", "TextLine2", "Mode");
				Localizer.Add(sizeModeButton, "PictureSettings.SizeMode", "ToolTipBody", "Picture Size Mode");

				sizeModeButton.ButtonType = GroupButtonType.DropDown;
				groupTriple.Items.Add(sizeModeButton);

				GarteTo.Reporting.Designer.RibbonUI.Controls.KryptonContextMenuP contextMenu = new Controls.KryptonContextMenuP();
				sizeModeButton.KryptonContextMenu = contextMenu;

				KryptonContextMenuItems sizeModeContextMenu = new KryptonContextMenuItems();
				contextMenu.Items.Add(sizeModeContextMenu);

				foreach (object item in System.Enum.GetValues(typeof(PictureSizeMode)))
				{
					KryptonContextMenuItem menuItem = new KryptonContextMenuItem();
					sizeModeContextMenu.Items.Add(menuItem);

					Localizer.Add(menuItem, "PictureSettings.SizeMode." + item.ToString(), "Text", item.ToString());

					// The boxed enum value in Tag is what the click, tracking and check-marking
					// code compare and cast back.
					menuItem.Tag = item;
					menuItem.Click += new System.EventHandler(GroupPictureSettings_Click);
					_sizeModeList.Add(menuItem);
				}

				contextMenu.TrackingMenuItem += contextMenu_TrackingMenuItem;
			}


			return result;
		}

		void contextMenu_TrackingMenuItem(object sender, TrackingMenuItemEventArgs e)
		{
			// A null MenuItem means tracking has left the items, so the preview is undone and the
			// view redrawn.
			if (e.MenuItem == null)
			{
				ResetPreviewCommand();
				_designer.UpdateView(new DesignerToolArgs(){UpdateView = true});
			}
			else
			{
				PictureSizeMode mode = (PictureSizeMode)e.MenuItem.Tag;
				// The preview sets SizeMode together with a Size definition whose callback returns
				// the old value unchanged.
				PropertyAccessor.SetPropertyValue(new PropertyDefinition(propertySizeMode, mode),new PropertyDefinition("Size", null, (oldValue, newValue, parameters) => oldValue, false), true); 
			}
		}

		#region Picture Size Mode

		void GroupPictureSettings_Click(object sender, System.EventArgs e)
		{
			// Keeps the chosen mode in _sizeMode so a later Update with no read value still has
			// it, then stores it through SaveValue.
			_sizeMode = (PictureSizeMode) ((KryptonContextMenuItem) sender).Tag;
			SaveValue(propertySizeMode, _sizeMode);
		}

		void MarkSizeMode(PictureSizeMode mode, bool UncheckAll)
		{
			foreach (KryptonContextMenuItem menuItem in _sizeModeList)
				menuItem.Checked = menuItem.Tag.Equals(mode) && !UncheckAll;
		}

		#endregion

		public override void Update()
		{
			// componentInit is true only while the check marks are being refreshed.
			componentInit = true;

			bool wasSet = false;
			object value = GetOnlyPropertyValue(propertySizeMode, out wasSet);
			if (wasSet)
				_sizeMode = (PictureSizeMode)value;
			// When wasSet is false the earlier _sizeMode is passed but ignored, because every item
			// is unchecked.
			MarkSizeMode(_sizeMode, !wasSet);

			componentInit = false;
		}
	}
}
