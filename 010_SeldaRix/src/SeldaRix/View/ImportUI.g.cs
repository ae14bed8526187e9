namespace SeldaRix.View
{
    /// <summary>
    /// What the XAML build step generates for ImportUI.xaml: a field per named element and
    /// InitializeComponent, which loads the markup (a resource of this assembly) onto this control.
    /// </summary>
    public partial class ImportUI
    {
        internal System.Windows.Controls.Label labelHeaderText;
        internal System.Windows.Controls.StackPanel stackPanelMain;
        internal System.Windows.Controls.Image ImageDrop;
        internal System.Windows.Controls.StackPanel stackPanel1;
        internal System.Windows.Controls.Button buttonImport;
        internal System.Windows.Controls.TextBox textBoxPath;
        internal System.Windows.Controls.ListView MyListView;
        internal System.Windows.Controls.Button btnCreateJV;
        internal System.Windows.Controls.Button btnExportTemplate;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            XamlGeneratedNamespace.ComponentLoader.Load(this, "/IxbeRel;component/seldarix/view/importui.xaml");
            labelHeaderText = (System.Windows.Controls.Label)FindName("labelHeaderText");
            stackPanelMain = (System.Windows.Controls.StackPanel)FindName("stackPanelMain");
            ImageDrop = (System.Windows.Controls.Image)FindName("ImageDrop");
            stackPanel1 = (System.Windows.Controls.StackPanel)FindName("stackPanel1");
            buttonImport = (System.Windows.Controls.Button)FindName("buttonImport");
            textBoxPath = (System.Windows.Controls.TextBox)FindName("textBoxPath");
            MyListView = (System.Windows.Controls.ListView)FindName("MyListView");
            btnCreateJV = (System.Windows.Controls.Button)FindName("btnCreateJV");
            btnExportTemplate = (System.Windows.Controls.Button)FindName("btnExportTemplate");
        }
    }
}
