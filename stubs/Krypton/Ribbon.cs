// Stand-in for ComponentFactory.Krypton.Ribbon (Krypton ribbon), written over plain WinForms. The
// ribbon is a control with a header row (application menu button, quick access buttons, one button
// per visible tab) over a row of group boxes for the selected tab. Tabs, groups, containers and
// items are components that hold their properties; each item makes one WinForms control (button,
// check box, combo box, up-down, label, image strip), keeps it in step with its properties and
// raises its own events from it. Tabs of a context show while the ribbon's SelectedContext names it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ComponentFactory.Krypton.Ribbon
{
    public enum GroupItemSize { Small, Medium, Large }

    public enum GroupButtonType { Push, Check, DropDown, Split }

    public class GalleryDropMenuEventArgs : CancelEventArgs
    {
        private readonly KryptonContextMenu menu;

        public GalleryDropMenuEventArgs(KryptonContextMenu menu)
        {
            this.menu = menu;
        }

        public KryptonContextMenu KryptonContextMenu
        {
            get { return menu; }
        }
    }

    public class RibbonStrings
    {
        public string CustomizeQuickAccessToolbar { get; set; }

        public string Minimize { get; set; }

        public string ShowAboveRibbon { get; set; }

        public string ShowBelowRibbon { get; set; }

        public string ShowQATAboveRibbon { get; set; }

        public string ShowQATBelowRibbon { get; set; }
    }

    public class RibbonAppButton
    {
        private readonly KryptonCollection<KryptonContextMenuItemBase> menuItems = new KryptonCollection<KryptonContextMenuItemBase>();

        private readonly KryptonCollection<ButtonSpecAppMenu> specs = new KryptonCollection<ButtonSpecAppMenu>();

        public Image AppButtonImage { get; set; }

        public bool AppButtonShowRecentDocs { get; set; }

        public KryptonCollection<KryptonContextMenuItemBase> AppButtonMenuItems
        {
            get { return menuItems; }
        }

        public KryptonCollection<ButtonSpecAppMenu> AppButtonSpecs
        {
            get { return specs; }
        }
    }

    public class ButtonSpecAppMenu : ButtonSpecAny
    {
    }

    public class KryptonRibbon : Control, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private readonly KryptonCollection<KryptonRibbonTab> tabs = new KryptonCollection<KryptonRibbonTab>();

        private readonly KryptonCollection<KryptonRibbonContext> contexts = new KryptonCollection<KryptonRibbonContext>();

        private readonly KryptonCollection<KryptonRibbonQATButton> qatButtons = new KryptonCollection<KryptonRibbonQATButton>();

        private readonly KryptonCollection<ButtonSpecAny> buttonSpecs = new KryptonCollection<ButtonSpecAny>();

        private readonly RibbonAppButton appButton = new RibbonAppButton();

        private readonly RibbonStrings strings = new RibbonStrings();

        private readonly FlowLayoutPanel header = new FlowLayoutPanel();

        private readonly FlowLayoutPanel body = new FlowLayoutPanel();

        private KryptonRibbonTab selectedTab;

        private string selectedContext = "";

        public KryptonRibbon()
        {
            header.Dock = DockStyle.Top;
            header.AutoSize = true;
            body.Dock = DockStyle.Fill;
            body.WrapContents = false;
            body.AutoScroll = true;
            Controls.Add(body);
            Controls.Add(header);
            Dock = DockStyle.Top;
            Height = 130;
            EventHandler changed = delegate { LayoutRibbon(); };
            tabs.Changed += changed;
            contexts.Changed += changed;
            qatButtons.Changed += changed;
            buttonSpecs.Changed += changed;
        }

        public KryptonCollection<KryptonRibbonTab> RibbonTabs
        {
            get { return tabs; }
        }

        public KryptonCollection<KryptonRibbonContext> RibbonContexts
        {
            get { return contexts; }
        }

        public KryptonCollection<KryptonRibbonQATButton> QATButtons
        {
            get { return qatButtons; }
        }

        public KryptonCollection<ButtonSpecAny> ButtonSpecs
        {
            get { return buttonSpecs; }
        }

        public RibbonAppButton RibbonAppButton
        {
            get { return appButton; }
        }

        public RibbonStrings RibbonStrings
        {
            get { return strings; }
        }

        public bool InDesignHelperMode { get; set; }

        public string SelectedContext
        {
            get { return selectedContext; }
            set
            {
                selectedContext = value ?? "";
                if (selectedTab != null && !IsShown(selectedTab))
                    selectedTab = null;
                LayoutRibbon();
            }
        }

        public KryptonRibbonTab SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                LayoutRibbon();
            }
        }

        private bool IsShown(KryptonRibbonTab tab)
        {
            if (!tab.Visible)
                return false;
            if (string.IsNullOrEmpty(tab.ContextName))
                return true;
            return Array.IndexOf(selectedContext.Split(','), tab.ContextName) >= 0;
        }

        /// <summary>Builds the header row and the groups of the selected tab again.</summary>
        public void LayoutRibbon()
        {
            SuspendLayout();
            header.Controls.Clear();
            body.Controls.Clear();
            Button app = new Button();
            app.Image = appButton.AppButtonImage;
            app.Size = new Size(32, 28);
            app.Click += delegate
            {
                // The application menu: its items, then its buttons (e.g. settings, exit) as items.
                KryptonContextMenu menu = new KryptonContextMenu();
                menu.Items.AddRange(new System.Collections.Generic.List<KryptonContextMenuItemBase>(appButton.AppButtonMenuItems).ToArray());
                foreach (ButtonSpecAppMenu spec in appButton.AppButtonSpecs)
                {
                    ButtonSpecAppMenu current = spec;
                    if (!spec.Visible)
                        continue;
                    KryptonContextMenuItem item = new KryptonContextMenuItem(spec.Text);
                    item.Enabled = spec.Enabled != ButtonEnabled.False;
                    item.Image = spec.Image;
                    item.Click += delegate { current.PerformClick(); };
                    menu.Items.Add(item);
                }
                menu.Show(app, app.PointToScreen(new Point(0, app.Height)));
            };
            header.Controls.Add(app);
            foreach (ButtonSpecAny spec in buttonSpecs)
            {
                ButtonSpecAny current = spec;
                if (!spec.Visible)
                    continue;
                Button specButton = new Button();
                specButton.Enabled = spec.Enabled != ButtonEnabled.False;
                specButton.Image = spec.Image;
                specButton.Text = spec.Image == null ? spec.Text : null;
                specButton.Size = new Size(24, 24);
                specButton.Click += delegate { current.PerformClick(); };
                header.Controls.Add(specButton);
            }
            foreach (KryptonRibbonQATButton qat in qatButtons)
                header.Controls.Add(qat.View);
            if (selectedTab == null || !IsShown(selectedTab))
                foreach (KryptonRibbonTab tab in tabs)
                    if (IsShown(tab))
                    {
                        selectedTab = tab;
                        break;
                    }
            foreach (KryptonRibbonTab tab in tabs)
            {
                if (!IsShown(tab))
                    continue;
                KryptonRibbonTab current = tab;
                Button tabButton = new Button();
                tabButton.Text = tab.Text;
                tabButton.AutoSize = true;
                tabButton.FlatStyle = tab == selectedTab ? FlatStyle.Standard : FlatStyle.Flat;
                foreach (KryptonRibbonContext context in contexts)
                    if (context.ContextName == tab.ContextName)
                        tabButton.BackColor = context.ContextColor;
                tabButton.Click += delegate { SelectedTab = current; };
                header.Controls.Add(tabButton);
            }
            if (selectedTab != null)
                foreach (KryptonRibbonGroup group in selectedTab.Groups)
                    if (group.Visible)
                        body.Controls.Add(group.BuildView());
            ResumeLayout(true);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            LayoutRibbon();
        }
    }

    public class KryptonRibbonContext : Component
    {
        public string ContextName { get; set; }

        public string ContextTitle { get; set; }

        public Color ContextColor { get; set; }
    }

    public class KryptonRibbonTab : Component
    {
        private readonly KryptonCollection<KryptonRibbonGroup> groups = new KryptonCollection<KryptonRibbonGroup>();

        public string Text { get; set; }

        public string KeyTip { get; set; }

        public string ContextName { get; set; }

        public bool Visible { get; set; } = true;

        public KryptonCollection<KryptonRibbonGroup> Groups
        {
            get { return groups; }
        }
    }

    public class KryptonRibbonGroup : Component
    {
        private readonly KryptonCollection<KryptonRibbonGroupContainer> items = new KryptonCollection<KryptonRibbonGroupContainer>();

        public string TextLine1 { get; set; }

        public Image Image { get; set; }

        public string KeyTipGroup { get; set; }

        public string KeyTipDialogLauncher { get; set; }

        public bool AllowCollapsed { get; set; } = true;

        public bool DialogBoxLauncher { get; set; } = true;

        public bool Visible { get; set; } = true;

        public KryptonCollection<KryptonRibbonGroupContainer> Items
        {
            get { return items; }
        }

        public event EventHandler DialogBoxLauncherClick;

        internal Control BuildView()
        {
            GroupBox box = new GroupBox();
            box.Text = TextLine1;
            box.AutoSize = true;
            box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.AutoSize = true;
            flow.WrapContents = false;
            flow.Dock = DockStyle.Fill;
            foreach (KryptonRibbonGroupContainer container in items)
                if (container.Visible)
                    flow.Controls.Add(container.BuildView());
            if (DialogBoxLauncher)
            {
                Button launcher = new Button();
                launcher.Text = "...";
                launcher.Size = new Size(24, 20);
                launcher.Click += delegate
                {
                    if (DialogBoxLauncherClick != null)
                        DialogBoxLauncherClick(this, EventArgs.Empty);
                };
                flow.Controls.Add(launcher);
            }
            box.Controls.Add(flow);
            return box;
        }
    }

    public abstract class KryptonRibbonGroupContainer : Component
    {
        public bool Visible { get; set; } = true;

        public GroupItemSize MinimumSize { get; set; } = GroupItemSize.Small;

        public GroupItemSize MaximumSize { get; set; } = GroupItemSize.Large;

        internal abstract Control BuildView();

        /// <summary>Lays out the visible items of a container in one column or one row, at the given size.</summary>
        internal static Control Stack(KryptonCollection<KryptonRibbonGroupItem> items, FlowDirection direction, GroupItemSize size)
        {
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.FlowDirection = direction;
            flow.WrapContents = false;
            flow.AutoSize = true;
            foreach (KryptonRibbonGroupItem item in items)
            {
                item.ItemSize = size;
                Control view = item.View;
                item.Refresh();
                if (view.Parent != null)
                    view.Parent.Controls.Remove(view);
                view.Visible = item.Visible;
                flow.Controls.Add(view);
            }
            return flow;
        }
    }

    public class KryptonRibbonGroupTriple : KryptonRibbonGroupContainer
    {
        private readonly KryptonCollection<KryptonRibbonGroupItem> items = new KryptonCollection<KryptonRibbonGroupItem>();

        public KryptonCollection<KryptonRibbonGroupItem> Items
        {
            get { return items; }
        }

        internal override Control BuildView()
        {
            return Stack(items, FlowDirection.TopDown, items.Count == 1 ? MaximumSize : (GroupItemSize)Math.Min((int)MaximumSize, (int)GroupItemSize.Medium));
        }
    }

    public class KryptonRibbonGroupLines : KryptonRibbonGroupContainer
    {
        private readonly KryptonCollection<KryptonRibbonGroupItem> items = new KryptonCollection<KryptonRibbonGroupItem>();

        public KryptonCollection<KryptonRibbonGroupItem> Items
        {
            get { return items; }
        }

        internal override Control BuildView()
        {
            return Stack(items, FlowDirection.TopDown, (GroupItemSize)Math.Min((int)MaximumSize, (int)GroupItemSize.Medium));
        }
    }

    public class KryptonRibbonGroupSeparator : KryptonRibbonGroupContainer
    {
        internal override Control BuildView()
        {
            Label line = new Label();
            line.BorderStyle = BorderStyle.Fixed3D;
            line.Size = new Size(2, 70);
            return line;
        }
    }

    /// <summary>An item of a ribbon group; makes its control once and keeps it in step.</summary>
    public abstract class KryptonRibbonGroupItem : Component
    {
        private Control view;

        private bool visible = true;

        private bool enabled = true;

        public object Tag { get; set; }

        public string KeyTip { get; set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (view != null)
                    view.Visible = value;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (view != null)
                    view.Enabled = value;
            }
        }

        internal Control View
        {
            get
            {
                if (view == null)
                {
                    view = CreateView();
                    view.Enabled = enabled;
                    Update();
                }
                return view;
            }
        }

        protected bool HasView
        {
            get { return view != null; }
        }

        internal GroupItemSize ItemSize { get; set; } = GroupItemSize.Large;

        internal void Refresh()
        {
            Update();
        }

        protected abstract Control CreateView();

        /// <summary>Writes the properties to the control, once it exists.</summary>
        protected virtual void Update()
        {
        }
    }

    public class KryptonRibbonGroupCluster : KryptonRibbonGroupItem
    {
        private readonly KryptonCollection<KryptonRibbonGroupItem> items = new KryptonCollection<KryptonRibbonGroupItem>();

        public KryptonCollection<KryptonRibbonGroupItem> Items
        {
            get { return items; }
        }

        protected override Control CreateView()
        {
            return KryptonRibbonGroupContainer.Stack(items, FlowDirection.LeftToRight, GroupItemSize.Small);
        }
    }

    /// <summary>Push, check, drop-down and split buttons of a group or cluster (what both kinds share).</summary>
    public abstract class RibbonGroupButtonItem : KryptonRibbonGroupItem
    {
        private readonly ToolTip toolTip = new ToolTip();

        private bool isChecked;

        private string textLine1 = "";

        private string textLine2 = "";

        private Image imageSmall;

        private Image imageLarge;

        private string toolTipBody;

        public GroupButtonType ButtonType { get; set; }

        public Keys ShortcutKeys { get; set; }

        public KryptonContextMenu KryptonContextMenu { get; set; }

        public string ToolTipTitle { get; set; }

        public string ToolTipBody
        {
            get { return toolTipBody; }
            set
            {
                toolTipBody = value;
                Update();
            }
        }

        public string TextLine1
        {
            get { return textLine1; }
            set
            {
                textLine1 = value ?? "";
                Update();
            }
        }

        public string TextLine2
        {
            get { return textLine2; }
            set
            {
                textLine2 = value ?? "";
                Update();
            }
        }

        public Image ImageSmall
        {
            get { return imageSmall; }
            set
            {
                imageSmall = value;
                Update();
            }
        }

        public Image ImageLarge
        {
            get { return imageLarge; }
            set
            {
                imageLarge = value;
                Update();
            }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Update();
            }
        }

        public event EventHandler Click;

        public event EventHandler<ContextMenuArgs> DropDown;

        public void PerformClick()
        {
            if (!Enabled)
                return;
            if (ButtonType == GroupButtonType.DropDown)
            {
                ShowDropDown();
                return;
            }
            if (ButtonType == GroupButtonType.Check)
                Checked = !Checked;
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        public void ShowDropDown()
        {
            KryptonContextMenu menu = KryptonContextMenu ?? new KryptonContextMenu();
            ContextMenuArgs args = new ContextMenuArgs(menu);
            if (DropDown != null)
                DropDown(this, args);
            if (!args.Cancel && HasView)
                menu.Show(View, View.PointToScreen(new Point(0, View.Height)));
        }

        protected override Control CreateView()
        {
            Button button = new Button();
            button.AutoSize = true;
            button.TextImageRelation = TextImageRelation.ImageAboveText;
            button.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                // The right part of a split button opens its menu, the rest clicks.
                if (ButtonType == GroupButtonType.Split && e.X > button.Width - 12)
                    ShowDropDown();
                else
                    PerformClick();
            };
            return button;
        }

        protected override void Update()
        {
            if (!HasView)
                return;
            Button button = (Button)View;
            // Large: big image over the text; medium: small image before the text; small: small image only.
            string text = ItemSize == GroupItemSize.Small ? "" : (textLine1 + " " + textLine2).Trim();
            if (ButtonType == GroupButtonType.DropDown || ButtonType == GroupButtonType.Split)
                text += " \u25BE";
            button.Text = text;
            button.TextImageRelation = ItemSize == GroupItemSize.Large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            button.Image = ItemSize == GroupItemSize.Large && imageLarge != null ? imageLarge : imageSmall ?? imageLarge;
            button.BackColor = isChecked ? SystemColors.Highlight : SystemColors.Control;
            toolTip.SetToolTip(button, toolTipBody);
        }
    }

    public class KryptonRibbonGroupButton : RibbonGroupButtonItem
    {
    }

    public class KryptonRibbonGroupClusterButton : RibbonGroupButtonItem
    {
    }

    public class KryptonRibbonGroupCheckBox : KryptonRibbonGroupItem
    {
        private CheckState checkState;

        private string textLine1 = "";

        public string TextLine1
        {
            get { return textLine1; }
            set
            {
                textLine1 = value ?? "";
                Update();
            }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                checkState = value;
                Update();
            }
        }

        public bool Checked
        {
            get { return checkState != CheckState.Unchecked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public event EventHandler Click;

        protected override Control CreateView()
        {
            CheckBox box = new CheckBox();
            box.AutoSize = true;
            box.AutoCheck = false;
            box.Click += delegate
            {
                Checked = !Checked;
                if (Click != null)
                    Click(this, EventArgs.Empty);
            };
            return box;
        }

        protected override void Update()
        {
            if (!HasView)
                return;
            CheckBox box = (CheckBox)View;
            box.Text = textLine1;
            box.CheckState = checkState;
        }
    }

    public class KryptonRibbonGroupLabel : KryptonRibbonGroupItem
    {
        private string textLine1 = "";

        public string TextLine1
        {
            get { return textLine1; }
            set
            {
                textLine1 = value ?? "";
                Update();
            }
        }

        public Image ImageSmall { get; set; }

        protected override Control CreateView()
        {
            Label label = new Label();
            label.AutoSize = true;
            return label;
        }

        protected override void Update()
        {
            if (HasView)
                View.Text = textLine1;
        }
    }

    /// <summary>A combo box item; its control is the KryptonComboBox it exposes.</summary>
    public class KryptonRibbonGroupComboBox : KryptonRibbonGroupItem
    {
        private readonly KryptonComboBox comboBox = new KryptonComboBox();

        public KryptonRibbonGroupComboBox()
        {
            comboBox.SelectedIndexChanged += delegate(object sender, EventArgs e) { Raise(SelectedIndexChanged, e); };
            comboBox.TextUpdate += delegate(object sender, EventArgs e) { Raise(TextUpdate, e); };
            comboBox.DropDown += delegate(object sender, EventArgs e) { Raise(DropDown, e); };
            comboBox.DropDownClosed += delegate(object sender, EventArgs e) { Raise(DropDownClosed, e); };
            comboBox.LostFocus += delegate(object sender, EventArgs e) { Raise(LostFocus, e); };
            comboBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (KeyDown != null)
                    KeyDown(this, e);
            };
            comboBox.KeyUp += delegate(object sender, KeyEventArgs e)
            {
                if (KeyUp != null)
                    KeyUp(this, e);
            };
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
                handler(this, e);
        }

        public KryptonComboBox ComboBox
        {
            get { return comboBox; }
        }

        public ComboBox.ObjectCollection Items
        {
            get { return comboBox.Items; }
        }

        public string Text
        {
            get { return comboBox.Text; }
            set { comboBox.Text = value; }
        }

        public int SelectedIndex
        {
            get { return comboBox.SelectedIndex; }
            set { comboBox.SelectedIndex = value; }
        }

        public object SelectedItem
        {
            get { return comboBox.SelectedItem; }
            set { comboBox.SelectedItem = value; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return comboBox.DropDownStyle; }
            set { comboBox.DropDownStyle = value; }
        }

        public int DropDownWidth
        {
            get { return comboBox.DropDownWidth; }
            set { comboBox.DropDownWidth = value; }
        }

        public bool FormattingEnabled
        {
            get { return comboBox.FormattingEnabled; }
            set { comboBox.FormattingEnabled = value; }
        }

        public int ItemHeight
        {
            get { return comboBox.ItemHeight; }
            set { comboBox.ItemHeight = value; }
        }

        public bool Sorted
        {
            get { return comboBox.Sorted; }
            set { comboBox.Sorted = value; }
        }

        public AutoCompleteMode AutoCompleteMode
        {
            get { return comboBox.AutoCompleteMode; }
            set { comboBox.AutoCompleteMode = value; }
        }

        public AutoCompleteSource AutoCompleteSource
        {
            get { return comboBox.AutoCompleteSource; }
            set { comboBox.AutoCompleteSource = value; }
        }

        public Size MinimumSize
        {
            get { return comboBox.MinimumSize; }
            set { comboBox.MinimumSize = value; }
        }

        public Size MaximumSize
        {
            get { return comboBox.MaximumSize; }
            set { comboBox.MaximumSize = value; }
        }

        public event EventHandler SelectedIndexChanged;

        public event EventHandler TextUpdate;

        public event EventHandler DropDown;

        public event EventHandler DropDownClosed;

        public event EventHandler LostFocus;

        public event KeyEventHandler KeyDown;

        public event KeyEventHandler KeyUp;

        protected override Control CreateView()
        {
            if (comboBox.Width < comboBox.MinimumSize.Width)
                comboBox.Width = comboBox.MinimumSize.Width;
            return comboBox;
        }
    }

    /// <summary>An up-down item; its control is the NumericUpDown it exposes.</summary>
    public class KryptonRibbonGroupNumericUpDown : KryptonRibbonGroupItem
    {
        private readonly NumericUpDown numericUpDown = new NumericUpDown();

        public KryptonRibbonGroupNumericUpDown()
        {
            numericUpDown.ValueChanged += delegate(object sender, EventArgs e)
            {
                if (ValueChanged != null)
                    ValueChanged(this, e);
            };
        }

        public NumericUpDown NumericUpDown
        {
            get { return numericUpDown; }
        }

        public decimal Value
        {
            get { return numericUpDown.Value; }
            set { numericUpDown.Value = value; }
        }

        public decimal Minimum
        {
            get { return numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }

        public decimal Increment
        {
            get { return numericUpDown.Increment; }
            set { numericUpDown.Increment = value; }
        }

        public int DecimalPlaces
        {
            get { return numericUpDown.DecimalPlaces; }
            set { numericUpDown.DecimalPlaces = value; }
        }

        public Size MinimumSize
        {
            get { return numericUpDown.MinimumSize; }
            set { numericUpDown.MinimumSize = value; }
        }

        public Size MaximumSize
        {
            get { return numericUpDown.MaximumSize; }
            set { numericUpDown.MaximumSize = value; }
        }

        public event EventHandler ValueChanged;

        protected override Control CreateView()
        {
            return numericUpDown;
        }
    }

    /// <summary>A gallery: one button per image of its image list, with a menu button at the end.</summary>
    public class KryptonRibbonGroupGallery : KryptonRibbonGroupContainer
    {
        private readonly FlowLayoutPanel view = new FlowLayoutPanel();

        private ImageList imageList;

        private int selectedIndex = -1;

        public KryptonRibbonGroupGallery()
        {
            view.AutoSize = true;
            view.WrapContents = false;
        }

        public Image ImageLarge { get; set; }

        public string KeyTip { get; set; }

        public int LargeItemCount { get; set; }

        public int MediumItemCount { get; set; }

        public ImageList ImageList
        {
            get { return imageList; }
            set
            {
                imageList = value;
                Fill();
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedIndexChanged;

        public event EventHandler<ImageSelectEventArgs> TrackingImage;

        public event EventHandler<GalleryDropMenuEventArgs> GalleryDropMenu;

        internal override Control BuildView()
        {
            if (view.Parent != null)
                view.Parent.Controls.Remove(view);
            Fill();
            return view;
        }

        private void OnTracking(int index)
        {
            if (TrackingImage != null)
                TrackingImage(this, new ImageSelectEventArgs(index));
        }

        private void Fill()
        {
            view.Controls.Clear();
            int count = imageList == null ? 0 : imageList.Images.Count;
            for (int i = 0; i < count; i++)
            {
                int index = i;
                Button button = new Button();
                button.Image = imageList.Images[i];
                button.Size = new Size(imageList.ImageSize.Width + 8, imageList.ImageSize.Height + 8);
                button.Click += delegate { SelectedIndex = index; };
                button.MouseEnter += delegate { OnTracking(index); };
                button.MouseLeave += delegate { OnTracking(-1); };
                view.Controls.Add(button);
            }
            Button more = new Button();
            more.Text = "\u25BE";
            more.Size = new Size(20, 40);
            more.Click += delegate
            {
                KryptonContextMenu menu = new KryptonContextMenu();
                GalleryDropMenuEventArgs args = new GalleryDropMenuEventArgs(menu);
                if (GalleryDropMenu != null)
                    GalleryDropMenu(this, args);
                if (!args.Cancel)
                    menu.Show(more, more.PointToScreen(new Point(0, more.Height)));
            };
            view.Controls.Add(more);
        }
    }

    /// <summary>A quick access toolbar button: a small button in the ribbon's header row.</summary>
    public class KryptonRibbonQATButton : Component
    {
        private readonly Button view = new Button();

        private readonly ToolTip toolTip = new ToolTip();

        public KryptonRibbonQATButton()
        {
            view.Size = new Size(24, 24);
            view.Click += delegate
            {
                if (Click != null)
                    Click(this, EventArgs.Empty);
            };
        }

        internal Control View
        {
            get { return view; }
        }

        public Image Image
        {
            get { return view.Image; }
            set { view.Image = value; }
        }

        public string Text { get; set; }

        public string ToolTipBody
        {
            get { return toolTip.GetToolTip(view); }
            set { toolTip.SetToolTip(view, value); }
        }

        public bool Enabled
        {
            get { return view.Enabled; }
            set { view.Enabled = value; }
        }

        public bool Visible
        {
            get { return view.Visible; }
            set { view.Visible = value; }
        }

        public Keys ShortcutKeys { get; set; }

        public object Tag { get; set; }

        public event EventHandler Click;
    }
}
