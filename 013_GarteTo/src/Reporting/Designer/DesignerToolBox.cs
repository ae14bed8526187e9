/*
 * Shows a toolbar of toggle buttons, one per report control type, each putting the designer into
 * add mode for its type. InitControlList rebuilds the buttons from ReportControl.ControlTypes and
 * leaves out Section subclasses when the document is not a template. UpdateTool triggers a rebuild
 * when that template flag changes. UpdateView keeps pushed only the button matching the active add
 * type, and disables every button when there is no document.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using GarteTo.Reporting.DOM;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Licensing;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Designer
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(DesignerToolBox))]
    public class DesignerToolBox : DesignerToolControl
    {
        #region Controls
        private ImageList controlsImageList;
        private ToolBar objectsToolBar;
        private IContainer components;
        /// <summary>
        /// Type being added by the current add operation; UpdateView clears it once the designer is
        /// no longer in AddMouseMode.
        /// </summary>
        private Type controlType;
        
        public DesignerToolBox()
        {
            InitializeComponent();
            this.Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controlsImageList = new System.Windows.Forms.ImageList(this.components);
            this.objectsToolBar = new System.Windows.Forms.ToolBar();
            this.SuspendLayout();             
            this.controlsImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.controlsImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.controlsImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.objectsToolBar.Divider = false;
            this.objectsToolBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.objectsToolBar.DropDownArrows = true;
            this.objectsToolBar.ImageList = this.controlsImageList;
            this.objectsToolBar.Location = new System.Drawing.Point(0, 0);
            this.objectsToolBar.Name = "objectsToolBar";
            this.objectsToolBar.ShowToolTips = true;
            this.objectsToolBar.Size = new System.Drawing.Size(39, 36);
            this.objectsToolBar.TabIndex = 0;
            this.objectsToolBar.ButtonClick += new ToolBarButtonClickEventHandler(objectsToolBar_ButtonClick);
            this.objectsToolBar.Resize += new EventHandler(objectsToolBar_Resize);
            this.Controls.Add(this.objectsToolBar);
            this.Name = "DesignerToolBox";
            this.Size = new System.Drawing.Size(39, 36);
            this.DockChanged += new System.EventHandler(DesignerToolBox_DockChanged);
            this.SizeChanged += new System.EventHandler(this.objectsToolBar_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion        

        #region UpdateTool function on inherited DesignerTool

        public override void UpdateTool(DesignerToolArgs args)
        {
            if (args.Init)
                this.TestUpdateControlList();

            if (args.UpdateView)
                UpdateView();
        }

        private void UpdateView()
        {
            bool documentNotNull = (this.Designer != null && this.Designer.Document != null);
            foreach (ToolBarButton button in objectsToolBar.Buttons)
                button.Enabled = documentNotNull;

            if (documentNotNull)
            {
                // Exact type comparison, so a mode derived from AddMouseMode also clears the
                // chosen type.
                if (Designer.MouseMode.GetType() != typeof(GarteTo.Reporting.Designer.AddMouseMode))
                    this.controlType = null;

                foreach (ToolBarButton button in objectsToolBar.Buttons)
                {
                    // Compares the button's type Tag with the chosen type; a null controlType
                    // leaves every button raised.
                    bool pushed = (this.controlType == (Type)button.Tag);
                    if (button.Pushed != pushed)
                        button.Pushed = pushed;
                }
            }
        }
        #endregion

        #region Method to init controls
        private void Init()
        {
            InitControlList();
        }

        /// <summary>
        /// Starts true so the first build lists section types; TestUpdateControlList then keeps it
        /// equal to the document's IsTemplate flag.
        /// </summary>
        private bool sectionIncluded = true;
        private void TestUpdateControlList()
        {
            if (Designer.Document != null &&
                this.sectionIncluded != Designer.Document.IsTemplate)
            {
                this.sectionIncluded = Designer.Document.IsTemplate;
                InitControlList();
            }
        }

        private void InitControlList()
        {
            this.objectsToolBar.DropDownArrows = false;
            this.objectsToolBar.Appearance = ToolBarAppearance.Flat;

            int visiblesButtonsCount = 0;

            objectsToolBar.Buttons.Clear();
            foreach (Type controlType in ReportControl.ControlTypes)
            {
                // Skips Section subclasses only while sectionIncluded is false; every other type
                // is listed.
                if (!(this.sectionIncluded || !controlType.IsSubclassOf(typeof(Section))))
                    continue;

                // Types without a toolbox image fall back to index 0, the first image in the list.
                int imageIndex = 0;

                Image imageL = ToolboxImageAttribute.GetImage(controlType, ToolButtonsDisplayMode.Small);
                if (imageL != null)
                    imageIndex = this.controlsImageList.Images.Add(imageL, System.Drawing.Color.Fuchsia);

                ToolBarButton button = new ToolBarButton();
                button.Style = ToolBarButtonStyle.ToggleButton;
                button.ImageIndex = imageIndex;
                button.Tag = controlType;
                // The tooltip is looked up by type name, with the type name as the default text.
                button.ToolTipText = Language.CurrentLanguage.GetString("Reporting.Controls", controlType.Name, controlType.Name);
                this.objectsToolBar.Buttons.Add(button);
                ++visiblesButtonsCount;
            }            
            this.UpdateView();
        }

        private void objectsToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            this.controlType = (Type)e.Button.Tag;
            Designer.PrevMouseMode = Designer.MouseMode;
            Designer.MouseMode = new AddMouseMode(this.controlType);
            Designer.UpdateView();
        }
        #endregion

        #region Control action code
        private void DesignerToolBox_DockChanged(object sender, EventArgs e)
        {
            // Keeps the inner toolbar docked the same way as this control.
            this.objectsToolBar.Dock = this.Dock;
        }

        /// <summary>
        /// Hooked to both the toolbar's Resize and this control's SizeChanged, so this control is
        /// always forced back to the toolbar's size.
        /// </summary>
        private void objectsToolBar_Resize(object sender, EventArgs e)
        {
            this.Size = this.objectsToolBar.Size;
        }
        #endregion
    }
}
