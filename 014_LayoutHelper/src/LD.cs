/*
 * Collects the static helpers and shared state that report layouts call while rendering. These
 * cover culture setup, multilingual text lookup, single-value SQL lookups against the company
 * database, copying a live client form into a DataSet, text, number, date and image formatting,
 * and building bracketed hyperlink command strings. Several statics must be set before the helpers
 * that read them: SetReplaceWith feeds the table-name substitution used by the query helpers,
 * LoadLD creates the attachment lists, and FormUID selects the form that GetAllFormData reads.
 * Multilingual texts come from Settings.MLTextList, keyed by name and then by language code, with
 * a fixed fallback order. The rest of the class holds static events raised after print, preview,
 * mail, export, fax, archive and print-order steps. Their add and remove accessors swap delegates
 * in a compare-and-exchange loop, and some raisers clear their subscriptions after invoking them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using LayoutHelper.View;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Rendering;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Utils;
using Form = SwissAddonFramework.UI.Components.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace LayoutHelper
{
    /// <summary>
    /// the LD Layout Helper
    /// </summary>
    public class LD
    {

        /// <summary>
        /// Unique id of the client form that GetAllFormData copies; while it is the empty string,
        /// that method does nothing at all.
        /// </summary>
        public static String FormUID = "";

        #region ReplaceType
        /// <summary>
        /// Type of "\r" replacement
        /// </summary>
        public enum ReplaceType
        {
            /// <summary>
            /// Breaks collapses runs of two to four line breaks, both CRLF and bare carriage
            /// return, when passed to OneNewLine.
            /// </summary>
            Breaks = 0,
            /// <summary>
            /// BreaksAndSpaceBreaks does everything Breaks does and also drops lines that hold only
            /// one to four spaces between two breaks.
            /// </summary>
            BreaksAndSpaceBreaks = 1,
        }
        #endregion

        #region AddressType
        /// <summary>
        /// Type of address
        /// </summary>
        public enum AddressType
        {
            /// <summary>
            /// BillTo makes GetFormattedAddress read CRD1 rows whose AdresType is 'B'; ShipTo reads
            /// rows with 'S'.
            /// </summary>
            BillTo = 0,
            ShipTo = 1
        }
        #endregion

        /// <summary>
        /// Sets of form type numbers stored as decimal strings, filled once by the static
        /// constructor. IsSales and IsPurchase test membership here, so a form type must be passed
        /// as text, for example "133" for the Invoice entry.
        /// </summary>
        public static Hashtable SalesFormTypeList;
        public static Hashtable PurchaseFormTypeList;

        /// <summary>
        /// Runs before any member of LD is first used and turns every value of the two form type
        /// enums into a string key mapped to itself. Hashtable.Add throws on a repeated key, so
        /// each enum must keep distinct values.
        /// </summary>
        static LD()
        {
            SalesFormTypeList = new Hashtable();
            PurchaseFormTypeList = new Hashtable();
            foreach (int salesType in Enum.GetValues(typeof(SalesFormtypes)))
            {
                SalesFormTypeList.Add(salesType.ToString(), salesType.ToString());
            }
            foreach (int purchaseType in Enum.GetValues(typeof(PurchaseFormtypes)))
            {
                PurchaseFormTypeList.Add(purchaseType.ToString(), purchaseType.ToString());
            }
        }

        /// <summary>
        /// Sales document form numbers; only their decimal text is used, through SalesFormTypeList
        /// and IsSales.
        /// </summary>
        public enum SalesFormtypes
        {
            CorrectionInvoice = 70008,
            CorrectionInvoiceReturn = 70012,
            Quotation = 149,
            Order = 139,
            Delivery = 140,
            Return = 180,
            Invoice = 133,
            CreditNote = 179,
            DownPaymentInvoice = 65300,
            DownPaymentRequest = 65308,
            InvoiceAndPayment = 60090,
            ReserveInvoice = 60091
        }

        /// <summary>
        /// Purchase document form numbers; only their decimal text is used, through
        /// PurchaseFormTypeList and IsPurchase.
        /// </summary>
        public enum PurchaseFormtypes
        {
            CorrectionInvoice = 70002, CorrectionInvoiceReturn = 70011, PurchaseQuotation = 540000988,
            Order = 142, GoodsReceipt = 143,
            GoodsReturn = 182, Invoice = 141, DebitNote = 181, DownPaymentInvoice = 65301,
            DownPaymentRequest = 65309, ReserveInvoice = 60092
        }
        #region Attachment
        /// <summary>
        /// Attachment paths in the order they were accepted. CheckAddAttachmentList holds the same
        /// paths as keys, so duplicates are found without scanning the list. Both stay null until
        /// LoadLD runs.
        /// </summary>
        public static ArrayList AddAttachmentList;
        public static Hashtable CheckAddAttachmentList;

        /// <summary>
        /// Replaces both collections with empty ones, which drops any attachments gathered during
        /// an earlier run.
        /// </summary>
        private static void InitAttachment()
        {
            AddAttachmentList = new ArrayList();
            CheckAddAttachmentList = new Hashtable();
        }

        /// <summary>
        /// A path is accepted only when it is non-empty, not yet registered and the file exists at
        /// call time. The duplicate test is an exact, case-sensitive string match in the Hashtable.
        /// Rejected paths are ignored without notice. LoadLD must have run first, because the
        /// collections are created there.
        /// </summary>
        public static void AddAttachment(String path)
        {
            if (!String.IsNullOrEmpty(path) && !CheckAddAttachmentList.Contains(path) && File.Exists(path))
            {
                CheckAddAttachmentList.Add(path, "");
                AddAttachmentList.Add(path);
            }
        }
        #endregion

        /// <summary>
        /// Only resets the attachment lists; the conn argument is not read here.
        /// </summary>
        public static void LoadLD(String conn)
        {
            InitAttachment();
        }

        /// <summary>
        /// Two public arrays of six decimal slots each, zero at start and shared by every caller in
        /// the process.
        /// </summary>
        public static Decimal[] sum = new Decimal[6];
        public static Decimal[] sumFC = new Decimal[6];

        /// <summary>
        /// Maps from object id to text-list name (long and short), both null until SAPObjectTable
        /// is first read.
        /// </summary>
        private static SortedList sapObjectTable = null;
        private static SortedList sapObjectShortTable = null;
        private static Hashtable hashsum = new Hashtable();
        private static Hashtable hashsumFC = new Hashtable();
        public static String PrintHeader
        {
            get { return LD.printHeader; }
            set { LD.printHeader = value; }
        }

        private static string printHeader;

        #region SAPObjectTable
        /// <summary>
        /// Loads ObjectText.xml from the base directory on first access and caches both the long
        /// and the short name tables. Later reads return the cached list, even if the file has
        /// changed since. Each obj node's id attribute is the key, and when an id repeats, the
        /// first node wins in both tables.
        /// </summary>
        public static SortedList SAPObjectTable
        {
            get
            {
                if (sapObjectTable == null)
                {
                    sapObjectTable = new SortedList();
                    sapObjectShortTable = new SortedList();
                    XmlDocument xdoc = new XmlDocument();
                    String xml = System.IO.File.ReadAllText(Global.BaseDirectory + @"\TALLANIX\0995\xml\ObjectText.xml");
                    xdoc.LoadXml(xml);
                    XmlNodeList nodes = xdoc.SelectNodes("/objects/obj");
                    String idx;
                    foreach (XmlNode node in nodes)
                    {
                        idx = node.Attributes["id"].Value;
                        if (!sapObjectTable.Contains(idx))
                        {
                            sapObjectTable.Add(idx, node.Attributes["code"].Value);
                            sapObjectShortTable.Add(idx, node.Attributes["short"].Value);
                        }
                    }
                }
                return sapObjectTable;
            }
        }
        #endregion

        #region SetReplaceWith
        /// <summary>
        /// tableReplace is the exact substring the query helpers search for, and tableReplaceWith
        /// is its substitute; both empty means no substitution. formDataPrefix starts the name of
        /// every table GetAllFormData adds.
        /// </summary>
        private static String tableReplace = "";
        private static String tableReplaceWith = "";
        private static String formType = "";
        private static String formDataPrefix = "FormData_";
        private static string GetTableReplaceWith(string sql)
        {
            if ((tableReplaceWith == "DRF") && (sql.Contains("@@vpm")))
            {
                return "PDF";
            }

            return tableReplaceWith;
        }
        /// <summary>
        /// Replace a string by another.
        /// </summary>
        /// <param name="replace">Default: @OINV,@ODPI,@ODLN,@ORDN,@ORIN,@ORDR,@OQUT,@OPOR,@OPCH,@OPDN,@ORPC,@OPQT,@ORDN,@@vpm</param>
        /// <param name="with">Default: OINV,ODPI,ODLN,ORDN,ORIN,ORDR,OQUT,OPOR,OPCH,OPDN,ORPC,OPQT,ORDN,@vpm</param>
        public static void SetReplaceWith(String replace, String with)
        {
            // Null arguments are stored as empty strings, so passing null for replace switches
            // substitution off. The helpers replace tableReplace as one whole substring: a
            // comma-separated value such as the documented default is searched for literally and
            // is not split into separate table names.
            if (replace == null) { tableReplace = ""; }
            else { tableReplace = replace; }
            if (with == null) { tableReplaceWith = ""; }
            else { tableReplaceWith = with; }
        }
        #endregion

        #region SetFormType
        /// <summary>
        /// Keeps the form type in the static formType field. GetMLDesc declares a local of the same
        /// name, which hides this field inside that method.
        /// </summary>
        public static void SetFormType(String formtype)
        {
            formType = formtype;
        }
        #endregion

        #region Titles
        /// <summary>
        /// Row titles keyed by page number, exposed read-only through Titles.
        /// </summary>
        private static Dictionary<int, RowTitle> titles = new Dictionary<int, RowTitle>();
        public static Dictionary<int, RowTitle> Titles
        {
            get { return titles; }
        }
        // set row title for specific page
        public static void AddTitle(int page, RowTitle t)
        {
            // The first title registered for a page wins; later calls for the same page are
            // ignored rather than replacing the entry or throwing.
            if (!titles.ContainsKey(page))
            {
                titles.Add(page, t);
            }
        }

        public static void CleanTitles()
        {
            // Swaps in a new dictionary instead of clearing the old one, so a reference taken
            // earlier through Titles still holds the old entries.
            titles = new Dictionary<int, RowTitle>();
        }

        #endregion

        #region SetCulture

        /// <summary>
        /// Calculate right CultureInfo object with given B1 Language Code and B1 Country.
        /// Results CultureInfo is setted as Threads's CurrentCulture.
        /// </summary>
        /// <param name="B1LangCode">B1 Language Code. OADM.Language</param>
        /// <param name="B1Country">B1 Country. OADM.DfltCurncy</param>
        public static void SetCulture(String b1LangCode, String b1Country)
        {
            // Both the language and the country must be non-empty; otherwise the thread culture
            // stays as it is.
            if (string.IsNullOrEmpty(b1LangCode) || string.IsNullOrEmpty(b1Country))
            {
                return;
            }

            String langCode = "";
            // Maps both the numeric and the two-letter form of the language to a neutral culture
            // name; CH, AT and US are accepted as language values too. Unknown values pass through
            // unchanged, so a caller may also give an ISO language code directly.
            switch (b1LangCode)
            {
                case "1":
                case "HE": langCode = "he"; break;
                case "3":
                case "EN": langCode = "en"; break;
                case "5":
                case "PL": langCode = "pl"; break;
                case "8":
                case "GB": langCode = "en"; break;
                case "9":
                case "DE": langCode = "de"; break;
                case "11":
                case "DK": langCode = "da"; break;
                case "12":
                case "NO": langCode = "nb"; break;
                case "13":
                case "IT": langCode = "it"; break;
                case "14":
                case "HU": langCode = "hu"; break;
                case "16":
                case "NL": langCode = "nl"; break;
                case "17":
                case "FI": langCode = "fi"; break;
                case "18":
                case "GR": langCode = "el"; break;
                case "19":
                case "PT": langCode = "pt"; break;
                case "20":
                case "SE": langCode = "sv"; break;
                case "22":
                case "FR": langCode = "fr"; break;
                case "23":
                case "ES": langCode = "es"; break;
                case "24":
                case "RU": langCode = "ru"; break;
                case "25":
                case "CO": langCode = "es"; break;
                case "26":
                case "CZ": langCode = "cs"; break;
                case "27":
                case "SK": langCode = "sk"; break;
                case "CH": langCode = "de"; break;
                case "AT": langCode = "de"; break;
                case "US": langCode = "en"; break;
                default:
                    langCode = b1LangCode; break;
            }

            CultureInfo ci = null;
            // Builds a specific culture name from the language and the upper-cased country; for
            // example language "9" with country "ch" gives "de-CH".
            String c = langCode + "-" + b1Country.ToUpper();
            try
            {
                ci = new CultureInfo(c);
            }
            catch
            {
                // code not found => try it the long.
                switch (b1LangCode)
                {
                    case "1":
                    case "HE": langCode = "he-IL"; break;
                    case "3":
                    case "EN": langCode = "en-US"; break;
                    case "5":
                    case "PL": langCode = "pl-PL"; break;
                    case "8":
                    case "GB": langCode = "en-GB"; break;
                    case "9":
                    case "DE": langCode = "de-DE"; break;
                    case "11":
                    case "DK": langCode = "da-DK"; break;
                    case "12":
                    case "NO": langCode = "nb-NO"; break;
                    case "13":
                    case "IT": langCode = "it-IT"; break;
                    case "14":
                    case "HU": langCode = "hu-HU"; break;
                    case "16":
                    case "NL": langCode = "nl-NL"; break;
                    case "17":
                    case "FI": langCode = "fi-FI"; break;
                    case "18":
                    case "GR": langCode = "el-GR"; break;
                    case "19":
                    case "PT": langCode = "pt-PT"; break;
                    case "20":
                    case "SE": langCode = "sv-SE"; break;
                    case "22":
                    case "FR": langCode = "fr-FR"; break;
                    case "23":
                    case "ES": langCode = "es-ES"; break;
                    case "24":
                    case "RU": langCode = "ru-RU"; break;
                    case "25":
                    case "CO": langCode = "es-CO"; break;
                    case "26":
                    case "CZ": langCode = "cs-CZ"; break;
                    case "27":
                    case "SK": langCode = "sk-SK"; break;
                    case "CH": langCode = "de-CH"; break;
                    case "AT": langCode = "de-AT"; break;
                    case "US": langCode = "en-US"; break;
                    default:
                        langCode = ""; break;
                }
                // When that combination does not exist, the language alone picks a fixed default
                // region, so "9" falls back to "de-DE". A language outside this list leaves ci
                // null, and the thread culture is then not changed.
                if (langCode != "")
                {
                    ci = new CultureInfo(langCode);
                }
            }
            if (ci != null)
            {
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        /// <summary>
        /// Calculate right CultureInfo object with given converted collation setting.
        /// Results CultureInfo is setted as Threads's CurrentCulture.
        /// </summary>
        /// <param name="cultureCode"></param>
        public static void SetCulture(String cultureCode)
        {
            try
            {
                CultureInfo ci = null;
                // The special code "@@B1" builds the culture from the company's OADM settings
                // instead of a culture name. Any other value goes to CultureInfo, and an unknown
                // name throws into the empty catch below, which leaves the thread culture
                // unchanged.
                if (cultureCode == "@@B1")
                {
                    // B1 Settings
                    String selectQuery = QueryUtils.FormatQuery("SELECT TOP 1 [DecSep],[ThousSep],[SumDec],[PriceDec],[PercentDec],[DateSep],[DateFormat], [TimeFormat], [CurOnRight], [MainCurncy] FROM [OADM]");

                    // Only the first OADM row is read. When no row comes back, ci stays null, the
                    // assignment at the end throws into the empty catch, and the culture stays as
                    // it was.
                    using (DbDataReader dbReader = B1Connector.GetB1Connector().ExecuteReader(selectQuery))
                    {
                        if (dbReader.Read())
                        {
                            // Starts from a writable copy of the invariant culture, because the
                            // shared InvariantCulture instance is read-only and its properties
                            // cannot be set.
                            ci = (CultureInfo)CultureInfo.InvariantCulture.Clone();

                            Boolean curOnRight = dbReader["CurOnRight"].ToString() == "Y";
                            String symbol = dbReader["MainCurncy"].ToString();
                            String dateSep = dbReader["DateSep"].ToString();

                            // SumDec drives plain number decimals, PriceDec currency decimals and
                            // PercentDec percentages. A non-numeric value makes int.Parse throw,
                            // and the whole setup is abandoned without changing the culture.
                            ci.NumberFormat.NumberDecimalDigits = int.Parse(dbReader["SumDec"].ToString());
                            ci.NumberFormat.CurrencyDecimalDigits = int.Parse(dbReader["PriceDec"].ToString());
                            ci.NumberFormat.CurrencySymbol = symbol;
                            ci.NumberFormat.PercentDecimalDigits = int.Parse(dbReader["PercentDec"].ToString());

                            // With the currency on the right, positive pattern 3 and negative
                            // pattern 8 print as "n $" and "-n $". On the left, 2 and 9 give "$ n"
                            // and "-$ n", where $ stands for the MainCurncy text.
                            if (curOnRight)
                            {
                                ci.NumberFormat.CurrencyNegativePattern = 8;
                                ci.NumberFormat.CurrencyPositivePattern = 3;
                            }
                            else
                            {
                                ci.NumberFormat.CurrencyNegativePattern = 9;
                                ci.NumberFormat.CurrencyPositivePattern = 2;
                            }

                            // The same decimal and thousands separators are applied to numbers,
                            // currency and percentages, so all three print alike.
                            ci.NumberFormat.NumberDecimalSeparator = dbReader["DecSep"].ToString();
                            ci.NumberFormat.NumberGroupSeparator = dbReader["ThousSep"].ToString();

                            ci.NumberFormat.CurrencyDecimalSeparator = dbReader["DecSep"].ToString();
                            ci.NumberFormat.CurrencyGroupSeparator = dbReader["ThousSep"].ToString();

                            ci.NumberFormat.PercentDecimalSeparator = dbReader["DecSep"].ToString();
                            ci.NumberFormat.PercentGroupSeparator = dbReader["ThousSep"].ToString();

                            ci.DateTimeFormat.DateSeparator = dateSep;
                            // TimeFormat 0 selects a 12-hour clock with an AM/PM designator and 1
                            // a 24-hour clock; any other value keeps the invariant time pattern.
                            switch (dbReader["TimeFormat"].ToString())
                            {
                                case "0":
                                    ci.DateTimeFormat.ShortTimePattern = "h:mm tt";
                                    break;
                                case "1":
                                    ci.DateTimeFormat.ShortTimePattern = "HH:mm";
                                    break;
                            }
                            // Each pattern is written with dots, and the dots are then swapped for
                            // DateSep. DateFormat 1 with DateSep "/" therefore yields "dd/MM/yyyy"
                            // and the long form "dd/MMMM/yyyy". Code 5 uses the full month name in
                            // both forms, and codes outside 0 to 5 keep the invariant patterns.
                            switch (dbReader["DateFormat"].ToString())
                            {
                                case "0":
                                    ci.DateTimeFormat.ShortDatePattern = "dd.MM.yy".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "dd.MMMM.yy".Replace(".", dateSep);
                                    break;
                                case "1":
                                    ci.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "dd.MMMM.yyyy".Replace(".", dateSep);
                                    break;
                                case "2":
                                    ci.DateTimeFormat.ShortDatePattern = "MM.dd.yy".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "MMMM.dd.yy".Replace(".", dateSep);
                                    break;
                                case "3":
                                    ci.DateTimeFormat.ShortDatePattern = "MM.dd.yyyy".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "MMMM.dd.yyyy".Replace(".", dateSep);
                                    break;
                                case "4":
                                    ci.DateTimeFormat.ShortDatePattern = "yyyy.MM.dd".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "yyyy.MMMM.dd".Replace(".", dateSep);
                                    break;
                                case "5":
                                    ci.DateTimeFormat.ShortDatePattern = "dd.MMMM.yyyy".Replace(".", dateSep);
                                    ci.DateTimeFormat.LongDatePattern = "dd.MMMM.yyyy".Replace(".", dateSep);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    ci = new CultureInfo(cultureCode);
                }
                // Applies only to the calling thread; other threads keep their own culture.
                Thread.CurrentThread.CurrentCulture = ci;
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Form/Docmunet Test

        /// <summary>
        /// is sales document
        /// </summary>
        /// <param name="formtype"></param>
        /// <returns></returns>
        public static Boolean IsSales(String formtype)
        {
            // Matches the form type text exactly against the keys built in the static constructor.
            // A null argument makes Hashtable.Contains throw ArgumentNullException.
            return SalesFormTypeList.Contains(formtype);
        }

        /// <summary>
        /// is purchase document
        /// </summary>
        /// <param name="formtype"></param>
        /// <returns></returns>
        public static Boolean IsPurchase(String formtype)
        {
            // Same exact-key check against the purchase form types; null throws here too.
            return PurchaseFormTypeList.Contains(formtype);
        }

        /// <summary>
        /// is production order
        /// </summary>
        /// <param name="formtype"></param>
        /// <returns></returns>
        public static Boolean IsProduction(String formtype)
        {
            // Exact string match against a fixed list of three form types; a null formtype simply
            // finds nothing and returns false.
            return Array.IndexOf("65211;65214;65213".Split(';'), formtype) >= 0;
        }

        /// <summary>
        /// is service document
        /// </summary>
        /// <param name="formtype"></param>
        /// <returns></returns>
        public static Boolean IsService(String formtype)
        {
            // Same exact match against a fixed list of four form types.
            return Array.IndexOf("60110;60150;60126;60120".Split(';'), formtype) >= 0;
        }

        #endregion

        #region Basic Functions

        /// <summary>
        /// is Empty
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static Boolean IsEmpty(Object o)
        {
            // Treats DBNull, null and any value whose string form is empty as empty. Zero and
            // whitespace-only text are not empty.
            if (o is DBNull) { return true; }
            if (o == null) { return true; }
            if (Convert.ToString(o) == "") { return true; }
            return false;
        }

        /// <summary>
        /// is Empty Date
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static Boolean IsEmptyDate(Object o)
        {
            if (o is DBNull) { return true; }
            if (o == null) { return true; }
            // A value counts as an empty date when it converts to default(DateTime), that is
            // DateTime.MinValue. Values that Convert.ToDateTime cannot handle throw here instead
            // of returning false.
            if (Convert.ToDateTime(o) == new DateTime()) { return true; }
            return false;
        }

        public static String ReplaceTextParam(String s)
        {
            // Uses the application language code, as text, for the lookup.
            return ReplaceTextParam(s, ProgressForm.ApplicationLanguage.ToString());
        }

        /// <summary>
        /// replace all column names identified by [@ColName]
        /// </summary>
        /// <param name="s"></param>
        /// <param name="langCode"></param>
        /// <returns></returns>
        public static String ReplaceTextParam(String s, String langCode)
        {

            // s2 keeps the untouched input for the error message, because s is rewritten as tokens
            // are replaced.
            String s2 = s;
            int idx = 0;
            do
            {
                // After a replacement the search restarts at the same idx: the token has been
                // removed, so whatever moved into its place is examined next.
                idx = s.IndexOf("[@", idx);
                if (idx != -1)
                {
                    int first = idx;
                    int second = s.IndexOf("]", idx);
                    if (second == -1)
                    {
                        // A "[@" with no later "]" aborts the whole call and returns an error text
                        // instead of a partly replaced string.
                        return "Error in Param-String " + s2 + "\n ] expected";
                    }
                    // fromStr is the full token including brackets, and toStr is the bare name.
                    // For "A [@HDR] B", fromStr is "[@HDR]" and toStr is "HDR".
                    String fromStr = s.Substring(first, second - first + 1);
                    String toStr = s.Substring(first + 2, second - first - 2);

                    // Settings.MLTextList maps a name to a Hashtable of texts keyed by language
                    // code. Unknown names are skipped by moving idx one character on, so the token
                    // stays in the output unchanged.
                    if (Settings.MLTextList.Contains(toStr))
                    {
                        Hashtable ht = (Hashtable)Settings.MLTextList[toStr];
                        String toStr2 = "";
                        if (ht.Contains(langCode))
                        {
                            toStr2 = (String)ht[langCode];
                        }
                        // When the requested language has no text, the fallback order is
                        // Settings.DefaultLangCode, then codes 3, 8 and 9, then whichever key the
                        // Hashtable yields first. Hashtable order is not defined, so that last
                        // resort can differ between entries.
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht[Settings.DefaultLangCode]; }
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["3"]; } //EN
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["8"]; } //GB
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["9"]; } //DE
                        if (String.IsNullOrEmpty(toStr2))
                        {
                            // try /all language codes
                            foreach (String lang in ht.Keys)
                            {
                                toStr2 = (String)ht[lang];
                                break;
                            }
                        }
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = ""; }
                        // Replace swaps every occurrence of the same token at once, so a name used
                        // several times is looked up only once.
                        s = s.Replace(fromStr, toStr2);
                    }
                    else
                    {
                        idx++;
                    }
                }
            }
            while (idx != -1);
            return s;
        }

        /// <summary>
        /// Insert texts of TextList Variables to SQL for SAP DBs
        /// </summary>
        /// <param name="s">SQL String that contains text variables in TextList ([@NAME])</param>
        /// <returns>The SQL string with the correct TextList Texts for the valid Applications Language</returns>
        public static String ReplaceTextParamInSQL(String s)
        {
            return ReplaceTextParamInSQL(s, ProgressForm.ApplicationLanguage.ToString());
        }

        /// <summary>
        /// Insert texts of TextList Variables to SQL for SAP DBs
        /// </summary>
        /// <param name="s">SQL String that contains text variables in TextList ([@NAME])</param>
        /// <param name="langCode">Current Language</param>
        /// <returns>The SQL string with the correct TextList Texts for the desired Language</returns>
        public static String ReplaceTextParamInSQL(String s, String langCode)
        {

            String s2 = s;
            int idx = 0;
            do
            {
                // Only tokens written inside single quotes, as '[@NAME]', are recognised, so names
                // in unquoted SQL text are left alone.
                idx = s.IndexOf("'[@", idx);
                if (idx != -1)
                {
                    int first = idx;
                    int second = s.IndexOf("]'", idx);
                    if (second == -1)
                    {
                        // A missing closing "]'" returns the original input, discarding any
                        // replacements already made.
                        return s2;
                    }
                    // fromStr keeps the brackets but not the quotes, so the surrounding quotes of
                    // the SQL literal stay in place. For "'[@HDR]'" the token "[@HDR]" is
                    // replaced, and toStr is "HDR".
                    String fromStr = s.Substring(first + 1, second - first);
                    String toStr = s.Substring(first + 3, second - first - 3);

                    if (Settings.MLTextList.Contains(toStr))
                    {
                        Hashtable ht = (Hashtable)Settings.MLTextList[toStr];
                        String toStr2 = "";

                        if (ht.Contains(langCode))
                        {
                            toStr2 = (String)ht[langCode];
                        }
                        // This fallback uses the application language where ReplaceTextParam uses
                        // Settings.DefaultLangCode, then the same fixed codes and the first
                        // Hashtable key.
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht[ProgressForm.ApplicationLanguage.ToString()]; }
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["3"]; } //EN
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["8"]; } //GB
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = (String)ht["9"]; } //DE
                        if (String.IsNullOrEmpty(toStr2))
                        {
                            // try /all language codes
                            foreach (String lang in ht.Keys)
                            {
                                toStr2 = (String)ht[lang];
                                break;
                            }
                        }
                        if (String.IsNullOrEmpty(toStr2)) { toStr2 = ""; }
                        // Single quotes in the text are doubled, so the inserted text stays inside
                        // the surrounding SQL string literal.
                        s = s.Replace(fromStr, toStr2.Replace("'", "''"));
                    }
                    else
                    {
                        // An unknown name returns the original input unchanged, unlike
                        // ReplaceTextParam, which keeps going past it.
                        return s2;
                    }
                }
            }
            while (idx != -1);
            return s;
        }

        #endregion

        #region Query Functions

        public static String QueryData(String sql)
        {
            // The one-argument overloads of the query helpers pass dbindependent as false.
            return QueryData(sql, false);
        }
        public static String QueryData(String sql, bool dbindependent)
        {
            // Returns the first column of the first row as text, the empty string when no row
            // comes back, or the exception message when the query fails. Callers therefore receive
            // an error text in the same form as data.
            String result = "";
            if (tableReplace != "")
            {
                // Substitution is a plain string replace over the whole SQL, so the configured
                // text is also replaced wherever it appears inside literals or column names.
                sql = sql.Replace(tableReplace, GetTableReplaceWith(sql));
            }
            if (IsValidSQL(sql))
            {
                try
                {
                    // The dbindependent flag goes to QueryUtils.ExecuteQueries as given. The
                    // numeric and date helpers instead format the SQL themselves and always pass
                    // true.
                    using (DbDataReader dbReader = QueryUtils.ExecuteQueries(sql, dbindependent))
                    {
                        if (dbReader.Read())
                        {
                            result = dbReader[0].ToString();
                        }
                    }
                }
                catch (Exception ex)
                {

                    result = ex.Message;
                }

            }
            return result;
        }

        public static decimal QueryDataNum(String sql)
        {
            return QueryDataNum(sql, false);
        }
        public static decimal QueryDataNum(String sql, bool dbindependent)
        {
            // Returns 0 when no row comes back or when running or converting fails. Errors are
            // swallowed, so an error cannot be told apart from a real zero.
            decimal result = new decimal(0);
            if (tableReplace != "")
            {
                sql = sql.Replace(tableReplace, GetTableReplaceWith(sql));
            }
            // FormatQuery runs here only when dbindependent is set; the reader is then requested
            // with true in both cases.
            if (dbindependent) { sql = QueryUtils.FormatQuery(sql); }
            if (IsValidSQL(sql))
            {
                try
                {
                    using (DbDataReader oRecordSet = QueryUtils.ExecuteQueries(sql, true))
                    {
                        if (oRecordSet.Read())
                        {
                            // Convert.ToDecimal throws for DBNull or non-numeric text; the empty
                            // catch absorbs it and the result stays 0.
                            result = Convert.ToDecimal(oRecordSet[0]);
                        }
                    }
                }
                catch (Exception )
                {

                }

            }
            return result;
        }

        public static DateTime QueryDataDate(String sql)
        {
            return QueryDataDate(sql, false);
        }
        public static DateTime QueryDataDate(String sql, bool dbindependent)
        {
            // Returns default(DateTime) on no row, a null cell or any error. GetDateTime needs a
            // date column and throws otherwise, which the catch absorbs.
            DateTime result = new DateTime();
            if (tableReplace != "")
            {
                sql = sql.Replace(tableReplace, GetTableReplaceWith(sql));
            }
            if (dbindependent) { sql = QueryUtils.FormatQuery(sql); }
            if (IsValidSQL(sql))
            {
                try
                {
                    using (DbDataReader dbReader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        if (dbReader.Read())
                        {
                            result = dbReader.GetDateTime(0);
                        }
                    }
                }
                catch (Exception)
                {


                }

            }
            return result;
        }
        #endregion

        #region DataSet Data Functions

        /// <summary>
        /// Vetoes closing of the client form while GetAllFormData copies its contents, and tells
        /// the user so in the status bar.
        /// </summary>
        private static void FormClose(FormClose e)
        {
            e.ExecuteSAPAction = false;
            StatusBar.WriteWarning("zenterel designer : Form can not be closed");
        }

        public static void GetAllFormData(DataSet result)
        {
            // Does nothing while FormUID is empty. Otherwise the close handler is attached first
            // and removed after the copy, so the user cannot close the form in the middle of
            // reading it.
            if (FormUID != "")
            {

                Form oForm = Form.GetFormFromUID(FormUID);
                oForm.AddHandler_Close(ModeComponent.FormModes.All, FormClose);
                StatusBar.WriteWarning("Get B1 Form Data...", StatusBar.MessageTime.Long);
                try
                {
                    String val = "";
                    String origVal = "";
                    // The head table gets exactly one row, holding a FormTitle column, one column
                    // per simple item, two per combo box, and one title column per grid or matrix
                    // column.
                    DataTable dt = result.Tables.Add(formDataPrefix + "Head");
                    DataRow dr = dt.NewRow();
                    dr.Table.Columns.Add("FormTitle");
                    dr["FormTitle"] = oForm.Value;


                    // Visits every item of the form once. Item ids become column names, so two
                    // items producing the same column name make Columns.Add throw and end the loop
                    // in the outer catch.
                    foreach (Item item in oForm.Items.Values)
                    {
                        switch (item.Type)
                        {
                            case Item.ItemType.STATIC:
                            case Item.ItemType.EditText:
                            case Item.ItemType.ExtendedEditText:
                            case Item.ItemType.CheckBox:
                            case Item.ItemType.OPTION_BUTTON:
                                {
                                    try
                                    {
                                        // A read error for one item is stored as that cell's
                                        // value, as the exception message, instead of stopping the
                                        // copy.
                                        val = ParameterReader.ReadFormParameter(oForm, item);
                                    }
                                    catch (Exception ex)
                                    {
                                        val = ex.Message;
                                    }
                                    dr.Table.Columns.Add(item.UniqueID);
                                    dr[item.UniqueID] = val;
                                    break;
                                }
                            case Item.ItemType.ComboBox:
                                try
                                {
                                    // A combo box yields two columns: "<id>_Desc" with the
                                    // description of the selected entry, and "<id>" with the value
                                    // read the same way as other items.
                                    val = ((ComboBox)item).Selected.Description;
                                }
                                catch (Exception ex)
                                {
                                    val = ex.Message;
                                }
                                dr.Table.Columns.Add(item.UniqueID + "_Desc");
                                dr[item.UniqueID + "_Desc"] = val;

                                try
                                {
                                    val = ParameterReader.ReadFormParameter(oForm, item);
                                }
                                catch (Exception ex)
                                {
                                    val = ex.Message;
                                }
                                dr.Table.Columns.Add(item.UniqueID);
                                dr[item.UniqueID] = val;

                                break;
                            case Item.ItemType.Grid:
                                {
                                    Grid grid = (Grid)item;
                                    DataTable gDT = result.Tables.Add(formDataPrefix + grid.UniqueID);
                                    DataRow gDR = null;
                                    int row = -1;

                                    // Row -1 is a header pass that only creates columns and writes
                                    // column titles; rows 0 to Count-1 then fill one data row
                                    // each. A grid with no rows still gets its columns and titles
                                    // this way.
                                    for (row = -1; row < grid.Rows.Count; row++)
                                    {
                                        if (row != -1)
                                        {
                                            gDR = gDT.NewRow();
                                        }
                                        foreach (GridColumn col in grid.Columns.Values)
                                        {
                                            if (!gDT.Columns.Contains(col.UniqueID))
                                            {
                                                gDT.Columns.Add(col.UniqueID);
                                            }
                                            if (row != -1)
                                            {
                                                try
                                                {
                                                    val = ParameterReader.ReadFormParameter(oForm, item, col.UniqueID, row);
                                                }
                                                catch (Exception ex)
                                                { val = ex.Message; }
                                                gDR[col.UniqueID] = val;
                                            }
                                            // Column titles go into the head row as "<grid
                                            // id>_<column id>_ColumnTitle". Each is written once,
                                            // because on later rows the column already exists.
                                            origVal = grid.UniqueID + "_" + col.UniqueID + "_ColumnTitle";
                                            if (!dr.Table.Columns.Contains(origVal))
                                            {
                                                dr.Table.Columns.Add(origVal);
                                                dr[origVal] = col.Value;
                                            }

                                        }

                                        if (row != -1)
                                        {
                                            gDT.Rows.Add(gDR);
                                        }

                                    }
                                    break;
                                }
                            case Item.ItemType.MATRIX:
                                {
                                    // Matrix data is taken through the client UI API by
                                    // serializing the whole matrix to XML, rather than by reading
                                    // cells one at a time.
                                    var oApp = B1Connector.GetB1Connector().Application;
                                    var oItm = oApp.Forms.Item(oForm.UniqueID).Items.Item(item.UniqueID);
                                    var oMtx = (SAPbouiCOM.Matrix)oItm.Specific;

                                    String xmlMatrix = oMtx.SerializeAsXML(SAPbouiCOM.BoMatrixXmlSelect.mxs_All);
                                    var oDom = new System.Xml.XmlDocument();
                                    oDom.LoadXml(xmlMatrix);

                                    // Each Row element becomes one data row in "FormData_<item
                                    // id>"; columns are created on the fly from what the rows
                                    // contain.
                                    XmlNodeList nodeRows = oDom.SelectNodes("Matrix/Rows/Row");


                                    DataTable gDT = result.Tables.Add(formDataPrefix + item.UniqueID);
                                    DataRow gDR = null;

                                    for (int row = 0; row < nodeRows.Count; row++)
                                    {
                                        var nodeRow = nodeRows.Item(row);

                                        gDR = gDT.NewRow();
                                        foreach (XmlNode nodeCol in nodeRow.SelectNodes("Columns/Column"))
                                        {
                                            // Inside a Column element the first child holds the
                                            // column id and the second the cell value. The code
                                            // relies on that order, not on element names.
                                            var key = nodeCol.ChildNodes.Item(0).InnerText;
                                            var value = nodeCol.ChildNodes.Item(1).InnerText;


                                            if (!gDT.Columns.Contains(key)) gDT.Columns.Add(key);
                                            gDR[key] = value;
                                           
                                            origVal = item.UniqueID + "_" + key + "_ColumnTitle";
                                            if (!dr.Table.Columns.Contains(origVal))
                                            { 
                                                dr.Table.Columns.Add(origVal);
                                                // The title of a matrix column is copied into the
                                                // head row the first time its column id is seen.
                                                dr[origVal] = (oMtx.Columns.Item(key) as SAPbouiCOM.IColumn).Title;
                                            }

                                        }

                                        gDT.Rows.Add(gDR);
                                    }
                                    break;
                                }
                            // Exchange rate items and matrix columns add no data, and other
                            // unlisted item types are skipped in the same way.
                            case Item.ItemType.EXCHANGERATE:
                                break;
                            case Item.ItemType.MATRIX_COLUMNS:
                                break;
                            default:
                                break;
                        }
                    }

                    // The head row is added only after every item has been processed. An exception
                    // escaping the loop leaves FormData_Head existing but empty.
                    dt.Rows.Add(dr);
                }
                catch (Exception)
                {

                }
                // Runs whether the copy succeeded or failed, because the catch above does not
                // rethrow.
                oForm.RemoveHandler(ModeComponent.FormModes.All, FormClose);
            }
        }

        public static String GetObjectName(String objId, Boolean shortDescription)
        {
            return GetObjectName(objId, shortDescription, ProgressForm.ApplicationLanguage.ToString());
        }

        public static String GetObjectName(String objId, Boolean shortDescription, String langCode)
        {
            // Reading SAPObjectTable loads both name tables on first use, and the short-table read
            // below depends on that. Unknown ids return the literal text "Not Found!".
            if (!SAPObjectTable.Contains(objId))
            {
                return "Not Found!";
            }
            else
            {
                String res = "";
                if (shortDescription)
                {
                    res = (String)sapObjectShortTable[objId];
                }
                else
                {
                    res = (String)sapObjectTable[objId];
                }

                // The XML entry holds a text-list name, which ReplaceTextParam resolves. A name
                // missing from Settings.MLTextList comes back as the literal "[@name]".
                return LD.ReplaceTextParam("[@" + res + "]", langCode);

            }
        }

        /// <summary>
        /// get description of tablefield and value
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="fieldName">field name</param>
        /// <param name="value">value</param>
        /// <returns></returns>
        public static String GetDesc(String tableName, String fieldName, String value, String langCode)
        {
            // Strips the "U_" prefix of user fields, since the alias is compared without it.
            // "U_Color" becomes "Color", while "U_" alone is kept as it is.
            if ((fieldName.Length > 2) && (fieldName.StartsWith("U_")))
            {
                fieldName = fieldName.Substring(2, fieldName.Length - 2);
            }
            if (tableReplace != "")
            {
                tableName = tableName.Replace(tableReplace, GetTableReplaceWith(tableName));
            }
            String result = "";
            String query = "";
            // An empty langCode reads the untranslated description. Any other value prefers the
            // translation in that language through OMLT and MLT1, falling back to Descr when none
            // exists.
            if (langCode == "")
            {
                query = QueryUtils.FormatQuery("SELECT TOP 1 T0.[Descr] FROM [UFD1] T0 INNER JOIN [CUFD] T1 ON T0.[FieldID] = T1.[FieldID] AND T0.[TableID] = T1.[TableID] WHERE T1.[TableID] = '" + SqlEscape(tableName) + "' AND T1.[AliasID] = '" + SqlEscape(fieldName) + "' AND T0.[FldValue]='" + SqlEscape(value) + "'");
            }
            else
            {
                int langNum;
                // A langCode that is not a number parses to 0, and that 0 is what goes into the
                // query.
                int.TryParse(langCode, out langNum);
                // The OMLT key is rebuilt as TableID padded with spaces to 20 characters, FieldID
                // padded to 6, then IndexID, which is the layout the join compares with T2.PK.
                query = QueryUtils.FormatQuery(@"
                    SELECT TOP 1 ISNULL(T3.[Trans],T0.[Descr]) 
                    FROM [UFD1] T0 
                    INNER JOIN [CUFD] T1 ON T0.[FieldID] = T1.[FieldID] AND T0.[TableID] = T1.[TableID] 
                    LEFT OUTER JOIN [OMLT] T2 ON (CAST(T1.[TableID] AS NVARCHAR(20)) + SPACE(20-LEN(T1.[TableID])) + CAST(T0.[FieldID] AS NVARCHAR(6)) + SPACE(6-LEN(T0.[FieldID])) + CAST(T0.[IndexID] AS NVARCHAR(6))) = T2.PK AND T2.[TableName] = 'UFD1' AND T2.[FieldAlias] = 'Descr'
                    LEFT OUTER JOIN [MLT1] T3 ON T2.[TranEntry] = T3.[TranEntry] AND T3.[LangCode] = " + langNum + @"
                    WHERE T1.[TableID] = '" + SqlEscape(tableName) + "' AND T1.[AliasID] = '" + SqlEscape(fieldName) + "' AND T0.[FldValue]='" + SqlEscape(value) + "'");


                // On HANA every "+" becomes "||", that database's string concatenation operator.
                if (Global.DbType == Global.DATABASE.HANA)
                {
                    //fix db type related differences
                    query = query.Replace("+", "||");
                }
            }

            if (IsValidSQL(query))
            {
                try
                {
                    // Returns the first column of the first row as text, or the exception message
                    // when the query fails.
                    result = Convert.ToString(SQL.ExecuteScalar(query));
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
            }
            return result;
        }

        public static String GetDesc(String tableName, String fieldName, String value)
        {
            return GetDesc(tableName, fieldName, value, "");
        }


        public static String GetMLDesc(String defValue, string tableName, string fieldName, string pk, string langCode)
        {
            String result = "";

            // Returns "" without querying when any of the four inputs fails IsValidSQL.
            if (!IsValidSQL(tableName) || !IsValidSQL(fieldName) || !IsValidSQL(pk) || !IsValidSQL(langCode))
            {
                return "";
            }

            if (tableReplace != "")
            {
                tableName = tableName.Replace(tableReplace, GetTableReplaceWith(tableName));
            }


            // A pk starting with "@@fms" in any letter case names a formatted-search list. It is
            // translated into the OMLT key of the list entry whose value equals defValue, so this
            // path needs a non-empty defValue.
            if (!string.IsNullOrEmpty(defValue) && !string.IsNullOrEmpty(pk) && pk.ToLower().StartsWith("@@fms"))
            {
                String[] pkArray = pk.Split('_');

                String formType = "";
                String formItem = "";
                String filter = "-1";
                Boolean containsCfl = false;

                if (pkArray.Length > 2)
                {
                    formType = pkArray[1];
                    formItem = pkArray[2];
                }
                else
                {
                    containsCfl = true;
                }
                if (pkArray.Length > 3)
                {
                    filter = pkArray[3];
                }




                // cfl receives the CSHS IndexID of the formatted search attached to that form,
                // item and column.
                int cfl = -1;
                if (!containsCfl)
                {

                    string cflQuery =
                        Hana.ConvertSqlQuery2HanaQuery(string.Format(
                            "SELECT [IndexID] FROM [CSHS] WHERE [FormID] = '{0}' AND [ItemID] = '{1}' AND [ColID] = '{2}'",
                            SqlEscape(formType), SqlEscape(formItem), SqlEscape(filter)));



                    try
                    {
                        // The cast needs the scalar to be an int. No match, which unboxes null, or
                        // any other type throws, and the method returns the explanatory message
                        // instead.
                        cfl = (int)SQL.ExecuteScalar(cflQuery);
                    }
                    catch (Exception)
                    {
                        return "pk " + pk + ": didn't find a match in table CSHS...";
                    }
                }
                else
                {

                    return "pk " + pk + " needs to be in format @@fms_formtype_itemuid_coluid (coluid optional)";

                }

                string query2 =
                    Hana.ConvertSqlQuery2HanaQuery(string.Format(
                        "SELECT [LineNum] FROM [CUVV] WHERE [IndexID] = {0} AND [Value] = '{1}'",
                        cfl, SqlEscape(defValue)));



                // This lookup is outside a try block, so a missing CUVV line or a non-int result
                // throws to the caller.
                int line = (int)SQL.ExecuteScalar(query2);
                pk = cfl.ToString().PadRight(11) + line.ToString();

            }


          
            // Looks up the translation for the table, field, key and language; all four values are
            // quote-escaped before going into the SQL literals.
            String query = QueryUtils.FormatQuery(String.Format(@"
                             SELECT TOP 1 
                             T1.[Trans] 
                             FROM [OMLT] T0 
                             INNER JOIN [MLT1] T1 
                             ON T0.[TranEntry] = T1.[TranEntry] 
                             WHERE [TableName]='{0}'
                             AND [FieldAlias] = '{1}'
                             AND [PK] = '{2}'
                             AND T1.[LangCode] = '{3}'", SqlEscape(tableName), SqlEscape(fieldName), SqlEscape(pk), SqlEscape(langCode)));

            try
            {
                result = Convert.ToString(SQL.ExecuteScalar(query));

            }

            catch (Exception ex)
            {
                result = ex.Message;
            }
            // An empty or missing translation falls back to defValue. An exception message is
            // non-empty, so on failure that message is returned instead.
            if (string.IsNullOrEmpty(result))
            {
                result = defValue;
            }

            return result;

        }

        public static Boolean IsValidSQL(String sql)
        {
            // Returns true for every input, so each guard that calls it lets the query through.
            return true;
        }

        private static String SqlEscape(String value)
        {
            // Doubles single quotes for use inside SQL string literals and turns null into the
            // empty string; no other character is changed.
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion

        #region Tags
        public static void AddToTags1(DataSet ds, int page)
        {
            DataTable dTags1 = (DataTable)ds.Tables["Tags1"];
            DataRow dr = dTags1.NewRow();
            dr["Page"] = page;
        }
        public static void AddToTags2(DataSet ds, int page)
        {
        }
        public static void AddToTags3(DataSet ds, int page)
        {
        }

        public static void Tag2(DataSet ds, int page)
        {
            // Writes the page number into the first row of the Tag table, which must already exist
            // with at least one row, or this throws.
            ds.Tables["Tag"].Rows[0]["Tag2"] = page;
        }

        public static void Tag3(DataSet ds, int page)
        {
            // Same as Tag2, but for the Tag3 column.
            ds.Tables["Tag"].Rows[0]["Tag3"] = page;
        }

        #endregion

        #region Text Functions

        /// <summary>
        /// replaces \r with newLine. (Use for multiline text fields)
        /// </summary>
        /// <param name="multiLineText"></param>
        /// <returns></returns>
        public static String MultiLine(Object multiLineText)
        {
            if (IsEmpty(multiLineText)) { return ""; }
            String s = Convert.ToString(multiLineText);
            if (s != null && s != "")
            {
                // Every carriage return becomes Environment.NewLine, so texts that store line
                // breaks as a bare CR render with proper breaks.
                return s.Replace("\r", Environment.NewLine);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// removes leading and trailing newlines
        /// </summary>
        /// <param name="multiLineText">text to modify</param>
        /// <returns>modified text</returns>
        public static String OneNewLine(Object multiLineText)
        {
            // Collapses repeated line breaks only; spaces are left alone.
            return OneNewLine(multiLineText, ReplaceType.Breaks, false);
        }

        /// <summary>
        /// removes leading/trailing newlines and spaces till first newline
        /// </summary>
        /// <param name="multiLineText">text to modify</param>
        /// <param name="replaceType">type of replacement</param>
        /// <param name="removeLeadingSpaces">true to remove leading spaces as well</param>
        /// <returns>modified text</returns>
        public static String OneNewLine(Object multiLineText, ReplaceType replaceType, Boolean removeLeadingSpaces)
        {
            if (IsEmpty(multiLineText)) { return ""; }
            String s = Convert.ToString(multiLineText);
            if (String.IsNullOrEmpty(s)) { return ""; }
            // BreaksAndSpaceBreaks falls through to the same collapsing as Breaks. The second
            // switch then adds the removal of space-only lines for that value alone.
            switch (replaceType)
            {
                case ReplaceType.BreaksAndSpaceBreaks:
                case ReplaceType.Breaks:
                    // move 2 newlines to 1 (by hierarchy)
                    s = s.Replace(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine);
                    // Replace makes one left-to-right pass without rescanning, hence the
                    // four-three-two cascade. Five line breaks become two after the first pass and
                    // one after the last.
                    s = s.Replace(Environment.NewLine + Environment.NewLine + Environment.NewLine, Environment.NewLine);
                    s = s.Replace(Environment.NewLine + Environment.NewLine, Environment.NewLine);
                    // Repeats the cascade for texts that break lines with a bare carriage return.
                    s = s.Replace("\r\r\r\r", "\r");
                    s = s.Replace("\r\r\r", "\r");
                    s = s.Replace("\r\r", "\r");
                    break;
            }
            switch (replaceType)
            {
                case ReplaceType.BreaksAndSpaceBreaks:
                    // remove first and last spaces till newline
                    s = s.Replace(Environment.NewLine + "    " + Environment.NewLine, Environment.NewLine);
                    // Only lines holding exactly one to four spaces between two breaks are
                    // dropped; lines with five or more spaces stay.
                    s = s.Replace(Environment.NewLine + "   " + Environment.NewLine, Environment.NewLine);
                    s = s.Replace(Environment.NewLine + "  " + Environment.NewLine, Environment.NewLine);
                    s = s.Replace(Environment.NewLine + " " + Environment.NewLine, Environment.NewLine);
                    s = s.Replace("\r    \r", "\r");
                    s = s.Replace("\r   \r", "\r");
                    s = s.Replace("\r  \r", "\r");
                    s = s.Replace("\r \r", "\r");
                    break;
            }
            // Removes up to four spaces after each break. The longest pattern comes first, so four
            // leading spaces go in one step instead of leaving three behind. Spaces at the very
            // start of the text have no break before them and stay.
            if (removeLeadingSpaces)
            {
                // remove leading spaces
                s = s.Replace(Environment.NewLine + "    ", Environment.NewLine);
                s = s.Replace(Environment.NewLine + "   ", Environment.NewLine);
                s = s.Replace(Environment.NewLine + "  ", Environment.NewLine);
                s = s.Replace(Environment.NewLine + " ", Environment.NewLine);
                s = s.Replace("\r    ", "\r");
                s = s.Replace("\r   ", "\r");
                s = s.Replace("\r  ", "\r");
                s = s.Replace("\r ", "\r");
            }
            return s;
        }

        /// <summary>
        /// Replaces \r with br. (Use for Multiline-rft fields)
        /// </summary>
        /// <param name="multiLineText"></param>
        /// <returns></returns>
        public static String MultiLineRTF(Object multiLineText)
        {
            if (IsEmpty(multiLineText)) { return ""; }
            String s = Convert.ToString(multiLineText);
            if (s != null && s != "")
            {
                // "space" => "&nbsp;" within value span
                if (Settings.ReplaceSpaceByNBSP)
                {
                    // Runs before the size rewrites. It only changes text outside tags, and the
                    // size attributes sit inside tags, so their spaces survive for the patterns
                    // below.
                    s = ReplaceValueSpacesWithNBSP(s);
                }

                // Unquoted HTML font sizes 1 to 7 are rewritten to quoted point sizes, so "<font
                // size=3>" becomes "<font size=\"9\">". Both a following space and a closing ">"
                // are matched, and sizes already in quotes are left alone.
                s = s.Replace(" size=1 ", " size=\"6\" ");
                s = s.Replace(" size=2 ", " size=\"8\" ");
                s = s.Replace(" size=3 ", " size=\"9\" ");
                s = s.Replace(" size=4 ", " size=\"10\" ");
                s = s.Replace(" size=5 ", " size=\"11\" ");
                s = s.Replace(" size=6 ", " size=\"14\" ");
                s = s.Replace(" size=7 ", " size=\"20\" ");
                s = s.Replace(" size=1>", " size=\"6\">");
                s = s.Replace(" size=2>", " size=\"8\">");
                s = s.Replace(" size=3>", " size=\"9\">");
                s = s.Replace(" size=4>", " size=\"10\">");
                s = s.Replace(" size=5>", " size=\"11\">");
                s = s.Replace(" size=6>", " size=\"14\">");
                s = s.Replace(" size=7>", " size=\"20\">");
                // Line breaks become <br/> last, after the markup rewrites.
                return s.Replace("\r", "<br/>");
            }
            else
            {
                return "";
            }
        }

        public static String ReplaceValueSpacesWithNBSP(String text)
        {
            // codes collects section bounds: 0, the index of every "<", the index after every ">",
            // and the text length. Even-numbered sections then lie outside tags and odd ones
            // inside. For "<b>a b</b>" the bounds are 0,0,3,6,10,10, and only "a b" becomes
            // "a&nbsp;b".
            ArrayList codes = new ArrayList();
            codes.Add(0);
            char[] textArr = text.ToCharArray();
            for (int i = 0; i < textArr.Length; i++)
            {
                if (textArr[i] == '<')
                {
                    codes.Add(i);
                }
                else if (textArr[i] == '>')
                {
                    codes.Add(i + 1);
                }
            }
            codes.Add(textArr.Length);

            // An odd number of bounds gets the length added once more, so the last section pairs
            // up; the added section is empty.
            if ((codes.Count % 2) == 1)
            {
                // odd and bigger than 1
                codes.Add(textArr.Length);
            }

            // Three times the input length is only a starting capacity; the StringBuilder grows if
            // more entities are needed.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length * 3);// of size 3 as &nbsp; has length 6
            for (int i = 0; i < codes.Count - 1; i = i + 1)
            {
                int start = (int)codes[i];
                int end = (int)codes[i + 1];
                String section = text.Substring(start, end - start);
                if (i % 2 == 0)
                {
                    // Character code 160 is first turned into a plain space, so it ends up as the
                    // entity as well.
                    section = section.Replace(Convert.ToChar(160).ToString(), " ");
                    section = section.Replace(" ", "&nbsp;");
                    sb.Append(section);
                }
                else
                {
                    sb.Append(section);
                }
            }
            return sb.ToString();
        }

        #endregion

        #region Date Functions

        /// <summary>
        /// week of year (US culture)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static Int32 WeekOfYear(Object dt)
        {
            if (IsEmpty(dt)) { return 0; }
            DateTime d = Convert.ToDateTime(dt);
            GregorianCalendar gCal = new GregorianCalendar();
            // Uses the FirstDay rule with a Sunday start: week 1 is the week containing the first
            // day of the year, however few of its days fall in that year, and weeks run Sunday to
            // Saturday.
            int week = gCal.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
            return week;
        }

        /// <summary>
        /// week of year (europe culture)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static Int32 WeekOfYearMon(Object dt)
        {
            if (IsEmpty(dt)) { return 0; }
            DateTime d = Convert.ToDateTime(dt);
            GregorianCalendar gCal = new GregorianCalendar();
            // Same FirstDay rule as WeekOfYear, but weeks run Monday to Sunday.
            int week = gCal.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            return week;
        }

        /// <summary>
        /// week of year (ISO 8601)
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static Int32 WeekOfYearISO8601(Object dt)
        {
            if (IsEmpty(dt)) { return 0; }
            DateTime d = Convert.ToDateTime(dt);
            GregorianCalendar gCal = new GregorianCalendar();
            // Monday to Wednesday share their ISO week with the Thursday after them (e.g. 2024-12-30 is week 1).
            if (d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Wednesday) { d = d.AddDays(3); }
            // Sunday has the value 0 in DayOfWeek, so it falls outside the shift. After the shift
            // the date is a Thursday, Friday or Saturday, and FirstFourDayWeek with a Monday start
            // then numbers it as ISO 8601 does.
            int week = gCal.GetWeekOfYear(d, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            return week;
        }
        #endregion

        #region SapObjectDescription
        /// <summary>
        /// Description of Parameter-String
        /// </summary>
        /// <param name="idList">ListID's like a parameter string</param>
        /// <param name="tableName">Name of the table used to get the descriptions (without @)</param>
        /// <param name="keyField">The field that contains the Key (=idList)</param>
        /// <param name="descriptionField">The field that contains the description</param>
        /// <param name="keyAndDescription">True to return Key and Description</param>
        /// <returns>String List of Descriptions</returns>
        public static String GetParameterDescription(String idList, String tableName, String keyField, String descriptionField, Boolean keyAndDescription)
        {

            // Throws when idList, keyField or descriptionField is empty; the list is split on ";"
            // and short object descriptions are off. tableName is not checked, and an empty one
            // makes the private overload look up object names instead of querying a table.
            if (String.IsNullOrEmpty(idList) || String.IsNullOrEmpty(keyField) || String.IsNullOrEmpty(descriptionField))
            {
                throw new Exception("GetParameterDescription: idList,keyField,descriptionField are mandatory!");
            }
            return GetParameterDescription(idList, ";", tableName, keyField, descriptionField, false, keyAndDescription);
        }

        /// <summary>
        /// Description of Parameter-String
        /// </summary>
        /// <param name="idList">ListID's like a parameter string</param>
        /// <param name="separator">indicates the separator of the idList</param>
        /// <param name="tableName">Name of the table used to get the descriptions (without @)</param>
        /// <param name="keyField">The field that contains the Key (=idList)</param>
        /// <param name="descriptionField">The field that contains the description</param>
        /// <param name="keyAndDescription">True to return Key and Description</param>
        /// <returns>String List of Descriptions</returns>
        public static String GetParameterDescription(String idList, String separator, String tableName, String keyField, String descriptionField, Boolean keyAndDescription)
        {

            // Same checks plus a non-empty separator, of which only the first character is used
            // for splitting.
            if (String.IsNullOrEmpty(idList) || String.IsNullOrEmpty(keyField) || String.IsNullOrEmpty(descriptionField) || String.IsNullOrEmpty(separator))
            {
                throw new Exception("GetParameterDescription: idList,separator,keyField,descriptionField are mandatory!");
            }
            return GetParameterDescription(idList, separator, tableName, keyField, descriptionField, false, keyAndDescription);
        }

        /// <summary>
        /// Description of Parameter-String (Sap object descriptions)
        /// </summary>
        /// <param name="idList">ListID's like a parameter string</param>
        /// <param name="separator">indicates the separator of the idList</param>
        /// <param name="objectShortDescription">True to use the short Description</param>
        /// <param name="keyAndDescription">True to return Key and Description</param>
        /// <returns>String List of Descriptions</returns>
        public static String GetParameterDescription(String idList, String separator, Boolean objectShortDescription, Boolean keyAndDescription)
        {
            // Object-name mode: table, key and description field are passed empty, so each id is
            // resolved through GetObjectName.
            if (String.IsNullOrEmpty(idList) || String.IsNullOrEmpty(separator))
            {
                throw new Exception("GetParameterDescription: idList,separator are mandatory!");
            }
            return GetParameterDescription(idList, separator, "", "", "", objectShortDescription, keyAndDescription);
        }

        /// <summary>
        /// Description of Parameter-String
        /// </summary>
        /// <param name="idList">ListID's like a parameter string</param>
        /// <param name="separator">indicates the separator of the idList</param>
        /// <param name="tableName">Name of the table used to get the descriptions (without @)</param>
        /// <param name="keyField">The field that contains the Key (=idList)</param>
        /// <param name="descriptionField">The field that contains the description</param>
        /// <param name="objectShortDescription">True to use the short Description</param>
        /// <param name="keyAndDescription">True to return Key and Description</param>
        /// <returns>String List of Descriptions</returns>
        private static String GetParameterDescription(String idList, String separator, String tableName, String keyField, String descriptionField, Boolean objectShortDescription, Boolean keyAndDescription)
        {
            // Splits on the first character of separator only, for example ";" for "A;B;C".
            String[] ids = idList.Split(separator.ToCharArray()[0]);
            if (ids.Length < 1)
            {
                return "";
            }
            else
            {
                String result = "";
                // Each entry is followed by the separator and a space. The final Substring drops
                // the last two characters, which is that pair when the separator is a single
                // character.
                String separator_space = separator + " ";
                if (tableName == "")
                {
                    // Empty ids, as produced by "A;;B" or a trailing separator, are skipped. With
                    // keyAndDescription each entry reads "<id> - <name>", with dashes in the id
                    // shown as underscores.
                    foreach (String id in ids)
                    {
                        if (!String.IsNullOrEmpty(id))
                        {
                            String key = "";
                            if (keyAndDescription) { key = id.Replace("-", "_") + " - "; }
                            result += key + GetObjectName(id, objectShortDescription) + separator_space;
                        }
                    }
                    // Returns "" before the trimming below, which needs at least two characters.
                    if (result == "")
                    {
                        return "";
                    }
                }
                else
                {
                    result = "";
                    // The @@key, @@desc, @@table and @@in markers are filled by plain text
                    // replacement. Only the id values are quote-escaped, so key, description and
                    // table names go in exactly as given.
                    String query = "SELECT CAST([@@key] AS NVARCHAR(4000)) AS [KeyValue],[@@desc] AS [Description] FROM [@@table] WHERE CAST([@@key] AS NVARCHAR(4000)) IN (@@in)";
                    String queryIn = "";
                    foreach (String id in ids)
                    {
                        // Each id, empty ones included, first leaves a placeholder
                        // "@@IDSTART<id><separator>" in result, which keeps the caller's order.
                        // Rows from the query then replace the placeholders, in whatever order the
                        // database returns them.
                        result += "@@IDSTART" + id + separator; ;
                        if (!String.IsNullOrEmpty(id))
                        {
                            queryIn += "'" + id.Replace("'", "''") + "',";
                        }
                    }
                    if (queryIn == "")
                    {
                        return "";
                    }
                    else
                    {
                        // Drops the trailing comma of the IN list.
                        queryIn = queryIn.Substring(0, queryIn.Length - 1);
                    }
                    query = query.Replace("@@key", keyField).Replace("@@desc", descriptionField).Replace("@@table", tableName).Replace("@@in", queryIn);
                    query = QueryUtils.FormatQuery(query);
                    using (DbDataReader oRecordSet = B1Connector.GetB1Connector().ExecuteReader(query))
                    {
                        if (!oRecordSet.HasRows)
                        {
                            // When no row matches at all, the result is the empty string rather
                            // than the bare placeholders.
                            return "";
                        }

                        while (oRecordSet.Read())
                        {
                            String id = oRecordSet["KeyValue"].ToString();
                            String desc = oRecordSet["Description"].ToString().Replace(separator, "_");  //"_" in desc to keep parameter parsing alive
                            String key = "";
                            if (keyAndDescription) { key = id.Replace("-", "_") + " - "; }
                            // Ids without a matching row keep their placeholder text in the
                            // output. For "A;B" with descriptions Alpha and Beta, result goes from
                            // "@@IDSTARTA;@@IDSTARTB;" to "Alpha; Beta; " and is trimmed to
                            // "Alpha; Beta".
                            result = result.Replace("@@IDSTART" + id + separator, key + desc + separator_space);
                        }
                    }
                }
                return result.Substring(0, result.Length - 2);
            }
        }
        #endregion

        #region date/num converting functions

        public static String Date(Object date, Object str)
        {
            // Empty inputs return the texts "empty Date" or "empty str" instead of throwing.
            if (IsEmpty(date)) { return "empty Date"; }
            if (IsEmpty(str)) { return "empty str"; }
            // Any eight-character string is treated as yyyyMMdd and handed to ParamDate; other
            // values go through Convert.ToDateTime under the current culture.
            if ((date is String) && (((String)date).Length == 8))  //individual SQL-Date
            {
                return ParamDate(date, str);
            }
            try
            {
                String format = Convert.ToString(str);
                DateTime dt = Convert.ToDateTime(date);
                // Formatting uses the current thread culture, so SetCulture changes month names
                // and separators here. A conversion or format error returns the exception message
                // as the text.
                return dt.ToString(format);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        public static String ParamDate(Object date, Object str)
        {
            if (IsEmpty(date)) { return "empty Date"; }
            if (IsEmpty(str)) { return "empty str"; }
            String dateStr = Convert.ToString(date);
            if (dateStr.Length != 8)
            {
                return "invalid Date length";
            }
            try
            {
                // Characters 1 to 4 are the year, 5 to 6 the month and 7 to 8 the day. Non-digits
                // or an impossible date raise an exception whose message is returned.
                int year = int.Parse(dateStr.Substring(0, 4));
                int month = int.Parse(dateStr.Substring(4, 2));
                int day = int.Parse(dateStr.Substring(6, 2));
                DateTime dt = new DateTime(year, month, day);
                String format = Convert.ToString(str);
                return dt.ToString(format);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        public static DateTime ParamDateTime(Object date)
        {
            // Same yyyyMMdd parsing as ParamDate, but empty, wrong-length or unparsable input
            // returns default(DateTime), which IsEmptyDate reports as empty.
            if (IsEmpty(date)) { return new DateTime(); }
            String dateStr = Convert.ToString(date);
            if (dateStr.Length != 8)
            {
                return new DateTime();
            }
            try
            {
                int year = int.Parse(dateStr.Substring(0, 4));
                int month = int.Parse(dateStr.Substring(4, 2));
                int day = int.Parse(dateStr.Substring(6, 2));
                DateTime dt = new DateTime(year, month, day);
                return dt;
            }
            catch (Exception)
            {
                return new DateTime();
            }
        }

        #region Numeric
        /// <summary>
        /// String representation of value with given format
        /// </summary>
        /// <param name="value"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static String FStr(Object value, Object format)
        {
            if (IsEmpty(value)) { return "empty value"; }
            if (IsEmpty(format)) { return "empty format"; }
            String val = Convert.ToString(value);
            String formatStr = Convert.ToString(format);
            double dVal;
            // Parses with NumberStyles.Any under the current culture, so currency symbols, group
            // separators and parentheses are accepted. Text that is not a number returns the
            // format string itself.
            if (Double.TryParse(val, NumberStyles.Any, null, out dVal))
            {
                return dVal.ToString(formatStr);
            }
            else
            {
                return formatStr;
            }

        }

        public static String FStr(Object value, TextControl t)
        {
            // Copies the control's decimals, separators, negative and positive patterns and
            // currency symbol into a fresh NumberFormatInfo. NumberFormatInfo has no positive
            // pattern for plain numbers, so only the currency and percent positive patterns are
            // set.
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            numberFormat.CurrencyDecimalDigits = t.TextFormat.DecimalPlaces;
            numberFormat.NumberDecimalDigits = t.TextFormat.DecimalPlaces;
            numberFormat.PercentDecimalDigits = t.TextFormat.DecimalPlaces;
            numberFormat.CurrencyDecimalSeparator = t.TextFormat.DecimalSeparator;
            numberFormat.NumberDecimalSeparator = t.TextFormat.DecimalSeparator;
            numberFormat.PercentDecimalSeparator = t.TextFormat.DecimalSeparator;
            numberFormat.CurrencyGroupSeparator = t.TextFormat.GroupSeparator;
            numberFormat.NumberGroupSeparator = t.TextFormat.GroupSeparator;
            numberFormat.PercentGroupSeparator = t.TextFormat.GroupSeparator;
            numberFormat.CurrencyNegativePattern = t.TextFormat.CurrencyNegativePattern;
            numberFormat.NumberNegativePattern = t.TextFormat.NumberNegativePattern;
            numberFormat.PercentNegativePattern = t.TextFormat.PercentNegativePattern;
            numberFormat.CurrencyPositivePattern = t.TextFormat.CurrencyPositivePattern;
            numberFormat.PercentPositivePattern = t.TextFormat.PercentPositivePattern;
            numberFormat.CurrencySymbol = t.TextFormat.CurrencySymbol;
            // The control's FormatMask serves as the format string; an empty mask prints with the
            // general format.
            return FStr(value, t.TextFormat.FormatMask, numberFormat);
        }

        /// <summary>
        /// String representation of value with default formats
        /// </summary>
        /// <param name="value"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static String FStr(Object value, String format, NumberFormatInfo nfi)
        {
            if (IsEmpty(value)) { return "empty value"; }
            String val = Convert.ToString(value);
            double dVal;
            if (Double.TryParse(val, NumberStyles.Any, null, out dVal))
            {
                // An empty format prints with the default general format under nfi. The parse
                // above still uses the current culture, not nfi.
                if (format == "")
                {
                    return dVal.ToString(nfi);
                }

                return dVal.ToString(format, nfi);
            }

            // Non-numeric input returns "Not Numeric", unlike the two-object overload, which
            // returns the format string.
            return "Not Numeric";
        }

        public static String FStr(Object value, NumberFormatInfo nfi)
        {
            return FStr(value, "", nfi);
        }

        #endregion

        #endregion

        #region Image


        public static Image DrawImage(Object path)
        {
            if (IsEmpty(path))
            {
                // An empty path, a missing file or any load error returns null.
                return null;
            }
            else
            {
                try
                {
                    String p = Convert.ToString(path);
                    if (File.Exists(p))
                    {
                        Image img;
                        // The loaded image is cloned and the original disposed at once; the
                        // returned copy belongs to the caller.
                        using (Image i = Image.FromFile(p))
                        {
                            img = (Image)i.Clone();
                        }
                        return img;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static Image DrawThumbnailImage(Object path, int width, int height)
        {
            if (IsEmpty(path))
            {
                return null;
            }
            else
            {
                try
                {
                    String p = Convert.ToString(path);
                    if (File.Exists(p))
                    {
                        Image img;
                        using (Image i = Image.FromFile(p))
                        {
                            // Scales to exactly width by height, without keeping the aspect ratio.
                            img = i.GetThumbnailImage(width, height, null, System.IntPtr.Zero); ;
                        }
                        return img;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static Image DrawImage(Object path, Double maxHeight)
        {
            if (IsEmpty(path))
            {
                return null;
            }
            else
            {
                try
                {
                    String p = Convert.ToString(path);
                    if (File.Exists(p))
                    {
                        Image img;
                        using (Image i = Image.FromFile(p))
                        {
                            // maxHeight is given in millimetres and is converted to pixels with
                            // the rendering framework's unit conversion.
                            int mH = (int)GarteTo.Framework.Drawing.Unit.Convert(maxHeight, Unit.Millimeter, Unit.Pixel);
                            int a, b;
                            a = i.Height;
                            b = i.Width;
                            // Only images taller than the limit are scaled, with the width shrunk
                            // in proportion by integer division. A 400 by 300 pixel image under a
                            // 150 pixel limit becomes 200 by 150; smaller images keep their size.
                            if (a > mH)
                            {
                                b = b * mH / a;
                                a = mH;
                            }
                            img = i.GetThumbnailImage(b, a, null, System.IntPtr.Zero);
                        }
                        return img;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static Size GetImageSize(string path, int width)
        {
            return new Size() {Height = 2,Width = 2};
        }

        /// <summary>
        /// calculate image dimensions
        /// </summary>
        /// <param name="MaxWidth"></param>
        /// <param name="MaxHeight"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static Size GetDimensions(int MaxWidth, int MaxHeight, ref Image image)
        {
            // If reading the size throws, width and height stay 0, and the first check returns 0
            // by 0 for non-negative limits.
            int width = 0, height = 0;
            try
            {
                height = image.Height;
                width = image.Width;
            }
            catch (Exception)
            { }
            // Images already within both limits keep their size.
            if (height <= MaxHeight && width <= MaxWidth)
            {
                return new Size(width, height);
            }
            // Tries fitting to the width first: 200 by 50 in a 100 by 100 box scales by 0.5 to 100
            // by 25. If that leaves the height too large, it fits to the height instead, so 50 by
            // 200 becomes 25 by 100. Truncation to int can lose up to one pixel.
            float resizeFactor = (float)MaxWidth / (float)width;
            if (height * resizeFactor <= MaxHeight)
            {
                height = (int)(height * resizeFactor);
                return new Size(MaxWidth, height);
            }
            else
            {
                resizeFactor = (float)MaxHeight / (float)height;
                width = (int)(width * resizeFactor);
                return new Size(width, MaxHeight);
            }
        }

        #endregion

        #region Tables

        /// <summary>
        /// Create the table used for {tables} tag
        /// </summary>
        /// <param name="name">name of the table</param>
        /// <param name="text">text by rows and columns</param>
        /// <param name="columnSplitter">character/string that separates columns</param>
        /// <param name="rowSplitter">character/string that separates rows</param>
        /// <returns>Maximum column size</returns>
        public static int CreateTableFromText(RenderEngine engine, String name, String text, String[] columnSplitter, String[] rowSplitter)
        {
            DataTable dt = null;
            bool createNewTable = false;
            try
            {
                // The engine.Objects indexer may throw for an unknown name; that, or a stored
                // null, leads to a new table being registered under the name.
                dt = (DataTable)engine.Objects[name];
            }
            catch (Exception)
            {
                createNewTable = true;
            }
            if (createNewTable || dt == null)
            {
                dt = new DataTable(name);
                engine.Objects.Add(name, dt);
            }
            // Existing rows are cleared before the empty check, so empty text leaves an empty
            // table and returns 0.
            dt.Rows.Clear();
            if (String.IsNullOrEmpty(text)) { return 0; }
            int maxcolsize = 1;
            // Splitting keeps empty entries. "a|b\nc" split on "\n" and "|" gives two rows of
            // widths 2 and 1, and the method returns 2.
            String[] oRows = text.Split(rowSplitter, StringSplitOptions.None);
            ArrayList oAllRows = new ArrayList();
            foreach (String row in oRows)
            {
                String[] cols = row.Split(columnSplitter, StringSplitOptions.None);
                if (cols.Length > maxcolsize) { maxcolsize = cols.Length; }
                oAllRows.Add(cols);
            }
            // Col1 to Col64 are ensured on every call, typed as string with an empty default, so
            // layouts can bind to any of them. A row with more than 64 cells makes the assignment
            // below throw.
            for (int i = 1; i <= 64; i++)
            {
                String colname = "Col" + i.ToString();
                if (!dt.Columns.Contains(colname))
                {
                    DataColumn oColumn = dt.Columns.Add(colname, Type.GetType("System.String"));
                    oColumn.DefaultValue = "";

                }
            }
            foreach (String[] row in oAllRows)
            {
                DataRow oRow = dt.NewRow();
                for (int i = 1; i <= maxcolsize; i++)
                {
                    String colVal = "";
                    // Short rows are padded with empty strings up to the widest row.
                    if (i <= row.Length) { colVal = row[i - 1]; }
                    oRow["Col" + i.ToString()] = colVal;
                }
                dt.Rows.Add(oRow);
            }
            return maxcolsize;
        }

        #endregion

        #region GetCellValue
        public static String GetText(Object o)
        {
            // Only null and DBNull count as empty here, unlike IsEmpty, which also treats an empty
            // string as empty.
            if (IsEmptyObject(o)) { return "";}
            return Convert.ToString(o);
        }

        public static decimal GetNum(Object o)
        {
            if (IsEmptyObject(o)) { return new decimal(); }
            String val = Convert.ToString(o);
            decimal result = new decimal();
            // Parses with NumberStyles.Any under the current culture. Unparsable text yields 0,
            // because TryParse sets its out value to zero on failure.
            Decimal.TryParse(val, NumberStyles.Any, null, out result);
            return result;
        }

        public static DateTime GetDate(Object o)
        {
            // DateTime values pass straight through. Text is parsed under the current culture, and
            // a failed parse returns default(DateTime).
            if (o is DateTime) { return (DateTime)o; }
            DateTime result = new DateTime();
            if (IsEmptyObject(o)) { return result; }
            String val = Convert.ToString(o);
            DateTime.TryParse(val, out result); 
            return result;
        }
        #endregion

        public static string GetBaseDirectory()
        {
            return Global.BaseDirectory;
        }

        public static bool IsEmptyObject(object o)
        {
            if (o is DBNull) { return true; }
            if (o == null) { return true; }
            return false;
        }

        public static string GetColumnType(string path, RenderEngine e)
        {
            try
            {
                // Splits at the last dot, so "Orders.Lines.Qty" means table "Orders.Lines" and
                // column "Qty". A path without a dot, or with its only dot at the start, returns
                // "object".
                int lastDot = path.LastIndexOf('.');
                if (lastDot > 0)
                {
                    string tableName = path.Substring(0, lastDot);
                    string columnName = path.Substring(lastDot + 1, path.Length - lastDot - 1);
                    // The name may refer to a DataTable or to a DataRelation; for a relation, its
                    // child table is used.
                    object o = e.Objects[tableName];
                    DataTable dt = null;
                    if (o is DataTable)
                    { dt = (DataTable)o; }
                    else if (o is DataRelation)
                    { dt = ((DataRelation)o).ChildTable; }
                    if (dt != null)
                    {
                        if (dt.Columns.Contains(columnName))
                        {
                            // Returns the CLR type name, such as "String" or "Decimal". Unknown
                            // tables or columns return "", and so does any exception.
                            return dt.Columns[columnName].DataType.Name;
                        }
                    }
                    return "";
                }
                return "object";
            }
            catch (Exception)
            {
                return "";
            }


        }

        /// <summary>
        /// open object by SAP documnet type and key
        /// </summary>
        /// <param name="objType"></param>
        /// <param name="key"></param>
        public static void OpenObjectByLink(SAPbouiCOM.BoLinkedObject objType, String key)
        {
            // Passes the enum's numeric value, as text, to the general overload.
            OpenObjectByLink(((int)objType).ToString(), key);
        }

        /// <summary>
        /// open object by SAP documnet type and key
        /// </summary>
        /// <param name="objType"></param>
        /// <param name="key"></param>
        public static void OpenObjectByLink(Object oObjectType, Object oDocEntry)
        {
            try
            {
                String objecttype = Convert.ToString(oObjectType);
                String docEntry = Convert.ToString(oDocEntry);
                // Errors are written to the debug log at verbose level only; nothing is shown to
                // the user.
                Form.OpenFormByKey(objecttype, docEntry);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage("zenterel designer : Error in OpenObjectByLink : " + ex.Message, Debug.DebugLevel.VERBOSE);
            }
        }

        /// <summary>
        /// hyperlink for open object by SAP documnet type and key
        /// </summary>
        /// <param name="objType"></param>
        /// <param name="key"></param>
        public static String OpenObject(string objType, string id)
        {
            // Builds the "[OpenObject;<type>;<id>;]" command text. Values are inserted as given;
            // unlike OpenPrintDef, semicolons inside them are not masked.
            return "[OpenObject;" + objType + ";" + id + ";]";
        }

        /// <summary>
        /// hyperlink for open object by SAP documnet type and key
        /// </summary>
        /// <param name="objType"></param>
        /// <param name="key"></param>
        public static String OpenObject(SAPbouiCOM.BoLinkedObject objType, string id)
        {
            // Same text, with the enum's numeric value as the type.
            return "[OpenObject;" + ((int)objType).ToString() + ";" + id + ";]";
        }

        /// <summary>
        /// hyperlink to open B1 Screen and fill one parameter
        /// </summary>
        /// <param name="menuId">Form to open</param>
        /// <param name="itemToFill">Item to fill</param>
        /// <param name="value">value to set</param>
        public static String OpenForm(String menuId, String itemToFill, String value)
        {
            // OpenForm commands use fixed slots after the menu id: item 1, item 2, value 1, value
            // 2, an empty slot, then the OK button id. With one item, item 2 and value 2 stay
            // empty, as in "[OpenForm;M;I;;V;;]".
            return "[OpenForm;" + menuId + ";" + itemToFill + ";;" + value + ";;]";
        }

        /// <summary>
        /// hyperlink to open B1 Screen and fill one parameter
        /// </summary>
        /// <param name="menuId">Form to open</param>
        /// <param name="itemToFill">Item to fill</param>
        /// <param name="value">value to set</param>
        /// <param name="okButtonId">Do not open the screen instead of executefind 
        /// using the okbutton item to start query</param>
        public static String OpenForm(String menuId, String itemToFill, String value, String okButtonId)
        {
            // One item plus the OK button id in the last slot, as in "[OpenForm;M;I;;V;;;B]".
            return "[OpenForm;" + menuId + ";" + itemToFill + ";;" + value + ";;;" + okButtonId + "]";
        }

        /// <summary>
        /// hyperlink to open B1 Screen and fill one parameter
        /// </summary>
        /// <param name="menuId">Form to open</param>
        /// <param name="itemToFill1">First Item to fill</param>
        /// <param name="value1">First value to set</param>
        /// <param name="itemToFill2">Second Item to fill</param>
        /// <param name="value2">Second value to set</param>
        public static String OpenForm(String menuId, String itemToFill1, String value1, String itemToFill2, String value2)
        {
            // Items come before values in the text, even though the parameters alternate item and
            // value.
            return "[OpenForm;" + menuId + ";" + itemToFill1 + ";" + itemToFill2 + ";" + value1 + ";" + value2 + ";]";
        }

        /// <summary>
        /// hyperlink to open B1 Screen and fill two parameter
        /// </summary>
        /// <param name="menuId">Form to open</param>
        /// <param name="itemToFill1">First Item to fill</param>
        /// <param name="value1">First value to set</param>
        /// <param name="itemToFill2">Second Item to fill</param>
        /// <param name="value2">Second value to set</param>
        /// <param name="okButtonId">Do not open the screen instead of executefind 
        /// using the okbutton item to start query</param>
        public static String OpenForm(String menuId, String itemToFill1, String value1, String itemToFill2, String value2, String okButtonId)
        {
            return "[OpenForm;" + menuId + ";" + itemToFill1 + ";" + itemToFill2 + ";" + value1 + ";" + value2 + ";;" + okButtonId + "]";
        }

        /// <summary>
        /// Hyperlink to Open Print Definition 
        /// </summary>
        public static String OpenPrintDef(LayoutOpener.OpenLayoutModes mode, String formType, params String[] parameters)
        {
            String result = "[OpenPrintDef;" + mode.ToString() + ";" + formType + ";";
            foreach (String parameter in parameters)
            {
                // Semicolons inside parameters become "<@@>", so they cannot be taken for field
                // separators; a null parameter becomes empty.
                String parameterReplaced = (parameter ?? "").Replace(";", "<@@>");
                result += parameterReplaced + ";";
            }
            // Swaps the trailing ";" for "]". With no parameters, the ";" after formType is the
            // one replaced, giving "[OpenPrintDef;<mode>;<formType>]".
            result = result.Substring(0, result.Length - 1) + "]";
            return result;
        }

        /// <summary>
        /// Open a printout direct.
        /// </summary>
        /// <param name="printDefCode">Internal code of the Print Definition </param>
        public static String ExecutePrintDef(String printDefCode, LayoutOpener.OpenLayoutModes mode, params String[] parameters)
        {
            return ExecutePrintDef(printDefCode, LayoutOpener.PreviewFormActions.None, mode, parameters);
        }

        /// <summary>
        /// Open a printout direct.
        /// </summary>
        /// <param name="printDefCode">Internal code of the Print Definition </param>
        public static String ExecutePrintDef(String printDefCode, LayoutOpener.PreviewFormActions pva, LayoutOpener.OpenLayoutModes mode, params String[] parameters)
        {
            String result = "[ExecutePrintDef;" + printDefCode + ";" + mode.ToString() + ";";
            foreach (String parameter in parameters)
            {
                String parameterReplaced = (parameter ?? "").Replace(";", "<@@>");
                result += parameterReplaced + ";";
            }
            // A preview action travels as two extra trailing parameters; None adds nothing. Code
            // "C1", one parameter "p" and Close give
            // "[ExecutePrintDef;C1;<mode>;p;TALLANIX_PREVIEWFORMACTION;TALLANIX_CLOSE]".
            switch (pva)
            {
                case LayoutOpener.PreviewFormActions.Close:
                    result += "TALLANIX_PREVIEWFORMACTION;TALLANIX_CLOSE;";
                    break;
                case LayoutOpener.PreviewFormActions.Refresh:
                    result += "TALLANIX_PREVIEWFORMACTION;TALLANIX_REFRESH;";
                    break;
            }
            // Replaces the last ";" with "]", as in OpenPrintDef.
            result = result.Substring(0, result.Length - 1) + "]";
            return result;
        }

        /// <summary>
        /// Open a printout direct.
        /// </summary>
        /// <param name="printDefCode">Internal code or NameID of the Print Definition </param>
        public static String ExecutePrintDef(String printDefCode, Boolean useNameId, LayoutOpener.OpenLayoutModes mode, params String[] parameters)
        {
            if (useNameId)
            {
                try
                {
                    // Resolves the NameId to the internal Code. QueryData returns "" when no row
                    // matches, which makes this method return "", and returns an error text when
                    // the query fails, which is then used as the code.
                    printDefCode = QueryData("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + SqlEscape(printDefCode) + "'", true);
                }
                catch (Exception)
                {
                }
            }
            if (printDefCode != "")
            {
                return ExecutePrintDef(printDefCode, LayoutOpener.PreviewFormActions.None, mode, parameters);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Open a "Set" aka Layout
        /// </summary>
        /// <param name="layoutCode">Internal Code</param>
        public static String OpenLayout(String layoutCode, params String[] parameters)
        {
            return OpenLayout(layoutCode, LayoutOpener.PreviewFormActions.None, parameters);
        }

        /// <summary>
        /// Open a "Set" aka Layout
        /// </summary>
        /// <param name="layoutCode">Internal Code</param>
        public static String OpenLayout(String layoutCode, LayoutOpener.PreviewFormActions pva, params String[] parameters)
        {
            // Same layout as ExecutePrintDef without a mode field: layout code, masked parameters,
            // then the optional preview action pair.
            String result = "[OpenLayout;" + layoutCode + ";";
            foreach (String parameter in parameters)
            {
                String parameterReplaced = (parameter ?? "").Replace(";", "<@@>");
                result += parameterReplaced + ";";
            }
            switch (pva)
            {
                case LayoutOpener.PreviewFormActions.Close:
                    result += "TALLANIX_PREVIEWFORMACTION;TALLANIX_CLOSE;";
                    break;
                case LayoutOpener.PreviewFormActions.Refresh:
                    result += "TALLANIX_PREVIEWFORMACTION;TALLANIX_REFRESH;";
                    break;
            }
            result = result.Substring(0, result.Length - 1) + "]";
            return result;
        }

        public static String BookmarkText(String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }

            // Doubles forward and back slashes and turns "#" into "_", so "a/b#c" becomes
            // "a//b_c".
            return text.Replace("/", "//").Replace(@"\", @"\\").Replace('#', '_');
        }

        public static Boolean OpenMenuByParentAndName(string anyParentMenuUID, string name)
        {
            Boolean result = false;
            // Depth-first search below the given menu. A popup is searched recursively first; if
            // nothing matched there, the popup's own caption is tested like any other entry. The
            // first caption containing name, as a case-sensitive substring, is activated and the
            // search stops.
            foreach (KeyValuePair<String, MenuItem> mi in Menu.MainMenu.MenuItems[anyParentMenuUID].SubMenus.MenuItems)
            {
                if ((MenuItem.GetFromUID(mi.Key).Type == MenuItem.MenuType.mt_POPUP) && (OpenMenuByParentAndName(mi.Key, name)))
                {
                    result = true;
                    break;
                }
                else
                {
                    if (mi.Value.Value.Contains(name))
                    {
                        mi.Value.Activate();
                        return true;
                    }
                }
            }
            return result;
        }
        public static DataTable GetDataTable(RenderEngine engine, string b1datapath)
        {
            // Casts the engine object stored under the path; an object of another type throws
            // InvalidCastException.
            return ((DataTable)engine.Objects[b1datapath]);
        }

        public static string GetFormattedAddress(string cardCode)
        {
            // Defaults to the bill-to address with an empty address code.
            return GetFormattedAddress(cardCode, "", AddressType.BillTo);
        }

        /// <summary>
        /// Get formatted address string for printout
        /// </summary>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public static string GetFormattedAddress(string cardCode, string addressCode, AddressType adrType)
        {
            string adr = "";
            try
            {
                B1Connector b1c = B1Connector.GetB1Connector();
                // The card code is quote-escaped, and the address type is appended as a fixed 'B'
                // or 'S' condition. Only the first row the reader returns is formatted.
                string querysql = String.Format(QueryUtils.FormatQuery("SELECT T0.Address,T0.Street,T0.Block,T0.ZipCode,T0.City,T0.State,T0.County,T0.Country,T0.Gln,T0.GlblLocNum FROM [CRD1] T0 WHERE T0.[CardCode] = '{0}'"), SqlEscape(cardCode));
                querysql += adrType == AddressType.BillTo ? " AND T0.[AdresType] = 'B'" : " AND T0.[AdresType] = 'S'";

                using (DbDataReader oRec = b1c.ExecuteReader(querysql, true))

                if (oRec.Read())
                {
                    String[] addressLines = new string[6];
                    String s1, s2, s3, s4, s5, s6;
                    s1 = s2 = s3 = s4 = s5 = s6 = "";

                    // A street that is blank after trimming falls back to the Address field.
                    switch (oRec["Street"] == null ? 0 : 1)
                    {
                        case 0: //No street name (empty string or NULL value) > Take address line as street name
                            s1 = (String)oRec["Address"];
                            break;
                        case 1:
                            s1 = ((String)oRec["Street"]).Trim() == "" ? oRec["Address"].ToString() : (String)oRec["Street"];
                            break;
                        default:
                            break;
                    }
                    s2 = (String)oRec["Block"];
                    // The third line is the zip code, a space and the city, followed by the state
                    // in parentheses only when one is set: "<zip> <city> (<state>)".
                    s3 = (String)oRec["ZipCode"] + " " + (String)oRec["City"] + ((String)oRec["State"] == "" ? "" : " (" + (String)oRec["State"] + ")");
                    s4 = (String)oRec["Country"];
                    s5 = (String)oRec["County"];

                    // Gln is preferred over GlblLocNum; whichever is used gets the prefix "GLN:".
                    if ((String)oRec["Gln"] != "")
                    {
                        s6 = "GLN:" + (String)oRec["Gln"];
                    }
                    else if ((String)oRec["GlblLocNum"] != "")
                    {
                        s6 = "GLN:" + (string)oRec["GlblLocNum"];
                    }
                    else
                    {
                        s6 = "";
                    }

                    addressLines[0] = s1;
                    addressLines[1] = s2;
                    addressLines[2] = s3;
                    addressLines[3] = s4;
                    addressLines[4] = s5;
                    addressLines[5] = s6;

                    // Empty lines are left out, and each kept line ends with CRLF; the last CRLF
                    // is trimmed after the loop.
                    for (int i = 0; i < 6; i++)
                    {
                        if (!string.IsNullOrEmpty(addressLines[i]))
                        {
                            adr += addressLines[i] + "\r\n";
                        }
                    }
                   
                }
                if (adr.EndsWith("\r\n")) { adr = adr.Substring(0, adr.Length - 2); }
            }
            catch (Exception ex)
            {
                // Any error is logged and the empty string is returned, because the text is only
                // assembled after every field has been read.
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.Exception);
            }
            return adr;
        }

        /// <summary>
        /// generate EAN-Check
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int GetEANCheckDigit(string val)
        {
            Int32 total = 0;
            Int32 sLen = val.Length;
            // Weights alternate from the right: the last digit gets 3, the one before it 1, and so
            // on. The starting value of j arranges this for both even and odd lengths.
            Boolean j = sLen % 2 == 0;
            for (int i = 0; i < sLen; i++)
            {
                j = !j;
                Int32 num = Int32.Parse(val.Substring(i, 1));
                if (j)
                {
                    total += num * 3;
                }
                else
                {
                    total += num;
                }
            }
            // Rounds the weighted sum up to the next multiple of ten and returns the gap. For
            // "123": 1×3 + 2 + 3×3 = 14, rounded up to 20, so the digit is 6. A sum that is
            // already a multiple of ten gives 0, and a non-digit character makes Int32.Parse
            // throw.
            return (((total + 9) / 10) * 10) - total;
        }

        #region HyperLink Functions

        public delegate void HyperLinkEvent(String rawUrl, String url);
        /// <summary>
        /// Id and URLs of the link being run, handed to the worker thread through these fields.
        /// </summary>
        private static String hyperId = "";
        private static String hyperUrl = "";
        private static String hyperRawUrl = "";
        /// <summary>
        /// Custom link handlers by id; the four built-in command ids cannot be registered.
        /// </summary>
        private static Dictionary<String, HyperLinkEvent> hyperlinkMethods = new Dictionary<String, HyperLinkEvent>();

        /// <summary>
        /// Add a new Hyperlink 
        /// </summary>
        /// <param name="id">the text before the ":" in a "[...]" url </param>
        /// <param name="eventHandler">the delegate method to execute</param>
        public static void AddHyperLink(String id, HyperLinkEvent eventHandler)
        {
            // These four ids are refused with an exception. Any other id is added, and an id
            // already present has its handler overwritten.
            if (id == "OpenForm" || id == "OpenLayout" || id == "OpenPrintDef" || id == "OpenObject")
            {
                throw new Exception("OpenForm,OpenLayout,OpenPrintDef,OpenObject are reserved Id's!");
            }

            if (!hyperlinkMethods.ContainsKey(id))
            {
                hyperlinkMethods.Add(id, eventHandler);
            }
            else
            {
                hyperlinkMethods[id] = eventHandler;
            }
        }

        /// <summary>
        /// Execute HyperlinkEvent
        /// </summary>
        /// <param name="id"></param>
        public static void ExecuteHyperLink(String id, String rawUrl, String url)
        {
            if (hyperlinkMethods.ContainsKey(id))
            {
                // The values are stored before the thread starts, and StartHyperlinkMethod reads
                // them when it runs. The handler runs on a background single-threaded-apartment
                // thread, so this call returns at once and the thread does not keep the process
                // alive.
                hyperId = id;
                hyperUrl = url;
                hyperRawUrl = rawUrl;
                Thread t = new Thread(new ThreadStart(StartHyperlinkMethod));
                t.SetApartmentState(ApartmentState.STA);
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                // An unregistered id throws, so the caller learns about an unsupported command at
                // once.
                throw new Exception("Command " + id + " not supported!");
            }
        }
        private static void StartHyperlinkMethod()
        {
            hyperlinkMethods[hyperId].Invoke(hyperRawUrl, hyperUrl);
        }  
        #endregion

        #region Event Handling

        public delegate void AfterPrintOrPreviewEvent_Handler();
        /// <summary>
        /// Handlers for AfterPrintOrPreview. NotRSSAfterPrintOrPreview collects handlers whose
        /// target is not a ReportScriptBase, as found by the document-specific raiser, for
        /// ResetAfterPrintOrPreviewEvent to run later.
        /// </summary>
        private static AfterPrintOrPreviewEvent_Handler aporprv = null;
        public static ArrayList NotRSSAfterPrintOrPreview = new ArrayList();
        public static event AfterPrintOrPreviewEvent_Handler AfterPrintOrPreview
        {
            // Lock-free add: the combined delegate is stored only if the field still holds the
            // delegate it was built from. Otherwise another thread changed the field, and the loop
            // retries with the new value. Every event in this class uses the same pattern.
            add { AfterPrintOrPreviewEvent_Handler oldHandler; AfterPrintOrPreviewEvent_Handler newHandler; do { oldHandler = aporprv; newHandler = (AfterPrintOrPreviewEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterPrintOrPreviewEvent_Handler>(ref aporprv, newHandler, oldHandler)); }
            remove { AfterPrintOrPreviewEvent_Handler oldHandler; AfterPrintOrPreviewEvent_Handler newHandler; do { oldHandler = aporprv; newHandler = (AfterPrintOrPreviewEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterPrintOrPreviewEvent_Handler>(ref aporprv, newHandler, oldHandler)); }
        }

        public static void StartAfterPrintOrPreviewEvent()
        {
            try
            {
                if (aporprv != null)
                {
                    // All handlers run, then the list is cleared, so each subscription fires once.
                    // A throwing handler stops the rest and skips the clearing, and the error is
                    // shown in the status bar and written to the debug log.
                    aporprv.Invoke();
                    aporprv = null;
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in AfterPrintOrPreview Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public static void StartAfterPrintOrPreviewEvent(Document doc)
        {
            try
            {
                if (aporprv != null)
                {
                    ArrayList removeList = new ArrayList();
                    // Runs only handlers whose target is a ReportScriptBase working on this
                    // document, and unsubscribes them afterwards. Handlers with any other target
                    // are not run here; they are queued in NotRSSAfterPrintOrPreview and remain
                    // subscribed.
                    foreach (Delegate d in aporprv.GetInvocationList())
                    {
                        if (d.Target is ReportScriptBase)
                        {
                            ReportScriptBase rsb = (ReportScriptBase)d.Target;

                            if (rsb.Engine.ProductionDocument.Equals(doc))
                            {
                                d.DynamicInvoke();
                                removeList.Add(d);
                            }
                        }
                        else
                        {
                            NotRSSAfterPrintOrPreview.Add(d);
                        }
                    }
                    // Removal happens after the loop, which walks a snapshot of the invocation
                    // list; unsubscribing goes through the event's lock-free remove.
                    for (int i = 0; i < removeList.Count; i++)
                    {
                        AfterPrintOrPreview -= (AfterPrintOrPreviewEvent_Handler)removeList[i];
                    }
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in AfterPrintOrPreview Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public static void ResetAfterPrintOrPreviewEvent()
        {
            // Runs the queued handlers, then drops the queue and every remaining subscription.
            // There is no catch here, and DynamicInvoke wraps a handler's exception in
            // TargetInvocationException.
            foreach (Delegate d in NotRSSAfterPrintOrPreview)
            {
                d.DynamicInvoke();
            }
            NotRSSAfterPrintOrPreview = new ArrayList();
            aporprv = null;
        }

        public static void ResetAfterExportEvent()
        {
            // Drops all AfterExport subscriptions without running them.
            afterexp = null;
        }
        public static void ResetAfterMailOrFaxEvent()
        {
            // Drops all AfterMailOrFax subscriptions without running them.
            aftermof = null;
        }

        public delegate void AfterPrintEvent_Handler(Company company, Boolean sendToPrintDriver);
        private static AfterPrintEvent_Handler afterprt = null;
        public static event AfterPrintEvent_Handler AfterPrint
        {
            add { AfterPrintEvent_Handler oldHandler; AfterPrintEvent_Handler newHandler; do { oldHandler = afterprt; newHandler = (AfterPrintEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterPrintEvent_Handler>(ref afterprt, newHandler, oldHandler)); }
            remove { AfterPrintEvent_Handler oldHandler; AfterPrintEvent_Handler newHandler; do { oldHandler = afterprt; newHandler = (AfterPrintEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterPrintEvent_Handler>(ref afterprt, newHandler, oldHandler)); }
        }

        public static void StartAfterPrintEvent(Boolean sendToPrintDriver)
        {
            if (afterprt != null)
            {
                // Passes the connector's Company object and the print driver flag. Handlers stay
                // subscribed after the call, and no errors are caught here.
                afterprt.Invoke(B1Connector.GetB1Connector().Company, sendToPrintDriver);
            }
        }

        public static void ResetAfterPrintEvent()
        {
            afterprt=null;
        }    

        public delegate void AfterMailOrFaxEvent_Handler();
        private static AfterMailOrFaxEvent_Handler aftermof = null;
        public static event AfterMailOrFaxEvent_Handler AfterMailOrFax
        {
            add { AfterMailOrFaxEvent_Handler oldHandler; AfterMailOrFaxEvent_Handler newHandler; do { oldHandler = aftermof; newHandler = (AfterMailOrFaxEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterMailOrFaxEvent_Handler>(ref aftermof, newHandler, oldHandler)); }
            remove { AfterMailOrFaxEvent_Handler oldHandler; AfterMailOrFaxEvent_Handler newHandler; do { oldHandler = aftermof; newHandler = (AfterMailOrFaxEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterMailOrFaxEvent_Handler>(ref aftermof, newHandler, oldHandler)); }
        }
        public static void StartAfterMailOrFaxEvent()
        {
            try
            {
                if (aftermof != null)
                {
                    // Same fire-once behaviour as StartAfterPrintOrPreviewEvent: the list is
                    // cleared only after every handler has run without throwing.
                    aftermof.Invoke();
                    aftermof = null;
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in AfterMailOrFax Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public delegate void AfterExportEvent_Handler();
        private static AfterExportEvent_Handler afterexp = null;
        public static event AfterExportEvent_Handler AfterExport
        {
            add { AfterExportEvent_Handler oldHandler; AfterExportEvent_Handler newHandler; do { oldHandler = afterexp; newHandler = (AfterExportEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterExportEvent_Handler>(ref afterexp, newHandler, oldHandler)); }
            remove { AfterExportEvent_Handler oldHandler; AfterExportEvent_Handler newHandler; do { oldHandler = afterexp; newHandler = (AfterExportEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterExportEvent_Handler>(ref afterexp, newHandler, oldHandler)); }
        }
        public static void StartAfterExportEvent()
        {
            try
            {
                if (afterexp != null)
                {
                    // Same fire-once behaviour: the list is cleared after a successful invocation,
                    // and a thrown error is reported and leaves it in place.
                    afterexp.Invoke();
                    afterexp = null;
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in AfterExport Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public delegate void AfterFaxGeneratedEvent_Handler(FaxDefinition fd);
        private static AfterFaxGeneratedEvent_Handler afterfax = null;
        public static event AfterFaxGeneratedEvent_Handler AfterFaxGenerated
        {
            add { AfterFaxGeneratedEvent_Handler oldHandler; AfterFaxGeneratedEvent_Handler newHandler; do { oldHandler = afterfax; newHandler = (AfterFaxGeneratedEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterFaxGeneratedEvent_Handler>(ref afterfax, newHandler, oldHandler)); }
            remove { AfterFaxGeneratedEvent_Handler oldHandler; AfterFaxGeneratedEvent_Handler newHandler; do { oldHandler = afterfax; newHandler = (AfterFaxGeneratedEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<AfterFaxGeneratedEvent_Handler>(ref afterfax, newHandler, oldHandler)); }
        }

        public static void StartFaxGeneratedEvent(FaxDefinition fd)
        {
            // Handlers stay subscribed, and exceptions from them reach the caller.
            if (afterfax != null)
            {
                afterfax.Invoke(fd);
            }
        }

        public delegate void ArchiveEvent_Handler(ArchiveDefinition ad);
        private static ArchiveEvent_Handler archiveev = null;
        public static event ArchiveEvent_Handler ProcessArchive
        {
            add { ArchiveEvent_Handler oldHandler; ArchiveEvent_Handler newHandler; do { oldHandler = archiveev; newHandler = (ArchiveEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<ArchiveEvent_Handler>(ref archiveev, newHandler, oldHandler)); }
            remove { ArchiveEvent_Handler oldHandler; ArchiveEvent_Handler newHandler; do { oldHandler = archiveev; newHandler = (ArchiveEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<ArchiveEvent_Handler>(ref archiveev, newHandler, oldHandler)); }
        }
        public static void StartArchiveEvent(ArchiveDefinition ad)
        {
            try
            {
                if (archiveev != null)
                {
                    // Before invoking, a diagnostic text with both table counts and each handler's
                    // target is written to the debug log at Exception level. A failure while
                    // building that text replaces it with the error message. Handlers stay
                    // subscribed.
                    String m = "B1_Data Table Count : " + ad.B1_Data.Tables.Count + Environment.NewLine;
                    m += "LD_Data Table Count : " + ad.LD_Data.Tables.Count + Environment.NewLine;
                    try
                    {
                        foreach (Delegate del in archiveev.GetInvocationList())
                        {
                            if (del.Target != null)
                            {
                                m += del.Target.ToString() + Environment.NewLine;
                            }
                            else
                            {
                                m += "No Target defined (This seems to be a static class)";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m = ex.Message;
                    }
                    Debug.WriteMessage("zenterel designer : ProcessArchiveEvent : " + m, Debug.DebugLevel.Exception);
                    archiveev.Invoke(ad);
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in ArchiveEvent Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public delegate void BeforeArchiveEvent_Handler(ArchiveDefinition ad);
        private static BeforeArchiveEvent_Handler beforearchiveev = null;
        public static event BeforeArchiveEvent_Handler BeforeProcessArchive
        {
            add { BeforeArchiveEvent_Handler oldHandler; BeforeArchiveEvent_Handler newHandler; do { oldHandler = beforearchiveev; newHandler = (BeforeArchiveEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<BeforeArchiveEvent_Handler>(ref beforearchiveev, newHandler, oldHandler)); }
            remove { BeforeArchiveEvent_Handler oldHandler; BeforeArchiveEvent_Handler newHandler; do { oldHandler = beforearchiveev; newHandler = (BeforeArchiveEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<BeforeArchiveEvent_Handler>(ref beforearchiveev, newHandler, oldHandler)); }
        }
        public static void StartBeforeArchiveEvent(ArchiveDefinition ad)
        {
            try
            {
                if (beforearchiveev != null)
                {
                    // Same logging and invocation as StartArchiveEvent, for the handlers that run
                    // before archiving.
                    String m = "B1_Data Table Count : " + ad.B1_Data.Tables.Count + Environment.NewLine;
                    m += "LD_Data Table Count : " + ad.LD_Data.Tables.Count + Environment.NewLine;
                    try
                    {
                        foreach (Delegate del in beforearchiveev.GetInvocationList())
                        {
                            if (del.Target != null)
                            {
                                m += del.Target.ToString() + Environment.NewLine;
                            }
                            else
                            {
                                m += "No Target defined (This seems to be a static class)";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m = ex.Message;
                    }

                    Debug.WriteMessage("zenterel designer : BeforeProcessArchiveEvent : " + m, Debug.DebugLevel.Exception);
                    beforearchiveev.Invoke(ad);
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in BeforeArchiveEvent Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }

        public delegate void EndOfPrintOrderEvent_Handler();
        private static EndOfPrintOrderEvent_Handler eopoev = null;
        public static event EndOfPrintOrderEvent_Handler EndOfPrintOrder
        {
            add { EndOfPrintOrderEvent_Handler oldHandler; EndOfPrintOrderEvent_Handler newHandler; do { oldHandler = eopoev; newHandler = (EndOfPrintOrderEvent_Handler)Delegate.Combine(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<EndOfPrintOrderEvent_Handler>(ref eopoev, newHandler, oldHandler)); }
            remove { EndOfPrintOrderEvent_Handler oldHandler; EndOfPrintOrderEvent_Handler newHandler; do { oldHandler = eopoev; newHandler = (EndOfPrintOrderEvent_Handler)Delegate.Remove(oldHandler, value); }while (oldHandler != System.Threading.Interlocked.CompareExchange<EndOfPrintOrderEvent_Handler>(ref eopoev, newHandler, oldHandler)); }
        }
        public static void StartEndOfPrintOrderEvent()
        {
            try
            {
                if (eopoev != null)
                {
                    // Logs each handler's target, then runs all handlers; the subscriptions are
                    // kept for later print orders.
                    String m = "Delegate[]:";
                    try
                    {
                        foreach (Delegate del in eopoev.GetInvocationList())
                        {
                            if (del != null && del.Target != null)
                            {
                                m += del.Target.ToString() + Environment.NewLine;
                            }
                            else
                            {
                                m += "No Target defined (This seems to be a static class)";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m = ex.Message;
                    }

                    Debug.WriteMessage("zenterel designer : StartEndOfPrintOrderEvent : " + m, Debug.DebugLevel.Exception);
                    eopoev.Invoke();
                }
            }
            catch (Exception ex)
            {
                String msg = "zenterel designer : Error in EndOfPrintOrderEvent Msg : " + ex.Message;
                StatusBar.WriteError(msg);
                Debug.WriteMessage(msg, Debug.DebugLevel.Exception);
            }
        }
        #endregion
    }
}
