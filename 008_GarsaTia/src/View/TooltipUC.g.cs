namespace GarsaTia.View
{
    /// <summary>
    /// What the XAML build step generates for TooltipUC.xaml: a field per named element and
    /// InitializeComponent, which loads the markup (a resource of this assembly) onto this control.
    /// </summary>
    public partial class TooltipUC
    {
        internal System.Windows.Controls.StackPanel Title;
        internal System.Windows.Documents.Run HeaderTitle;
        internal System.Windows.Controls.StackPanel Header;
        internal System.Windows.Controls.StackPanel Col1;
        internal System.Windows.Controls.TextBlock Property1;
        internal System.Windows.Controls.TextBlock Property2;
        internal System.Windows.Controls.TextBlock Property3;
        internal System.Windows.Controls.TextBlock Property4;
        internal System.Windows.Controls.StackPanel Col2;
        internal System.Windows.Controls.TextBlock Text1;
        internal System.Windows.Controls.TextBlock Text2;
        internal System.Windows.Controls.TextBlock Text3;
        internal System.Windows.Controls.TextBlock Text4;
        internal System.Windows.Controls.StackPanel Col3;
        internal System.Windows.Controls.TextBlock Property5;
        internal System.Windows.Controls.TextBlock Property6;
        internal System.Windows.Controls.TextBlock Property7;
        internal System.Windows.Controls.TextBlock Property8;
        internal System.Windows.Controls.StackPanel Col4;
        internal System.Windows.Controls.TextBlock Text5;
        internal System.Windows.Controls.TextBlock Text6;
        internal System.Windows.Controls.TextBlock Text7;
        internal System.Windows.Controls.TextBlock Text8;
        internal System.Windows.Controls.ListView MyListView;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            XamlGeneratedNamespace.ComponentLoader.Load(this, "/GarsaTia;component/view/tooltipuc.xaml");
            Title = (System.Windows.Controls.StackPanel)FindName("Title");
            HeaderTitle = (System.Windows.Documents.Run)FindName("HeaderTitle");
            Header = (System.Windows.Controls.StackPanel)FindName("Header");
            Col1 = (System.Windows.Controls.StackPanel)FindName("Col1");
            Property1 = (System.Windows.Controls.TextBlock)FindName("Property1");
            Property2 = (System.Windows.Controls.TextBlock)FindName("Property2");
            Property3 = (System.Windows.Controls.TextBlock)FindName("Property3");
            Property4 = (System.Windows.Controls.TextBlock)FindName("Property4");
            Col2 = (System.Windows.Controls.StackPanel)FindName("Col2");
            Text1 = (System.Windows.Controls.TextBlock)FindName("Text1");
            Text2 = (System.Windows.Controls.TextBlock)FindName("Text2");
            Text3 = (System.Windows.Controls.TextBlock)FindName("Text3");
            Text4 = (System.Windows.Controls.TextBlock)FindName("Text4");
            Col3 = (System.Windows.Controls.StackPanel)FindName("Col3");
            Property5 = (System.Windows.Controls.TextBlock)FindName("Property5");
            Property6 = (System.Windows.Controls.TextBlock)FindName("Property6");
            Property7 = (System.Windows.Controls.TextBlock)FindName("Property7");
            Property8 = (System.Windows.Controls.TextBlock)FindName("Property8");
            Col4 = (System.Windows.Controls.StackPanel)FindName("Col4");
            Text5 = (System.Windows.Controls.TextBlock)FindName("Text5");
            Text6 = (System.Windows.Controls.TextBlock)FindName("Text6");
            Text7 = (System.Windows.Controls.TextBlock)FindName("Text7");
            Text8 = (System.Windows.Controls.TextBlock)FindName("Text8");
            MyListView = (System.Windows.Controls.ListView)FindName("MyListView");
        }
    }
}
