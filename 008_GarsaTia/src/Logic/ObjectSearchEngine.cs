/*
 * Runs searches over a fixed list of search objects on asynchronous delegates and returns a
 * progress object at once, so results come through the caller's callback. One instance, made on
 * first use, builds that list: each search object with a category id and a translated category
 * name, plus optional and externally loaded entries. It then generates each object's query once.
 * Every search call writes filter flags onto these shared objects and starts one delegate per
 * entry with the caller's AsyncCallback and state. Auto-complete lookups also run in parallel, but
 * they wait for every result, then merge and rank them before returning.
 */
using System;
using System.Collections.Generic;
using GarsaTia.Logic.AutoCompleteObjects;
using GarsaTia.Logic.SearchObjects;
using GarsaTia.Data;
using System.Text.RegularExpressions;
using GarsaTia.Logic.SearchObjects.Documents;
using SwissAddonFramework.Language;
using System.Linq;
using SwissAddonFramework;

namespace GarsaTia.Logic
{
    /// <summary>
    /// Holds the search-object and auto-complete lists for the whole add-on. The constructor is
    /// private, so the one instance from GetInstance is the only way in, and its constructor work
    /// (loading add-ons, generating queries) happens once.
    /// </summary>
    class ObjectSearchEngine
    {
        public delegate void SearchFinishedHandler(object state);

        // Singleton Pattern
        private static ObjectSearchEngine instance;

        /// <summary>
        /// Returns the ObejektSearchEninge instance
        /// </summary>
        /// <returns></returns>
        public static ObjectSearchEngine GetInstance()
        {
            // The first call runs the constructor, which does all the setup work. Later calls
            // return the same object, so the lists and the state set on them carry over from one
            // search to the next.
            if (instance == null)
            {
                instance = new ObjectSearchEngine();
            }

            return instance;
        }

        /// <summary>
        /// Built once in the constructor. Its Count is used as the number of asynchronous searches
        /// each search method starts.
        /// </summary>
        private List<SearchObjectMetaInformation> soLst;
        public List<SearchObjectMetaInformation> SearchObjects
        {
            get { return soLst; }
        }

        /// <summary>
        /// A static field that only the private constructor fills. Since GetInstance builds the
        /// engine once, the list is set once and shared by every caller of AutoCompleteObjects.
        /// </summary>
        private static List<AutoCompleteObject> auLst;
        public List<AutoCompleteObject> AutoCompleteObjects
        {
            get { return auLst; }
        }

        /// <summary>
        /// Every entry gets the same name handler, so a category's display name always comes from
        /// translating its id through InternalCategoryList.
        /// </summary>
        private ObjectSearchEngine()
        {
            // Create the search objecst and set the category name
            soLst = new List<SearchObjectMetaInformation>()
                 {new SearchObjectMetaInformation(new SearchObjects.BP(), "BP", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SearchObjects.BPContact(), "BPC", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SearchObjects.Employee(), "HEM", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new Item(), "ITM", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new Activity(), "BPA", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new Opportunity(), "OP", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesQuotation(), "SQT", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesOrder(), "SOR", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesDelivery(), "SDL", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesReturn(), "SRT", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesDownPaymentInvoice(), "SDPIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesDownPaymentRequest(), "SDPRQ", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesInvoice(), "SIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesReserveInvoice(), "SRIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new SalesCreditMemo(), "SCM", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseOrder(), "POR", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseGoodsReceiptPO(), "PGRPO", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseGoodsReturn(), "PGR", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseDownPaymentInvoice(), "PDPIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseInvoice(), "PIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseReserveInvoice(), "PRIN", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new PurchaseCreditMemo(), "PRCM", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new Draft(), "DRF", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new ServiceCall(), "SC", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new ServiceContract(), "CTR", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new WorkOrder(), "WOR", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new EquipmentCard(), "EQUIP", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new JournalEntry(), "JDT", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
                  new SearchObjectMetaInformation(new BlanketAgreement(), "OAT", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)),
            };

            // The purchase quotation entry is only added when the global switch is on, so
            // SearchCount and the number of callbacks per search change with that setting.
            if (Global.enablePurchaseQuotations)
            {
                soLst.Add(new SearchObjectMetaInformation(new PurchaseQuotation(), "PQT", new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList)));
            }



