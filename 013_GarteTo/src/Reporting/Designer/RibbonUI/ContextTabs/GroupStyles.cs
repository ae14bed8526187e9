/*
 * Ribbon group for control types that expose a browsable StyleName property. It offers a gallery
 * with one preview thumbnail per style in the document's style sheet. An edit button and a dialog
 * launcher open the style sheet editor. Three menu items bound to designer actions are added to
 * the gallery's drop menu. Choosing a thumbnail writes that style's name to StyleName through
 * SetPropertyValue, and hovering calls the overload with an extra true argument. The componentInit
 * flag blocks these handlers while Update and UpdateImageList change the gallery from code, and
 * gallery indices line up with StyleSheet.Styles because the thumbnails are built in that order.
 */
using System;
using GarteTo.Reporting.DOM;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Toolkit;
using System.Drawing;
using System.Windows.Forms;
using GarteTo.Framework.Drawing;
using System.ComponentModel;
using GarteTo.Reporting.Designer.RibbonUI.ActionBinds;
using Action = GarteTo.Reporting.Windows.Forms.Action;
using ImageList = System.Windows.Forms.ImageList;
using Unit = GarteTo.Framework.Drawing.Unit;
using GarteTo.Reporting.Designer.RibbonUI.Localization;
using GarteTo.Reporting.CommandModel;


namespace GarteTo.Reporting.Designer.RibbonUI.ContextTabs
{
    internal class GroupStyles : GroupBase
    {
        KryptonRibbonGroupGallery _stylesGallery;
        /// <summary>
        /// Supplies the localized caption for the placeholder thumbnail shown when the sheet has no
        /// styles.
        /// </summary>
        LocalizationWrap _lwNoStyles;

        /// <summary>
        /// These menu items are created once, bound to actions in Create, and appended to the
        /// gallery's drop menu each time it opens.
        /// </summary>
        KryptonContextMenuItem _saveStyle = new KryptonContextMenuItem();
        KryptonContextMenuItem _selectSameStyleStyle = new KryptonContextMenuItem();
        KryptonContextMenuItem _useStyleOnlyStyle = new KryptonContextMenuItem();

        /// <summary>
        /// Set in Create. When it is null, Create returns no group, and ContextTabManager adds
        /// nothing for that type.
        /// </summary>
        System.ComponentModel.PropertyDescriptor _stylePropertyDescriptor;

        public GroupStyles(ReportDesigner designer, Type type) : base(designer, type)
        {
        }

        protected override KryptonRibbonGroup Create()
        {
            KryptonRibbonGroup group = null;
            // Only browsable properties are searched, and Find matches "StyleName"
            // case-sensitively.
            Attribute[] filter = new Attribute[] {new BrowsableAttribute(true)};
            PropertyDescriptorCollection target = TypeDescriptor.GetProperties(_type, filter);
            _stylePropertyDescriptor = target.Find("StyleName", false);
            if (_stylePropertyDescriptor != null)
            {
                #region Create Group
                group = new KryptonRibbonGroup();
                group.KeyTipGroup = "X";  // KEYTIP: Styles 
                group.KeyTipDialogLauncher = "XD"; // KEYTIP: Styles dialog launcher
                Localizer.Add(group, "Styles", "TextLine1", "Styles");
                Localizer.Add(group, "Styles", "TextLine2", "");
                group.Image = RibbonResources.StyleGallery16;
                group.AllowCollapsed = true;

                group.DialogBoxLauncher = true;
                group.DialogBoxLauncherClick += new EventHandler(this.group_DialogBoxLauncherClick);
                #endregion

                #region Create Groups Children
                #region Styles Gallery
                _stylesGallery = new KryptonRibbonGroupGallery();
                _stylesGallery.KeyTip = "XG"; // KEYTIP: Styles gallery 
                Localizer.Add(_stylesGallery, "Styles.StylesGallery", "ToolTipBody", "");  
                group.Items.Add(_stylesGallery);

                _stylesGallery.ImageLarge = RibbonResources.StyleGallery32;
                _stylesGallery.MediumItemCount = 3;
                _stylesGallery.LargeItemCount = 5;

                _stylesGallery.SelectedIndexChanged += new EventHandler(_stylesGallery_SelectedIndexChanged);
                _stylesGallery.TrackingImage += new EventHandler<ImageSelectEventArgs>(_stylesGallery_TrackingImage);
                _stylesGallery.GalleryDropMenu += new EventHandler<GalleryDropMenuEventArgs>(_stylesGallery_GalleryDropMenu);
                #endregion
                #region Triple group for buttons
                KryptonRibbonGroupTriple triple = new KryptonRibbonGroupTriple();
                group.Items.Add(triple);
                // Setting both the minimum and the maximum to Medium keeps the triple's buttons at
                // medium size in every ribbon layout.
                triple.MinimumSize = triple.MaximumSize = GroupItemSize.Medium;
                #region Open Style Editor
                KryptonRibbonGroupButton button;
                button = new KryptonRibbonGroupButton();
                button.KeyTip = "XE"; // KEYTIP: Open Style Editor 
                triple.Items.Add(button);
                Localizer.Add(button, "Styles.EditStyles", "TextLine1", "Edit");
                Localizer.Add(button, "Styles.EditStyles", "TextLine2" , "Styles");
                Localizer.Add(button, "Styles.EditStyles", "ToolTipBody", "Edit document styles");
                button.ImageLarge = RibbonResources.StyleEditor32;
                button.ImageSmall = RibbonResources.StyleEditor16;
                // The button and the dialog launcher share one handler, so both open the same
                // editor.
                button.Click += new EventHandler(group_DialogBoxLauncherClick);
                #endregion
                #endregion
                #endregion
                #region Actions
                Action act;
                // Actions the designer does not provide are skipped, which leaves their menu items
                // unbound. ResetStyleToDefaults is looked up through ActionByItem instead of
                // Actions.
                act = _designer.Actions["SelectControlsWithSameStyle"];
                if (act != null)
                    act.Bind(new KryptonContextMenuItemActionBind(_selectSameStyleStyle));
                act = _designer.Actions["SaveSelectionStyle"];
                if (act != null)
                    act.Bind(new KryptonContextMenuItemActionBind(_saveStyle));
                act = _designer.ActionByItem["ResetStyleToDefaults"];
                if (act != null)
                    act.Bind(new KryptonContextMenuItemActionBind(_useStyleOnlyStyle));
                #endregion
                #region Localization
                _lwNoStyles = new LocalizationWrap();
                // The placeholder thumbnail contains this text, so any change to the localized
                // text rebuilds the images, but only while a document is open.
                _lwNoStyles.TextChanged += new EventHandler(LocalizationNoChangeTextChanged);
                _localizer.Add(_lwNoStyles, "NoStyle", "Text", "No Style");
                #endregion
            }
            return group;
        }

