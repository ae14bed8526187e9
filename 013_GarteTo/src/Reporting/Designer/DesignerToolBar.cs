/*
 * Designer tool bar that shows file, clipboard, undo, view-mode, zoom, grid, z-order, page and
 * preview commands as flat buttons on one WinForms ToolBar. InitializeComponent builds the
 * buttons, sets their order and images, and loads the icon strip from the resources. BindControls
 * then pairs each button with a command name through the inherited BindControl. The outer control
 * copies the inner toolbar's size whenever that size changes.
 */
namespace GarteTo.Reporting.Designer
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(DesignerToolBar))]
	public class DesignerToolBar : GarteTo.Reporting.Designer.DesignerToolControl
	{
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton sepButton1;
		private System.Windows.Forms.ToolBarButton sepButton2;
		private System.Windows.Forms.ToolBarButton selectModeButton;
		private System.Windows.Forms.ToolBarButton panModeButton;
		private System.Windows.Forms.ToolBarButton sepButton3;
		private System.Windows.Forms.ToolBarButton showGridButton;
		private System.Windows.Forms.ToolBarButton snapGridButton;
		private System.Windows.Forms.ToolBarButton sepButton4;
		private System.Windows.Forms.ToolBarButton moveForwardButton;
		private System.Windows.Forms.ToolBarButton bringToFrontButton;
		private System.Windows.Forms.ToolBarButton sepButton5;
		private System.Windows.Forms.ToolBarButton addPageButton;
		private System.Windows.Forms.ToolBarButton deletePageButton;
		private System.Windows.Forms.ToolBarButton sepButton6;
		private System.Windows.Forms.ToolBarButton pagePropertiesButton;
		private System.Windows.Forms.ToolBarButton sepButton7;
		private System.Windows.Forms.ToolBarButton testScriptButton;
		private System.Windows.Forms.ToolBarButton previewButton;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.ToolBarButton dynamicZoomButton;
		private System.Windows.Forms.ToolBarButton zoomInButton;
		private System.Windows.Forms.ToolBarButton zoomOutButton;
		private System.Windows.Forms.ToolBarButton windowZoomButton;
		private System.Windows.Forms.ToolBarButton documentPropertiesButton;
		private System.Windows.Forms.ToolBarButton newDocumentButton;
		private System.Windows.Forms.ToolBarButton openDocumentButton;
		private System.Windows.Forms.ToolBarButton saveDocumentButton;
		private System.Windows.Forms.ToolBarButton undoButton;
		private System.Windows.Forms.ToolBarButton redoButton;
		private System.Windows.Forms.ToolBarButton sep8Button;
		private System.Windows.Forms.ToolBarButton deleteObjectButton;
		private System.Windows.Forms.ToolBarButton cutObjectsButton;
		private System.Windows.Forms.ToolBarButton copyObjectsButton;
		private System.Windows.Forms.ToolBarButton pasteObjectsButton;
		private System.Windows.Forms.ToolBarButton moveBackButton;
		private System.Windows.Forms.ToolBarButton sendToBackButton;
		private System.Windows.Forms.ToolBarButton layoutBandsButton;
		private System.Windows.Forms.ToolBarButton pageWidthButton;
		private System.Windows.Forms.ToolBarButton wholePageButton;
		private System.Windows.Forms.ToolBarButton actualSizeButton;
		private System.Windows.Forms.ToolBarButton sep6Button;
		private System.Windows.Forms.ToolBarButton showObjectBoundsToolBarButton;
		private System.Windows.Forms.ToolBarButton showRulersButton;

		/// <summary>
		/// Owns the ImageList, because the list is created with this container, so disposing the
		/// container also releases the icon strip.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public DesignerToolBar() 
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing) 
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Runs only on explicit disposal, after the image container is released and before
				// base disposal, so the inherited Designer property is cleared while this control
				// is still intact.
				Designer = null;
			}
			base.Dispose( disposing );
		}

	
		/// <summary>
		/// The order of the single AddRange call below is the display order, and separators are
		/// ordinary buttons styled as Separator. Each ImageIndex points into the images list, which
		/// is read from the resource entry "images.ImageStream" with magenta drawn as transparent.
		/// Tags and tooltips are set on only some buttons.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerToolBar));
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.newDocumentButton = new System.Windows.Forms.ToolBarButton();
			this.openDocumentButton = new System.Windows.Forms.ToolBarButton();
			this.saveDocumentButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton1 = new System.Windows.Forms.ToolBarButton();
			this.cutObjectsButton = new System.Windows.Forms.ToolBarButton();
			this.copyObjectsButton = new System.Windows.Forms.ToolBarButton();
			this.pasteObjectsButton = new System.Windows.Forms.ToolBarButton();
			this.deleteObjectButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton2 = new System.Windows.Forms.ToolBarButton();
			this.undoButton = new System.Windows.Forms.ToolBarButton();
			this.redoButton = new System.Windows.Forms.ToolBarButton();
			this.sep8Button = new System.Windows.Forms.ToolBarButton();
			this.selectModeButton = new System.Windows.Forms.ToolBarButton();
			this.panModeButton = new System.Windows.Forms.ToolBarButton();
			this.dynamicZoomButton = new System.Windows.Forms.ToolBarButton();
			this.zoomInButton = new System.Windows.Forms.ToolBarButton();
			this.zoomOutButton = new System.Windows.Forms.ToolBarButton();
			this.windowZoomButton = new System.Windows.Forms.ToolBarButton();
			this.sep6Button = new System.Windows.Forms.ToolBarButton();
			this.pageWidthButton = new System.Windows.Forms.ToolBarButton();
			this.wholePageButton = new System.Windows.Forms.ToolBarButton();
			this.actualSizeButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton3 = new System.Windows.Forms.ToolBarButton();
			this.showGridButton = new System.Windows.Forms.ToolBarButton();
			this.snapGridButton = new System.Windows.Forms.ToolBarButton();
			this.showObjectBoundsToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.showRulersButton = new System.Windows.Forms.ToolBarButton();
			this.layoutBandsButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton4 = new System.Windows.Forms.ToolBarButton();
			this.moveForwardButton = new System.Windows.Forms.ToolBarButton();
			this.moveBackButton = new System.Windows.Forms.ToolBarButton();
			this.bringToFrontButton = new System.Windows.Forms.ToolBarButton();
			this.sendToBackButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton5 = new System.Windows.Forms.ToolBarButton();
			this.addPageButton = new System.Windows.Forms.ToolBarButton();
			this.deletePageButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton6 = new System.Windows.Forms.ToolBarButton();
			this.pagePropertiesButton = new System.Windows.Forms.ToolBarButton();
			this.documentPropertiesButton = new System.Windows.Forms.ToolBarButton();
			this.sepButton7 = new System.Windows.Forms.ToolBarButton();
			this.testScriptButton = new System.Windows.Forms.ToolBarButton();
			this.previewButton = new System.Windows.Forms.ToolBarButton();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.newDocumentButton,
																					   this.openDocumentButton,
																					   this.saveDocumentButton,
																					   this.sepButton1,
																					   this.cutObjectsButton,
																					   this.copyObjectsButton,
																					   this.pasteObjectsButton,
																					   this.deleteObjectButton,
																					   this.sepButton2,
																					   this.undoButton,
																					   this.redoButton,
																					   this.sep8Button,
																					   this.selectModeButton,
																					   this.panModeButton,
																					   this.dynamicZoomButton,
																					   this.zoomInButton,
																					   this.zoomOutButton,
																					   this.windowZoomButton,
																					   this.sep6Button,
																					   this.pageWidthButton,
																					   this.wholePageButton,
																					   this.actualSizeButton,
																					   this.sepButton3,
																					   this.showGridButton,
																					   this.snapGridButton,
																					   this.showObjectBoundsToolBarButton,
																					   this.showRulersButton,
																					   this.layoutBandsButton,
																					   this.sepButton4,
																					   this.moveForwardButton,
																					   this.moveBackButton,
																					   this.bringToFrontButton,
																					   this.sendToBackButton,
																					   this.sepButton5,
																					   this.addPageButton,
																					   this.deletePageButton,
																					   this.sepButton6,
																					   this.pagePropertiesButton,
																					   this.documentPropertiesButton,
																					   this.sepButton7,
																					   this.testScriptButton,
																					   this.previewButton});
			this.toolBar.ButtonSize = new System.Drawing.Size(26, 24);
			this.toolBar.Divider = false;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.images;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(859, 28);
			this.toolBar.TabIndex = 12;
			this.toolBar.SizeChanged += new System.EventHandler(this.toolBar_SizeChanged);
			// 
			// newDocumentButton
			// 
			this.newDocumentButton.ImageIndex = 10;
			this.newDocumentButton.Name = "newDocumentButton";
			this.newDocumentButton.Tag = "";
			this.newDocumentButton.ToolTipText = "New Report Template";
			// 
			// openDocumentButton
			// 
			this.openDocumentButton.ImageIndex = 9;
			this.openDocumentButton.Name = "openDocumentButton";
			this.openDocumentButton.Tag = "";
			this.openDocumentButton.ToolTipText = "Open Report Template";
			// 
			// saveDocumentButton
			// 
			this.saveDocumentButton.ImageIndex = 12;
			this.saveDocumentButton.Name = "saveDocumentButton";
			this.saveDocumentButton.Tag = "";
			this.saveDocumentButton.ToolTipText = "Save Report Template";
			// 
			// sepButton1
			// 
			this.sepButton1.Name = "sepButton1";
			this.sepButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// cutObjectsButton
			// 
			this.cutObjectsButton.ImageIndex = 26;
			this.cutObjectsButton.Name = "cutObjectsButton";
			this.cutObjectsButton.Tag = "";
			this.cutObjectsButton.ToolTipText = "Cut selected objects to clipboard";
			// 
			// copyObjectsButton
			// 
			this.copyObjectsButton.ImageIndex = 25;
			this.copyObjectsButton.Name = "copyObjectsButton";
			this.copyObjectsButton.Tag = "";
			this.copyObjectsButton.ToolTipText = "Copy selected objects to clipboard";
			// 
			// pasteObjectsButton
			// 
			this.pasteObjectsButton.ImageIndex = 11;
			this.pasteObjectsButton.Name = "pasteObjectsButton";
			this.pasteObjectsButton.Tag = "";
			this.pasteObjectsButton.ToolTipText = "Paste objects from clipbord";
			// 
			// deleteObjectButton
			// 
			this.deleteObjectButton.ImageIndex = 1;
			this.deleteObjectButton.Name = "deleteObjectButton";
			// 
			// sepButton2
			// 
			this.sepButton2.Name = "sepButton2";
			this.sepButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// undoButton
			// 
			this.undoButton.ImageIndex = 2;
			this.undoButton.Name = "undoButton";
			// 
			// redoButton
			// 
			this.redoButton.ImageIndex = 3;
			this.redoButton.Name = "redoButton";
			// 
			// sep8Button
			// 
			this.sep8Button.Name = "sep8Button";
			this.sep8Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// selectModeButton
			// 
			this.selectModeButton.ImageIndex = 31;
			this.selectModeButton.Name = "selectModeButton";
			this.selectModeButton.Tag = "Select";
			this.selectModeButton.ToolTipText = "Select Mode";
			// 
			// panModeButton
			// 
			this.panModeButton.ImageIndex = 21;
			this.panModeButton.Name = "panModeButton";
			this.panModeButton.Tag = "Pan";
			this.panModeButton.ToolTipText = "Pan Mode";
			// 
			// dynamicZoomButton
			// 
			this.dynamicZoomButton.ImageIndex = 14;
			this.dynamicZoomButton.Name = "dynamicZoomButton";
			this.dynamicZoomButton.Tag = "Zoom";
			this.dynamicZoomButton.ToolTipText = "Zoom Mode";
			// 
			// zoomInButton
			// 
			this.zoomInButton.ImageIndex = 15;
			this.zoomInButton.Name = "zoomInButton";
			// 
			// zoomOutButton
			// 
			this.zoomOutButton.ImageIndex = 16;
			this.zoomOutButton.Name = "zoomOutButton";
			// 
			// windowZoomButton
			// 
			this.windowZoomButton.ImageIndex = 17;
			this.windowZoomButton.Name = "windowZoomButton";
			// 
			// sep6Button
			// 
			this.sep6Button.Name = "sep6Button";
			this.sep6Button.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// pageWidthButton
			// 
			this.pageWidthButton.ImageIndex = 19;
			this.pageWidthButton.Name = "pageWidthButton";
			// 
			// wholePageButton
			// 
			this.wholePageButton.ImageIndex = 20;
			this.wholePageButton.Name = "wholePageButton";
			// 
			// actualSizeButton
			// 
			this.actualSizeButton.ImageIndex = 22;
			this.actualSizeButton.Name = "actualSizeButton";
			// 
			// sepButton3
			// 
			this.sepButton3.Name = "sepButton3";
			this.sepButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// showGridButton
			// 
			this.showGridButton.ImageIndex = 29;
			this.showGridButton.Name = "showGridButton";
			this.showGridButton.Tag = "ShowGrid";
			this.showGridButton.ToolTipText = "Show Grid";
			// 
			// snapGridButton
			// 
			this.snapGridButton.ImageIndex = 32;
			this.snapGridButton.Name = "snapGridButton";
			this.snapGridButton.Tag = "SnapGrid";
			this.snapGridButton.ToolTipText = "Snap to Grid";
			// 
			// showObjectBoundsToolBarButton
			// 
			this.showObjectBoundsToolBarButton.ImageIndex = 8;
			this.showObjectBoundsToolBarButton.Name = "showObjectBoundsToolBarButton";
			// 
			// showRulersButton
			// 
			this.showRulersButton.ImageIndex = 33;
			this.showRulersButton.Name = "showRulersButton";
			// 
			// layoutBandsButton
			// 
			this.layoutBandsButton.ImageIndex = 24;
			this.layoutBandsButton.Name = "layoutBandsButton";
			this.layoutBandsButton.Tag = "";
			this.layoutBandsButton.ToolTipText = "Line-up bands";
			// 
			// sepButton4
			// 
			this.sepButton4.Name = "sepButton4";
			this.sepButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// moveForwardButton
			// 
			this.moveForwardButton.ImageIndex = 6;
			this.moveForwardButton.Name = "moveForwardButton";
			this.moveForwardButton.Tag = "";
			this.moveForwardButton.ToolTipText = "Move forward selected objects";
			// 
			// moveBackButton
			// 
			this.moveBackButton.ImageIndex = 7;
			this.moveBackButton.Name = "moveBackButton";
			this.moveBackButton.Tag = "";
			this.moveBackButton.ToolTipText = "Move backward selected objects";
			// 
			// bringToFrontButton
			// 
			this.bringToFrontButton.ImageIndex = 5;
			this.bringToFrontButton.Name = "bringToFrontButton";
			this.bringToFrontButton.Tag = "";
			this.bringToFrontButton.ToolTipText = "Bring to front selected objects";
			// 
			// sendToBackButton
			// 
			this.sendToBackButton.ImageIndex = 4;
			this.sendToBackButton.Name = "sendToBackButton";
			this.sendToBackButton.Tag = "";
			this.sendToBackButton.ToolTipText = "Send to back selected objects";
			// 
			// sepButton5
			// 
			this.sepButton5.Name = "sepButton5";
			this.sepButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// addPageButton
			// 
			this.addPageButton.ImageIndex = 23;
			this.addPageButton.Name = "addPageButton";
			this.addPageButton.Tag = "AddPage";
			this.addPageButton.ToolTipText = "Add new Page";
			// 
			// deletePageButton
			// 
			this.deletePageButton.ImageIndex = 27;
			this.deletePageButton.Name = "deletePageButton";
			this.deletePageButton.Tag = "DeletePage";
			this.deletePageButton.ToolTipText = "Delete current page";
			// 
			// sepButton6
			// 
			this.sepButton6.Name = "sepButton6";
			this.sepButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// pagePropertiesButton
			// 
			this.pagePropertiesButton.ImageIndex = 30;
			this.pagePropertiesButton.Name = "pagePropertiesButton";
			this.pagePropertiesButton.Tag = "PageProperties";
			this.pagePropertiesButton.ToolTipText = "Show page properties";
			// 
			// documentPropertiesButton
			// 
			this.documentPropertiesButton.ImageIndex = 28;
			this.documentPropertiesButton.Name = "documentPropertiesButton";
			this.documentPropertiesButton.Tag = "DocProperties";
			this.documentPropertiesButton.ToolTipText = "Show Template properties";
			// 
			// sepButton7
			// 
			this.sepButton7.Name = "sepButton7";
			this.sepButton7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// testScriptButton
			// 
			this.testScriptButton.ImageIndex = 0;
			this.testScriptButton.Name = "testScriptButton";
			this.testScriptButton.Tag = "TestScript";
			this.testScriptButton.ToolTipText = "Test script on errors";
			// 
			// previewButton
			// 
			this.previewButton.ImageIndex = 18;
			this.previewButton.Name = "previewButton";
			this.previewButton.Tag = "Preview";
			this.previewButton.ToolTipText = "Preview Report";
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Magenta;
			this.images.Images.SetKeyName(0, "");
			this.images.Images.SetKeyName(1, "");
			this.images.Images.SetKeyName(2, "");
			this.images.Images.SetKeyName(3, "");
			this.images.Images.SetKeyName(4, "");
			this.images.Images.SetKeyName(5, "");
			this.images.Images.SetKeyName(6, "");
			this.images.Images.SetKeyName(7, "");
			this.images.Images.SetKeyName(8, "");
			this.images.Images.SetKeyName(9, "");
			this.images.Images.SetKeyName(10, "");
			this.images.Images.SetKeyName(11, "");
			this.images.Images.SetKeyName(12, "");
			this.images.Images.SetKeyName(13, "");
			this.images.Images.SetKeyName(14, "");
			this.images.Images.SetKeyName(15, "");
			this.images.Images.SetKeyName(16, "");
			this.images.Images.SetKeyName(17, "");
			this.images.Images.SetKeyName(18, "");
			this.images.Images.SetKeyName(19, "");
			this.images.Images.SetKeyName(20, "");
			this.images.Images.SetKeyName(21, "");
			this.images.Images.SetKeyName(22, "");
			this.images.Images.SetKeyName(23, "");
			this.images.Images.SetKeyName(24, "");
			this.images.Images.SetKeyName(25, "");
			this.images.Images.SetKeyName(26, "");
			this.images.Images.SetKeyName(27, "");
			this.images.Images.SetKeyName(28, "");
			this.images.Images.SetKeyName(29, "");
			this.images.Images.SetKeyName(30, "");
			this.images.Images.SetKeyName(31, "");
			this.images.Images.SetKeyName(32, "");
			this.images.Images.SetKeyName(33, "");
			this.images.Images.SetKeyName(34, "");
			// 
			// DesignerToolBar
			// 
			this.Controls.Add(this.toolBar);
			this.Name = "DesignerToolBar";
			this.Size = new System.Drawing.Size(859, 32);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Every non-separator button is bound exactly once here (33 calls), and separators are
		/// left out. The name passed does not always match the button's Tag; for example,
		/// snapGridButton has Tag "SnapGrid" but is bound as "SnapToGrid", and testScriptButton has
		/// Tag "TestScript" but is bound as "CheckScript".
		/// </summary>
		protected override void BindControls()
		{
			BindControl("SelectMode", selectModeButton);
			BindControl("PanMode", panModeButton);
			BindControl("ZoomInMode", zoomInButton);
			BindControl("ZoomOutMode", zoomOutButton);
			BindControl("WindowZoomMode", windowZoomButton);
			BindControl("DynamicZoomMode", dynamicZoomButton);
			BindControl("DocumentProperties", documentPropertiesButton);
			BindControl("PageProperties", pagePropertiesButton);
			BindControl("Open", openDocumentButton);
			BindControl("Save", saveDocumentButton);
			BindControl("Undo", undoButton);
			BindControl("Redo", redoButton);
			BindControl("NewDocument", newDocumentButton);
			BindControl("AddPage", addPageButton);
			BindControl("DeletePage", deletePageButton);
			BindControl("DeleteObjects", deleteObjectButton);
			BindControl("CutObjects", cutObjectsButton);
			BindControl("CopyObjects", copyObjectsButton);
			BindControl("PasteObjects", pasteObjectsButton);
			BindControl("SendToBack", sendToBackButton);
			BindControl("BringToFront", bringToFrontButton);
			BindControl("MoveForward", moveForwardButton);
			BindControl("MoveBack", moveBackButton);
			BindControl("ShowGrid", showGridButton);
			BindControl("SnapToGrid", snapGridButton);
			BindControl("LayoutBands", layoutBandsButton);
			BindControl("Preview", previewButton);
			BindControl("CheckScript", testScriptButton);
			BindControl("PageWidth", pageWidthButton);
			BindControl("WholePage", wholePageButton);
			BindControl("ActualSize", actualSizeButton);
			BindControl("ShowObjectBounds", showObjectBoundsToolBarButton);
			BindControl("ShowRulers", showRulersButton);
		}

		/// <summary>
		/// AutoSize is off, so the outer control follows the toolbar only when the toolbar itself
		/// is resized. For example, if the toolbar becomes 900x28, this control becomes 900x28,
		/// replacing its initial 859x32.
		/// </summary>
		private void toolBar_SizeChanged(object sender, System.EventArgs e)
		{
			this.Size = toolBar.Size;		
		}
	}
}