            // Each call gets the list and the same name handler as the built-in entries. Both
            // calls come before the loop below, so any entry in soLst at that point also gets its
            // query generated.
            Utility.LoadExternalAddOn("COR", "zenterel", soLst, new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList));
            Utility.LoadExternalAddOn("Beas Software", "BeasGUI", soLst, new SearchObjectMetaInformation.GetCategoryNameHandler(InternalCategoryList));

            // generate query
            foreach (SearchObjectMetaInformation item in soLst)
            {
                // Runs once per entry at construction time, after the list is complete, so each
                // search object's query is ready before the first search call.
                item.SearchObject.GenerateField2SearchQuery();
            }

            // This order matters when ranking: GetAutoCompleteObjects uses the index of a result's
            // type in this list to decide between results of different types that match equally
            // well.
            auLst = new List<AutoCompleteObject>()
            {new AutoCompleteObjects.BP("BP"),
             new AutoCompleteObjects.BPContact("BPC"),
             new ItemMasterData("ITM")
        };

        }

        /// <summary>
        /// Looks up the category id in the add-on's language resources. CategoryName calls this on
        /// every read, so the text follows the current language.
        /// </summary>
        private string InternalCategoryList(string categoryId)
        {
            return LanguageManager.T(Global.AddOn, categoryId);
        }

        /// <summary>
        /// Returns all documents and master datas which fit to the search text.
        /// If a category name is supplied then only this category will be taken
        /// into account.
        /// </summary>
        /// <param name="txt">Text to search for</param>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public SearchObjectProgress GetSearchObjects(string txt, RemoteAPI.CATEGORY categoryName, AsyncCallback finishedHandler, object state)
        {
            // Empty text is rejected before any cleanup. Text made only of wildcards passes this
            // check and becomes "%" below.
            if (string.IsNullOrEmpty(txt))
            {
                throw new ArgumentNullException("Search text can not be null");
            }
            if (finishedHandler == null)
            {
                throw new ArgumentNullException("Finished handler can not be null");
            }
            // Wildcards typed by the user are removed because the search objects get "%" added
            // around each keyword. For example "*foo%" becomes "foo", and "**" becomes "", which
            // the next step turns into "%".
            txt = txt.Replace("*", "").Replace("%", "");

            if (txt == "")
            {
                txt = "%";
            }

            // Splits only on the exact, case-sensitive text " AND " with spaces. So "foo AND bar"
            // gives ["foo", "bar"], while "foo and bar" stays one keyword. Trimming first means
            // outer spaces don't end up in the first or last keyword.
            string[] keyWords = txt.Trim().Split(new string[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);

            // Both settings lists are read once per call and then applied to every entry in the
            // loop.
            List<string> deactivatedCategories = UserCategorySettingsDTO.GetDeactivatedCategories();
            List<string> settingsValues = UserSettingsDTO.GetActivatedSettings();

            SearchObjectProgress progress = new SearchObjectProgress();
            // Each entry below gets one BeginInvoke with finishedHandler as its callback, so the
            // caller can expect exactly SearchCount callbacks. The method returns before any of
            // them has run.
            progress.SearchCount = soLst.Count;

            foreach (SearchObjectMetaInformation item in soLst)
            {
                // These flags are written onto the long-lived search objects in soLst, so they
                // stay set after this call until the next search call overwrites them.
                item.SearchObject.SearchActivated = !deactivatedCategories.Contains(item.CategoryId);
                item.SearchObject.IncludeClosed = settingsValues.Contains("closed");
                item.SearchObject.IncludeDocumentLines = settingsValues.Contains("lines");
                item.SearchObject.OnlyMyDocuments = settingsValues.Contains("onlyMyDocs");
                item.SearchObject.IncludeCanceled = settingsValues.Contains("canceled");

                // Bound to this instance and run on a thread pool thread through BeginInvoke. In
                // the callback, the result list can be read by calling EndInvoke on this delegate
                // type.
                InvokeFullTextSearch invokeFullText = FullTextSearchAllWordsMatch;

                if (categoryName == RemoteAPI.CATEGORY.NONE)
                {
                    // Without a category, the split keywords go to the all-words match.
                    invokeFullText.BeginInvoke(progress, item.SearchObject, keyWords, categoryName, finishedHandler, state);
                }
                else // Tri to serch by query
                {
                    // With a category, the cleaned but untrimmed text is passed as one element and
                    // is not split. Only the search object whose Category equals categoryName uses
                    // it.
                    string[] words = new string[1] { txt };
                    invokeFullText.BeginInvoke(progress, item.SearchObject, words, categoryName, finishedHandler, state);
                }
            }

            return progress;
        }

        /// <summary>
        /// Works out the result for one search object on a worker thread. In the no-category
        /// branch, a hit must match every keyword. The category branch returns an empty list for
        /// every object except the one in the requested category.
        /// </summary>
        private List<SearchObject> FullTextSearchAllWordsMatch(SearchObjectProgress progress, SearchObject searchObject, string[] keyWords, RemoteAPI.CATEGORY categoryName)
        {
            if (categoryName == RemoteAPI.CATEGORY.NONE)
            {
                List<SearchObject> lst = new List<SearchObject>();

                int cnt = 0;

                foreach (string item in keyWords)
                {
                    // Each keyword is wrapped in "%" so it matches anywhere. An empty keyword
                    // ("%%") or the "%" that comes from wildcard-only text ("%%%") is reduced to a
                    // single "%".
                    string txt = "%" + item + "%";

                    if (txt == "%%" || txt == "%%%")
                    {
                        txt = "%";
                    }

                    // Each time the list is empty, the next keyword's results are assigned instead
                    // of intersected. This happens both for the first keyword and after an
                    // intersection that left nothing. Only a real intersection increments cnt.
                    if (lst.Count == 0)
                    {
                        lst = searchObject.GetObjects(txt);
                    }
                    else
                    {
                        cnt++;
                        // The comparer decides which objects from the two queries count as the
                        // same hit.
                        lst = lst.Intersect(searchObject.GetObjects(txt), new SearchObject.SearchObjectListComparer()).ToList();
                    }
                }

                // If every keyword after the first was intersected, cnt equals Length - 1. For
                // example, with ["foo", "bar"]: if "foo" finds nothing, "bar"'s results are
                // assigned, cnt stays 0, and the list is cleared. So a result exists only when all
                // keywords matched in order. A single keyword is never cleared.
                if (keyWords.Length > 1 && cnt < keyWords.Length - 1)
                {
                    lst.Clear();
                }


                return lst;
            }
            else
            {
                List<SearchObject> lst = new List<SearchObject>();

                // Every other search object still runs and triggers the callback, but it returns
                // an empty list.
                if (categoryName == searchObject.Category)
                {
                    string q = keyWords[0];
                    lst = searchObject.GetObjectsByQuery(q);
                }

                return lst;
            }
        }

        /// <summary>
        /// Runs the same all-keywords match as the no-category branch above, without the category
        /// parameter. It fits the InvokeFullTextSearchByQuery delegate signature.
        /// </summary>
        private List<SearchObject> FullTextSearchByQueryQuery(SearchObjectProgress progress, SearchObject searchObject, string[] keyWords)
        {
            List<SearchObject> lst = new List<SearchObject>();

            int cnt = 0;

            foreach (string item in keyWords)
            {
                string txt = "%" + item + "%";

                if (txt == "%%" || txt == "%%%")
                {
                    txt = "%";
                }

                if (lst.Count == 0)
                {
                    lst = searchObject.GetObjects(txt);
                }
                else
                {
                    cnt++;
                    lst = lst.Intersect(searchObject.GetObjects(txt), new SearchObject.SearchObjectListComparer()).ToList();
                }
            }

            // Same rule as above: cnt < Length - 1 means some keyword's results replaced an empty
            // list instead of being intersected, so the result is discarded.
            if (keyWords.Length > 1 && cnt < keyWords.Length - 1)
            {
                lst.Clear();
            }

            return lst;
        }

        /// <summary>
        /// Returns all objects that fit to the given auto complete object.
        /// </summary>
        /// <param name="auObjectToSearchFor"></param>
        /// <returns></returns>
        public SearchObjectProgress GetSearchObjects(AutoCompleteObject auObjectToSearchFor, AsyncCallback finishedHandler, object state)
        {
            if (auObjectToSearchFor == null)
            {
                throw new ArgumentNullException("Auto complete object can not be null");
            }
            if (finishedHandler == null)
            {
                throw new ArgumentNullException("Finished handler can not be null");
            }


            // Uses the same user settings as the text search, but every entry searches by the
            // given object instead of by keywords.
            List<string> deactivatedCategories = UserCategorySettingsDTO.GetDeactivatedCategories();
            List<string> settingsValues = UserSettingsDTO.GetActivatedSettings();

            SearchObjectProgress progress = new SearchObjectProgress();
            progress.SearchCount = soLst.Count;


            foreach (SearchObjectMetaInformation item in soLst)
            {
                item.SearchObject.SearchActivated = !deactivatedCategories.Contains(item.CategoryId);
                item.SearchObject.IncludeClosed = settingsValues.Contains("closed");
                item.SearchObject.IncludeDocumentLines = settingsValues.Contains("lines");
                item.SearchObject.OnlyMyDocuments = settingsValues.Contains("onlyMyDocs");
                item.SearchObject.IncludeCanceled = settingsValues.Contains("canceled");

                InvokeAutoCompleteSearch invokeHandler = AutoCompleteMatch;
                // One asynchronous search per entry, with the caller's callback and state. As with
                // the text search, the caller gets SearchCount callbacks.
                invokeHandler.BeginInvoke(progress, item.SearchObject, auObjectToSearchFor, finishedHandler, state);
            }

            return progress;
        }

        /// <summary>
        /// Returns my open objects.
        /// </summary>
        /// <returns></returns>
        public SearchObjectProgress GetSearchMyOpenObjects(AsyncCallback finishedHandler, object state)
        {
            // The key is the id of the user currently connected to B1. The other fields are set to
            // empty strings before LoadFromDb fills the record.
            B1User usr = new B1User();
            usr.Key = Convert.ToString(B1Connector.GetB1Connector().UserId);
            usr.Description = "";
            usr.UserCode = "";
            usr.UserName = "";
            usr.EMail = "";
            usr.EmpId = "";

            // Throws before any search starts, so no callbacks happen if the user record can't be
            // loaded.
            if (usr.LoadFromDb() == false)
            {
                throw new ArgumentNullException("Unable to load the B1User from the Db");
            }

            SearchObjectProgress progress = new SearchObjectProgress();
            progress.SearchCount = soLst.Count;


            foreach (SearchObjectMetaInformation item in soLst)
            {
                // Fixed values replace the user's settings here: all categories, open and not
                // canceled only, no lines, and only the current user's documents. They stay on the
                // shared objects until the next search call sets them again.
                item.SearchObject.SearchActivated = true;
                item.SearchObject.IncludeClosed = false;
                item.SearchObject.IncludeCanceled = false;
                item.SearchObject.IncludeDocumentLines = false;
                item.SearchObject.OnlyMyDocuments = true;

                InvokeAutoCompleteSearch invokeHandler = AutoCompleteMatch;
                // The loaded user is passed where an AutoCompleteObject is expected. Each search
                // object's GetObjects for that type filters by it.
                invokeHandler.BeginInvoke(progress, item.SearchObject, usr, finishedHandler, state);
            }

            return progress;
        }

        /// <summary>
        /// Delegte to handle the search of all objects
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="soObject"></param>
        /// <param name="auObject"></param>
        /// <returns></returns>
        public delegate List<SearchObject> InvokeAutoCompleteSearch(SearchObjectProgress progress, SearchObject soObject, AutoCompleteObject auObject);

        public delegate List<SearchObject> InvokeFullTextSearch(SearchObjectProgress progress, SearchObject searchObject, string[] keyWords, RemoteAPI.CATEGORY categoryName);
        public delegate List<SearchObject> InvokeFullTextSearchByQuery(SearchObjectProgress progress, SearchObject searchObject, string[] keyWords);


        /// <summary>
        /// Runs on a worker thread. It leaves the whole lookup to the search object's overload for
        /// an AutoCompleteObject.
        /// </summary>
        private List<SearchObject> AutoCompleteMatch(SearchObjectProgress progress, SearchObject soObject, AutoCompleteObject auObject)
        {
            return soObject.GetObjects(auObject);
        }

        #region LastModified

        /// <summary>
        /// Returns all documents and master datas which were modified since
        /// the given date.
        /// </summary>
        /// <param name="fromDate"></param>
        /// <returns></returns>
        public SearchObjectProgress GetLastModifiedObjects(DateTime fromDate, AsyncCallback finishedHandler, object state)
        {
            // This search reads no user settings. Every entry is activated, closed items are
            // included, and document lines and the own-documents filter are switched off.
            SearchObjectProgress progress = new SearchObjectProgress();
            progress.SearchCount = soLst.Count;

            foreach (SearchObjectMetaInformation item in soLst)
            {
                item.SearchObject.SearchActivated = true;
                item.SearchObject.IncludeClosed = true;
                item.SearchObject.IncludeDocumentLines = false;
                item.SearchObject.OnlyMyDocuments = false;

                InvokeLastModifiedSearchHandler invokeHandler = InvokeLastModifiedSearch;
                // The callback for each entry gets the result of GetHistory through EndInvoke on
                // InvokeLastModifiedSearchHandler.
                invokeHandler.BeginInvoke(progress, item.SearchObject, fromDate, finishedHandler, state);

            }

            return progress;
        }

        public delegate List<SearchObject> InvokeLastModifiedSearchHandler(SearchObjectProgress progress, SearchObject searchObject, DateTime fromDate);

        private List<SearchObject> InvokeLastModifiedSearch(SearchObjectProgress progress, SearchObject searchObject, DateTime fromDate)
        {
            return searchObject.GetHistory(fromDate);
        }

        #endregion

        /// <summary>
        /// Returns all objects which fit to the given auto complete objects.
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public List<AutoCompleteObject> GetAutoCompleteObjects(string txt)
        {
            // Searches the built-in auto-complete objects, so their order in auLst sets the type
            // ranking.
            return GetAutoCompleteObjects(auLst, txt);
        }

        /// <summary>
        /// Returns a list of auto complete objects for the search text out of the
        /// supplied autoCompleteObjectList
        /// </summary>
        /// <param name="autoCompleteObjectList"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        public List<AutoCompleteObject> GetAutoCompleteObjects(List<AutoCompleteObject> autoCompleteObjectList, string txt)
        {
            #region In String extrahieren

            if (string.IsNullOrEmpty(txt))
            {
                throw new ArgumentNullException("Auto complete text can not be null or empty");
            }

            // Splits the trimmed text at runs of spaces, so "  ab   cd " gives ["ab", "cd"]. Text
            // made only of spaces trims to "" and gives one empty keyword.
            string[] keyWords = Regex.Split(txt.Trim(), @"[ ]+", RegexOptions.Compiled);

            if (keyWords.Length == 0)
            {
                return new List<AutoCompleteObject>();
            }

            #endregion

            #region AsyncCallback - Threads für die Suche starten
            List<IAsyncResult> aynAsyncResultList = new List<IAsyncResult>();
            IAsyncResult ayncResult;
            AutoCompleteObject.InvokeGetObjects invokeGetObj;
            foreach (AutoCompleteObject item in autoCompleteObjectList)
            {
                invokeGetObj = new AutoCompleteObject.InvokeGetObjects(item.GetObjects);
                // All lookups are started before any wait, so they run at the same time. No
                // callback is passed because the results are collected below.
                ayncResult = invokeGetObj.BeginInvoke(keyWords, null, null);
                aynAsyncResultList.Add(ayncResult);
            }

            #endregion

            #region AsyncCallback - auf die Threads warten; Ergebnisse holen und in Liste konsolidieren
            foreach (var item in aynAsyncResultList)
            {
                // Waits on each handle in turn. The loop ends only when every lookup has finished,
                // so the total time is that of the slowest lookup.
                item.AsyncWaitHandle.WaitOne();
            }
            List<AutoCompleteObject> retList = new List<AutoCompleteObject>();
            foreach (var item in aynAsyncResultList)
            {
                // The IAsyncResult is cast to AsyncResult to get back the delegate that started
                // the lookup. EndInvoke returns its list and rethrows any exception from
                // GetObjects. Results are added in the order of autoCompleteObjectList.
                retList.AddRange(((AutoCompleteObject.InvokeGetObjects)((System.Runtime.Remoting.Messaging.AsyncResult)item).AsyncDelegate).EndInvoke(item));
            }
            #endregion

            #region Sortierung (idR. Schritt, um den relevantesten Eintrag nach oben zu ziehen)
            // Ranks by, in this order: an exact key match, then a description starting with a
            // keyword, then, for the same type, Description and then Key, and otherwise the type's
            // position in autoCompleteObjectList.
            retList.Sort(delegate(AutoCompleteObject o1, AutoCompleteObject o2)
            {
                bool exactMatchO1 = false;
                bool startMatchO1 = false;
                bool exactMatchO2 = false;
                bool startMatchO2 = false;

                #region Falls Suchstring o1 ist exakt wie Suchstring -> Position o1 nach oben
                // Any keyword can set a flag. For example, with ["ab", "x"], a description "Abc"
                // counts as a start match because of "ab". All comparisons ignore case.
                foreach (var item in keyWords)
                {
                    // A key only counts when the object allows its key for auto-complete, so keys
                    // that are not meant for this never win the top rank.
                    if (o1.KeyCanBeUsedForAutocomplete &&
                        o1.Key.ToLowerInvariant() == item.ToLowerInvariant())
                    {
                        exactMatchO1 = true;
                    }
                    if (o1.Description.ToLowerInvariant().StartsWith(item.ToLowerInvariant()))
                    {
                        startMatchO1 = true;
                    }
                    if (o2.KeyCanBeUsedForAutocomplete &&
                        o2.Key.ToLowerInvariant() == item.ToLowerInvariant())
                    {
                        exactMatchO2 = true;
                    }
                    if (o2.Description.ToLowerInvariant().StartsWith(item.ToLowerInvariant()))
                    {
                        startMatchO2 = true;
                    }
                }

                // An exact key match beats everything else. If both or neither match exactly, the
                // description start match decides next.
                if ((exactMatchO1) && (!exactMatchO2))
                {
                    return -1;
                }
                if ((!exactMatchO1) && (exactMatchO2))
                {
                    return 1;
                }

                if ((startMatchO1) && (!startMatchO2))
                {
                    return -1;
                }
                if ((!startMatchO1) && (startMatchO2))
                {
                    return 1;
                }
                #endregion


                #region Falls Typ o1 siehe Index in Key-> Position o1 nach oben
                // Both tests are equal, so same-type results fall back to alphabetical order,
                // culture-aware through CompareTo. Equal descriptions are then ordered by Key.
                if (o1.GetType() == o2.GetType())
                {
                    if (o1.Description != o2.Description)
                    {
                        return o1.Description.CompareTo(o2.Description); //sonst zumindest Alphabetisch sortiert in bisheriger Reihenfolge
                    }
                    else
                    {
                        return o1.Key.CompareTo(o2.Key);
                    }
                }
                else
                {
                    // Different types are ordered by their first index in the list. For example,
                    // with the list [BP, BPContact, ItemMasterData], comparing an item to a
                    // business partner gives 2 >= 0, so the method returns 1 and the business
                    // partner comes first.
                    if (autoCompleteObjectList.FindIndex(o => o.GetType() == o1.GetType()) >= autoCompleteObjectList.FindIndex(o => o.GetType() == o2.GetType()))
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                #endregion
            }
            );
            #endregion

            return retList;
        }

        /// <summary>
        /// Pairs a search object with its category id. The category's display name is only worked
        /// out when CategoryName is read.
        /// </summary>
        public class SearchObjectMetaInformation
        {
            public SearchObject SearchObject { set; get; }

            public delegate string GetCategoryNameHandler(string categoryId);

            /// <summary>
            /// Only the constructor subscribes to this event, and it rejects a null handler, so
            /// CategoryName always has exactly one handler to call.
            /// </summary>
            private event GetCategoryNameHandler GetCategoryName;

            public string CategoryName
            {
                get
                {
                    // Calls the handler with the current CategoryId, so changing CategoryId later
                    // changes the name that is returned.
                    return GetCategoryName(CategoryId);
                }
            }

            public string CategoryId { set; get; }

            public SearchObjectMetaInformation(SearchObject searchObject, string categoryId, GetCategoryNameHandler categoryNameHandler)
            {
                if (categoryNameHandler == null)
                {
                    throw new ArgumentNullException("Name handler can not be null");
                }
                this.SearchObject = searchObject;
                this.CategoryId = categoryId;
                this.GetCategoryName += categoryNameHandler;
            }
        }

        /// <summary>
        /// Returned to the caller as soon as a search is started, before any results exist. It
        /// holds the number of asynchronous searches started, which is also the number of callbacks
        /// to expect.
        /// </summary>
        public class SearchObjectProgress
        {
            /// <summary>
            /// Marked volatile because the value is written on the calling thread and can be read
            /// from callbacks running on thread pool threads.
            /// </summary>
            private volatile int searchCount;

            public int SearchCount
            {
                get { return searchCount; }
                set { searchCount = value; }
            }
        }
    }
}
