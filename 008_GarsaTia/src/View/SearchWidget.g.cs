namespace GarsaTia.View
{
    /// <summary>
    /// What the XAML build step generates for SearchWidget.xaml: a field per named element and
    /// InitializeComponent, which loads the markup (a resource of this assembly) onto this control.
    /// </summary>
    public partial class SearchWidget
    {
        internal System.Windows.Controls.TabControl tabControl;
        internal System.Windows.Controls.TabItem tabSearch;
        internal System.Windows.Controls.Button btnSearch;
        internal System.Windows.Shapes.Ellipse waitingAnimatorEllipse;
        internal GarsaTia.View.Controls.TextBoxAutoCompleteProvider autoSearchPopup;
        internal System.Windows.Controls.TextBox searchTxt;
        internal GarsaTia.View.Controls.DropDownButton btnContextSearch;
        internal GarsaTia.View.Controls.DropDownButton btnSettings;
        internal System.Windows.Controls.MenuItem mnuMyDocuments;
        internal System.Windows.Controls.MenuItem mnuDocumentLines;
        internal System.Windows.Controls.MenuItem mnuClosedDocuments;
        internal System.Windows.Controls.MenuItem mnuCanceledDocuments;
        internal System.Windows.Controls.MenuItem mnuCategorySettings;
        internal System.Windows.Controls.MenuItem mnuFieldSettings;
        internal System.Windows.Controls.ScrollViewer instScroll;
        internal System.Windows.Controls.TreeView trvResults;
        internal System.Windows.Controls.TabItem tabMyDocuments;
        internal GarsaTia.View.Controls.DropDownButton btnContextMyDocuments;
        internal System.Windows.Controls.Button btnRefreshMyDocuments;
        internal System.Windows.Controls.TreeView trvMyDocuments;
        internal System.Windows.Controls.TabItem tabHistory;
        internal GarsaTia.View.Controls.DropDownButton btnContextHistory;
        internal System.Windows.Controls.Button btnRefreshHistory;
        internal System.Windows.Controls.TreeView trvHistory;
        internal System.Windows.Controls.TabItem tabJournalVoucher;
        internal System.Windows.Controls.Image jeSearchIcon;
        internal System.Windows.Controls.Button btnSearch2;
        internal System.Windows.Shapes.Ellipse waitingAnimatorEllipse2;
        internal System.Windows.Controls.TextBox searchTxt2;
        internal GarsaTia.View.Controls.DropDownButton btnContextHistory2;
        internal System.Windows.Controls.Button btnRefreshJournalVoucherTab;
        internal System.Windows.Controls.StackPanel Header;
        internal System.Windows.Controls.StackPanel Col1;
        internal System.Windows.Controls.TextBlock PostingDate_From;
        internal System.Windows.Controls.TextBlock DueDate_From;
        internal System.Windows.Controls.TextBlock DocDate_From;
        internal System.Windows.Controls.TextBlock Amount_From;
        internal System.Windows.Controls.TextBlock Reference1;
        internal System.Windows.Controls.TextBlock Reference2;
        internal System.Windows.Controls.TextBlock Reference3;
        internal System.Windows.Controls.StackPanel Col2;
        internal System.Windows.Controls.TextBox je_PostingDateFrom;
        internal System.Windows.Controls.TextBox je_DueDateFrom;
        internal System.Windows.Controls.TextBox je_DocumentDateFrom;
        internal System.Windows.Controls.TextBox je_AmountFrom;
        internal System.Windows.Controls.TextBox je_Reference1;
        internal System.Windows.Controls.TextBox je_Reference2;
        internal System.Windows.Controls.TextBox je_Reference3;
        internal System.Windows.Controls.StackPanel Col3;
        internal System.Windows.Controls.TextBlock PostingDate_To;
        internal System.Windows.Controls.TextBlock DueDate_To;
        internal System.Windows.Controls.TextBlock DocumentDate_To;
        internal System.Windows.Controls.TextBlock Amount_To;
        internal System.Windows.Controls.StackPanel Col4;
        internal System.Windows.Controls.TextBox je_PostigDateTo;
        internal System.Windows.Controls.TextBox je_DueDateTo;
        internal System.Windows.Controls.TextBox je_DocumentDateTo;
        internal System.Windows.Controls.TextBox je_AmountTo;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            XamlGeneratedNamespace.ComponentLoader.Load(this, "/GarsaTia;component/view/searchwidget.xaml");
            tabControl = (System.Windows.Controls.TabControl)FindName("tabControl");
            tabSearch = (System.Windows.Controls.TabItem)FindName("tabSearch");
            btnSearch = (System.Windows.Controls.Button)FindName("btnSearch");
            waitingAnimatorEllipse = (System.Windows.Shapes.Ellipse)FindName("waitingAnimatorEllipse");
            autoSearchPopup = (GarsaTia.View.Controls.TextBoxAutoCompleteProvider)FindName("autoSearchPopup");
            searchTxt = (System.Windows.Controls.TextBox)FindName("searchTxt");
            btnContextSearch = (GarsaTia.View.Controls.DropDownButton)FindName("btnContextSearch");
            btnSettings = (GarsaTia.View.Controls.DropDownButton)FindName("btnSettings");
            mnuMyDocuments = (System.Windows.Controls.MenuItem)FindName("mnuMyDocuments");
            mnuDocumentLines = (System.Windows.Controls.MenuItem)FindName("mnuDocumentLines");
            mnuClosedDocuments = (System.Windows.Controls.MenuItem)FindName("mnuClosedDocuments");
            mnuCanceledDocuments = (System.Windows.Controls.MenuItem)FindName("mnuCanceledDocuments");
            mnuCategorySettings = (System.Windows.Controls.MenuItem)FindName("mnuCategorySettings");
            mnuFieldSettings = (System.Windows.Controls.MenuItem)FindName("mnuFieldSettings");
            instScroll = (System.Windows.Controls.ScrollViewer)FindName("instScroll");
            trvResults = (System.Windows.Controls.TreeView)FindName("trvResults");
            tabMyDocuments = (System.Windows.Controls.TabItem)FindName("tabMyDocuments");
            btnContextMyDocuments = (GarsaTia.View.Controls.DropDownButton)FindName("btnContextMyDocuments");
            btnRefreshMyDocuments = (System.Windows.Controls.Button)FindName("btnRefreshMyDocuments");
            trvMyDocuments = (System.Windows.Controls.TreeView)FindName("trvMyDocuments");
            tabHistory = (System.Windows.Controls.TabItem)FindName("tabHistory");
            btnContextHistory = (GarsaTia.View.Controls.DropDownButton)FindName("btnContextHistory");
            btnRefreshHistory = (System.Windows.Controls.Button)FindName("btnRefreshHistory");
            trvHistory = (System.Windows.Controls.TreeView)FindName("trvHistory");
            tabJournalVoucher = (System.Windows.Controls.TabItem)FindName("tabJournalVoucher");
            jeSearchIcon = (System.Windows.Controls.Image)FindName("jeSearchIcon");
            btnSearch2 = (System.Windows.Controls.Button)FindName("btnSearch2");
            waitingAnimatorEllipse2 = (System.Windows.Shapes.Ellipse)FindName("waitingAnimatorEllipse2");
            searchTxt2 = (System.Windows.Controls.TextBox)FindName("searchTxt2");
            btnContextHistory2 = (GarsaTia.View.Controls.DropDownButton)FindName("btnContextHistory2");
            btnRefreshJournalVoucherTab = (System.Windows.Controls.Button)FindName("btnRefreshJournalVoucherTab");
            Header = (System.Windows.Controls.StackPanel)FindName("Header");
            Col1 = (System.Windows.Controls.StackPanel)FindName("Col1");
            PostingDate_From = (System.Windows.Controls.TextBlock)FindName("PostingDate_From");
            DueDate_From = (System.Windows.Controls.TextBlock)FindName("DueDate_From");
            DocDate_From = (System.Windows.Controls.TextBlock)FindName("DocDate_From");
            Amount_From = (System.Windows.Controls.TextBlock)FindName("Amount_From");
            Reference1 = (System.Windows.Controls.TextBlock)FindName("Reference1");
            Reference2 = (System.Windows.Controls.TextBlock)FindName("Reference2");
            Reference3 = (System.Windows.Controls.TextBlock)FindName("Reference3");
            Col2 = (System.Windows.Controls.StackPanel)FindName("Col2");
            je_PostingDateFrom = (System.Windows.Controls.TextBox)FindName("je_PostingDateFrom");
            je_DueDateFrom = (System.Windows.Controls.TextBox)FindName("je_DueDateFrom");
            je_DocumentDateFrom = (System.Windows.Controls.TextBox)FindName("je_DocumentDateFrom");
            je_AmountFrom = (System.Windows.Controls.TextBox)FindName("je_AmountFrom");
            je_Reference1 = (System.Windows.Controls.TextBox)FindName("je_Reference1");
            je_Reference2 = (System.Windows.Controls.TextBox)FindName("je_Reference2");
            je_Reference3 = (System.Windows.Controls.TextBox)FindName("je_Reference3");
            Col3 = (System.Windows.Controls.StackPanel)FindName("Col3");
            PostingDate_To = (System.Windows.Controls.TextBlock)FindName("PostingDate_To");
            DueDate_To = (System.Windows.Controls.TextBlock)FindName("DueDate_To");
            DocumentDate_To = (System.Windows.Controls.TextBlock)FindName("DocumentDate_To");
            Amount_To = (System.Windows.Controls.TextBlock)FindName("Amount_To");
            Col4 = (System.Windows.Controls.StackPanel)FindName("Col4");
            je_PostigDateTo = (System.Windows.Controls.TextBox)FindName("je_PostigDateTo");
            je_DueDateTo = (System.Windows.Controls.TextBox)FindName("je_DueDateTo");
            je_DocumentDateTo = (System.Windows.Controls.TextBox)FindName("je_DocumentDateTo");
            je_AmountTo = (System.Windows.Controls.TextBox)FindName("je_AmountTo");
        }
    }
}
