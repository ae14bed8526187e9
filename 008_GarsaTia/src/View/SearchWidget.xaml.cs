/*
 * A WPF user control that finds business objects three ways: by free text, by a picked
 * autocomplete suggestion, or by journal entry criteria. It also lists the user's open documents
 * and the objects changed in the last 30 days. Each search builds a fresh set of category nodes
 * with AddCategories and hands it to ObjectSearchEngine as async state. The matching Insert*
 * callback moves to the UI thread, files every result under its category and counts down the
 * progress object's SearchCount; at zero, the filled collection replaces the bound dependency
 * property and the button comes back. A non-null progress field marks that kind of search as
 * running, and new requests of that kind return at once. The drop-down menus store category, field
 * and option choices through the settings DTOs; the field menu is built only for superusers, which
 * SearchWidget_Loaded looks up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using GarsaTia.Data;
using GarsaTia.Logic;
using GarsaTia.Logic.AutoCompleteObjects;
using GarsaTia.Logic.SearchObjects;
using GarsaTia.View.Controls;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;

namespace GarsaTia.View
{
    public partial class SearchWidget : UserControl
    {
        /// <summary>
        /// Registered as dependency properties because the result callbacks assign whole new
        /// collections rather than filling the bound ones, and the XAML bindings (DataContext is
        /// this control) must see that swap.
        /// </summary>
        public static readonly DependencyProperty SearchDataItemsProperty = DependencyProperty.Register("SearchDataItems", typeof(ObservableCollection<DataItem>), typeof(SearchWidget), new UIPropertyMetadata());
        public static readonly DependencyProperty MyDocumentsDataItemsProperty = DependencyProperty.Register("MyDocumentsDataItems", typeof(ObservableCollection<DataItem>), typeof(SearchWidget), new UIPropertyMetadata());
        public static readonly DependencyProperty HistoryDataItemsProperty = DependencyProperty.Register("HistoryDataItems", typeof(ObservableCollection<HistoryDataItem>), typeof(SearchWidget), new UIPropertyMetadata());

        /// <summary>
        /// Engine instance from ObjectSearchEngine.GetInstance, shared by every tab of this control
        /// for searches, autocomplete and the list of registered search objects.
        /// </summary>
        private ObjectSearchEngine searchEngine;
        /// <summary>
        /// Set once in SearchWidget_Loaded from the user table; it enables the field settings menu
        /// and decides whether DropDownButton_Click builds that menu.
        /// </summary>
        private bool isSuperUser;
        /// <summary>
        /// Non-null while a search on the search tab runs; free text, autocomplete picks and
        /// journal entry searches all share it, so only one of them can run at a time. Its
        /// SearchCount is the number of async parts still to report, and the callback that brings
        /// it to zero sets this back to null.
        /// </summary>
        private ObjectSearchEngine.SearchObjectProgress searchProgress;
        /// <summary>
        /// Same busy marker and part counter as searchProgress, but for the my-documents tab, so
        /// that tab can refresh while a main search runs.
        /// </summary>
        private ObjectSearchEngine.SearchObjectProgress myDocumentProgress;
        /// <summary>
        /// Busy marker and part counter for the history tab, cleared by InsertResultsLastModifed
        /// when its last part reports.
        /// </summary>
        private ObjectSearchEngine.SearchObjectProgress historyProgress;
        /// <summary>
        /// Backing field for the lazily loaded AdminInfo property; stays null until the first read.
        /// </summary>
        private SAPbobsCOM.AdminInfo adminInfo;
        /// <summary>
        /// Null means the permission is not yet decided or the lookup threw; SearchAllowed reads
        /// null as not allowed.
        /// </summary>
        private bool? searchAllowed;

        /// <summary>
        /// Item source for the results tree; cleared when a search starts and replaced by the
        /// filled collection once all parts have reported.
        /// </summary>
        internal ObservableCollection<DataItem> SearchDataItems
        {
            get { return (ObservableCollection<DataItem>)GetValue(SearchDataItemsProperty); }
            set { SetValue(SearchDataItemsProperty, value); }
        }

        /// <summary>
        /// Item source for the my-documents tree, handled like SearchDataItems but by the
        /// my-documents refresh pair of methods.
        /// </summary>
        internal ObservableCollection<DataItem> MyDocumentsDataItems
        {
            get { return (ObservableCollection<DataItem>)GetValue(MyDocumentsDataItemsProperty); }
            set { SetValue(MyDocumentsDataItemsProperty, value); }
        }

        /// <summary>
        /// Item source for the history tree: one HistoryDataItem per change date, each holding its
        /// own category nodes.
        /// </summary>
        internal ObservableCollection<HistoryDataItem> HistoryDataItems
        {
            get { return (ObservableCollection<HistoryDataItem>)GetValue(HistoryDataItemsProperty); }
            set { SetValue(HistoryDataItemsProperty, value); }
        }

        /// <summary>
        /// Fetches the company admin info on the first read and returns the same object afterwards;
        /// the date template and the date and decimal separators used by the journal entry fields
        /// come from here.
        /// </summary>
        private SAPbobsCOM.AdminInfo AdminInfo
        {
            get
            {
                if (adminInfo == null)
                {
                    adminInfo = B1Connector.GetB1Connector().Company.GetCompanyService().GetAdminInfo();
                }
                return adminInfo;
            }
        }

        /// <summary>
        /// True only when the permission lookup succeeded and granted access; an undecided or
        /// failed lookup counts as false.
        /// </summary>
        public bool SearchAllowed
        {
            get { return searchAllowed.HasValue && searchAllowed.Value; }
        }

        public SearchWidget()
        {
            // The control's language follows the company culture so that values shown through
            // bindings format in the company's culture.
            Language = XmlLanguage.GetLanguage(B1Connector.GetB1Connector().DefaultSAPB1CultureInfo.IetfLanguageTag);
            InitializeComponent();

            // The popup asks NeedsAutoCompleteInfo for suggestions and raises ItemChoosen when one
            // is picked, which starts a search for that object.
            autoSearchPopup.SearchMethod += new AutoCompleteEventHandler(NeedsAutoCompleteInfo);
            autoSearchPopup.ItemChoosen += new RoutedEventHandler(autoSearchTxt_ItemChoosen);

            // The three collections exist before DataContext is set, so the bindings never see a
            // null item source.
            SearchDataItems = new ObservableCollection<DataItem>();
            MyDocumentsDataItems = new ObservableCollection<DataItem>();
            HistoryDataItems = new ObservableCollection<HistoryDataItem>();

            searchEngine = ObjectSearchEngine.GetInstance();
            DataContext = this;

            Loaded += new RoutedEventHandler(SearchWidget_Loaded);
            // Searches can also start from outside through RemoteAPI; the handler may be called
            // off the UI thread and moves itself there.
            RemoteAPI.StartSearchCalled += new RemoteAPI.StartSearchHandler(RemoteAPI_StartSearchCalled);
            KeyDown += new KeyEventHandler(SearchWidget_KeyDown);

            // Decided once at construction; without permission the journal entry tab is disabled
            // and its icon swapped for the disabled version.
            SetSearchAllowed("16");
            if (!SearchAllowed)
            {
                tabJournalVoucher.IsEnabled = false;
                Uri disabledIcon = new Uri("/GarsaTia;component/resources/icon_journalEntrySearchDisabled.png", UriKind.Relative);
                jeSearchIcon.Source = new BitmapImage(disabledIcon);
            }
        }

        /// <summary>
        /// Queries the current user's system permission through the bridge object and treats a
        /// first field of "1" or "2" as allowed; any other value or an empty recordset means
        /// denied. Once a value is stored, later calls return without querying. If the query
        /// throws, the error is logged and the field stays null, so SearchAllowed reports false and
        /// a later call would query again.
        /// </summary>
        private void SetSearchAllowed(string permissionKey)
        {
            if (searchAllowed.HasValue)
            {
                return;
            }

            try
            {
                SAPbobsCOM.SBObob bridge = (SAPbobsCOM.SBObob)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoBridge);
                SAPbobsCOM.Recordset permission = bridge.GetSystemPermission(B1Connector.GetB1Connector().Company.UserName, permissionKey);
                if (!permission.EoF && permission.RecordCount > 0)
                {
                    permission.MoveFirst();
                    string value = permission.Fields.Item(0).Value.ToString();
                    searchAllowed = value == "1" || value == "2";
                }
                else
                {
                    searchAllowed = false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("Set object permission failed / " + permissionKey + ": " + ex, Debug.DebugLevel.Exception);
            }
        }

        private void instScroll_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true as handledEventsToo means the outer scroll viewer still gets wheel
            // events that the tree view has already marked handled, so the page scrolls while the
            // mouse is over the tree.
            trvResults.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(MyMouseWheelH), true);
        }

        private void MyMouseWheelH(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs wheelArgs = (MouseWheelEventArgs)e;
            // Delta is positive when the wheel turns away from the user, so subtracting it lowers
            // the offset and scrolls up; one notch of 120 moves the view up by 120 units.
            instScroll.ScrollToVerticalOffset(instScroll.VerticalOffset - wheelArgs.Delta);
        }

        /// <summary>
        /// F1 anywhere in the control opens the context help topic for this search; a failure to
        /// show it is only logged.
        /// </summary>
        private void SearchWidget_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.F1)
                {
                    SwissAddonFramework.UI.ContextHelp.HelpManager.DisplayHelp("COR_EntrSearch", 0);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex.Message, Debug.DebugLevel.Exception);
            }
        }

        private void SearchWidget_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued with BeginInvoke so the call runs after loading finishes; asking for "*" lets
            // the engine fill its autocomplete data before the first keystroke.
            Dispatcher.BeginInvoke(new Action(() => searchEngine.GetAutoCompleteObjects("*")));

            SqlCommand command = new SqlCommand();
            // ISNULL turns a missing flag into 'N', and the user id goes in as a parameter. If no
            // row comes back, isSuperUser keeps its default of false.
            command.CommandText = "SELECT ISNULL(SUPERUSER,'N') FROM OUSR WHERE USERID = @prm";
            command.Parameters.AddWithValue("@prm", B1Connector.GetB1Connector().UserId);
            using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(command))
            {
                if (reader.Read())
                {
                    isSuperUser = reader.GetString(0) == "Y";
                }
            }
            mnuFieldSettings.IsEnabled = isSuperUser;
        }

        /// <summary>
        /// If called on another thread, the handler re-queues itself on the dispatcher with the
        /// same text and returns, so the rest always runs on the UI thread. A request that arrives
        /// during a running search is dropped, not queued.
        /// </summary>
        private void RemoteAPI_StartSearchCalled(string txt)
        {
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.BeginInvoke(new Action(() => RemoteAPI_StartSearchCalled(txt)));
                return;
            }

            try
            {
                if (searchProgress != null)
                {
                    return;
                }
                searchTxt.Text = txt;
                // Reuses the button's path, so the blank-text check and the busy marker apply to
                // remote requests too.
                btnSearch_Click(null, null);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Starts a search for the picked suggestion object rather than for typed text, and puts
        /// the suggestion's Description into the text box. It uses the same busy marker and
        /// category setup as btnSearch_Click, but its results go through InsertResultsAutoComplete.
        /// </summary>
        private void autoSearchTxt_ItemChoosen(object sender, RoutedEventArgs e)
        {
            try
            {
                if (searchProgress != null)
                {
                    return;
                }

                searchTxt.Text = ((AutoCompleteObject)autoSearchPopup.SelectedItem).Description;
                // The visible tree empties at once; results collect in the separate items
                // collection until every part has reported.
                SearchDataItems.Clear();
                ObservableCollection<DataItem> items = new ObservableCollection<DataItem>();
                AddCategories(items);

                // The search starts only when a suggestion is selected; otherwise the tree stays
                // empty with the button enabled.
                if (autoSearchPopup.SelectedItem != null)
                {
                    btnSearch.IsEnabled = false;
                    searchProgress = searchEngine.GetSearchObjects((AutoCompleteObject)autoSearchPopup.SelectedItem, new AsyncCallback(InsertResultsAutoComplete), items);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Free-text search on the search tab. It returns at once while another search runs. Text
        /// that is empty or only spaces clears the tree but starts nothing and leaves the button
        /// enabled.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (searchProgress != null)
                {
                    return;
                }

                SearchDataItems.Clear();
                ObservableCollection<DataItem> items = new ObservableCollection<DataItem>();
                AddCategories(items);

                if (searchTxt.Text.Trim() != "")
                {
                    // Disabled until the last callback part brings SearchCount to zero, which also
                    // stops Enter in searchTxt_KeyDown from starting a second search.
                    btnSearch.IsEnabled = false;
                    searchProgress = searchEngine.GetSearchObjects(searchTxt.Text, RemoteAPI.CATEGORY.NONE, new AsyncCallback(InsertResultsFullText), items);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Builds a SQL select over the journal entry header table and hands it to the engine with
        /// the JournalEntry category. Results go through the same InsertResultsFullText callback as
        /// a text search. "WHERE 1=1" lets every filter be appended as " AND ...", whichever fields
        /// are filled. Empty fields add nothing, and dates or amounts that fail to parse are logged
        /// and skipped, so the search runs with fewer filters.
        /// </summary>
        private void btnSearchJournalEntry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Moves focus to the search tab, where trvResults shows the results.
                tabSearch.Focus();

                // For the currency and sum columns, an empty or null transaction currency falls
                // back to the first main currency in OADM and the local total; otherwise the
                // foreign total is used. A null sum becomes 0.
                string query = "SELECT DISTINCT T0.Number, T0.RefDate, ISNULL(T0.TransCode,'') AS 'TransCode', \r\n\r\n                                    CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr='' THEN (SELECT TOP 1 MainCurncy  FROM OADM)\r\n\t\t\t\t\t\t\t\t\t\t                                    ELSE T0.TransCurr\r\n\t\t\t\t\t\t\t\t\t\t                                    END AS 'TransCurr',\r\n\r\n                                    ISNULL(CASE WHEN T0.TransCurr IS NULL OR T0.TransCurr = '' THEN T0.LocTotal \r\n\t                                    ELSE T0.FcTotal\r\n                                        END,0) AS 'TransactionSum',\r\n\r\n                                    ISNULL(T0.Memo,'') AS Memo,\r\n                                    T0.UpdateDate,\r\n                                    T0.TransId \r\n                                    FROM OJDT T0 WHERE 1=1 ";

                if (!string.IsNullOrEmpty(je_Reference1.Text))
                {
                    // Wrapped in % on both sides, so the reference only has to contain the text:
                    // "AB" becomes " AND Ref1 LIKE '%AB%'".
                    query = query + " AND Ref1 LIKE '%" + EscapeSqlText(je_Reference1.Text) + "%'";
                }
                if (!string.IsNullOrEmpty(je_Reference2.Text))
                {
                    query = query + " AND Ref2 LIKE '%" + EscapeSqlText(je_Reference2.Text) + "%'";
                }
                if (!string.IsNullOrEmpty(je_Reference3.Text))
                {
                    query = query + " AND Ref3 LIKE '%" + EscapeSqlText(je_Reference3.Text) + "%'";
                }

                // Each From/To pair gives inclusive bounds on DueDate, RefDate and TaxDate, and
                // either end may be left open.
                query = AppendDateFilter(query, je_DueDateFrom, " AND DueDate >= '", "JE DueDate From");
                query = AppendDateFilter(query, je_DueDateTo, " AND DueDate <= '", "JE DueDate To");
                query = AppendDateFilter(query, je_PostingDateFrom, " AND RefDate >= '", "JE Ref From");
                query = AppendDateFilter(query, je_PostigDateTo, " AND RefDate <= '", "JE PostingDate To");
                query = AppendDateFilter(query, je_DocumentDateFrom, " AND TaxDate >= '", "JE DocumentDate From");
                query = AppendDateFilter(query, je_DocumentDateTo, " AND TaxDate <= '", "JE DocumentDate To");

                // The amount bounds always compare LocTotal, even though the listed sum may be the
                // foreign total.
                query = AppendAmountFilter(query, je_AmountFrom, " AND LocTotal >= ");
                query = AppendAmountFilter(query, je_AmountTo, " AND LocTotal <= ");

                // The busy check comes after the query is built; while a search runs, the built
                // query is discarded.
                if (searchProgress != null)
                {
                    return;
                }

                SearchDataItems.Clear();
                ObservableCollection<DataItem> items = new ObservableCollection<DataItem>();
                AddCategories(items);
                btnSearch.IsEnabled = false;
                // The only change from a text search is the category argument; the engine receives
                // a SQL statement here instead of search text.
                searchProgress = searchEngine.GetSearchObjects(query, RemoteAPI.CATEGORY.JournalEntry, new AsyncCallback(InsertResultsFullText), items);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its quoted literal: O'Neil becomes
        /// O''Neil. % and _ are passed through and keep their LIKE meaning.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            return text.Replace("'", "''");
        }

        /// <summary>
        /// Returns the query unchanged for an empty field. Otherwise the text must fully match the
        /// company culture's short or long date pattern. A match appends condition, the date as
        /// eight digits yyyyMMdd, and the closing quote that condition leaves open. The description
        /// only appears in the log line for a failed parse.
        /// </summary>
        private string AppendDateFilter(string query, TextBox dateField, string condition, string description)
        {
            if (string.IsNullOrEmpty(dateField.Text))
            {
                return query;
            }

            CultureInfo culture = B1Connector.GetB1Connector().DefaultSAPB1CultureInfo;
            DateTime date;
            // TryParseExact accepts the text only if one of the two patterns covers all of it; a
            // partial date or extra text fails.
            if (DateTime.TryParseExact(dateField.Text, new string[] { Global.ShortDatePattern, Global.LongDatePattern }, culture.DateTimeFormat, DateTimeStyles.AssumeLocal, out date))
            {
                // yyyyMMdd gives the same output whatever the culture, so the SQL literal does not
                // depend on how the user typed the date.
                return query + condition + date.ToString("yyyyMMdd") + "'";
            }

            Debug.WriteMessage("Cannot convert " + description + " " + dateField.Text + " to a valid date", Debug.DebugLevel.Exception);
            return query;
        }

        /// <summary>
        /// Parsed with the invariant culture, or else with the company decimal separator: an
        /// optional leading sign, and no thousands separators or exponent. "1234.5" passes. "1,234.5" fails, is
        /// logged and adds no filter.
        /// </summary>
        private string AppendAmountFilter(string query, TextBox amountField, string condition)
        {
            // An empty amount field leaves the query unchanged.
            if (string.IsNullOrEmpty(amountField.Text))
            {
                return query;
            }

            decimal amount;
            // The invariant format info is read-only, so a writable clone is taken before its
            // decimal separator is changed to the company's.
            NumberFormatInfo companyFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            companyFormat.NumberDecimalSeparator = AdminInfo.DecimalSeparator;
            // The invariant parse runs first. With a company separator of ",", "12,5" fails it
            // because thousands separators are not allowed, then passes the company parse as 12.5.
            if (decimal.TryParse(amountField.Text, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out amount)
                || decimal.TryParse(amountField.Text, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, companyFormat, out amount))
            {
                // Written back with the invariant culture, so the SQL always gets a dot: 12.5 is
                // appended as "12.5".
                return query + condition + amount.ToString(CultureInfo.InvariantCulture);
            }

            Debug.WriteMessage("Cannot convert JE Amount " + amountField.Text + " to a valid amount", Debug.DebugLevel.Exception);
            return query;
        }

        /// <summary>
        /// Turns the engine's registered search objects into one category node per distinct
        /// CategoryId, in order of first appearance. Each node collects the meta info of every
        /// search object in that category. Callers rely on this to find a node for every result
        /// they file. If it throws, the error is logged and the collection keeps only the nodes
        /// built so far.
        /// </summary>
        private void AddCategories(ObservableCollection<DataItem> items)
        {
            try
            {
                foreach (ObjectSearchEngine.SearchObjectMetaInformation soMetaInfo in searchEngine.SearchObjects)
                {
                    DataItem category = new DataItem { CategoryId = soMetaInfo.CategoryId, CategoryName = soMetaInfo.CategoryName };
                    if (!items.Contains(category, new DataItem.DataItemComparer()))
                    {
                        category.SearchableObjectsMetaInfo.Add(soMetaInfo);
                        items.Add(category);
                    }
                    else
                    {
                        // Several search objects can share a category; later ones join the node
                        // made for the first.
                        DataItem existing = items.First(itm => itm.CategoryId == soMetaInfo.CategoryId);
                        existing.SearchableObjectsMetaInfo.Add(soMetaInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Engine callback, possibly on a worker thread. In that case it calls itself again
        /// synchronously through the dispatcher and does nothing more on the worker thread.
        /// AsyncState is the category collection the caller built. The delegate found through the
        /// remoting AsyncResult provides the results via EndInvoke. Each result goes to the first
        /// category node whose CheckObjectCategory accepts it; if none does, First throws, the
        /// finally still counts the part, and the outer catch logs the error.
        /// </summary>
        private void InsertResultsFullText(IAsyncResult aSyncRes)
        {
            try
            {
                if (trvResults.Dispatcher.Thread != Thread.CurrentThread)
                {
                    trvResults.Dispatcher.Invoke(new AsyncCallback(InsertResultsFullText), aSyncRes);
                }
                else
                {
                    ObservableCollection<DataItem> items = (ObservableCollection<DataItem>)aSyncRes.AsyncState;
                    try
                    {
                        ObjectSearchEngine.InvokeFullTextSearch search = (ObjectSearchEngine.InvokeFullTextSearch)((AsyncResult)aSyncRes).AsyncDelegate;
                        foreach (SearchObject obj in search.EndInvoke(aSyncRes))
                        {
                            items.First(itm => itm.CheckObjectCategory(obj)).SearchableObjects.Add(obj);
                        }
                    }
                    finally
                    {
                        // A search can start several asynchronous parts; one that throws still counts.
                        // Results collect in the off-screen collection and are shown only when the
                        // last part has reported.
                        searchProgress.SearchCount -= 1;
                        // The last part to report ends the search and shows the collected results.
                        if (searchProgress.SearchCount == 0)
                        {
                            btnSearch.IsEnabled = true;
                            searchProgress = null;
                            // The property is assigned before CheckNoResults runs, because that
                            // method reads the new SearchDataItems.
                            SearchDataItems = items;
                            CheckNoResults();
                            // Memory is flushed only after text and journal entry searches, not
                            // after autocomplete ones.
                            MemoryManagement.FlushMemory();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Same flow as InsertResultsFullText, but it ends the autocomplete delegate type started
        /// by autoSearchTxt_ItemChoosen and skips the memory flush.
        /// </summary>
        private void InsertResultsAutoComplete(IAsyncResult aSyncRes)
        {
            try
            {
                if (trvResults.Dispatcher.Thread != Thread.CurrentThread)
                {
                    trvResults.Dispatcher.Invoke(new AsyncCallback(InsertResultsAutoComplete), aSyncRes);
                }
                else
                {
                    ObservableCollection<DataItem> items = (ObservableCollection<DataItem>)aSyncRes.AsyncState;
                    try
                    {
                        ObjectSearchEngine.InvokeAutoCompleteSearch search = (ObjectSearchEngine.InvokeAutoCompleteSearch)((AsyncResult)aSyncRes).AsyncDelegate;
                        foreach (SearchObject obj in search.EndInvoke(aSyncRes))
                        {
                            items.First(itm => itm.CheckObjectCategory(obj)).SearchableObjects.Add(obj);
                        }
                    }
                    finally
                    {
                        // A part that throws still counts, so the last part always ends the wait.
                        searchProgress.SearchCount -= 1;
                        if (searchProgress.SearchCount == 0)
                        {
                            btnSearch.IsEnabled = true;
                            searchProgress = null;
                            // The full collection is shown even when only some parts filed
                            // results; CheckNoResults covers the case where none did.
                            SearchDataItems = items;
                            CheckNoResults();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Adds up the result objects across all category nodes; the nodes themselves always exist,
        /// so only their contents count. At zero, a placeholder category with the id "NoResults"
        /// and translated text is added so the tree does not look unchanged.
        /// </summary>
        private void CheckNoResults()
        {
            int resultCount = 0;
            foreach (DataItem category in SearchDataItems)
            {
                resultCount += category.SearchableObjects.Count;
            }

            if (resultCount == 0)
            {
                SearchDataItems.Add(new DataItem { CategoryId = "NoResults", CategoryName = LanguageManager.T(Global.AddOn, "No results...") });
            }
        }

        /// <summary>
        /// Supplies suggestions to the popup. A maxResults of zero or less means no limit. With 25
        /// matches and a limit of 10, the first 10 are returned; with a limit of 0, all 25. If the
        /// engine throws, the popup gets an empty list.
        /// </summary>
        private List<AutoCompleteObject> NeedsAutoCompleteInfo(string searchterm, int maxResults)
        {
            try
            {
                List<AutoCompleteObject> results = searchEngine.GetAutoCompleteObjects(searchterm);
                // The count is at most the number of results, so GetRange never runs past the end
                // of the list.
                int count = maxResults > 0 && results.Count > maxResults ? maxResults : results.Count;
                return results.GetRange(0, count);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
                return new List<AutoCompleteObject>();
            }
        }

        /// <summary>
        /// Reloads the my-documents tab through its own busy marker. No search text is needed, and
        /// the button stays disabled until InsertResultsMyDocuments has received every part.
        /// </summary>
        private void btnRefreshMyDocuments_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (myDocumentProgress != null)
                {
                    return;
                }

                MyDocumentsDataItems.Clear();
                ObservableCollection<DataItem> items = new ObservableCollection<DataItem>();
                AddCategories(items);
                btnRefreshMyDocuments.IsEnabled = false;
                myDocumentProgress = searchEngine.GetSearchMyOpenObjects(new AsyncCallback(InsertResultsMyDocuments), items);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Files my-documents results into categories like InsertResultsFullText and shows them
        /// when the last part reports. It adds no "No results" placeholder.
        /// </summary>
        private void InsertResultsMyDocuments(IAsyncResult aSyncRes)
        {
            try
            {
                if (trvResults.Dispatcher.Thread != Thread.CurrentThread)
                {
                    trvResults.Dispatcher.Invoke(new AsyncCallback(InsertResultsMyDocuments), aSyncRes);
                }
                else
                {
                    ObservableCollection<DataItem> items = (ObservableCollection<DataItem>)aSyncRes.AsyncState;
                    try
                    {
                        ObjectSearchEngine.InvokeAutoCompleteSearch search = (ObjectSearchEngine.InvokeAutoCompleteSearch)((AsyncResult)aSyncRes).AsyncDelegate;
                        foreach (SearchObject obj in search.EndInvoke(aSyncRes))
                        {
                            items.First(itm => itm.CheckObjectCategory(obj)).SearchableObjects.Add(obj);
                        }
                    }
                    finally
                    {
                        // A part that throws still counts, so the last part always ends the wait.
                        myDocumentProgress.SearchCount -= 1;
                        if (myDocumentProgress.SearchCount == 0)
                        {
                            btnRefreshMyDocuments.IsEnabled = true;
                            myDocumentProgress = null;
                            MyDocumentsDataItems = items;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Reloads the history tab with objects changed since midnight 30 days before today;
        /// because DateTime.Now.Date drops the time, the window starts at the beginning of that
        /// day. Day nodes are built by the callback, so no categories are added here.
        /// </summary>
        private void btnRefreshHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (historyProgress != null)
                {
                    return;
                }

                HistoryDataItems.Clear();
                ObservableCollection<HistoryDataItem> items = new ObservableCollection<HistoryDataItem>();
                btnRefreshHistory.IsEnabled = false;
                historyProgress = searchEngine.GetLastModifiedObjects(DateTime.Now.Date.Subtract(new TimeSpan(30, 0, 0, 0)), new AsyncCallback(InsertResultsLastModifed), items);
            }
            catch (Exception ex)
            {
                btnSearch.IsEnabled = true;
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Groups results by their UpdateDate. The first result with a new date creates a
        /// HistoryDataItem with its own full set of category nodes, and later results with that
        /// date go to the same day. Like the other callbacks, it moves to the UI thread first and
        /// counts down the progress in finally.
        /// </summary>
        private void InsertResultsLastModifed(IAsyncResult aSyncRes)
        {
            try
            {
                if (trvResults.Dispatcher.Thread != Thread.CurrentThread)
                {
                    trvResults.Dispatcher.Invoke(new AsyncCallback(InsertResultsLastModifed), aSyncRes);
                }
                else
                {
                    ObservableCollection<HistoryDataItem> items = (ObservableCollection<HistoryDataItem>)aSyncRes.AsyncState;
                    try
                    {
                        ObjectSearchEngine.InvokeLastModifiedSearchHandler search = (ObjectSearchEngine.InvokeLastModifiedSearchHandler)((AsyncResult)aSyncRes).AsyncDelegate;
                        foreach (SearchObject obj in search.EndInvoke(aSyncRes))
                        {
                            // Days are matched by exact equality of the Date value with
                            // obj.UpdateDate.
                            if (items.Count(itm => itm.Date == obj.UpdateDate) > 0)
                            {
                                HistoryDataItem day = items.First(itm => itm.Date == obj.UpdateDate);
                                day.SearchableObjects.First(itm => itm.CheckObjectCategory(obj)).SearchableObjects.Add(obj);
                            }
                            else
                            {
                                HistoryDataItem day = new HistoryDataItem();
                                day.Date = obj.UpdateDate;
                                AddCategories(day.SearchableObjects);
                                items.Add(day);
                                day.SearchableObjects.First(itm => itm.CheckObjectCategory(obj)).SearchableObjects.Add(obj);
                            }
                        }
                    }
                    finally
                    {
                        // A part that throws still counts, so the last part always ends the wait.
                        historyProgress.SearchCount -= 1;
                        if (historyProgress.SearchCount == 0)
                        {
                            btnRefreshHistory.IsEnabled = true;
                            historyProgress = null;
                            // Results arrive in engine order, so the final collection is rebuilt
                            // sorted newest day first.
                            HistoryDataItems = new ObservableCollection<HistoryDataItem>(items.OrderByDescending(itm => itm.Date));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Rebuilds every settings menu on each click, so they show the stored state. The category
        /// menu has one checkable item per registered search object, checked unless its category is
        /// deactivated, with the meta info in Tag for the change handler. Superusers also get a
        /// field menu per category. At the end, the four option items are set from the stored user
        /// settings.
        /// </summary>
        private void DropDownButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ObservableCollection<Control> menuItems = new ObservableCollection<Control>();
                List<string> deactivatedCategories = UserCategorySettingsDTO.GetDeactivatedCategories();
                foreach (ObjectSearchEngine.SearchObjectMetaInformation metaInfo in searchEngine.SearchObjects)
                {
                    MenuItem categoryItem = new MenuItem();
                    categoryItem.Header = metaInfo.CategoryName;
                    categoryItem.IsCheckable = true;
                    categoryItem.StaysOpenOnClick = true;
                    categoryItem.IsChecked = !deactivatedCategories.Contains(metaInfo.CategoryId);
                    categoryItem.Checked += new RoutedEventHandler(IncludedDocumentsItem_CheckedChanged);
                    categoryItem.Unchecked += new RoutedEventHandler(IncludedDocumentsItem_CheckedChanged);
                    categoryItem.Tag = metaInfo;
                    menuItems.Add(categoryItem);
                }

                // Copied before the separator and the all/none items are added, so miSetAll_Click
                // and miSetNone_Click get a list that holds only category MenuItems and can cast
                // each one.
                List<Control> categoryItems = new List<Control>(menuItems);
                menuItems.Add(new Separator());

                MenuItem setAllItem = new MenuItem();
                setAllItem.Header = LanguageManager.T(Global.AddOn, "Activate all categories");
                setAllItem.Click += new RoutedEventHandler(miSetAll_Click);
                setAllItem.StaysOpenOnClick = true;
                setAllItem.Tag = categoryItems;
                menuItems.Add(setAllItem);

                MenuItem setNoneItem = new MenuItem();
                setNoneItem.Header = LanguageManager.T(Global.AddOn, "Deactivate all categories");
                setNoneItem.Click += new RoutedEventHandler(miSetNone_Click);
                setNoneItem.StaysOpenOnClick = true;
                setNoneItem.Tag = categoryItems;
                menuItems.Add(setNoneItem);

                mnuCategorySettings.ItemsSource = menuItems;

                // The field menu is built only for superusers. It has one entry per distinct
                // category, except that all Document search objects share one entry tagged "DOC".
                if (isSuperUser)
                {
                    menuItems = new ObservableCollection<Control>();
                    foreach (ObjectSearchEngine.SearchObjectMetaInformation soMetaInfo in searchEngine.SearchObjects)
                    {
                        // Tag holds the category id string, so this skips categories that already
                        // have an entry.
                        if (menuItems.Count(itm => (string)itm.Tag == soMetaInfo.CategoryId) == 0)
                        {
                            bool isDocument = soMetaInfo.SearchObject is Document;
                            // After the first Document search object creates the "DOC" entry,
                            // later ones are skipped.
                            if (isDocument && menuItems.Count(itm => (string)itm.Tag == "DOC") > 0)
                            {
                                continue;
                            }

                            MenuItem fieldCategoryItem = new MenuItem();
                            fieldCategoryItem.Header = isDocument ? LanguageManager.T(Global.AddOn, "Documents") : soMetaInfo.CategoryName;
                            fieldCategoryItem.IsCheckable = false;
                            fieldCategoryItem.StaysOpenOnClick = true;
                            fieldCategoryItem.Tag = isDocument ? "DOC" : soMetaInfo.CategoryId;
                            menuItems.Add(fieldCategoryItem);
                        }
                    }

                    // Runs before the separator and reset item are added, so every entry here is a
                    // category MenuItem whose Tag is its id.
                    foreach (MenuItem categoryMenu in menuItems)
                    {
                        string categoryId = (string)categoryMenu.Tag;
                        // Fields are listed by description. Standard fields go straight into the
                        // category menu and user-defined ones into a "UDFs" submenu after a
                        // separator.
                        IOrderedEnumerable<UserFieldSettingsDTO> allFields = UserFieldSettingsDTO.GetAllFields(categoryId).OrderBy(itm => itm.Description);
                        List<UserFieldSettingsDTO> activatedFields = UserFieldSettingsDTO.GetActivatedFields(categoryId);
                        ObservableCollection<MenuItem> udfItems = new ObservableCollection<MenuItem>();

                        foreach (UserFieldSettingsDTO field in allFields)
                        {
                            MenuItem fieldItem = new MenuItem();
                            fieldItem.Header = field.Description;
                            fieldItem.IsCheckable = true;
                            fieldItem.StaysOpenOnClick = true;
                            fieldItem.IsChecked = activatedFields.Contains(field);
                            fieldItem.Checked += new RoutedEventHandler(EditFieldSettingsItem_CheckedChanged);
                            fieldItem.Unchecked += new RoutedEventHandler(EditFieldSettingsItem_CheckedChanged);
                            // The Tag carries what EditFieldSettingsItem_CheckedChanged needs to
                            // store the choice and find the search objects to regenerate.
                            fieldItem.Tag = new FieldSettingItem { Field = field.Field, CategoryId = categoryId, Table = field.Table };

                            if (field.UDF)
                            {
                                udfItems.Add(fieldItem);
                            }
                            else
                            {
                                categoryMenu.Items.Add(fieldItem);
                            }
                        }

                        if (udfItems.Count > 0)
                        {
                            categoryMenu.Items.Add(new Separator());
                            MenuItem udfMenu = new MenuItem();
                            udfMenu.Header = "UDFs";
                            udfMenu.IsCheckable = false;
                            udfMenu.StaysOpenOnClick = true;
                            udfMenu.ItemsSource = udfItems;
                            categoryMenu.Items.Add(udfMenu);
                        }
                    }

                    menuItems.Add(new Separator());
                    MenuItem resetItem = new MenuItem();
                    resetItem.Header = LanguageManager.T(Global.AddOn, "Reset field settings");
                    resetItem.Click += new RoutedEventHandler(miResetSettings_Click);
                    menuItems.Add(resetItem);

                    mnuFieldSettings.ItemsSource = menuItems;
                }

                // The keys "closed", "lines", "onlyMyDocs" and "canceled" are the ones the option
                // handlers below store.
                List<string> activatedSettings = UserSettingsDTO.GetActivatedSettings();
                mnuClosedDocuments.IsChecked = activatedSettings.Contains("closed");
                mnuDocumentLines.IsChecked = activatedSettings.Contains("lines");
                mnuMyDocuments.IsChecked = activatedSettings.Contains("onlyMyDocs");
                mnuCanceledDocuments.IsChecked = activatedSettings.Contains("canceled");
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Unchecking each item raises Unchecked, so IncludedDocumentsItem_CheckedChanged stores
        /// every category that changes state; items already unchecked raise nothing.
        /// </summary>
        private void miSetNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (Control item in (List<Control>)((MenuItem)sender).Tag)
            {
                ((MenuItem)item).IsChecked = false;
            }
        }

        /// <summary>
        /// The reverse of miSetNone_Click: each newly checked item raises Checked, which stores its
        /// category as active.
        /// </summary>
        private void miSetAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (Control item in (List<Control>)((MenuItem)sender).Tag)
            {
                ((MenuItem)item).IsChecked = true;
            }
        }

        /// <summary>
        /// Returns a context menu only for a SearchObject; category nodes, history days or a
        /// failure give null. The menu has the object's own items first. After a separator, shown
        /// only if any exist, come the items that every registered search object offers for this
        /// object.
        /// </summary>
        private ContextMenu ShowContextMenu(object searchObjects)
        {
            try
            {
                SearchObject searchObject = searchObjects as SearchObject;
                if (searchObject != null)
                {
                    ContextMenu menu = new ContextMenu();
                    // FindResource looks the style up through trvResults' resource chain, so the
                    // menu gets the same look on every tab.
                    menu.Style = trvResults.FindResource("SAP88ContextMenuStyle") as Style;

                    foreach (MenuItem ownItem in searchObject.CreateOwnContextMenu())
                    {
                        menu.Items.Add(ownItem);
                    }

                    List<MenuItem> externalItems = new List<MenuItem>();
                    foreach (ObjectSearchEngine.SearchObjectMetaInformation metaInfo in searchEngine.SearchObjects)
                    {
                        externalItems.AddRange(metaInfo.SearchObject.CreateExternalContextMenu(searchObject));
                    }

                    if (externalItems.Count > 0)
                    {
                        menu.Items.Add(new Separator());
                    }

                    foreach (MenuItem externalItem in externalItems)
                    {
                        menu.Items.Add(externalItem);
                    }

                    return menu;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
            return null;
        }

        /// <summary>
        /// The Tag set in DropDownButton_Click holds the category's meta info; the new checked
        /// state is stored for that category.
        /// </summary>
        private void IncludedDocumentsItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ObjectSearchEngine.SearchObjectMetaInformation metaInfo = (ObjectSearchEngine.SearchObjectMetaInformation)((MenuItem)sender).Tag;
                UserCategorySettingsDTO.Activate(metaInfo.CategoryId, ((MenuItem)sender).IsChecked);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Stores the field choice, then rebuilds the query of every search object it affects, so
        /// the next search uses the new field set. For "DOC" that means every Document search
        /// object; otherwise only those with the matching CategoryId.
        /// </summary>
        private void EditFieldSettingsItem_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                FieldSettingItem setting = (FieldSettingItem)((MenuItem)sender).Tag;
                UserFieldSettingsDTO.Activate(setting.CategoryId, setting.Field, setting.Table, ((MenuItem)sender).IsChecked);

                foreach (ObjectSearchEngine.SearchObjectMetaInformation metaInfo in searchEngine.SearchObjects)
                {
                    if (setting.CategoryId == "DOC" && metaInfo.SearchObject is Document)
                    {
                        metaInfo.SearchObject.GenerateField2SearchQuery();
                    }
                    else if (setting.CategoryId == metaInfo.CategoryId)
                    {
                        metaInfo.SearchObject.GenerateField2SearchQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        private void miResetSettings_Click(object sender, RoutedEventArgs e)
        {
            // Button1 is the "Yes" button, so the settings are reset only when the user confirms.
            if (SwissAddonFramework.UI.Dialogs.MessageBox.Show(
                    LanguageManager.T(Global.AddOn, "Do you really want to reset the field settings?"),
                    LanguageManager.T(Global.AddOn, "Yes"),
                    LanguageManager.T(Global.AddOn, "No"),
                    SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1) == SwissAddonFramework.UI.Dialogs.MessageBox.Buttons.Button1)
            {
                UserFieldSettingsDTO.SetDefaultFields("ALL");
            }
        }

        private void mnuClosedDocuments_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each option handler stores the menu item's current checked state under the key
                // that DropDownButton_Click reads back.
                UserSettingsDTO.Activate("closed", mnuClosedDocuments.IsChecked);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        private void mnuCanceledDocuments_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                UserSettingsDTO.Activate("canceled", mnuCanceledDocuments.IsChecked);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        private void mnuDocumentLines_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                UserSettingsDTO.Activate("lines", mnuDocumentLines.IsChecked);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        private void mnuMyDocuments_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                UserSettingsDTO.Activate("onlyMyDocs", mnuMyDocuments.IsChecked);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// Selecting a result runs its select action, and a double click runs its execute action;
        /// category and day nodes are not SearchObjects and are ignored.
        /// </summary>
        private void trvResults_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                SearchObject selected = ((TreeView)sender).SelectedItem as SearchObject;
                if (selected != null)
                {
                    selected.ObjectSelectedAction();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        private void trvResults_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SearchObject selected = ((TreeView)sender).SelectedItem as SearchObject;
                if (selected != null)
                {
                    selected.ObjectExecuteAction();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// A right click focuses the item and builds its menu on the spot; the event is marked
        /// handled so it goes no further. When ShowContextMenu returns null, the item keeps any
        /// menu it already had.
        /// </summary>
        private void trvResultsItem_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            try
            {
                TreeViewItem item = sender as TreeViewItem;
                if (item != null)
                {
                    item.Focus();
                    e.Handled = true;
                    ContextMenu menu = ShowContextMenu(item.Header);
                    if (menu != null)
                    {
                        item.ContextMenu = menu;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.Exception);
            }
        }

        /// <summary>
        /// On the first visit each tab loads itself: an empty my-documents or history tree triggers
        /// its refresh. Only one tab can be selected, so the method returns after the first case.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabControl.SelectedItem == tabMyDocuments && trvMyDocuments.Items.Count == 0)
            {
                btnRefreshMyDocuments_Click(null, null);
                return;
            }

            if (tabControl.SelectedItem == tabHistory && trvHistory.Items.Count == 0)
            {
                btnRefreshHistory_Click(null, null);
            }
        }

        /// <summary>
        /// Gives the drop-down button a menu for the selected result. With no selection or no menu,
        /// the drop-down is cleared and the status bar shows a warning. The two handlers below do
        /// the same for the other trees.
        /// </summary>
        private void btnContextSearch_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = null;
            if (trvResults.SelectedItem != null && (menu = ShowContextMenu(trvResults.SelectedItem)) != null)
            {
                btnContextSearch.DropDown = menu;
                return;
            }

            btnContextSearch.DropDown = null;
            SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T(Global.AddOn, "No object selected"));
        }

        private void btnContextMyDocuments_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = null;
            if (trvMyDocuments.SelectedItem != null && (menu = ShowContextMenu(trvMyDocuments.SelectedItem)) != null)
            {
                btnContextMyDocuments.DropDown = menu;
                return;
            }

            btnContextMyDocuments.DropDown = null;
            SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T(Global.AddOn, "No object selected"));
        }

        private void btnContextHistory_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = null;
            if (trvHistory.SelectedItem != null && (menu = ShowContextMenu(trvHistory.SelectedItem)) != null)
            {
                btnContextHistory.DropDown = menu;
                return;
            }

            btnContextHistory.DropDown = null;
            SwissAddonFramework.Messaging.StatusBar.WriteWarning(LanguageManager.T(Global.AddOn, "No object selected"));
        }

        private void searchTxt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts a search only when no search runs and either no suggestion is
            // highlighted or the text is "*"; otherwise nothing happens here.
            if (btnSearch.IsEnabled && (e.Key == Key.Enter || e.Key == Key.Return))
            {
                if (autoSearchPopup.SelectedIndex == -1 || searchTxt.Text == "*")
                {
                    btnSearch_Click(null, null);
                }
            }
        }

        private void searchTxt_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click selects the whole text so a new term replaces it.
            searchTxt.SelectAll();
        }

        /// <summary>
        /// Clears every journal entry field; each empty field then adds no filter to the next
        /// query.
        /// </summary>
        private void btnRefreshJournalVoucherTab_Click(object sender, RoutedEventArgs e)
        {
            je_DueDateFrom.Text = "";
            je_PostingDateFrom.Text = "";
            je_DocumentDateFrom.Text = "";
            je_AmountFrom.Text = "";
            je_DueDateTo.Text = "";
            je_PostigDateTo.Text = "";
            je_DocumentDateTo.Text = "";
            je_AmountTo.Text = "";
            je_Reference1.Text = "";
            je_Reference2.Text = "";
            je_Reference3.Text = "";
        }

        /// <summary>
        /// Filters typed date characters. For the DD-Month-YYYY template it accepts anything,
        /// because month names need letters. For other templates, any character that is neither a
        /// digit nor the first character of the date separator is blocked, and the separator is
        /// appended in its place. With "." as separator, typing "/" after "05" gives "05.". Each
        /// blocked character in one input appends one separator.
        /// </summary>
        private void je_DateField_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (AdminInfo.DateTemplate == SAPbobsCOM.BoDateTemplate.dt_DDMonthYYYY)
            {
                return;
            }

            for (int i = 0; i < e.Text.Length; i++)
            {
                if (e.Text[i] != AdminInfo.DateSeparator[0] && (e.Text[i] < '0' || e.Text[i] > '9'))
                {
                    e.Handled = true;
                    TextBox dateField = (TextBox)sender;
                    dateField.Text += AdminInfo.DateSeparator;
                    // Moves the caret to the end of the text so typing goes on after the added
                    // separator.
                    dateField.CaretIndex = dateField.Text.Length + 1;
                }
            }
        }

        /// <summary>
        /// Amount fields accept only digits and the first character of the company decimal
        /// separator; the whole input is blocked at its first other character.
        /// </summary>
        private void je_AmountField_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            for (int i = 0; i < e.Text.Length; i++)
            {
                if (e.Text[i] != AdminInfo.DecimalSeparator[0] && (e.Text[i] < '0' || e.Text[i] > '9'))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// On leaving a date field, a bare run of digits is expanded into separated form: 8 digits
        /// for four-digit-year templates, 6 for two-digit ones. Text that already has separators,
        /// or another template, is left alone. With "." as separator, "12345678" under a
        /// day-month-century template becomes "12.34.5678".
        /// </summary>
        private void je_DateField_LostFocus(object sender, RoutedEventArgs e)
        {
            Regex pattern;
            switch (AdminInfo.DateTemplate)
            {
                case SAPbobsCOM.BoDateTemplate.dt_DDMMCCYY:
                case SAPbobsCOM.BoDateTemplate.dt_MMDDCCYY:
                case SAPbobsCOM.BoDateTemplate.dt_CCYYMMDD:
                    pattern = new Regex("^\\d{8}$");
                    break;
                case SAPbobsCOM.BoDateTemplate.dt_DDMMYY:
                case SAPbobsCOM.BoDateTemplate.dt_MMDDYY:
                    pattern = new Regex("^\\d{6}$");
                    break;
                default:
                    return;
            }

            TextBox dateField = (TextBox)sender;
            string text = dateField.Text.Trim();
            if (!pattern.IsMatch(text))
            {
                return;
            }

            switch (AdminInfo.DateTemplate)
            {
                case SAPbobsCOM.BoDateTemplate.dt_CCYYMMDD:
                    // In the format, {0} is the separator; year-first templates split 4-2-2, so
                    // "12345678" becomes "1234.56.78".
                    dateField.Text = string.Format("{1}{0}{2}{0}{3}", AdminInfo.DateSeparator, text.Substring(0, 4), text.Substring(4, 2), text.Substring(6, 2));
                    break;
                case SAPbobsCOM.BoDateTemplate.dt_DDMMCCYY:
                case SAPbobsCOM.BoDateTemplate.dt_MMDDCCYY:
                    dateField.Text = string.Format("{1}{0}{2}{0}{3}", AdminInfo.DateSeparator, text.Substring(0, 2), text.Substring(2, 2), text.Substring(4, 4));
                    break;
                case SAPbobsCOM.BoDateTemplate.dt_DDMMYY:
                case SAPbobsCOM.BoDateTemplate.dt_MMDDYY:
                    // Two-digit-year templates split 2-2-2, so "123456" becomes "12.34.56" with
                    // "." as separator.
                    dateField.Text = string.Format("{1}{0}{2}{0}{3}", AdminInfo.DateSeparator, text.Substring(0, 2), text.Substring(2, 2), text.Substring(4, 2));
                    break;
            }
        }
    }
}