        void LocalizationNoChangeTextChanged(object sender, EventArgs e)
        {
            if (_designer != null && _designer.Document != null )
            {
                UpdateImageList();
            }
        }

        void _stylesGallery_GalleryDropMenu(object sender, GalleryDropMenuEventArgs e)
        {
            // Runs each time the gallery menu drops, appending a separator and the same three item
            // instances.
            e.KryptonContextMenu.Items.Add(new KryptonContextMenuSeparator());           
            e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _saveStyle }));
            e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _selectSameStyleStyle }));
            e.KryptonContextMenu.Items.Add(new KryptonContextMenuItems(new KryptonContextMenuItemBase[] { _useStyleOnlyStyle }));
        }

        void group_DialogBoxLauncherClick(object sender, EventArgs e)
        {
            ShowDocumentStyles();
        }

        void _stylesGallery_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The gallery index is used directly as a style index. When the sheet is empty, the
            // only image is the placeholder, so the selection is cleared instead of written.
            if (!componentInit && _designer != null && _designer.Document != null && _designer.Document.StyleSheet.Styles.Count > 0)
            {
                SetPropertyValue(_stylePropertyDescriptor.Name, _designer.Document.StyleSheet.Styles[_stylesGallery.SelectedIndex].Name);
            }
            else if (!componentInit) _stylesGallery.SelectedIndex = -1;
        }

        void UpdateImageList()
        {
            // The previous flag is restored rather than reset to false, so a call from Update
            // leaves componentInit set for the rest of Update.
            bool oldComponentInit = componentInit;
            componentInit = true;

            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            // The size matches the 64x48 bitmaps produced by CreateStyleImage.
            list.ImageSize = new Size(64, 48);
            list.Images.Clear();

            foreach (Style item in _designer.Document.StyleSheet.Styles)
            {
                list.Images.Add(CreateStyleImage(item));
            }
            // The placeholder keeps the gallery from being empty when the style sheet has no
            // styles.
            if (list.Images.Count == 0)
                list.Images.Add(CreateStyleImage(null));
            _stylesGallery.ImageList = null;
            _stylesGallery.ImageList = list;
            componentInit = oldComponentInit;
        }

        public override void Update()
        {
            // The flag stays set for the whole update, so selecting an index here does not write
            // StyleName back to the selection.
            componentInit = true;
            if (_designer != null && _designer.Document != null)
            {           
                UpdateImageList();
                object styleName;
                // The gallery is selected only when TryGetSimplePropertyValue succeeds with a
                // non-empty string. The style is looked up by name and its position in Styles
                // becomes the gallery index. Otherwise the selection is cleared.
                if (TryGetSimplePropertyValue(_stylePropertyDescriptor, out styleName) && styleName is string && !string.IsNullOrEmpty((string)styleName))
                {
                    string ssName = (string)styleName;
                    int idx = _designer.Document.StyleSheet.Styles.IndexOf(_designer.Document.StyleSheet.Styles[ssName]);
                    _stylesGallery.SelectedIndex = idx;
                }
                else _stylesGallery.SelectedIndex = -1;
            }
            componentInit = false;
        }

        void _stylesGallery_TrackingImage(object sender, ImageSelectEventArgs e)
        {
           
            // An ImageIndex of -1 means tracking has left the images, so the preview is reset and
            // the view is redrawn.
            if (e.ImageIndex == -1)
            {
                ResetPreviewCommand();
                _designer.UpdateView(new DesignerToolArgs(){UpdateView = true});
            }
            else if (!componentInit && _designer != null && _designer.Document != null && _designer.Document.StyleSheet.Styles.Count > 0)
            {
                // Uses the same index-to-style mapping as a selection, but passes true as the
                // third argument of SetPropertyValue.
                SetPropertyValue(_stylePropertyDescriptor.Name, _designer.Document.StyleSheet.Styles[e.ImageIndex].Name, true);
            }
            else _stylesGallery.SelectedIndex = -1;
        } 

        #region Style image creation

        Bitmap CreateStyleImage(Style style)
        {
            // Layout: a 64x48 white bitmap with a 58x26 sample area inset 3 pixels at the top, and
            // a 16-pixel caption band starting at y = 32.
            Bitmap bmp = new Bitmap(64, 48);
            Rectangle bmprect = new Rectangle(0, 0, 64, 48);
            RectangleF fillRect = new RectangleF(3, 3, 58, 26);
            RectangleF captionRect = new RectangleF(0, 32, 64, 16);

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.FillRectangle(Brushes.White, bmprect);

                // A null style draws only the localized placeholder caption.
                if (style == null)
                {
                    g.DrawString(_lwNoStyles.Text, new Font("Tahoma", 8), Brushes.Black, captionRect, new StringFormat { Alignment = StringAlignment.Center, FormatFlags = StringFormatFlags.LineLimit, Trimming = StringTrimming.EllipsisCharacter});
                }
                else
                {
                    if (!Fill.IsNullOrEmpty(style.Fill))
                    {
                        Brush b = style.Fill.CreateBrush(fillRect);
                        g.FillRectangle(b, fillRect);
                    }

                    // When the style has no text fill, the sample text falls back to black.
                    Brush txtb = !Fill.IsNullOrEmpty(style.TextFill) ? style.TextFill.CreateBrush(fillRect) : Brushes.Black;

                    // Sample text is drawn only when the style has a font. NoWrap without trimming
                    // lets it run past the sample area instead of wrapping.
                    if (style.Font != null)
                        g.DrawString("AaBbCcDdEeFfGgHhIi", style.Font.GetFont(), txtb, fillRect, new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap, Trimming = StringTrimming.None});
                    g.DrawString(style.Name, new Font("Tahoma", 8), Brushes.Black, captionRect, new StringFormat { Alignment = StringAlignment.Center, FormatFlags = StringFormatFlags.LineLimit, Trimming = StringTrimming.EllipsisCharacter});

                    if (style.Border != null)
                    {
                        // The border is drawn last, so it sits on top of the fill and the sample
                        // text.
                        style.Border.DrawBorder(g, fillRect, Unit.Pixel);
                    }
                }
            }

            return bmp;
        }

        #endregion

        /// <summary>
        /// Show designer styles dialogue
        /// </summary>
        void ShowDocumentStyles()
        {
            if (_designer != null && _designer.Document != null)
                using (GarteTo.Reporting.DOM.Design.StyleSheetEditorForm form = new GarteTo.Reporting.DOM.Design.StyleSheetEditorForm(_designer.Document.StyleSheet, _designer))
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // The command takes the edited sheet and the current sheet, and it is
                        // added before the assignment while the previous sheet is still reachable.
                        _designer.AddCommand(new ChangePropertyCommand(_designer.Document, "StyleSheet", form.StyleSheet, _designer.Document.StyleSheet));
                        _designer.Document.StyleSheet = form.StyleSheet;
                        // DocumentChanged is the flag that ContextTabManager.UpdateTool reacts to
                        // when it refreshes the contextual groups.
                        _designer.UpdateView(new DesignerToolArgs { DocumentChanged = true });
                    }
        }
    }
}
