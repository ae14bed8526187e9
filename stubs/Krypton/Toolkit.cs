// Stand-in for ComponentFactory.Krypton.Toolkit (Krypton toolkit controls, palettes and context
// menus), written over plain WinForms: the controls are the WinForms controls with the Krypton
// property groups (Values, StateCommon) mapped onto them; the palette gives system colours; a
// context menu shows its items in a ToolStripDropDown and raises their Click events.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteModeManager { ProfessionalSystem, ProfessionalOffice2003, Office2007Blue, Office2007Silver, Office2007Black, Office2010Blue, Office2010Silver, Office2010Black, SparkleBlue, SparkleOrange, SparklePurple, Custom }

    public enum PaletteState { Normal, Disabled }

    public enum PaletteBackStyle { HeaderForm, HeaderSecondary, GridHeaderColumnList, PanelClient }

    public enum PaletteButtonSpecStyle { Generic, Close }

    public enum PaletteButtonStyle { Standalone }

    [Flags]
    public enum PaletteDrawBorders { None = 0, Top = 1, Bottom = 2, TopBottom = 3, Left = 4, Right = 8, All = 15 }

    public enum PaletteTrackBarSize { Small, Medium, Large }

    public enum InheritBool { Inherit, True, False }

    public enum ButtonStyle { Standalone, LowProfile }

    public enum ButtonOrientation { Auto, FixedTop }

    public enum SeparatorStyle { LowProfile, HighProfile }

    public enum TabBorderStyle { SquareEqualSmall, SlantEqualFar }

    public enum VisualOrientation { Top, Bottom, Left, Right }

    /// <summary>A collection with the AddRange the designer code calls; Changed tells the owner to lay out again.</summary>
    public class KryptonCollection<T> : Collection<T>
    {
        public event EventHandler Changed;

        public void AddRange(T[] items)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            OnChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    public class KryptonColorTable : ProfessionalColorTable
    {
        public virtual Color MenuItemText
        {
            get { return SystemColors.MenuText; }
        }
    }

    /// <summary>The palette: system colours for every mode.</summary>
    public class PaletteBase
    {
        private readonly KryptonColorTable colorTable = new KryptonColorTable();

        public KryptonColorTable ColorTable
        {
            get { return colorTable; }
        }

        public Color GetBackColor1(PaletteBackStyle style, PaletteState state)
        {
            if (state == PaletteState.Disabled)
                return SystemColors.Control;
            return style == PaletteBackStyle.HeaderForm ? SystemColors.ActiveCaption : SystemColors.Control;
        }

        public Color GetRibbonGroupSeparatorLight(PaletteState state)
        {
            return state == PaletteState.Disabled ? SystemColors.ControlLight : SystemColors.ControlDark;
        }
    }

    public class KryptonManager : Component
    {
        private readonly PaletteBase palette = new PaletteBase();

        public KryptonManager()
        {
        }

        public KryptonManager(IContainer container)
        {
            container.Add(this);
        }

        public PaletteModeManager GlobalPaletteMode { get; set; }

        public PaletteBase GlobalPalette
        {
            get { return palette; }
        }
    }

    public class KryptonForm : Form
    {
    }

    public class PaletteBorder
    {
        public InheritBool Draw { get; set; }

        public PaletteDrawBorders DrawBorders { get; set; }

        public int Rounding { get; set; }

        public int Width { get; set; }
    }

    public class PaletteContent
    {
        public Padding Padding { get; set; }
    }

    public class PaletteTriple
    {
        private readonly PaletteBorder border = new PaletteBorder();

        private readonly PaletteContent content = new PaletteContent();

        public PaletteBorder Border
        {
            get { return border; }
        }

        public PaletteContent Content
        {
            get { return content; }
        }

        public Color Color1 { get; set; }
    }

    public class PaletteSplitContainer
    {
        private readonly PaletteTriple separator = new PaletteTriple();

        public PaletteTriple Separator
        {
            get { return separator; }
        }
    }

    public class PaletteTrackBar
    {
        private readonly PaletteTriple tick = new PaletteTriple();

        public PaletteTriple Tick
        {
            get { return tick; }
        }
    }

    /// <summary>Text and image of a Krypton button or label, written through to the control.</summary>
    public class ContentValues
    {
        private readonly Control owner;

        public ContentValues(Control owner)
        {
            this.owner = owner;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        public Image Image
        {
            get { return owner is ButtonBase ? ((ButtonBase)owner).Image : owner is Label ? ((Label)owner).Image : null; }
            set
            {
                if (owner is ButtonBase)
                    ((ButtonBase)owner).Image = value;
                else if (owner is Label)
                    ((Label)owner).Image = value;
            }
        }
    }

    public class KryptonPanel : Panel, ISupportInitialize
    {
        public new void BeginInit()
        {
        }

        public new void EndInit()
        {
        }

        private readonly PanelState state;

        public KryptonPanel()
        {
            state = new PanelState(this);
        }

        public PaletteBackStyle PanelBackStyle { get; set; }

        public PanelState StateCommon
        {
            get { return state; }
        }

        public class PanelState
        {
            private readonly Control owner;

            public PanelState(Control owner)
            {
                this.owner = owner;
            }

            public Color Color1
            {
                get { return owner.BackColor; }
                set { owner.BackColor = value; }
            }
        }
    }

    public class KryptonLabel : Label
    {
        private readonly ContentValues values;

        public KryptonLabel()
        {
            values = new ContentValues(this);
            AutoSize = true;
        }

        public ContentValues Values
        {
            get { return values; }
        }
    }

    public class KryptonTextBox : TextBox
    {
    }

    public class KryptonButton : Button
    {
        private readonly ContentValues values;

        private readonly PaletteTriple state = new PaletteTriple();

        public KryptonButton()
        {
            values = new ContentValues(this);
        }

        public ContentValues Values
        {
            get { return values; }
        }

        public PaletteTriple StateCommon
        {
            get { return state; }
        }

        public ButtonStyle ButtonStyle
        {
            get { return FlatStyle == FlatStyle.Flat ? ButtonStyle.LowProfile : ButtonStyle.Standalone; }
            set { FlatStyle = value == ButtonStyle.LowProfile ? FlatStyle.Flat : FlatStyle.Standard; }
        }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        public new void BeginInit()
        {
        }

        public new void EndInit()
        {
        }

        /// <summary>The inner WinForms combo box (here the control itself).</summary>
        public ComboBox ComboBox
        {
            get { return this; }
        }
    }

    public class KryptonTrackBar : TrackBar
    {
        private readonly PaletteTrackBar state = new PaletteTrackBar();

        public bool DrawBackground { get; set; }

        public PaletteTrackBarSize TrackBarSize { get; set; }

        public PaletteTrackBar StateCommon
        {
            get { return state; }
        }
    }

    public class KryptonSplitContainer : SplitContainer, ISupportInitialize
    {
        public new void BeginInit()
        {
        }

        public new void EndInit()
        {
        }

        private readonly PaletteSplitContainer state = new PaletteSplitContainer();

        public SeparatorStyle SeparatorStyle { get; set; }

        public PaletteSplitContainer StateCommon
        {
            get { return state; }
        }
    }

    public enum ButtonEnabled { Container, True, False }

    public class ButtonSpecAny : Component
    {
        public string UniqueName { get; set; }

        public ButtonEnabled Enabled { get; set; } = ButtonEnabled.Container;

        public bool Visible { get; set; } = true;

        public object Tag { get; set; }

        public Image Image { get; set; }

        public string Text { get; set; }

        public PaletteButtonSpecStyle Type { get; set; }

        public PaletteButtonStyle Style { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ContextMenuArgs : CancelEventArgs
    {
        private readonly KryptonContextMenu menu;

        public ContextMenuArgs(KryptonContextMenu menu)
        {
            this.menu = menu;
        }

        public KryptonContextMenu KryptonContextMenu
        {
            get { return menu; }
        }
    }

    public class ImageSelectEventArgs : EventArgs
    {
        private readonly int imageIndex;

        public ImageSelectEventArgs(int imageIndex)
        {
            this.imageIndex = imageIndex;
        }

        public int ImageIndex
        {
            get { return imageIndex; }
        }
    }

    public class ColorEventArgs : EventArgs
    {
        private readonly Color color;

        public ColorEventArgs(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get { return color; }
        }
    }

    public abstract class KryptonContextMenuItemBase : Component
    {
        public bool Visible { get; set; } = true;

        internal abstract void AddTo(ToolStripItemCollection items);
    }

    public class KryptonContextMenuSeparator : KryptonContextMenuItemBase
    {
        internal override void AddTo(ToolStripItemCollection items)
        {
            if (Visible)
                items.Add(new ToolStripSeparator());
        }
    }

    /// <summary>A group of items shown one after the other.</summary>
    public class KryptonContextMenuItems : KryptonContextMenuItemBase
    {
        private readonly KryptonCollection<KryptonContextMenuItemBase> items = new KryptonCollection<KryptonContextMenuItemBase>();

        public KryptonContextMenuItems()
        {
        }

        public KryptonContextMenuItems(KryptonContextMenuItemBase[] children)
        {
            items.AddRange(children);
        }

        public KryptonCollection<KryptonContextMenuItemBase> Items
        {
            get { return items; }
        }

        public bool StandardStyle { get; set; } = true;

        internal override void AddTo(ToolStripItemCollection target)
        {
            if (!Visible)
                return;
            foreach (KryptonContextMenuItemBase item in items)
                item.AddTo(target);
        }
    }

    public class KryptonContextMenuItem : KryptonContextMenuItemBase
    {
        public KryptonContextMenuItem()
        {
        }

        public KryptonContextMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public string ExtraText { get; set; }

        public Image Image { get; set; }

        public bool Checked { get; set; }

        public bool CheckOnClick { get; set; }

        public bool Enabled { get; set; } = true;

        public Keys ShortcutKeys { get; set; }

        public object Tag { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            if (!Enabled)
                return;
            if (CheckOnClick)
                Checked = !Checked;
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        internal override void AddTo(ToolStripItemCollection target)
        {
            if (!Visible)
                return;
            ToolStripMenuItem view = new ToolStripMenuItem(Text, Image);
            view.Tag = this;
            view.Checked = Checked;
            view.Enabled = Enabled;
            view.ShortcutKeys = ShortcutKeys;
            view.ShortcutKeyDisplayString = ExtraText;
            view.Click += delegate { PerformClick(); };
            target.Add(view);
        }
    }

    /// <summary>The menu's visible window: a drop-down that knows which item the mouse is over.</summary>
    public class VisualContextMenu : ToolStripDropDown, IContextMenuTarget
    {
        private readonly ViewContextMenuManager manager;

        private readonly ViewDrawMenuItem activeView = new ViewDrawMenuItem();

        public VisualContextMenu()
        {
            manager = new ViewContextMenuManager(this);
        }

        public ViewContextMenuManager ViewContextMenuManager
        {
            get { return manager; }
        }

        public ViewBase GetActiveView()
        {
            return activeView;
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            ToolStripItem item = GetItemAt(mea.Location);
            activeView.SetItem(item == null ? null : item.Tag as KryptonContextMenuItem);
            base.OnMouseMove(mea);
        }
    }

    public interface IContextMenuTarget
    {
        ViewBase GetActiveView();
    }

    public class ViewContextMenuManager
    {
        private IContextMenuTarget _target;

        public ViewContextMenuManager(IContextMenuTarget target)
        {
            _target = target;
        }
    }

    public abstract class ViewBase
    {
    }

    public class ViewDrawMenuItem : ViewBase
    {
        private KryptonContextMenuItem _menuItem;

        internal void SetItem(KryptonContextMenuItem menuItem)
        {
            _menuItem = menuItem;
        }
    }

    public class KryptonContextMenu : Component
    {
        private readonly KryptonCollection<KryptonContextMenuItemBase> items = new KryptonCollection<KryptonContextMenuItemBase>();

        private VisualContextMenu _contextMenu;

        public KryptonCollection<KryptonContextMenuItemBase> Items
        {
            get { return items; }
        }

        public event EventHandler Opened;

        public event ToolStripDropDownClosedEventHandler Closed;

        public bool Show(Control control, Point screenPt)
        {
            if (_contextMenu != null)
                _contextMenu.Dispose();
            _contextMenu = new VisualContextMenu();
            foreach (KryptonContextMenuItemBase item in items)
                item.AddTo(_contextMenu.Items);
            _contextMenu.Opened += delegate(object sender, EventArgs e)
            {
                if (Opened != null)
                    Opened(this, e);
            };
            _contextMenu.Closed += delegate(object sender, ToolStripDropDownClosedEventArgs e)
            {
                if (Closed != null)
                    Closed(this, e);
            };
            _contextMenu.Show(screenPt);
            return true;
        }
    }
}
