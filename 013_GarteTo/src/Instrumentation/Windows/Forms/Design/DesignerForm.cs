using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;
using GarteTo.Framework.Model;
using GarteTo.Framework.Export;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Windows.Forms;
using GarteTo.Instrumentation.Windows.Forms.Design;
using GarteTo.Framework.Export.Windows.Forms;
using GarteTo.Instrumentation.Model;
using GarteTo.Instrumentation.Model.Design;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Expressions.Design;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Localization;
using GarteTo.Framework;
#if NET3
using System.Web.Configuration;
#endif

namespace GarteTo.Instrumentation.Windows.Forms.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class DesignerForm : Form, IExpressionDataService
    {
    	private Vector widgetSize = Vector.Empty;
        private string fileName = string.Empty;
        private CategoryTypeCollection toolBarElements = new CategoryTypeCollection();
        private Type newElementType = typeof(Instrument);
		private string registryPath = "Instrumentation ModelKit\\Settings";
		private string defaultExtention = "imk";
		private string defaultInstrumentName = "Instrument";
		private string dialogFilter = "Instrumentation ModelKit (*.imk)|*.imk| All files (*.*)|*.*";
		private string caption = "Instrumentation ModelKit";
        private Type wizardType = typeof(WizardForm);
        private Parser parser = new Parser();
        public DesignerForm()
        {
            InitializeComponent();
            this.designerService.ExpressionData = this;
            this.propertyGrid1.DesignerService = designerService;
            this.propertyGrid1.PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid1.PropertyGrid.PropertyTabs.RemoveTabType(propertyGrid1.PropertyGrid.SelectedTab.GetType());
            this.propertyGrid1.PropertyGrid.PropertyTabs.AddTabType(typeof(UndoPropertyTab),
                PropertyTabScope.Static);
            this.propertyGrid1.PropertyGrid.CommandsVisibleIfAvailable = true;

            //init expressionPropertyGrid
            this.expressionsPropertyGrid.DesignerService = designerService;
            this.expressionsPropertyGrid.PropertyGrid.HelpVisible = false;
            this.expressionsPropertyGrid.PropertyGrid.ToolbarVisible = false;
            this.expressionsPropertyGrid.PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.expressionsPropertyGrid.PropertyGrid.PropertyTabs.RemoveTabType(expressionsPropertyGrid.PropertyGrid.SelectedTab.GetType());
            this.expressionsPropertyGrid.PropertyGrid.PropertyTabs.AddTabType(typeof(ExpressionPropertyTab),
                PropertyTabScope.Static);
            this.Init();
            this.InitRecentFiles();

            Language.CurrentLangugeChanged += new EventHandler(Language_CurrentLangugeChanged);
        }
        #region register/unregister connection
        protected override object GetService(Type service)
        {
            object result = ((IServiceProvider)designerService).GetService(service);
            if(result != null)
                return result;
            return base.GetService(service);
        }
        protected override void Dispose(bool disposing)
        {
            Language.CurrentLangugeChanged -= Language_CurrentLangugeChanged;

            ISelectionService s = (ISelectionService)((IServiceProvider)designerService).GetService(
                typeof(ISelectionService));
            if (s != null)
                s.SelectionChanged -= Selection_SelectionChanged;
            if( disposing )
            {
                if( exportDialog != null )
                    exportDialog.Dispose();
                if( components != null )
                    components.Dispose();
            }
            base.Dispose (disposing);
        }
        #endregion
    }
}
