using GarteTo.Reporting.DOM.Design;
namespace GarteTo.Reporting.Designer
{
    public partial class DesignerForm : System.Windows.Forms.Form, IDesignerTool, GarteTo.Framework.Localization.ILocalize
    {
        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                this.nameToolStripTextBox.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.nameToolStripTextBox_KeyDown);
                this.nameToolStripTextBox.Leave -= new System.EventHandler(this.nameToolStripTextBox_Leave);
            }
            catch (System.Exception)
            {
            }
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components=null;
        private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
        private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
        private System.Windows.Forms.ToolStrip propertiesEditToolStrip;
        private System.Windows.Forms.ToolStrip viewToolStrip;
        private System.Windows.Forms.ToolStrip fileEditToolStrip;
        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
        private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
        private System.Windows.Forms.ToolStripContentPanel ContentPanel;
        private System.Windows.Forms.SplitContainer verticalSplitContainer;
        private System.Windows.Forms.ToolStripContainer toolStripContainer;
        private System.Windows.Forms.SplitContainer horizontalSplitContainer;
        private System.Windows.Forms.TabControl toolWindowTabControl;
        private System.Windows.Forms.TabPage propertiesTabPage;
        private GarteTo.Reporting.Designer.DesignerPropertyGrid objectsPropertyGrid;
        private System.Windows.Forms.TabPage dataSourceTabPage;
        private GarteTo.Reporting.Designer.DesignerDataSourcesTree designerDataSourcesTree1;
        private System.Windows.Forms.TabPage documentTreeTabPage;
        private GarteTo.Reporting.Designer.DesignerDocumentTree designerDocumentTree1;
        private System.Windows.Forms.ToolStrip paleteToolStrip;
        private GarteTo.Reporting.Designer.ReportDesigner.UnlicensedReportDesigner reportDesigner;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem selectLanguageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitDesignerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem insertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cutObjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyObjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteObjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteObjectsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem fitToPageWidthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitWholePageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem actualSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomToRectangleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dynamicZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem showGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem snapToGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showObjectsBoundsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layoutBandsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showRulersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem documentPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pagePropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem addPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deletePageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem checkScriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previewReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem errorListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton cutObjectsToolStripButton;
        private System.Windows.Forms.ToolStripButton copyObjectsToolStripButton;
        private System.Windows.Forms.ToolStripButton pasteObjectsToolStripButton;
        private System.Windows.Forms.ToolStripButton deleteObjectsToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton undoToolStripButton;
        private System.Windows.Forms.ToolStripButton redoToolStripButton;
        private System.Windows.Forms.ToolStripButton selectToolToolStripButton;
        private System.Windows.Forms.ToolStripButton panToolToolStripButton;
        private System.Windows.Forms.ToolStripButton dynamicZoomToolStripButton;
        private System.Windows.Forms.ToolStripButton zoomInToolStripButton;
        private System.Windows.Forms.ToolStripButton zoomOutToolStripButton;
        private System.Windows.Forms.ToolStripButton regionZoomToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton fitToPageWidthToolStripButton;
        private System.Windows.Forms.ToolStripButton fitWholePageToolStripButton;
        private System.Windows.Forms.ToolStripButton actualSizeToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton showGridToolStripButton;
        private System.Windows.Forms.ToolStripButton snapToGridToolStripButton;
        private System.Windows.Forms.ToolStripButton showObjectBoundsToolStripButton;
        private System.Windows.Forms.ToolStripButton layoutBandsToolStripButton;
        private System.Windows.Forms.ToolStripButton showRulersToolStripButton;
        private System.Windows.Forms.ToolStripButton alignObjectsToolStripButton;
        private System.Windows.Forms.ToolStripButton moveToForwardToolStripButton;
        private System.Windows.Forms.ToolStripButton moveToBackToolStripButton;
        private System.Windows.Forms.ToolStripButton bringToFrontToolStripButton;
        private System.Windows.Forms.ToolStripButton sendToBackToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton addPageToolStripButton;
        private System.Windows.Forms.ToolStripButton deletePageToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripButton pagePropertiesToolStripButton;
        private System.Windows.Forms.ToolStripButton documentPropertiesToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripButton checkScriptToolStripButton;
        private System.Windows.Forms.ToolStripButton previewReportToolStripButton;
        private GarteTo.Framework.Localization.LocalizationProvider lp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem arrangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveToForwardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveToBackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bringToFrontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendToBackToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel textToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStrip reportToolStrip;
        private System.Windows.Forms.ToolStripComboBox fontNameToolStripComboBox;
        private System.Windows.Forms.ToolStripComboBox styleNameToolStripComboBox;
        private System.Windows.Forms.ToolStripComboBox fontSizeToolStripComboBox;
        private System.Windows.Forms.ToolStripButton fontBoldToolStripButton;
        private System.Windows.Forms.ToolStripButton fontItalicToolStripButton;
        private System.Windows.Forms.ToolStripButton fontUnderlineToolStripButton;
        private System.Windows.Forms.ToolStripButton resetSettingsToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripButton documentStylesToolStripButton;
        private System.Windows.Forms.ToolStripSplitButton textFillToolStripSplitButton;
        private System.Windows.Forms.ToolStripSplitButton backFillToolStripSplitButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripButton verticalTopAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton verticalMidleAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton verticalBottomAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton horizontalLeftAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton horizontalCenterAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton horizontalRightAlignToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator26;
        private System.Windows.Forms.ToolStripDropDownButton marginsToolStripDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton textFormatToolStripDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton borderToolStripDropDownButton;
        private System.Windows.Forms.ToolStrip expressionsToolStrip;
        private System.Windows.Forms.ToolStripTextBox nameToolStripTextBox;
        private System.Windows.Forms.ToolStripComboBox bindingsToolStripComboBox;
        private GarteTo.Reporting.QWhale.Editor.SyntaxEdit bindingScriptToolStripTextBox;
        private System.Windows.Forms.ToolStripButton showScriptEditorToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton pageNumberStatusToolStripDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton unitStatusToolStripDropDownButton;
        private System.Windows.Forms.ToolStripLabel nameObjectToolStripLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator28;
        private System.Windows.Forms.ToolStripLabel expressionsToolStripLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator29;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator30;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator31;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator32;
        private System.Windows.Forms.ToolStripLabel scriptToolStripLabel;
        private System.Windows.Forms.ToolStripComboBox zoomFactorToolStripComboBox;
        private System.Windows.Forms.ToolStripStatusLabel zoomStatusToolStripStatusLabel;
        private System.Windows.Forms.ToolStrip obsoleteToolStrip;
        private GarteTo.Reporting.Designer.DesignerErrorList designerErrorList;
        private System.Windows.Forms.ToolStripButton dataSourcesToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator27;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem smallIconsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mediumIconsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem largeIconsToolStripMenuItem;
        private GarteTo.Framework.Drawing.ToolButtonsDisplayMode toolButtonsDisplayMode;
        private bool showErrorList;
    }
}
