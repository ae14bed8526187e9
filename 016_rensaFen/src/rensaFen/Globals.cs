/*
 * Holds the add-on's process-wide state and the helper routines shared by its Business One forms,
 * printing, text import and installation code. Static fields are first filled at type
 * initialisation from the Business One connector, then by LDInit, GetConfigValues, SetUser and the
 * Refresh and Fill methods, and every other method reads them. Form helpers load form XML through
 * GetForm, fill combo boxes from SQL and center forms using the desktop size that SetDesktopData
 * stores. Query text passes through HandleHanaPart, TableReplaceWith and ReplaceParam before
 * GetData or GetMultiData run it, and VerifyParams resolves document keys into the same parameter
 * table. Three lookup tables (layout permissions, active layouts, user rights) are built on first
 * use and reused while their fields stay non-null.
 */
using System;
using System.Drawing.Printing;
using LayoutHelper;
using SAPbouiCOM;
using SAPbobsCOM;
using SwissAddonFramework.Utils;
using System.Collections;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Globalization;

using rensaFen.DI;
using Environment = System.Environment;

using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Data;
using GarteTo.Framework.Drawing;
using GarteTo.Reporting.Export;

using rensaFen.Reporting;

using rensaFen.Install;

namespace rensaFen
{
    /// <summary>
    /// Global Variables and Methods
    /// </summary>
    public class Globals
    {
        #region Variables

        /// <summary>
        /// Shared number format; the parameterless constructor gives culture-independent defaults,
        /// and nothing in this class changes them.
        /// </summary>
        public static NumberFormatInfo nfi = new NumberFormatInfo();
        public static string LDVersion = "4.61.21433";
        public static string dataFileVersion = "0.995";
        public static int neededUDOs = 9;
        
        /// <summary>
        /// When true, PrepareReport lays a translucent caption over every page through DemoMark; it
        /// starts false and no method here sets it.
        /// </summary>
        internal static bool isDemo = false;
        
        /// <summary>
        /// Gates LogProcess; while false, LogProcess returns without reading any process data.
        /// </summary>
        public static bool logProcess = false;

        public static int ParamHistoryMax = 10000;
        /// <summary>
        /// Looked up by unique ID "F_1" when the class is first touched, so the Business One
        /// connector must already be connected at that moment; a failure here surfaces as a
        /// TypeInitializationException on any later use of Globals. SetDesktopData reads the
        /// geometry of item "15" on this form.
        /// </summary>
        public static SAPbouiCOM.Form SAPB1StatusBarForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item("F_1");
        /// <summary>
        /// The three backing folder fields are normalised by their properties to end in a
        /// backslash; methods in this class read them directly, so they carry that backslash only
        /// when set through the property.
        /// </summary>
        private static string startFolder;
        private static string installFolder;
        private static string tempFolder;
        /// <summary>
        /// Opened by LDInit; GetData and GetMultiData write each executed query to it when
        /// Config.LogQuery is on and flush after every write. It stays null if LDInit could not
        /// create either file name.
        /// </summary>
        public static StreamWriter queryLogWriter;
        public static TemplateData tplData;
        public static TALLANIX.SemanticLayer.Categories Categories = new TALLANIX.SemanticLayer.Categories();
        public static string ScanPath = "";
        public static string defaultTimeOut = "300";
        public static ArrayList prnSaveObjects;
        /// <summary>
        /// Printed in the DemoMark caption after the words "demo version".
        /// </summary>
        public static double versiondb = 0;
        /// <summary>
        /// Set by SetResize from the client font height; 1 until SetResize has run.
        /// </summary>
        public static double ResizeFact = 1;
        public static bool isUnInstalling = false;
        public static bool versionChanged = false;
        /// <summary>
        /// Print definition resolvers used by the print-on-save and default printing paths
        /// elsewhere in the program; this class only declares them.
        /// </summary>
        public static PrintdefResolver prnSavePr;
        public static PrintdefResolver defPr;
        /// <summary>
        /// Volatile because it is read and reset across threads; GetForm-based popups and
        /// OpenPrnDefForm set it to null before the user picks a definition.
        /// </summary>
        public static volatile PrintDef selectedPrintDef;
        /// <summary>
        /// Maps a form UniqueID to a Hashtable of draft entry strings recorded by OpenPreviewDraft,
        /// one inner table per form.
        /// </summary>
        public static Hashtable DraftsToDelete = new Hashtable();
        /// <summary>
        /// Rebuilt from scratch by RefreshParameterTypes, mapping parameter key to its type code.
        /// </summary>
        public static Hashtable ParamTypes = new Hashtable();
        public static Hashtable PrintSources = new Hashtable();
        public static Hashtable PrintPapers = new Hashtable();
        public static Hashtable PrintDuplex = new Hashtable();

        /// <summary>
        /// These three values are read once at type initialisation and never refreshed;
        /// OpenPrnDefForm compares CompanyVersion with 680319 to decide whether the PDF print
        /// checkbox stays enabled.
        /// </summary>
        public static int CompanyVersion = SwissAddonFramework.B1Connector.GetB1Connector().Company.Version;
        public static string CompanyDBName = SwissAddonFramework.B1Connector.GetB1Connector().Company.CompanyDB;
        public static string CompanyLocalization = SwissAddonFramework.B1Connector.GetB1Connector().Application.Company.Localization;
        /// <summary>
        /// Set by IsExtensionFolderDefined and always ends with a backslash after that method has
        /// run.
        /// </summary>
        public static string ExtensionsPath = "";
        public static string TemplatesPath = "";
        public static string ExternalReportPath = "";

        /// <summary>
        /// Cache behind SupportedLangs; an empty string means it has not been built yet.
        /// </summary>
        private static string supportedLangs = "";
        /// <summary>
        /// Set by OpenPrintDefPopup to the list it shows, so other code can map a chosen matrix row
        /// back to its PrintDef.
        /// </summary>
        public static ArrayList printDefs;
        /// <summary>
        /// Rebuilt by FillComboPrinter; the printer combo stores each printer's index in this list,
        /// so those values only resolve against the list built in the same call.
        /// </summary>
        public static ArrayList printerList;
        /// <summary>
        /// Filled by LDInit with each ignored form type both as-is and with a leading "-", so both
        /// spellings of a form type match.
        /// </summary>
        public static Hashtable ignoredFormTypes = new Hashtable();
        /// <summary>
        /// Reset to an empty table by LDInit and created by DeleteAndUninstall when still null.
        /// </summary>
        public static Hashtable loadedLayouts = new Hashtable();
        /// <summary>
        /// Set by BackupData after a full backup succeeds, so later calls within the same session
        /// skip the export.
        /// </summary>
        public static bool layoutsBackuped = false;
        /// <summary>
        /// When it equals "Design", OpenPrintDefPopup shows the bNew button.
        /// </summary>
        public static string prnMode = "";
        public static bool skipLD = false;
        /// <summary>
        /// Set to true by OpenPrintDefPopup when the popup could not be built, so waiting code can
        /// tell that no selection will arrive.
        /// </summary>
        public static volatile bool abortPopup = false;
        public static string B1ReportDataXML = "";
        /// <summary>
        /// Culture code to description, listed in key order by FillComboFormat.
        /// </summary>
        public static SortedList SelectableCultures = new SortedList();
        public static string dunnWizardId = "";
        /// <summary>
        /// Set by SetUser; when true, CheckLayoutPerm and CheckUserRight allow everything
        /// regardless of their cached tables.
        /// </summary>
        public static bool IsSuperUser = false;

        /// <summary>
        /// Filled by SetUser from the user row whose code matches the logged-in Business One user.
        /// </summary>
        public static int UserId;
        public static string UserCode;
        public static string UserEmail;

        /// <summary>
        /// Volatile because OpenPreviewDraft reads it after waiting on a second thread; it holds
        /// the draft entry that the preview records for later deletion.
        /// </summary>
        public static volatile string FlagDraftEntry = "";

        public static SAPbouiCOM.BoEventTypes FlagDraftEventType;
        public static Hashtable PreviewDraftsToDelete = new Hashtable();

        public static string ExternalReportFolderName = "externalreport";
        public static string TemplatesFolderName = "templates";
        /// <summary>
        /// Lazily built lookup tables for CheckLayoutPerm, CheckLayoutActive and CheckUserRight;
        /// null means they are rebuilt on the next check.
        /// </summary>
        internal static Hashtable LayoutPerms = null;
        internal static Hashtable LayoutActiv = null;
        internal static Hashtable UserRight = null;
        public static bool isDraft = false;
        /// <summary>
        /// Volatile flags read across threads; OpenPrnDefForm clears PrintdefFormNeedsRefresh when
        /// it starts loading the form.
        /// </summary>
        public static volatile bool LayoutFormNeedsRefresh = true;
        public static volatile bool PrintdefFormNeedsRefresh = true;

        public static string lastSavedQueryId = "";

        /// <summary>
        /// Filled by FillMenuList: menuList holds popup menu IDs with their captions (ampersands
        /// removed), menuChildList holds string menus whose ID starts with "SWALD".
        /// </summary>
        public static SortedList menuList;
        public static SortedList menuChildList;

        /// <summary>
        /// Mutual-exclusion flags between ImportText and ExportText; each refuses to start while
        /// the other's flag is set and clears its own in a finally block.
        /// </summary>
        private static bool exportingText = false;
        private static bool importingText = false;

        #endregion

        #region Properties and Folders

        /// <summary>
        /// Normalises the assigned path to end with a backslash, e.g. "C:\Data" becomes "C:\Data\",
        /// so CheckStartFolders and IsExtensionFolderDefined can append relative folder names
        /// directly. The value must not be null, since EndsWith is called on it.
        /// </summary>
        public static string StartFolder
        {
            set
            {
                startFolder = value;
                if (!startFolder.EndsWith("\\"))
                    startFolder = startFolder + @"\";
            }
            get { return startFolder; }
        }

        /// <summary>
        /// Same trailing-backslash rule as StartFolder; GetForm builds the "xml\" form file and
        /// "ico\" icon paths from it.
        /// </summary>
        public static string InstallFolder
        {
            set
            {
                installFolder = value;
                if (!installFolder.EndsWith("\\"))
                    installFolder = installFolder + @"\";
            }
            get { return installFolder; }
        }

        /// <summary>
        /// Same trailing-backslash rule; backups, the query log and the failed menu XML dump are
        /// written below this folder.
        /// </summary>
        public static string TempFolder
        {
            set
            {
                tempFolder = value;
                if (!tempFolder.EndsWith("\\"))
                    tempFolder = tempFolder + @"\";
            }
            get { return tempFolder; }
        }

        /// <summary>
        /// Built lazily from the text entry "T0009000" of the multilingual text list: each language
        /// key of that entry is appended followed by ";", e.g. "3;8;". If the entry is missing the
        /// cache stays empty and the lookup is repeated on every call; key order follows Hashtable
        /// enumeration.
        /// </summary>
        public static string SupportedLangs
        {
            get
            {
                if (supportedLangs == "")
                {
                    // Loads the text table on first use, because the lookup below needs it
                    // populated.
                    if (Settings.MLTextList == null)
                        Settings.RefreshTextTable();

                    if (Settings.MLTextList.Contains("T0009000"))
                    {
                        Hashtable ht = (Hashtable)Settings.MLTextList["T0009000"];
                        foreach (string code in ht.Keys)
                            supportedLangs = supportedLangs + code + ";";
                    }
                }
                return supportedLangs;
            }
        }

        /// <summary>
        /// Copies the Business One desktop size and position into ProgressForm, which CenterForm
        /// later reads, so this must run before forms are centered. The date box is measured from
        /// the bottom of the status bar form: with form height 30 and item top 5 the stored top is
        /// 25.
        /// </summary>
        public static void SetDesktopData()
        {
            LayoutHelper.View.ProgressForm.DesktopTop = SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Top;
            LayoutHelper.View.ProgressForm.DesktopLeft = SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Left;
            LayoutHelper.View.ProgressForm.DesktopWidth = SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Width;
            LayoutHelper.View.ProgressForm.DesktopHeight = SwissAddonFramework.B1Connector.GetB1Connector().Application.Desktop.Height;

            LayoutHelper.View.ProgressForm.DateBoxLeft = SAPB1StatusBarForm.Left + SAPB1StatusBarForm.Items.Item("15").Left;
            LayoutHelper.View.ProgressForm.DateBoxWidth = SAPB1StatusBarForm.Items.Item("15").Width;
            LayoutHelper.View.ProgressForm.DateBoxTop = SAPB1StatusBarForm.Height - SAPB1StatusBarForm.Items.Item("15").Top;
        }

        /// <summary>
        /// Returns true when dllVersion is newer, comparing the dot-separated parts as integers so
        /// "4.9" is older than "4.10". The first two parts must exist and be integers or the parse
        /// throws out of the method. The third part decides only when both have one: equal gives
        /// false. When either lacks a third part, the caught exception leads to true; for example
        /// "0.995" against "0.995" returns true, while "4.61.21433" against "4.61.21433" returns
        /// false.
        /// </summary>
        public static bool VersionCompare(string dllVersion, string dbVersion)
        {
            string[] dll = dllVersion.Split('.');
            string[] db = dbVersion.Split('.');

            if (int.Parse(dll[0]) > int.Parse(db[0]))
                return true;
            if (int.Parse(dll[0]) < int.Parse(db[0]))
                return false;

            if (int.Parse(dll[1]) > int.Parse(db[1]))
                return true;
            if (int.Parse(dll[1]) < int.Parse(db[1]))
                return false;

            try
            {
                if (int.Parse(dll[2]) > int.Parse(db[2]))
                    return true;
                if (int.Parse(dll[2]) < int.Parse(db[2]))
                    return false;

                return false;
            }
            catch (Exception) { }

            return true;
        }

        /// <summary>
        /// Looks up the print definition code and the subscription code that share the given
        /// U_NameId, then deletes the subscription's parameter rows and the print definition's card
        /// and order rows before its header row. Any error is only logged, and deletes that already
        /// ran are not undone.
        /// </summary>
        public static void DeleteSubscriptionPrintDef(string subscriptionNameId)
        {
            try
            {
                // ExecuteScalar results are cast to string; a missing row yields null, and
                // SqlEscape passes null through, so the later WHERE clauses compare against an
                // empty literal.
                string prnDefCode    = (string)SwissAddonFramework.Utils.SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT [Code] FROM [@TALLANIX_PRNDEF] WHERE [U_NameId] = '" + SqlEscape(subscriptionNameId) + "'"));
                string subscrParamId = (string)SwissAddonFramework.Utils.SQL.ExecuteScalar(Hana.ConvertSqlQuery2HanaQuery("SELECT [Code] FROM [@TALLANIX_SUBSCR2] WHERE [U_NameId] = '" + SqlEscape(subscriptionNameId) + "'"));

                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_SUBSCRPARAM2] WHERE [Code] = '" + SqlEscape(subscrParamId) + "'", true);

                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PRNDEFCARD] WHERE [Code] = '" + SqlEscape(prnDefCode) + "'", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PRNDEFORD] WHERE [Code] = '" + SqlEscape(prnDefCode) + "'", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PRNDEF] WHERE [Code] = '" + SqlEscape(prnDefCode) + "'", true);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error deleting Printdef " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Deletes every child row of a layout and then the layout itself. The child deletes select
        /// their codes through a subquery on the layout table, so they must run while the layout
        /// row still exists; deleting the header first would leave them matching nothing. Errors
        /// are logged and the remaining statements are skipped.
        /// </summary>
        public static void DeleteLayout(string code)
        {
            try
            {
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTPRINT] WHERE [Code] IN (SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTPARAM]  WHERE [Code] IN (SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTSRC] WHERE [Code] IN (SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTBLOB] WHERE [Code] IN (SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] IN (SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                // Parameter history is keyed by U_LayoutId instead of Code, so it is deleted by
                // direct comparison without the subquery.
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_PARAMHISTORY] WHERE [U_LayoutId] = '" + SqlEscape(code) + "'", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUT] T0 WHERE T0.[Code] = '" + SqlEscape(code) + "'", true);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error deleting Layout " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Removes only the permission, printer and menu rows of a layout, using the same subquery
        /// on the layout table; the layout row and its other child rows stay in place.
        /// </summary>
        public static void DeleteLayoutUsersAndPrinters(string code)
        {
            try
            {
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTPERMS] WHERE [Code] IN ( SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTPRINT] WHERE [Code] IN ( SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTMENU] WHERE [Code] IN ( SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
                QueryUtils.ExecuteNonQuery("DELETE FROM [@TALLANIX_LAYOUTMENU_S] WHERE [Code] IN ( SELECT T1.[Code] FROM [@TALLANIX_LAYOUT] T1 WHERE T1.[Code] = '" + SqlEscape(code) + "')", true);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error deleting Layout " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Builds a Business One form from "&lt;InstallFolder&gt;xml\&lt;objCode&gt;.xml" and
        /// returns it, or null after showing a message box. The objCode is used as form type,
        /// unique ID and, except for the print definition popup, as object type. The form height is
        /// then taken from the "bScale" item, so every form loaded here needs that item.
        /// </summary>
        public static SAPbouiCOM.Form GetForm(string objCode)
        {
            SAPbouiCOM.Application SAPB1Application = SwissAddonFramework.B1Connector.GetB1Connector().Application;
            SAPbouiCOM.FormCreationParams SAPB1Forms;
            SAPbouiCOM.Form oForm;
            XmlDocument doc;
            XmlNode node;

            try
            {
                SAPB1Forms = (SAPbouiCOM.FormCreationParams)SAPB1Application.CreateObject(BoCreatableObjectType.cot_FormCreationParams);

                // An already open form with the same UniqueID is closed first, because AddEx would
                // otherwise fail on the duplicate ID.
                foreach (SAPbouiCOM.Form f in SAPB1Application.Forms)
                {
                    if (f.UniqueID == objCode)
                    {
                        f.Close();
                        break;
                    }
                }

                doc = new XmlDocument();
                // GetXML turns any read failure into a LayoutException, which the generic catch
                // below reports and answers with null.
                doc.LoadXml(GetXML(installFolder + "xml\\" + objCode + ".xml"));

                //translate
                SwissAddonFramework.Language.LanguageManager.TranslateXml("TALLANIX", doc);

                node = SwissAddonFramework.Utils.UIScaling.ResizeForm(doc);
                SAPB1Forms.XmlData = node.OuterXml;
                SAPB1Forms.XmlData = SAPB1Forms.XmlData.Replace("@@ChooseIconPath", InstallFolder + "ico\\CHOOSE_ICON.bmp");

                SAPB1Forms.FormType = objCode;
                SAPB1Forms.UniqueID = objCode;

                // The print definition popup is created without an ObjectType; every other form
                // code is bound as its own object type.
                if (objCode != "TALLANIX_PRNDEFPOP")
                    SAPB1Forms.ObjectType = objCode;

                oForm = SAPB1Application.Forms.AddEx(SAPB1Forms);

                SAPbouiCOM.Item bsItem;

                // The form is cut to end 5 pixels below the "bScale" item, e.g. item top 400 and
                // height 20 give a form height of 425, and the client height is set to the same
                // value.
                bsItem = oForm.Items.Item("bScale");
                oForm.Height = bsItem.Top + bsItem.Height + 5;
                oForm.ClientHeight = oForm.Height;


                return oForm;
            }
            catch (COMException ex)
            {
                // COM error -10 returns null silently; every other COM error is shown first.
                if (ex.ErrorCode != -10) // Duplicate ID
                    SAPB1Application.MessageBox("Get form (COM): " + ex.Message, 1, "&OK", "", "");
                return null;
            }
            catch (Exception ex)
            {
                SAPB1Application.MessageBox("Get form: " + ex.Message, 1, "&OK", "", "");
                return null;
            }
        }

        /// <summary>
        /// Multiplies every width, height, top and left attribute by factor and truncates toward
        /// zero, e.g. 105 * 1.2 gives 126. An XPath starting with "//" searches the whole owner
        /// document, not only the passed node. Each attribute value must parse as an integer or the
        /// call throws.
        /// </summary>
        public static XmlNode ResizeForm(XmlNode xmlNode, double factor)
        {
            foreach (XmlNode node in xmlNode.SelectNodes("//@width"))
            {
                node.Value = ((int)((int.Parse(node.Value) * factor))).ToString();
            }

            foreach (XmlNode node in xmlNode.SelectNodes("//@height"))
            {
                node.Value = ((int)((int.Parse(node.Value) * factor))).ToString();
            }

            foreach (XmlNode node in xmlNode.SelectNodes("//@top"))
            {
                node.Value = ((int)((int.Parse(node.Value) * factor))).ToString();
            }

            foreach (XmlNode node in xmlNode.SelectNodes("//@left"))
            {
                node.Value = ((int)((int.Parse(node.Value) * factor))).ToString();
            }

            return xmlNode;
        }

        /// <summary>
        /// Returns the whole file as text; any failure, not only a missing file, is reported as a
        /// LayoutException with a "not found" message.
        /// </summary>
        public static string GetXML(string filePath)
        {
            StreamReader reader;
            string xmlStr;

            try
            {
                reader = File.OpenText(filePath);
                xmlStr = reader.ReadToEnd();
                return xmlStr;
            }
            catch
            {
                throw new LayoutException("File " + filePath + " not found");
            }
        }

        /// <summary>
        /// Opens the main settings form, creating the single settings row on first use, then loads
        /// it through find mode and fills the user, layout and alert combos. Returns early when
        /// GetForm fails, because every later step needs the form.
        /// </summary>
        public static void OpenConfigForm()
        {
            DbDataReader reader;
            bool langIsSet;
            bool firstTime;

            ModalForms.configForm = Globals.GetForm("TALLANIX_MAIN");

            if (ModalForms.configForm == null)
                return;

            SAPbobsCOM.Company oCompany = SwissAddonFramework.B1Connector.GetB1Connector().Company;

            langIsSet = false;
            firstTime = false;

            reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(QueryUtils.FormatQuery("SELECT [U_Lang] FROM [@TALLANIX_MAIN]"));
            try
            {
                // langIsSet only records whether any row has a language; the first-time decision
                // below depends on HasRows.
                while (reader.Read())
                {
                    if (reader[0].ToString() != "")
                        langIsSet = true;
                }

                // HasRows stays true after rows were read, so this branch runs only when the
                // settings table is empty; it inserts one row with the default language code and
                // lets cLangId be edited.
                if (!langIsSet && !reader.HasRows)
                {
                    firstTime = true;
                    rensaFen.DI.UserTable main2Tbl = new rensaFen.DI.UserTable("TALLANIX_MAIN");
                    string langID = ((int)oCompany.language).ToString();
                    main2Tbl.addDataDML("U_Lang", "N'" + SqlEscape(Settings.DefaultLangCode) + "'");
                    main2Tbl.addRowDML();
                }
            }
            finally
            {
                if (reader != null) reader.Dispose();
            }

            try
            {
                reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(QueryUtils.FormatQuery("SELECT [Code] FROM [@TALLANIX_MAIN]"));
                try
                {
                    // Each code found is loaded by switching to find mode, writing the code into
                    // the temporarily visible txtCode field and clicking item "1"; with a single
                    // settings row this loads exactly that row. Errors here are swallowed so the
                    // form still opens.
                    while (reader.Read())
                    {
                        string code = reader["Code"].ToString();
                        ModalForms.configForm.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
                        ModalForms.configForm.Items.Item("txtCode").Visible = true;
                        ((SAPbouiCOM.EditText)ModalForms.configForm.Items.Item("txtCode").Specific).Value = code;
                        ModalForms.configForm.Items.Item("1").Click();
                        ModalForms.configForm.Items.Item("txtCode").Visible = false;
                    }
                }
                finally
                {
                    if (reader != null) reader.Dispose();
                }
            }
            catch (Exception) { }

            // The SQL user, password and trusted-connection fields are enabled unconditionally
            // after the record is loaded.
            ModalForms.configForm.Items.Item("tSqlUser").Enabled = true;
            ModalForms.configForm.Items.Item("tSqlPw").Enabled = true;
            ModalForms.configForm.Items.Item("cTrusted").Enabled = true;

            if (firstTime)
            {
                ModalForms.configForm.Items.Item("cLangId").Enabled = true;
            }


            // The user and layout lists go into columns of the StartLay matrix and the user and
            // alert lists into the BatchPrn matrix; FillCombo adds a blank first entry to each.
            string sql = "SELECT [USER_CODE], [USER_CODE] FROM [OUSR] WHERE [GROUPS]<>99 ";
            FillCombo(ModalForms.configForm.UniqueID, "StartLay", "cUserId", sql);

            sql = "SELECT [Code],LEFT([Name],30) FROM [@TALLANIX_LAYOUT] ORDER BY [Name]";
            FillCombo(ModalForms.configForm.UniqueID, "StartLay", "cLayout", sql);


            sql = "SELECT [USER_CODE], [USER_CODE] FROM [OUSR] WHERE [GROUPS]<>99";
            FillCombo(ModalForms.configForm.UniqueID, "BatchPrn", "cUserId", sql);

            sql = "SELECT [Code],LEFT([Name],30) FROM [OALT] WHERE [Code] > 0 ORDER BY [Name] ";
            FillCombo(ModalForms.configForm.UniqueID, "BatchPrn", "cAlertId", sql);

            CenterForm(ModalForms.configForm);
            ModalForms.configForm.Items.Item("pGeneral").Click();
        }

        /// <summary>
        /// Shows the print definition chooser for the given list and stores the list in
        /// Globals.printDefs. The tracer string records the last step that completed and is
        /// appended to the error log, so a failure can be placed without a debugger. On any error
        /// the form is closed and abortPopup is set.
        /// </summary>
        public static void OpenPrintDefPopup(ArrayList printDefs)
        {
            SAPbouiCOM.Form oForm = null;

            string tracer = "";
            try
            {
                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Opening PrintPopup");
                Globals.printDefs = printDefs;
                tracer += " before getform";
                oForm = GetForm("TALLANIX_PRNDEFPOP");

                tracer += " after getform";
                if (prnMode == "Design")
                    oForm.Items.Item("bNew").Visible = true;

                tracer += " after bNew Visible";
                selectedPrintDef = null;

                tracer += " before CenterForm";
                CenterForm(oForm);

                tracer += " after CenterForm";
                SAPbouiCOM.Matrix mtx = (SAPbouiCOM.Matrix)oForm.Items.Item("mtx").Specific;
                tracer += " after getting mtx refernce";
                mtx.Clear();
                tracer += " after mtx clear";
                int i = 1;
                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Printdef Count " + printDefs.Count.ToString());
                // Each row shows the definition name, followed by the card code in parentheses
                // when one is set, e.g. "Invoice(C100)"; the name goes into the dsName user data
                // source before AddRow, and the code is written into the new row's tCode cell
                // afterwards.
                foreach (PrintDef pDef in printDefs)
                {
                    tracer += " before setting datasources";
                    String text2 = pDef.name;

                    if (!string.IsNullOrEmpty(pDef.cardCode))
                        text2 = text2 + "(" + pDef.cardCode + ")";

                    oForm.DataSources.UserDataSources.Item("dsName").ValueEx = text2;
                    tracer += " after setting datasources";
                    mtx.AddRow(1, i);
                    tracer += " after AddRow";
                    ((SAPbouiCOM.EditText)((SAPbouiCOM.Column)mtx.Columns.Item("tCode")).Cells.Item(i).Specific).Value = pDef.code;
                    tracer += " after set tCode";
                    i++;
                }

                ((SAPbouiCOM.Column)mtx.Columns.Item("tLineId")).Cells.Item(1).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                tracer += " after set tLineId";
            }
            catch (Exception ex1)
            {
                if (oForm != null)
                {
                    oForm.Close();
                    oForm = null;
                }
                abortPopup = true;
                string msg = "zenterel Designer : Error openning PrintDef Chooser" + ex1.Message + " Tracer : " + tracer;
                SwissAddonFramework.Messaging.Debug.WriteMessage(msg, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
            SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Finished Opening PrintPopup");
        }

        /// <summary>
        /// Warns the user when Business One itself prints on add for this object type. The empty
        /// check comes first because objectId is appended unquoted, and an empty value would leave
        /// "[ObjType]=" without an operand.
        /// </summary>
        public static void CheckB1PrintSettings(string objectId)
        {
            if (objectId == "")
                return;

            string sql = "SELECT [PrintOnAdd] FROM [ADP1] WHERE  [PrintOnAdd]='Y' AND [ObjType]=" + objectId;
            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                if (reader.Read())
                {
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer : " + SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "Print on Save is defined for this Objecttype in Business One!"), "OK");
                }
            }
        }

        /// <summary>
        /// Opens the subscription form, loads subscriptionId through find mode when one is given,
        /// and switches to add mode when a layout code is passed. Freezing while loading keeps the
        /// form from redrawing at each step. The form is then wrapped in a SubscriptionForm built
        /// with the layout code; no reference to the wrapper is kept here.
        /// </summary>
        public static void OpenSubscriptionForm(string subscriptionId, string layoutCode)
        {
            try
            {
                SAPbouiCOM.Form oForm = Globals.GetForm("TALLANIX_SUBSCR2");
                if (oForm == null)
                    return;

                oForm.Freeze(true);
                try
                {
                    if (subscriptionId != "")
                    {
                        oForm.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
                        oForm.Items.Item("txtCode").Visible = true;
                        ((SAPbouiCOM.EditText)oForm.Items.Item("txtCode").Specific).Value = subscriptionId;
                        oForm.Items.Item("1").Click();
                        oForm.Items.Item("txtCode").Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    SwissAddonFramework.Messaging.Debug.WriteMessage(ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("System Error Filling Comboboxes: " + ex.Message, 1, "OK", "Cancel", "");
                }

                CenterForm(oForm);
                oForm.Items.Item("pTrigger").Click();

                if (!string.IsNullOrEmpty(layoutCode))
                    oForm.Mode = SAPbouiCOM.BoFormMode.fm_ADD_MODE;


                oForm.Freeze(false);

                SwissAddonFramework.UI.Components.Form subscrpitionForm = SwissAddonFramework.UI.Components.Form.GetFormFromUID(oForm.UniqueID);

                new TALLANIX.View.SubscriptionForm(subscrpitionForm, layoutCode);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error Open Subscriptionform: " + ex.Message, 1, "OK", "Cancel", "");
                SwissAddonFramework.Messaging.Debug.WriteMessage(ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Opens the print definition form, warns about Business One print-on-add for the
        /// definition's object type, fills its combos from named query categories and loads the
        /// given code. A non-empty code is loaded through find mode with txtCode enabled only
        /// during the search. The finally block unfreezes the form on every path, including the
        /// early return after a combo failure.
        /// </summary>
        public static void OpenPrnDefForm(string code)
        {
            SwissAddonFramework.Messaging.StatusBar.WriteWarning(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "OpenPrintdefinition"));
            SAPbouiCOM.Form oForm = null;
            try
            {
                PrintdefFormNeedsRefresh = false;
                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Opening PrnDef Code : " + code);


                string sql = "SELECT T1.[U_ObjectId],T0.[U_FormType] FROM [@TALLANIX_PRNDEF] T0 INNER JOIN " +
                " [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] WHERE T0.[Code] ='" + SqlEscape(code) + "'";
                // A code joins to at most the form types it references; each object ID found
                // triggers the print-on-add warning.
                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    while (reader.Read())
                    {
                        string objectId = reader["U_ObjectId"].ToString();
                        string formTypeNr = reader["U_FormType"].ToString();
                        CheckB1PrintSettings(objectId);
                    }
                }
                selectedPrintDef = null;
                oForm = GetForm("TALLANIX_PRNDEF");
                if (oForm == null)
                    return;

                oForm.Freeze(true);

                try
                {
                    // Copy-count and language queries are taken from the query categories named in
                    // the WHERE clause; if a category is missing or renamed the combos fail, the
                    // user is told, and the method returns.
                    sql = "SELECT [IntrnalKey],LEFT(REPLACE([QName],'TALLANIX_',''),50)  FROM [OUQR] " +
                    "INNER JOIN [OQCN] ON [OUQR].[QCategory] = [OQCN].[CategoryId] " +
                    "WHERE [CatName] = 'TALLANIX_Copy' ORDER BY LEFT(REPLACE([QName],'TALLANIX_',''),30) ";
                    FillCombo(oForm.UniqueID, "PrnOrd", "cCountSQL", sql);
                    FillCombo(oForm.UniqueID, "PrnOrd", "cCountMSQL", sql);

                    sql = "SELECT [IntrnalKey],LEFT(REPLACE([QName],'TALLANIX_',''),50)  FROM [OUQR] " +
                    "INNER JOIN [OQCN] ON [OUQR].[QCategory] = [OQCN].[CategoryId] " +
                    "WHERE [CatName]='TALLANIX_Language' ORDER BY LEFT(REPLACE([QName],'TALLANIX_',''),30) ";
                    FillCombo(oForm.UniqueID, "", "cLangCode", sql);
                    FillCombo(oForm.UniqueID, "PrnOrd", "cLangCode", sql);

                    // Form type entries show "<form type>:<name>" cut to 50 characters and leave
                    // out form type 191.
                    sql = "SELECT [Code], LEFT([U_FormType] /**/+ ':' /**/+ [Name] ,50) FROM [@TALLANIX_FORMTYPE] WHERE [U_FormType] <> '191' ORDER BY LEFT([U_FormType] /**/+ ':' /**/+ [Name] ,50)";
                    FillCombo(oForm.UniqueID, "", "cFType", sql);

                    sql = "SELECT [IntrnalKey],LEFT([CatName] /**/+ ':' /**/+ [QName],50)  FROM [OUQR] " +
                    "INNER JOIN [OQCN] ON [OUQR].[QCategory] = [OQCN].[CategoryId] " +
                    "WHERE [QCategory]>0 ORDER BY LEFT([CatName] /**/+ ':' /**/+ [QName],50)  ";
                    FillCombo(oForm.UniqueID, "", "cGrdQryId", sql);
                    FillComboLayout(oForm.UniqueID, "");
                }
                catch (Exception)
                {
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error Prefilling Comboboxes. Make sure the needed Query Categories exists and their name aren't changed", 1, "&OK", "", "");
                    return;
                }

                if (code != "")
                {
                    oForm.Freeze(true);
                    oForm.Mode = SAPbouiCOM.BoFormMode.fm_FIND_MODE;
                    oForm.Items.Item("txtCode").Enabled = true;
                    ((SAPbouiCOM.EditText)oForm.Items.Item("txtCode").Specific).Value = code;
                    oForm.Items.Item("1").Click();
                    oForm.Items.Item("txtCode").Enabled = false;
                    oForm.Freeze(false);
                }
                else if (LinkFields.cardCode == "")
                {
                    try { selectedPrintDef = null; }
                    catch (Exception) { }
                }

                if (CompanyVersion < 680319)
                    oForm.Items.Item("cPrnPDF").Enabled = false;

                // Item "Doc" is clicked so the same pane is shown each time the form opens.
                oForm.Items.Item("Doc").Click();


                CenterForm(oForm);

                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Finished opening PrnDef Code : " + code);


            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
            finally
            {
                if (oForm != null)
                    oForm.Freeze(false);
            }
        }

        /// <summary>
        /// Tries one data backup (errors ignored), then removes template records and runs the
        /// uninstall step, repeating while it fails and the user answers Retry. Any answer other
        /// than button 1 leaves the loop with the uninstall incomplete.
        /// </summary>
        public static void DeleteAndUninstall()
        {
            try
            {
                if (loadedLayouts == null)
                    loadedLayouts = new Hashtable();
                BackupData();
            }
            catch (Exception) { }
            

            string res = "FirstPass";
            while (res != "")
            {
                try
                {
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("Uninstalling....", BoMessageTime.bmt_Short, false);
                    Install.MainClass.DeleteTemplateRecords(true);
                    Install.MainClass.Uninstall1();
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("Deinstallation completed. Please restart.", BoMessageTime.bmt_Long, false);
                    res = "";
                }
                catch (Exception ex)
                {
                    SwissAddonFramework.Messaging.Debug.WLine("zenterel designer : Error Uninstalling : " + ex.Message);
                    res = ex.Message;
                    if (SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error Uninstalling: " + ex.Message, 1, "Retry", "Cancel", "") != 1)
                        break;
                }
            }
        }

        /// <summary>
        /// Loads text entries from an XML file or string into the text user table and its Business
        /// One multilingual translations. Existing main texts are overwritten only when isImport is
        /// true; translations are added when missing and overwritten only on import. The method
        /// refuses to start while ExportText runs, and always refreshes the text table at the end.
        /// </summary>
        public static void ImportText(string path, string mainLang, bool isImport, string xmlString)
        {
            // Files named "cor_txt_meta" are always treated as an import when the AutoMeta setting
            // is "Y", so their texts overwrite existing ones.
            if (LayoutHelper.LD.QueryData("SELECT [U_AutoMeta] FROM [@TALLANIX_MAIN]", true) == "Y" && System.IO.Path.GetFileNameWithoutExtension(path).ToLower() == "cor_txt_meta")
                isImport = true;

            SwissAddonFramework.Messaging.StatusBar.WriteWarning("zenterel designer : Installing Texts. Please wait...");

            if (exportingText)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer : Text export still running...Please try again later.", "Ok");
                return;
            }

            importingText = true;
            try
            {

                SAPbobsCOM.Company oCompany = SwissAddonFramework.B1Connector.GetB1Connector().Company;

                XmlDocument doc = new XmlDocument();
                string msg;

                // A parse failure is reported but not rethrown; the empty document then yields no
                // entries and the method still finishes normally.
                try
                {
                    if (xmlString != "")
                        doc.LoadXml(xmlString);
                    else
                        doc.Load(path);
                }
                catch (Exception ex)
                {
                    msg = "Error in " + path + " : " + ex.Message;
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show(msg, "Ok");
                    SwissAddonFramework.Messaging.Debug.WriteMessage(msg, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                }

                // Expected shape: <text><textentry code="..."><lang id="short name"
                // text="..."/></textentry></text>, the same shape ExportText writes.
                XmlNodeList xEntrys = doc.SelectNodes("text/textentry");
                rensaFen.DI.UserTable oTable = new rensaFen.DI.UserTable(Install.MainClass.prefix + "TEXT");

                int result;

                Hashtable htLangId = new Hashtable();

                // Maps each Business One language short name to its numeric language code; the
                // first code seen for a short name wins.
                string sql = "SELECT [Code],[ShortName] FROM [OLNG]";

                using (DbDataReader dr = QueryUtils.ExecuteQueries(sql, true, 0, true))
                {
                    while (dr.Read())
                    {
                        string shortName = dr["ShortName"].ToString();
                        if (!htLangId.Contains(shortName))
                            htLangId.Add(shortName, dr["Code"].ToString());
                    }
                }

                // Remembers short names already found missing so the warning is logged only once
                // per import, and later lang nodes with that name are skipped at once.
                Hashtable htLang = new Hashtable();

                foreach (XmlNode node in xEntrys)
                {

                    SAPbobsCOM.MultiLanguageTranslations oMLTranslation = (MultiLanguageTranslations)oCompany.GetBusinessObject(BoObjectTypes.oMultiLanguageTranslations);

                    string code = node.Attributes["code"].Value;
                    XmlNodeList xLangs = node.SelectNodes("lang");
                    Hashtable htLangTrans = new Hashtable();

                    string langName = "";

                    // Translations are keyed by numeric language code; when a code appears twice
                    // in one entry, the first text is kept.
                    foreach (XmlNode langNode in xLangs)
                    {
                        langName = langNode.Attributes["id"].Value;

                        if (!htLang.Contains(langName))
                        {
                            if (htLangId.Contains(langName))
                            {
                                langName = (string)htLangId[langName];
                                if (!htLangTrans.Contains(langName))
                                    htLangTrans.Add(langName, langNode.Attributes["text"].Value);
                            }
                            else
                            {
                                htLang.Add(langName, langName);
                                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Language ShortName " + langName + " not found in OLNG");
                            }
                        }
                    }

                    bool done = false;

                    using (DbDataReader reader = QueryUtils.ExecuteQueries("SELECT [Code] FROM [@TALLANIX_TEXT] WHERE [Code]='" + SqlEscape(code) + "'", true))
                        done = reader.HasRows;

                    if (!done)
                    {
                        try
                        {
                            // The main text comes from the default language, then the fallback
                            // codes "3", "8" and "9", then whichever translation the Hashtable
                            // yields first, and finally an empty string.
                            oTable.addDataDML("Code", "'" + SqlEscape(code) + "'");


                            string val = (string)htLangTrans[LayoutHelper.Settings.DefaultLangCode];
                            if (String.IsNullOrEmpty(val)) val = (string)htLangTrans["3"];
                            if (String.IsNullOrEmpty(val)) val = (string)htLangTrans["8"];
                            if (String.IsNullOrEmpty(val)) val = (string)htLangTrans["9"];
                            if (String.IsNullOrEmpty(val))
                            {
                                foreach (string key in htLangTrans.Keys)
                                {
                                    val = (string)htLangTrans[key];
                                    break;
                                }
                            }

                            if (String.IsNullOrEmpty(val)) val = "";

                            oTable.addDataDML("U_Text", "N'" + SqlEscape(val) + "'");
                            oTable.addRowDML();



                        }
                        catch (Exception ex)
                        {
                            SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error adding Main - Text " + code + " " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        }
                    }
                    else
                    {
                        // Existing main texts are only rewritten on import, using a shorter
                        // fallback chain (default language, then "3", then any translation);
                        // single quotes are doubled before the update.
                        if (isImport)
                        {
                            try
                            {
                                string val = (string)htLangTrans[LayoutHelper.Settings.DefaultLangCode];
                                if (String.IsNullOrEmpty(val)) val = (string)htLangTrans["3"];
                                if (String.IsNullOrEmpty(val))
                                {
                                    foreach (string key in htLangTrans.Keys)
                                    {
                                        val = (string)htLangTrans[key];
                                        break;
                                    }
                                }
                                val = val.Replace("'", "''");
                                QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_TEXT] SET [U_Text] = N'" + val + "' WHERE [Code] = '" + SqlEscape(code) + "'", true);
                            }
                            catch (Exception ex)
                            {
                                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error updating Main - Text " + code + " " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                            }
                        }
                    }

                    // done is reused here: on import translations are always written; otherwise
                    // the number of stored translations for the listed codes is compared with the
                    // number of non-default translations in the file. Example: three translations
                    // in the file but two stored gives 2 != 3, so the missing one is added. With
                    // no non-default translations count is 0 and nothing is written.
                    done = isImport;
                    if (!done)
                    {
                        string exsql = "SELECT COUNT(*) FROM [OMLT] T1 INNER JOIN [MLT1] T2 ON T1.[TranEntry] = T2.[TranEntry] " +
                        "WHERE T1.[TableName]='@TALLANIX_TEXT' AND T1.[FieldAlias] ='U_Text' AND T1.[PK]='" + SqlEscape(code) + "' AND ([LangCode] IN (@@Codes)) ";
                        string codes = "";
                        int count = 0;
                        foreach (string key in htLangTrans.Keys)
                        {
                            if (key != LayoutHelper.Settings.DefaultLangCode && !string.IsNullOrEmpty((string)htLangTrans[key]))
                            {
                                codes = codes + "'" + key + "',";
                                count++;
                            }
                        }
                        if (count > 0)
                        {
                            codes = codes.Substring(0, codes.Length - 1);

                            exsql = exsql.Replace("@@Codes", codes);
                            done = LayoutHelper.LD.QueryDataNum(exsql, true) != count;
                        }
                    }

                    if (done)
                    {
                        try
                        {
                            // An existing translation record is loaded by its TranEntry and
                            // extended; without one, a new record is created for this table, field
                            // and code.
                            using (DbDataReader tranReader = QueryUtils.ExecuteQueries("SELECT [TranEntry] FROM [OMLT] WHERE [TableName]='@TALLANIX_TEXT' AND [FieldAlias] ='U_Text' AND [PK]='" + SqlEscape(code) + "'", true))
                            {
                                if (tranReader.Read())
                                {
                                    oMLTranslation.GetByKey(int.Parse(tranReader["TranEntry"].ToString()));

                                    string tmpLang2 = "";
                                    bool updteWasTriggered = false;

                                    foreach (string key in htLangTrans.Keys)
                                    {
                                        if (key != LayoutHelper.Settings.DefaultLangCode && (string)htLangTrans[key] != "")
                                        {
                                            bool exc = false;
                                            // Searching moves the current line; when a language is
                                            // found the loop stops on that line, so an import
                                            // overwrite below changes that same line.
                                            for (int i = 0; i <= oMLTranslation.TranslationsInUserLanguages.Count - 1; i++)
                                            {
                                                oMLTranslation.TranslationsInUserLanguages.SetCurrentLine(i);
                                                tmpLang2 = oMLTranslation.TranslationsInUserLanguages.LanguageCodeOfUserLanguage.ToString();
                                                if (key == tmpLang2)
                                                {
                                                    exc = true;
                                                    break;
                                                }
                                            }
                                            if (!exc)
                                            {
                                                oMLTranslation.TranslationsInUserLanguages.Add();
                                                oMLTranslation.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(key);
                                                oMLTranslation.TranslationsInUserLanguages.Translationscontent = (string)htLangTrans[key];
                                                updteWasTriggered = true;
                                            }
                                            else if (isImport)
                                            {
                                                oMLTranslation.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(key);
                                                oMLTranslation.TranslationsInUserLanguages.Translationscontent = (string)htLangTrans[key];
                                                updteWasTriggered = true;
                                            }
                                        }
                                    }
                                    // Update is called only when a line was added or overwritten,
                                    // so unchanged records cause no write.
                                    if (updteWasTriggered)
                                        result = oMLTranslation.Update();
                                }
                                else
                                {

                                    // A fresh record already has one empty line whose language
                                    // code is 0; that line is used for the first translation and
                                    // Add is only called for later ones.
                                    oMLTranslation.FieldAlias = "U_Text";
                                    oMLTranslation.PrimaryKeyofobject = node.Attributes["code"].Value;
                                    oMLTranslation.TableName = "@TALLANIX_TEXT";

                                    foreach (string key in htLangTrans.Keys)
                                    {
                                        if (key != LayoutHelper.Settings.DefaultLangCode && (string)htLangTrans[key] != "")
                                        {
                                            if (oMLTranslation.TranslationsInUserLanguages.LanguageCodeOfUserLanguage != 0)
                                                oMLTranslation.TranslationsInUserLanguages.Add();

                                            oMLTranslation.TranslationsInUserLanguages.LanguageCodeOfUserLanguage = int.Parse(key);
                                            oMLTranslation.TranslationsInUserLanguages.Translationscontent = (string)htLangTrans[key];
                                        }
                                    }

                                    result = oMLTranslation.Add();
                                    if (result != 0)
                                        SwissAddonFramework.Messaging.Debug.WLine(result + " : " + oCompany.GetLastErrorDescription());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SwissAddonFramework.Messaging.Debug.WriteMessage("General Error updating Translation for Code : " + code + "Msg: " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Error Importing Text " + path + " Msg: " + ex.Message);
            }
            finally
            {
                importingText = false;
                SwissAddonFramework.Messaging.StatusBar.WriteSucess("zenterel designer : Finished Textimport...");
                LayoutHelper.Settings.RefreshTextTable();
            }
        }

        /// <summary>
        /// Writes every text entry and its translations to an XML file in the shape ImportText
        /// reads. The mainLang argument is replaced by the short name of the default language when
        /// that language is found; the main text is written under it, followed by the other stored
        /// translations sorted by language code. Refuses to start while an import runs.
        /// </summary>
        public static void ExportText(string path, string mainLang)
        {
            if (importingText)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer : Text import still running...Please try again later.", "Ok");
                return;
            }

            exportingText = true;
            try
            {

                SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("Exporting Text...", BoMessageTime.bmt_Short, false);

                // Falls back to the application's language when no default language code is set,
                // and stores it as the new default.
                if (Settings.DefaultLangCode == "")
                    Settings.DefaultLangCode = LayoutHelper.View.ProgressForm.ApplicationLanguage.ToString();

                using (DbDataReader langReader = QueryUtils.ExecuteQueries("SELECT [ShortName] FROM [OLNG] WHERE [Code] = " + Settings.DefaultLangCode, true))
                {
                    if (langReader.Read())
                        mainLang = langReader["ShortName"].ToString();
                }

                string sql = "SELECT [Code],[U_Text] FROM [@TALLANIX_TEXT] ";

                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    DateTime dateNow = DateTime.Now;
                    XmlTextWriter writer = new XmlTextWriter(path, null);
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 6;
                    writer.Namespaces = false;

                    writer.WriteStartDocument();

                    writer.WriteComment("DON'T use Txxxxxxx - Codes for your own Textes!. They are reseved for Templates");
                    writer.WriteComment("CHECK that Code doesn't contain more than 8 Characters!");

                    writer.WriteStartElement("text");

                    while (reader.Read())
                    {
                        writer.WriteStartElement("textentry");
                        writer.WriteAttributeString("code", reader["Code"].ToString());

                        writer.WriteStartElement("lang");
                        writer.WriteAttributeString("id", mainLang);
                        writer.WriteAttributeString("text", reader["U_Text"].ToString());
                        writer.WriteEndElement();

                        sql = "SELECT T2.[ShortName],T1.[Trans] FROM " +
                        "[OMLT] T0 INNER JOIN [MLT1] T1 ON T0.[TranEntry] = T1.[TranEntry] " +
                        "INNER JOIN [OLNG] T2 ON T1.[LangCode] = T2.[Code] " +
                        " WHERE T0.[TableName]='@TALLANIX_TEXT' AND T0.[FieldAlias]='U_Text'" +
                        " AND [PK] = '" + SqlEscape(reader["Code"].ToString()) + "' AND T2.[ShortName] <> '" + SqlEscape(mainLang) + "' " +
                        " ORDER BY T1.[LangCode]";

                        using (DbDataReader tReader = QueryUtils.ExecuteQueries(sql, true))
                        {
                            while (tReader.Read())
                            {
                                writer.WriteStartElement("lang");
                                writer.WriteAttributeString("id", tReader["ShortName"].ToString());
                                writer.WriteAttributeString("text", tReader["Trans"].ToString());
                                writer.WriteEndElement();
                            }
                            // Closes the textentry element opened at the top of the loop.
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Error in TextExport " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
            finally
            {
                exportingText = false;
            }
        }

        /// <summary>
        /// Exports every layout, print definition, text code and parameter key into one timestamped
        /// XML backup, at most once per session. A file name is built from month, day, hour, minute
        /// and second: 5 March at 14:07:09 gives "fullbackupexport_0305140709.xml". Errors are
        /// logged and the flag stays false, so a later call tries again.
        /// </summary>
        public static void BackupData()
        {
            try
            {

                if (!layoutsBackuped)
                {
                    SortedList cList = new SortedList();
                    DateTime now = DateTime.Now;
                    string exportPath = tempFolder + "\\backups\\fullbackupexport_" + now.Month.ToString("00") + now.Day.ToString("00") + now.Hour.ToString("00") + now.Minute.ToString("00") + now.Second.ToString("00") + ".xml";

                    string sql = "SELECT [Code],[Name] FROM [@TALLANIX_LAYOUT]";

                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        while (reader.Read())
                        {
                            string code = reader["Code"].ToString();

                            TALLANIX.View.ActionContainer ac = new TALLANIX.View.ActionContainer("Layout", code, "");
                            ac.ObjectNewCode = code;
                            // Keys are prefixed with the object kind so a layout and a print
                            // definition sharing a code do not collide in the SortedList.
                            cList.Add("Layout" + code, ac);
                        }
                    }

                    sql = "SELECT [Code],[Name] FROM [@TALLANIX_PRNDEF]";

                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        while (reader.Read())
                        {
                            string code = reader["Code"].ToString();

                            TALLANIX.View.ActionContainer ac = new TALLANIX.View.ActionContainer("Printdef", code, "");
                            ac.ObjectNewCode = code;
                            cList.Add("Printdef" + code, ac);
                        }
                    }

                    SortedList tList = new SortedList();
                    sql = "SELECT [Code],[Name] FROM [@TALLANIX_TEXT]";

                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        while (reader.Read())
                        {
                            string code = reader["Code"].ToString();

                            tList.Add(code, "");
                        }
                    }

                    SortedList pList = new SortedList();
                    
                    sql = "SELECT DISTINCT  [U_Key] FROM [@TALLANIX_PARAM]";

                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        while (reader.Read())
                        {
                            string key = reader["U_Key"].ToString();
                            pList.Add(key, "");
                        }
                    }

                    // The collected lists, the parameter keys and the export path are handed to
                    // LayoutManagement; the backup flag is set only if that constructor returns
                    // without throwing.
                    GC.Collect();
                    new TALLANIX.View.LayoutManagement(cList, tList, pList, exportPath, false);
                    layoutsBackuped = true;
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Generic backup message : " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }

        }

        /// <summary>
        /// Replaces the valid values of a combo box, or of a matrix column when mtxUID is not
        /// empty, with an empty first entry followed by one entry per query row: column 0 is the
        /// value, column 1 the description. A row that cannot be added is logged and skipped; any
        /// other failure is shown in the status bar.
        /// </summary>
        public static void FillCombo(string formUID, string mtxUID, string itemUID, string sql)
        {
            try
            {
                SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);

                SAPbouiCOM.ValidValues validVals;
                if (mtxUID != "")
                {
                    SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item(mtxUID).Specific;
                    SAPbouiCOM.Column oColumn = oMatrix.Columns.Item(itemUID);
                    validVals = oColumn.ValidValues;
                }
                else
                {
                    SAPbouiCOM.ComboBox comboBox = (SAPbouiCOM.ComboBox)oForm.Items.Item(itemUID).Specific;
                    validVals = comboBox.ValidValues;
                }

                // Values are removed one at a time at index 0 until none remain, which empties the
                // list whatever its size.
                while (validVals.Count > 0)
                    validVals.Remove(0, SAPbouiCOM.BoSearchKey.psk_Index);

                if (validVals.Count < 1)
                {
                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        string val = "";
                        string desc = "";

                        validVals.Add("", "");

                        while (reader.Read())
                        {

                            try
                            {
                                val = reader[0].ToString();
                                desc = reader[1].ToString();

                                validVals.Add(val, desc);
                            }
                            catch (Exception ex)
                            {
                                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer FillCombo AddValidValues: " + ex.Message + " Val: " + val + " Desc: " + desc, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("zenterel Designer FillCombo : " + ex.Message, BoMessageTime.bmt_Medium, true);
                SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer FillCombo : " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Fills the printer column of the LayPrn matrix with the installed printers, using each
        /// printer's position in printerList as the value and its name cut to 50 characters as the
        /// description. The page column receives three fixed choices. Existing values are not
        /// removed first.
        /// </summary>
        public static void FillComboPrinter(string formUID)
        {
            SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
            SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item("LayPrn").Specific;
            SAPbouiCOM.Column oColumn = oMatrix.Columns.Item("cPrinter");
            SAPbouiCOM.ValidValues validVals = oColumn.ValidValues;

            validVals.Add("", "");

            // Build up a list of the installed printers
            printerList = new ArrayList();
            foreach (string name in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                printerList.Add(name);

            // Add the list to the combo-box
            {
                {
                    for (int idx = 0; idx < printerList.Count; idx++)
                    {
                        try
                        {
                            string prname = (string)printerList[idx];
                            if (prname.Length > 0)
                                validVals.Add(idx.ToString(), Left(prname, 50));
                        }
                        catch (Exception) { }
                    }


                    oColumn = oMatrix.Columns.Item("cPage");
                    validVals = oColumn.ValidValues;

                    validVals.Add("0", "All other");
                    validVals.Add("1", "First Page");
                    validVals.Add("5", "Last Page");
                }
            }

        }

        /// <summary>
        /// Adds a "Default" entry with an empty value and then every selectable culture in key
        /// order; existing values are not cleared, and any error is ignored.
        /// </summary>
        public static void FillComboFormat(string formUID, string itemUID)
        {
            try
            {
                SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
                SAPbouiCOM.ComboBox cboSource = (SAPbouiCOM.ComboBox)oForm.Items.Item(itemUID).Specific;

                cboSource.ValidValues.Add("", "Default");

                foreach (string code in SelectableCultures.Keys)
                {
                    string descr = (string)SelectableCultures[code];

                    cboSource.ValidValues.Add(code, descr);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Replaces the combo's values with an empty entry and the data source names of the given
        /// category. The lookup uses the category's "all" entry, which RefreshCategories creates
        /// for every installed category. Any error leaves the combo as far as it got.
        /// </summary>
        public static void FillComboUseData(string formUID, string itemUID, string category, string formTypeCode)
        {
            string formType;
            try
            {
                SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
                SAPbouiCOM.ComboBox cboFType = (SAPbouiCOM.ComboBox)oForm.Items.Item(itemUID).Specific;

                // Clear the UseData-Combo

                formType = "all";

                using (DbDataReader drClear = QueryUtils.ExecuteQueries("SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [Code] = '" + SqlEscape(formTypeCode) + "'", true))
                {
                    if (drClear.Read())
                        formType = drClear["U_FormType"].ToString();
                }

                while (cboFType.ValidValues.Count > 0)
                    cboFType.ValidValues.Remove(0, SAPbouiCOM.BoSearchKey.psk_Index);

                cboFType.ValidValues.Add("", "");

                // Determine the sources corresponding to the specified
                // category/form-type.

                formType = "all";

                Hashtable sources = new Hashtable();

                if (Categories.CategoryExists(category))
                {
                    if (Categories[category].FormTypeExists(formType))
                        sources = Categories[category][formType].GetDataSources();
                }

                // Add these sources into the combo-box

                foreach (string source in sources.Keys)
                    cboFType.ValidValues.Add(source, source);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills the cLayout column of the PrnOrd matrix with all layouts except type T0000001.
        /// Layouts of the form type's own category sort first because their sort key gets a "0"
        /// prefix while all others get "1"; e.g. category "Sales" sorts as "0Sales" ahead of
        /// "1Purchase". Layouts whose Add fails are skipped.
        /// </summary>
        public static void FillComboLayout(string formUID, string formTypeCode)
        {
            try
            {
                string sql = "SELECT [U_Category] FROM [@TALLANIX_FORMTYPE] WHERE [Code] = '" + SqlEscape(formTypeCode) + "'";
                string cat = LayoutHelper.LD.QueryData(sql, true);

                SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
                SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item("PrnOrd").Specific;
                SAPbouiCOM.Column oColumn = oMatrix.Columns.Item("cLayout");

                while (oColumn.ValidValues.Count > 0)
                    oColumn.ValidValues.Remove(0, SAPbouiCOM.BoSearchKey.psk_Index);

                oColumn.ValidValues.Add("", "");

                sql = "SELECT [Code],[U_Category] /**/+ ':' /**/+ [Name] AS [Name]  FROM [@TALLANIX_LAYOUT] " +
                        "WHERE [U_LayTypId] <> 'T0000001' OR [U_LayTypId] IS NULL " +
                        "ORDER BY CASE WHEN [U_Category] = '" + SqlEscape(cat) + "' THEN '0' /**/+ [U_Category] ELSE '1' /**/+ [U_Category] END ";

                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    while (reader.Read())
                    {
                        string code = reader["Code"].ToString();
                        try
                        {
                            oColumn.ValidValues.Add(code, reader["Name"].ToString());
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills a combo with the form types of a category, shown as "&lt;form type&gt; :
        /// &lt;name&gt;" and excluding form type 191. On the layout form the cFormType column of
        /// LayPrn gets the same list. The form must contain a LayPrn matrix, otherwise the lookup
        /// throws and the catch leaves the combo unchanged.
        /// </summary>
        public static void FillComboFormType(string formUID, string itemUID, string category)
        {
            try
            {
                SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
                SAPbouiCOM.ComboBox comboBox = (SAPbouiCOM.ComboBox)oForm.Items.Item(itemUID).Specific;
                SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item("LayPrn").Specific;
                SAPbouiCOM.Column oColumn = null;

                // Remove all existing values in the combo-box and
                // add an empty first value.

                if (formUID == "TALLANIX_LAYOUT")
                {
                    oColumn = oMatrix.Columns.Item("cFormType");
                }

                while (comboBox.ValidValues.Count > 0)
                    comboBox.ValidValues.Remove(0, SAPbouiCOM.BoSearchKey.psk_Index);

                comboBox.ValidValues.Add("", "");

                if (oColumn != null)
                {
                    while (oColumn.ValidValues.Count > 0)
                        oColumn.ValidValues.Remove(0, SAPbouiCOM.BoSearchKey.psk_Index);

                    oColumn.ValidValues.Add("", "");
                }

                // Determine the form-types corresponding to the specified category

                Hashtable formTypes = new Hashtable();

                if (Categories.CategoryExists(category))
                    formTypes = Categories[category].GetFormTypes();

                // Add these form-types into the combo-box

                if (formTypes.Count > 0)
                {
                    // Builds an IN list from the category's form types, e.g. types A and B give
                    // "IN('A','B')"; the last comma is cut off after the loop.
                    string s = "WHERE T0.[U_FormType] <> '191' AND T0.[U_FormType] IN(";
                    foreach (string formType in formTypes.Keys) s = s + "'" + SqlEscape(formType) + "',";
                    s = s.Substring(0, s.Length - 1) + ")";

                    string sql = "SELECT T0.[Code],LEFT(T0.[U_FormType] /**/+ ' : ' /**/+ T0.[Name],50) AS [FTDesc] " +
                    "FROM [@TALLANIX_FORMTYPE] T0 " + s + " ORDER BY LEFT(T0.[U_FormType] /**/+ ' : ' /**/+ T0.[Name],50)";

                    using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                    {
                        while (reader.Read())
                        {
                            comboBox.ValidValues.Add(reader["Code"].ToString(), reader["FTDesc"].ToString());

                            if (oColumn != null)
                                oColumn.ValidValues.Add(reader["Code"].ToString(), reader["FTDesc"].ToString());
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gives the menu column of both the LayMenus and LayMenusS matrices an "Inactive" entry
        /// with an empty value followed by every popup menu in menuList; FillMenuList must have run
        /// first or menuList is null.
        /// </summary>
        public static void FillComboMenuID(string formUID)
        {
            SAPbouiCOM.Form oForm = SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.Item(formUID);
            SAPbouiCOM.Matrix oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item("LayMenus").Specific;
            SAPbouiCOM.Column oColumn = oMatrix.Columns.Item("cMenuId");
            SAPbouiCOM.ValidValues validVals = oColumn.ValidValues;

            validVals.Add("", "Inactive");

            for (int j = 0; j < menuList.Count; j++)
                validVals.Add((string)menuList.GetKey(j), (string)menuList.GetByIndex(j));

            // MenuSub
            oMatrix = (SAPbouiCOM.Matrix)oForm.Items.Item("LayMenusS").Specific;
            oColumn = oMatrix.Columns.Item("cMenuId");
            validVals = oColumn.ValidValues;

            validVals.Add("", "Inactive");

            for (int j = 0; j < menuList.Count; j++)
                validVals.Add((string)menuList.GetKey(j), (string)menuList.GetByIndex(j));
        }

        /// <summary>
        /// Returns at most length characters from the start, e.g. Left("Printer", 3) is "Pri";
        /// shorter strings come back unchanged, and a null param throws.
        /// </summary>
        public static string Left(string param, int length)
        {
            if (param.Length > length)
            {
                string paramResult = param.Substring(0, length);
                return paramResult;
            }
            return param;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null. Numeric values elsewhere are run through int.Parse
        /// instead.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Prepares the specified report-manager to print the specified
        /// report for design pursuits.
        /// </summary>
        /// <param name="reportManager"></param>
        /// <param name="reportSlot"></param>
        /// <param name="l"></param>
        public static void PrepareReportDesign(ReportManager reportManager, InlineReportSlot reportSlot, Layout l)
        {
            // The design variant uses DesignerScriptBase, registers the layout's data set and
            // parameter set, and adds each master template as a named inline subreport. The master
            // layout's data set is added when present, and the main slot is appended last after
            // all subreports.
            reportManager.ReportScriptType = typeof(DesignerScriptBase);

            try
            {
                // A failure registering data sources is shown and rethrown as a LayoutException so
                // the caller does not go on with a half-prepared manager.
                reportManager.DataSources.Add(l.DataSet.DataSetName, l.DataSet);
                reportManager.DataSources.Add(l.LDParams.Param.DataSetName, l.LDParams.Param);
                reportSlot.DocumentStream = l.LayoutData;
            }
            catch (Exception ex)
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Datasource Error: " + ex.Message, 1, "&OK", "Cancel", "");
                throw new LayoutException(ex.Message);
            }

            Hashtable subReports = l.GetMasterTemplates();

            if (subReports != null)
            {
                InlineReportSlot inlineReportSlot;
                foreach (string subReportName in subReports.Keys)
                {
                    inlineReportSlot = new InlineReportSlot();
                    inlineReportSlot.ReportName = subReportName;
                    inlineReportSlot.DocumentStream = (string)subReports[subReportName];
                    reportManager.Reports.Add(inlineReportSlot);
                }
            }

            if (l.MasterLayout != null)
                reportManager.DataSources.Add(l.MasterLayout.DataSet.DataSetName, l.MasterLayout.DataSet);

            reportManager.Reports.AddRange(new ReportSlot[] { reportSlot });

        }

        /// <summary>
        /// Prepares the specified report-manager to print the specified report.
        /// </summary>
        /// <param name="reportManager"></param>
        /// <param name="reportSlot"></param>
        /// <param name="l"></param>
        public static void PrepareReport(ReportManager reportManager, InlineReportSlot reportSlot, Layout l)
        {
            // The print variant uses ScriptBase and, when there is a master layout, adds it as an
            // extra inline slot named after its description together with its data set. The demo
            // caption goes on the master slot when one exists, otherwise on the main slot; the
            // main slot is added last.
            reportManager.ReportScriptType = typeof(ScriptBase);

            try
            {
                reportManager.DataSources.Add(l.DataSet.DataSetName, l.DataSet);
                reportManager.DataSources.Add(l.LDParams.Param.DataSetName, l.LDParams.Param);
                reportSlot.DocumentStream = l.LayoutData;
            }
            catch (Exception ex)
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Datasource Error: " + ex.Message, 1, "&OK", "Cancel", "");
                throw new LayoutException(ex.Message);
            }

            if (l.MasterLayout != null)
            {
                InlineReportSlot inlineReportSlot = new InlineReportSlot();
                inlineReportSlot.ReportName = l.MasterLayout.Desc;
                inlineReportSlot.DocumentStream = l.MasterLayout.LayoutData;
                reportManager.Reports.Add(inlineReportSlot);
                reportManager.DataSources.Add(l.MasterLayout.DataSet.DataSetName, l.MasterLayout.DataSet);

                DemoMark(inlineReportSlot);
            }
            else
            {
                DemoMark(reportSlot);
            }

            reportManager.Reports.AddRange(new ReportSlot[] { reportSlot });

        }

        protected static void DemoMark(InlineReportSlot reportSlot)
        {
            // Overlays every page with a text box the size of the page showing the demo caption
            // and saves the document back into the slot. The font size is the page width divided
            // by 38.75, held between 12 and 128: a width of 1000 gives about 25.8. The fill colour
            // is red with alpha 40 of 255, so the page content stays readable underneath.
            if (isDemo)
            {
                Document reportDoc = reportSlot.LoadReport();

                foreach (Page page in reportDoc.Pages)
                {
                    TextBox tb = new TextBox();
                    tb.Text = "zenterel designer demo version " + versiondb;
                    Vector size = page.Size;
                    float fsize = (float)(size.X / 38.75);
                    fsize = Math.Max(12f, fsize);
                    fsize = Math.Min(128f, fsize);
                    tb.Font = new FontDescriptor("Arial", fsize, FontStyleMode.On, FontStyleMode.On, FontStyleMode.On);
                    tb.TextFill = new SolidFill(System.Drawing.Color.FromArgb(40, 255, 0, 0));
                    tb.Location = new Vector(0, 0);
                    tb.Size = new Vector(page.Size.X, page.Size.Y);
                    tb.CanGrow = true;
                    page.Controls.Add(tb);
                    tb.BringToFront();
                }
                reportSlot.SaveReport(reportDoc);
            }
        }

        /// <summary>
        /// Centers the specified form.
        /// </summary>
        /// <param name="f"></param>
        public static void CenterForm(SAPbouiCOM.Form f)
        {
            // Centers the form on the desktop size stored by SetDesktopData, e.g. desktop width
            // 1600 and form width 400 give Left 600, then makes the form visible. Errors are
            // ignored.
            try
            {
                f.Left = (LayoutHelper.View.ProgressForm.DesktopWidth - f.Width) / 2;
                f.Top = (LayoutHelper.View.ProgressForm.DesktopHeight - f.Height) / 2;

                if (!f.Visible)
                    f.Visible = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Translates the data source name of the specified
        /// form-type.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="t"></param>
        /// <param name="formType"></param>
        /// <returns></returns>
        public static string TableReplaceWith(string sql, Hashtable t, string formType)
        {
            // Only form types with a replace container and a non-empty replace token are changed.
            // Outside add mode the token becomes the container's with value; in add mode it
            // becomes "DRF" when the query mentions "@@rdr", "PDF" when it mentions "@@vpm", and
            // otherwise the token is removed. Example: with a container whose replace is "@@X" and
            // with is "Y", "FROM [O@@X]" becomes "FROM [OY]".
            if (TemplateData.replaceWithContainers.Contains(formType))
            {
                ReplaceWithContainer container = (ReplaceWithContainer)TemplateData.replaceWithContainers[formType];

                if (container.replace != "")
                {
                    string with = "";

                    if (!isaDraft(t))
                        with = container.with;
                    else if (sql.ToLower().Contains("@@rdr"))
                        with = "DRF";
                    else if (sql.ToLower().Contains("@@vpm"))
                        with = "PDF";
                    sql = sql.Replace(container.replace, with);
                }
            }

            return sql;
        }

        /// <summary>
        /// Moves a failed remote job file into the matching "\_error\" folder with the message
        /// appended as an XML comment before "&lt;/job&gt;", then deletes the original. Reading is
        /// retried every 500 ms until the file can be opened. The write encoding is chosen from the
        /// text: system default, Unicode if it mentions UTF-16, UTF-8 if it mentions UTF-8 (checked
        /// last, so it wins when both appear).
        /// </summary>
        public static void RemoteJobMoveToError(PrintdefResolver pr, string msg)
        {
            try
            {
                if (pr != null && pr.RemoteFile != null && pr.RemoteFile != "")
                {
                    string errorFolder = pr.RemoteFile.Replace(@"\_executed\", @"\_error\");
                    bool isNotOpen = false;
                    String fileTxt = "";
                    while (!isNotOpen)
                    {
                        try
                        {
                            fileTxt = File.ReadAllText(pr.RemoteFile);
                            isNotOpen = true;
                        }
                        catch (Exception)
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    System.Text.Encoding win1252 = System.Text.Encoding.Default;
                    if (fileTxt.ToUpper().Contains("UTF-16"))
                        win1252 = System.Text.Encoding.Unicode;
                    if (fileTxt.ToUpper().Contains("UTF-8"))
                        win1252 = System.Text.Encoding.UTF8;

                    try
                    {
                        // The message is HTML-encoded so characters such as "<" cannot break the
                        // job XML.
                        fileTxt = fileTxt.Replace("</job>", "<!-- " + System.Web.HttpUtility.HtmlEncode(msg) + " -->\n</job>");
                        File.WriteAllText(errorFolder, fileTxt, win1252);
                        File.Delete(pr.RemoteFile);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        public static string HandleHanaPart(string sql)
        {
            int pos = sql.IndexOf("/*@@HANA");
            if (pos > -1)
            {
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                    sql = sql.Substring(pos, sql.Length - pos);
                else
                    sql = sql.Substring(0, pos);
            }
            return sql;
        }

        /// <summary>
        /// Replaces the params in the specified sql-string by the values
        /// present in the guiParams, then executes the query to determine
        /// the return-value.
        /// </summary>
        /// <param name="sqlString"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string GetData(string sqlString, Hashtable t)
        {
            // Shortcut that shows errors in a message box instead of rethrowing them.
            return GetData(sqlString, t, false);
        }

        public static string GetData(string sqlString, Hashtable t, bool reThrow)
        {
            // Resolves the database-specific part, the table token and the parameters, in that
            // order, and then either runs the result or returns it as plain text. Only statements
            // that pass IsValidGetDataSQL are executed, returning the first column of the first
            // row or "" when there is none; any other text, e.g. a plain label with parameters
            // filled in, is returned after substitution. Missing parameters throw when reThrow is
            // false and are left in place when it is true.
            try
            {
                sqlString = HandleHanaPart(sqlString);
                string formType = "";
                if (t.Contains("FormType"))
                {
                    formType = ((FormParam)t["FormType"]).paramVal;
                }

                string res = sqlString;
                res = TableReplaceWith(res, t, formType);

                res = ReplaceParam(res, t, !reThrow);

                // The lowered, space-padded copy is only used for the validity check; the
                // original-case text in resCompare is what runs.
                string resCompare = res;
                res = res.ToLower();
                res = " " + res;

                if (IsValidGetDataSQL(res))
                {
                    res = res.Replace("\r", " ");
                    res = res.Replace("\n", " ");
                    if (Config.LogQuery)
                    {
                        queryLogWriter.WriteLine("/* GetData Query: " + DateTime.Now + " */");
                        queryLogWriter.WriteLine(resCompare);
                        queryLogWriter.Flush();
                    }
                    using (DbDataReader reader = QueryUtils.ExecuteQueries(resCompare, true))
                    {
                        try
                        {
                            if (reader.Read())
                            {
                                string r = reader.GetValue(0).ToString();
                                return r;
                            }
                        }
                        catch (Exception) { }
                        return "";
                    }
                }
                else
                    return resCompare;
            }
            catch (Exception ex)
            {
                // Errors are rethrown when reThrow was requested or the BatchPrint parameter is
                // "Y", so batch printing never stops on a message box; otherwise the message is
                // shown and "" returned.
                if (!reThrow)
                {
                    reThrow = ((FormParam)t["BatchPrint"]).paramVal == "Y";
                }

                if (!reThrow)
                {
                    SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Get data: " + ex.Message, 1, "&OK", "", "");
                }
                else
                {
                    throw ex;
                }

                return "";
            }
        }

        public static string GetMultiData(string sqlString, Hashtable t)
        {
            // Same pipeline as GetData, but parameters must all resolve and the first column of
            // every row is joined with ";", e.g. rows "A" and "B" give "A;B". ReplaceParam treats
            // ";" in a value as a list, so the result can feed a later IN condition. Errors always
            // show a message box and return "".
            try
            {
                sqlString = HandleHanaPart(sqlString);
                string formType = "";
                if (t.Contains("FormType"))
                {
                    formType = ((FormParam)t["FormType"]).paramVal;
                }
                string res = sqlString;
                res = TableReplaceWith(res, t, formType);
                res = ReplaceParam(res, t, true);

                string resCompare = res;
                res = res.ToLower();
                res = " " + res;

                if (IsValidGetDataSQL(res))
                {
                    res = res.Replace("\r", " ");
                    res = res.Replace("\n", " ");
                    if (Config.LogQuery)
                    {
                        queryLogWriter.WriteLine("/* GetData Query */");
                        queryLogWriter.WriteLine(resCompare);
                        queryLogWriter.Flush();
                    }
                    using (DbDataReader reader = QueryUtils.ExecuteQueries(resCompare, true))
                    {
                        string r = "";
                        while (reader.Read())
                        {
                            r += reader.GetValue(0).ToString() + ";";
                        }
                        if (r != "")
                            r = r.Substring(0, r.Length - 1);
                        return r;
                    }
                }
                else
                    return resCompare;
            }
            catch (Exception ex)
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Get data: " + ex.Message, 1, "&OK", "", "");
                return "";
            }
        }

        public static void DisposeSlotAndManager(ReportManager reportManager, ReportSlot reportSlot)
        {
            // Empties the report and data source collections before disposing each object; either
            // argument may be null.
            if (reportManager != null)
            {
                if (reportManager.Reports != null)
                    reportManager.Reports.Clear();
                if (reportManager.DataSources != null)
                    reportManager.DataSources.Clear();
                reportManager.Dispose();
                reportManager.DataSources = null;
                reportManager = null;
            }

            if (reportSlot != null)
            {
                if (reportSlot.Document != null && reportSlot.Document.DataSources != null)
                {
                    reportSlot.Document.DataSources.Clear();
                    reportSlot.Document.DataSources = null;
                }
                reportSlot.Dispose();
                reportSlot = null;
            }
        }

        /// <summary>
        /// checks if we're printing a/the draft of a journalvoucher or a payment draft.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool isaDraft(Hashtable t)
        {
            // True only when the table exists and holds an AddMode parameter whose value is "Y".
            bool rv = false;
            if (t != null && t.Contains("AddMode") && ((FormParam)t["AddMode"]).paramVal == "Y")
                rv = true;
            return rv;
        }

        /// <summary>
        /// Replaces the Params ("[%-Params]") in the specified string by the
        /// GUI-Parameter-values present in the specified hashtable.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string ReplaceParam(string s, Hashtable t, bool throwExceptionIfNotFound)
        {
            // Replaces each "[%Name]" or "[%Name@=default]" placeholder with the parameter's
            // value, after first resolving "[@@ENV]" environment tokens. A missing name uses the
            // default after "@=", otherwise it throws or is skipped depending on
            // throwExceptionIfNotFound. The scan restarts at the same index after each replacement
            // and advances by one only past a skipped placeholder. A final pass turns an empty "
            // IN () " into " IN ('') " so the SQL stays valid.
            if (t == null) return s;

            string orig = s;

            int i = 0;

            s = ReplaceSysParam(s, t);

            do
            {
                i = s.IndexOf("[%", i);
                if (i != -1)
                {
                    int c = i;
                    int e = s.IndexOf("]", i);
                    if (e == -1)
                        throw new LayoutException("Error in SQL-String " + orig + "\n ] expected");

                    // "@=" only counts when it sits before this placeholder's closing bracket; one
                    // belonging to a later placeholder is ignored.
                    int eq = s.IndexOf("@=", i);
                    string noVal = "";
                    bool hasNoVal = false;

                    if (eq > -1 && e > eq)
                    {
                        noVal = s.Substring(eq + 2, e - eq - 2);
                        hasNoVal = true;
                    }

                    string paramString = s.Substring(c, e - c + 1);
                    int addE = e;

                    if (eq > -1 && e > eq)
                        addE = eq;

                    string paramName = s.Substring(c + 2, addE - c - 2);

                    if (t.Contains(paramName))
                    {
                        string theParam = ((FormParam)t[paramName]).paramVal;
                        // Single quotes are doubled when the value has no comma and does not end
                        // with a quote, when it starts with "{", or when the placeholder itself is
                        // quoted. A ready-made list such as 'A','B' is therefore inserted
                        // verbatim.
                        if ((!theParam.Contains(",") && !theParam.EndsWith("'")) || theParam.TrimStart(' ').StartsWith("{") || (c > 0 && s.Substring(c - 1, 1) == "'"))
                            theParam = theParam.Replace("'", "''");

                        bool isVec = false;
                        string bigS = (" " + s.Trim().ToLower()).Replace("\r", " ").Replace("\n", " ").Replace("\t", " ");

                        // A value containing ";" inside a SELECT statement is a list. If the
                        // placeholder is followed by an "as " alias, the raw value is inserted;
                        // otherwise the condition around it is rewritten.
                        if (theParam.Contains(";") && bigS.Contains(" select "))
                        {
                            string paramBlockStart = s.Substring(0, e + 2);
                            string paramBlockEnd = s.Substring(e + 2, s.Length - (e + 2));

                            if (paramBlockEnd.Trim().ToLower().StartsWith("as "))
                            {
                                s = s.Replace(paramString, theParam);
                            }
                            else
                            {
                                string replacePattern = paramString;

                                if (c > 0 && s.Substring(c - 1, 1) == "'")
                                    replacePattern = "'" + paramString + "'";


                                paramBlockStart = paramBlockStart.Replace("\r\n", "  ");
                                paramBlockStart = paramBlockStart.Replace("\n\r", "  ");
                                paramBlockStart = paramBlockStart.Replace("\r", " ");
                                paramBlockStart = paramBlockStart.Replace("\n", " ");
                                paramBlockStart = paramBlockStart.Replace("\t", " ");

                                string paramBlockStartCompare = paramBlockStart.ToLower();
                                string oSql = paramBlockStartCompare.Substring(0, c);

                                // Finds the start of the condition holding the placeholder as the
                                // end of the last of these keywords before it; each LastIndexOf of
                                // -1 plus the keyword length stays small, so only keywords
                                // actually found can win.
                                int keywordPos = oSql.LastIndexOf(" or ") + 4;

                                int keywordPosBy2 = oSql.LastIndexOf(" and ") + 5;
                                if (keywordPosBy2 > keywordPos)
                                    keywordPos = keywordPosBy2;

                                int keywordPosBy3 = oSql.LastIndexOf(" where ") + 7;
                                if (keywordPosBy3 > keywordPos)
                                    keywordPos = keywordPosBy3;

                                int keywordPosBy4 = oSql.LastIndexOf(" when ") + 6;
                                if (keywordPosBy4 > keywordPos)
                                    keywordPos = keywordPosBy4;

                                int keywordPosBy5 = oSql.LastIndexOf(" then ") + 6;
                                if (keywordPosBy5 > keywordPos)
                                    keywordPos = keywordPosBy5;

                                int keywordPosBy6 = oSql.LastIndexOf(" else ") + 6;
                                if (keywordPosBy6 > keywordPos)
                                    keywordPos = keywordPosBy6;

                                int keywordPosBy7 = oSql.LastIndexOf(" by ") + 4;
                                if (keywordPosBy7 > keywordPos)
                                    keywordPos = keywordPosBy7;

                                int keywordPosBy8 = oSql.LastIndexOf(" select ") + 8;
                                if (keywordPosBy8 > keywordPos)
                                    keywordPos = keywordPosBy8;

                                int keywordPosBy9 = oSql.LastIndexOf(" all ") + 5;
                                if (keywordPosBy9 > keywordPos)
                                    keywordPos = keywordPosBy9;

                                int keywordPosBy10 = oSql.LastIndexOf(" having ") + 8;
                                if (keywordPosBy10 > keywordPos)
                                    keywordPos = keywordPosBy10;

                                string subString = s.Substring(keywordPos, e - keywordPos + 2);

                                subString = subString.Replace("\r\n", "  ");
                                subString = subString.Replace("\n\r", "  ");
                                subString = subString.Replace("\r", " ");
                                subString = subString.Replace("\n", " ");
                                subString = subString.Replace("\t", " ");

                                // The condition is used raw when it is only the placeholder or
                                // already contains another keyword, since it cannot be turned into
                                // an IN list safely.
                                if (subString.Trim() == replacePattern.Trim() || subString.ToLower().Contains(" or ") || subString.ToLower().Contains(" and ") ||
                                subString.ToLower().Contains(" where ") || subString.ToLower().Contains(" select ") || subString.ToLower().Contains(" when ") ||
                                subString.ToLower().Contains(" then ") || subString.ToLower().Contains(" set ") || subString.ToLower().Contains(" else "))
                                {
                                    isVec = true;
                                }

                                string newSubString = "";
                                string resVectorString = "";

                                if (!subString.ToLower().Contains(" in "))
                                    resVectorString = "(";

                                // Builds an IN list. Example: "WHERE A = [%P]" with value "1;2"
                                // gives the condition "A = [%P] ", which becomes "A  IN  (1 ,  2 )
                                // ". No parentheses are added when the condition already contains
                                // " in ", and every "=" or "<>" in the condition is rewritten,
                                // "<>" becoming NOT IN.
                                if (!isVec)
                                {
                                    string[] vals = theParam.Split(';');
                                    foreach (string val in vals)
                                        resVectorString = resVectorString + replacePattern.Replace(paramString, val) + " ,  ";

                                    resVectorString = resVectorString.Substring(0, resVectorString.Length - 3);

                                    if (!subString.ToLower().Contains(" in "))
                                        resVectorString += ") ";

                                    newSubString = subString.Replace(replacePattern, resVectorString);

                                    newSubString = newSubString.Replace("=", " IN ");
                                    newSubString = newSubString.Replace("<>", " NOT IN ");
                                }
                                else
                                {
                                    resVectorString = theParam;
                                    newSubString = subString.Replace(paramString, resVectorString);
                                }

                                // The rebuilt statement keeps the newline-normalised start and the
                                // untouched remainder after the placeholder.
                                s = paramBlockStart.Replace(subString, newSubString) + paramBlockEnd;
                            }
                        }
                        else
                            s = s.Replace(paramString, theParam);
                    }
                    else if (hasNoVal)
                        s = s.Replace(paramString, noVal);
                    else
                    {
                        if (throwExceptionIfNotFound)
                            throw new LayoutException("Parameter " + paramString + " in Expression " + s + " not found.");
                        else
                            i = i + 1;
                    }
                }
            } while (i != -1);

            return s.Replace(" in () ", " in ('') ").Replace(" IN () ", " IN ('') ").Replace(" in() ", " in('') ").Replace(" IN() ", " IN('') ");
        }

        private static string ReplaceSysParam(string s, Hashtable t)
        {
            // Replaces "[@@NAME]" tokens with the value of the environment variable NAME, e.g.
            // "[@@USERNAME]" with the logged-in user name. Tokens without a matching variable are
            // left as they are; that includes output parameters like "[@@Total,N]", whose name
            // "Total,N" is not a variable. The scan walks the unchanged input while replacements
            // go into orig, so inserted values are never rescanned.
            if (t == null) return s;

            string orig = s;

            int i = 0;
            do
            {
                i = s.IndexOf("[@@", i);
                if (i != -1)
                {
                    int c = i;
                    int e = s.IndexOf("]", i);
                    if (e == -1)
                        throw new LayoutException("Error in SysParam " + orig + "\n ] expected");

                    string param = s.Substring(c, e - c + 1);
                    string paramName = s.Substring(c + 3, e - c - 3);

                    if (Environment.GetEnvironmentVariables().Contains(paramName))
                    {
                        string theParam = Environment.GetEnvironmentVariable(paramName);
                        orig = orig.Replace(param, theParam);
                    }
                    i += 1;
                }
            } while (i != -1);
            return orig;
        }

        public static string GetClientName()
        {
            // Uses CLIENTNAME when it is set and not "Console", which in a remote desktop session
            // names the connecting workstation; otherwise the local machine name.
            string clientName = Environment.MachineName;
            if (Environment.GetEnvironmentVariables().Contains("CLIENTNAME"))
            {
                string s = Environment.GetEnvironmentVariable("CLIENTNAME");
                if (s != "Console")
                    clientName = s;
            }
            return clientName;
        }

        public static bool IsValidGetDataSQL(string sql)
        {
            // A statement counts as a query when it contains "select" next to a space, bracket or
            // carriage return, and none of the words exec, insert, alter, sp_, drop or delete
            // appear surrounded by spaces. Padding with spaces lets a keyword at the very start or
            // end match. Example: "select x from y" passes, "delete from y where a in (select 1)"
            // does not.
            sql = sql.ToLower();
            sql = " " + sql + " ";
            return((sql.Contains("\rselect ") || sql.Contains("\rselect\r") || sql.Contains("select\r") || 
                sql.Contains(" select ") || sql.Contains("(select ")) &&
                    ( !sql.Contains(" exec ") && !sql.Contains(" insert ") && !sql.Contains(" alter ") && !sql.Contains(" sp_ ") && !sql.Contains(" drop ") && !sql.Contains(" delete ")));
        }

        public static string ParamConvert(string type, string val)
        {
            //multiple values separated with ;
            if (!val.Contains(";"))
            {
                // Only single values are converted; a value with ";" is a list and is returned
                // unchanged. A date containing ".", "/", "#" or "-" after its first character is
                // parsed with the saved culture and rewritten as yyyyMMdd, e.g. 5 March 2021
                // becomes "20210305". An empty numeric value becomes "0".
                switch (type)
                {
                    case "D":
                        if ((val.IndexOfAny(new char[] { '.', '/', '#', '-' }) > 0))
                        {
                            DateTime d = Convert.ToDateTime(val, WorkerQueue.SavedCulture);
                            string y = d.Year.ToString("0000");
                            string m = d.Month.ToString("00");
                            string day = d.Day.ToString("00");
                            val = y + m + day;
                        }
                        break;
                    case "N":
                        if (val == "")
                        {
                            val = "0";
                        }
                        break;
                }
            }
            
            return val;
        }

        public static Hashtable GetOutputParams(ref string s)
        {
            string orig = s;
            int s_index = 0;
            Hashtable output = new Hashtable();

            do
            {
                s_index = s.IndexOf("[@@", s_index);
                if (s_index != -1)
                {
                    int s_begin = s_index;
                    int komma = s.IndexOf(",", s_index);
                    if (komma == -1)
                        throw new LayoutException("Error in SQL-String " + orig + "\n ',' expected");

                    int s_end = s.IndexOf("]", s_index);
                    if (s_end == -1)
                        throw new LayoutException("Error in SQL-String " + orig + "\n ']' expected");

                    if (s_end <= komma)
                        throw new LayoutException("Error in Output Param " + orig);

                    string param = s.Substring(s_begin, s_end - s_begin) + "]";
                    string paramName = s.Substring(s_begin + 3, komma - s_begin - 3);
                    string paramType = s.Substring(komma + 1, (s_end - (komma + 1)));

                    s = s.Replace(param, paramName);

                    if (!output.Contains(paramName))
                    {
                        FormParam formParam = new FormParam(1, paramName, paramType, "");
                        output.Add(paramName, formParam);
                    }
                    s_index += 1;
                }
            } while (s_index != -1);
            return output;
        }

        /// <summary>
        /// Adds the name of each "[%Name]" or "[%Name@=default]" placeholder to param, mapped to
        /// itself; the default part is stripped and names already present are skipped. A missing
        /// closing bracket throws a LayoutException.
        /// </summary>
        public static void GetParams(string s, Hashtable param)
        {
            string orig = s;
            int s_index = 0;
            Hashtable output = new Hashtable();

            do
            {
                s_index = s.IndexOf("[%", s_index + 1);
                if (s_index != -1)
                {
                    int s_begin = s_index;

                    int s_end = s.IndexOf("]", s_index);
                    if (s_end == -1)
                        throw new LayoutException("Error in SQL-String " + orig + "\n ] expected");

                    int eq = s.IndexOf("@=", s_index);
                    string plainVal = "";
                    bool hasPlainVal = false;

                    if (eq > -1 && s_end > eq)
                    {
                        plainVal = s.Substring(eq + 2, s_end - eq - 2);
                        hasPlainVal = true;
                    }

                    string paramString = s.Substring(s_begin, s_end - s_begin + 1);

                    if (eq > -1 && s_end > eq)
                        s_end = eq;

                    string paramName = s.Substring(s_begin + 2, s_end - s_begin - 2);

                    if (!param.Contains(paramName))
                        param.Add(paramName, paramName);
                }
            } while (s_index != -1);
        }

        public static void SetResize()
        {
            // The resize factor is the client font height divided by 10, e.g. 12 gives 1.2.
            ResizeFact = (double)SwissAddonFramework.B1Connector.GetB1Connector().Application.FontHeight / 10;
        }

        /// <summary>
        /// Prepares session state in a fixed order: query log, cleared parameter folder, resize
        /// factor, settings, reset layout cache, ignored form types and current user. Failures of
        /// the log, folder and resize steps are ignored; a later failure is shown and skips the
        /// remaining steps. The menu list is filled even after such a failure.
        /// </summary>
        public static void LDInit()
        {
            try
            {
                SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Init Start");

                try
                {
                    try
                    {
                        // If queries.txt cannot be created, e.g. because another session holds it
                        // open, a file name with the current tick count is used instead.
                        queryLogWriter = File.CreateText(tempFolder + "\\queries\\queries.txt");
                    }
                    catch (Exception)
                    {
                        queryLogWriter = File.CreateText(tempFolder + "\\queries\\queries_" + DateTime.Now.Ticks.ToString() + ".txt");
                    }
                }
                catch (Exception) { }

                try
                {
                    if (Directory.Exists(SwissAddonFramework.Global.BaseDirectory + "\\TALLANIX\\Param"))
                        foreach (string f in Directory.GetFiles(SwissAddonFramework.Global.BaseDirectory + "\\TALLANIX\\Param"))
                            File.Delete(f);
                }
                catch (Exception) { }

                try { SetResize(); }
                catch (Exception) { }

                GetConfigValues();

                loadedLayouts = new Hashtable();

                string sql = "SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [U_Ignore] = 'Y' ";
                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    while (reader.Read())
                    {
                        string form = reader["U_FormType"].ToString();

                        if (!ignoredFormTypes.Contains(form))
                            ignoredFormTypes.Add(form, form);

                        form = "-" + form;

                        if (!ignoredFormTypes.Contains(form))
                            ignoredFormTypes.Add(form, form);

                    }
                }

                SetUser();
            }
            catch (Exception ex)
            {
                string s = "Error in zenterel - Init\n" + ex.Message;
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox(s, 1, "&OK", "", "");
                SwissAddonFramework.Messaging.Debug.WriteMessage(s, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }

            FillMenuList();

            SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Init End");
        }

        /// <summary>
        /// Copies the first row of the main settings table into Config and Settings. Flag columns
        /// count as true only when they hold "Y". The selection grid columns must hold integers,
        /// otherwise int.Parse throws and the settings after them are not read. Empty notify, mail
        /// mode and timer values default to "0".
        /// </summary>
        public static void GetConfigValues()
        {
            using (DbDataReader reader = QueryUtils.ExecuteQueries("SELECT [U_PrwSize],[U_PrwWnd],[U_LogQuery], [U_DefPrint], [U_SetFlagP],[U_SetFlagE],[U_SetFlagF],[U_SetFPDF],[U_InUpdate],[U_SelAuto],[U_SelGrdX],[U_SelGrdY],[U_SelStepX],[U_SelStepY],[U_SelWidth],[U_SelHeight], [U_SmtpSrv],[U_SmtpPort],[U_SmtpUser],[U_SmtpPass], [U_SmtpSSL],[U_SmtpNtfy], [U_MailMode], [U_BBTimer], [U_SpcToNBSP], [U_EndPrint], [U_ShowStatus], [U_AutoDraft], [U_TextBR] , [U_AutoMeta],[U_ExtPath],[U_PaneParam],[U_BNewL],[U_SoftScale], [U_SimpleJob] /*, U_FreeLike */ FROM [@TALLANIX_MAIN] ", true))
            {
                if (reader.Read())
                {
                    Config.prwSize = reader["U_PrwSize"].ToString() == "Y";
                    Config.LogQuery = reader["U_LogQuery"].ToString() == "Y";
                    Config.SoftScale = reader["U_SoftScale"].ToString() == "Y";
                    Config.forceDefaultPrinter = reader["U_DefPrint"].ToString() == "Y";
                    Config.setFlagP = reader["U_SetFlagP"].ToString() == "Y";
                    Config.setFlagE = reader["U_SetFlagE"].ToString() == "Y";
                    Config.setFlagF = reader["U_SetFlagF"].ToString() == "Y";
                    Config.setFPDF = reader["U_SetFPDF"].ToString() == "Y";
                    Config.allowInUpdate = reader["U_InUpdate"].ToString() == "Y";
                    Config.prwWnd = reader["U_PrwWnd"].ToString();
                    Config.allowAutoMetaUpdate = (reader["U_AutoMeta"].ToString() == "Y");
                    Config.emailBodyAutoNewLine = (reader["U_BNewL"].ToString() == "Y");
                    Config.WaitForEndPrint = (reader["U_EndPrint"].ToString() == "Y");
                    Config.UseSimpleJobNames = (reader["U_SimpleJob"].ToString() == "Y");

                    Config.ReplaceDraftFormType = reader["U_AutoDraft"].ToString() == "Y";
                    Config.MatrixParamFromPane = (reader["U_PaneParam"].ToString() == "Y");
                    Config.ShowStatus = reader["U_ShowStatus"].ToString();
                    Settings.WriteBackBR = (reader["U_TextBR"].ToString() == "Y");

                    Config.selectGridAutoSelect = reader["U_SelAuto"].ToString() == "Y";
                    Config.selectGridX = int.Parse(reader["U_SelGrdX"].ToString());
                    Config.selectGridY = int.Parse(reader["U_SelGrdY"].ToString());
                    Config.selectGridWidth = int.Parse(reader["U_SelWidth"].ToString());
                    Config.selectGridHeight = int.Parse(reader["U_SelHeight"].ToString());
                    Config.selectGridStepX = int.Parse(reader["U_SelStepX"].ToString());
                    Config.selectGridStepY = int.Parse(reader["U_SelStepY"].ToString());

                    Config.smtpSrv = reader["U_SmtpSrv"].ToString();
                    Config.smtpPort = reader["U_SmtpPort"].ToString();
                    Config.smtpUser = reader["U_SmtpUser"].ToString();
                    Config.smtpPass = reader["U_SmtpPass"].ToString();
                    Config.smtpNtfy = reader["U_SmtpNtfy"].ToString();
                    if (Config.smtpNtfy == "") Config.smtpNtfy = "0";
                    Config.smtpSSL = reader["U_SmtpSSL"].ToString() == "Y";

                    Config.mailMode = reader["U_MailMode"].ToString();
                    if (Config.mailMode == "") Config.mailMode = "0";

                    string foo = reader["U_BBTimer"].ToString();
                    if (foo == "") foo = "0";
                    Config.bbTimer = int.Parse(foo);

                    Settings.ReplaceSpaceByNBSP = reader["U_SpcToNBSP"].ToString() == "Y";
                }
            }
        }

        /// <summary>
        /// Kept as a separate method so that a member missing from an older framework fails when
        /// this method is compiled, which the caller's try block can catch.
        /// </summary>
        private static string SafeFillMenuList()
        {
            return SwissAddonFramework.UI.Components.MenuItem.SAPMenuList.GetAsXML();
        }

        /// <summary>
        /// Rebuilds menuList from the menu XML exposed by the framework and menuChildList from its
        /// string menus. If the XML cannot be parsed, the raw text is written to error_menu.xml and
        /// menuList is filled by walking the live menu tree instead; the empty document then adds
        /// nothing in the XPath pass below.
        /// </summary>
        public static void FillMenuList()
        {
            menuList = new SortedList();
            string strRoot = "";
            
            try
            {
                strRoot = SafeFillMenuList();
            }
            catch (Exception)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError("zenterel designer: please restart the add-on. zenterel framework has been upgraded.");

                SwissAddonFramework.Messaging.Debug.WriteMessage("SwissAddonFramework.UI.Components.MenuItem.SAPMenuList.GetAsXML() not found. zenterel needs restart", SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return;
            }

            XmlDocument xmlRoot = new XmlDocument();

            string msg;

            try
            {
                xmlRoot.LoadXml(strRoot);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                try
                {
                    SwissAddonFramework.Messaging.StatusBar.WriteError(msg);
                    SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer invalid MenuXml1: " + msg, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);

                    try { File.WriteAllText(TempFolder + "\\error_menu.xml", strRoot); }
                    catch (Exception) { }

                    GetMenuList(SwissAddonFramework.B1Connector.GetB1Connector().Application.Menus); // safer
                }
                catch (Exception e)
                {
                    msg = "Error loading MenuTree in zenterel Init : " + e.Message;
                    SwissAddonFramework.Messaging.StatusBar.WriteError(msg);
                    SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel designer invalid MenuXml2: " + e.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                }
            }

            try
            {
                XmlNodeList xnl;
                
                // Only the first entry per UniqueID is kept, and ampersands (keyboard
                // accelerators) are removed from the captions.
                xnl = xmlRoot.SelectNodes("/Application//Menu[@Type=2]");
                foreach (XmlNode xn in xnl)
                {
                    try
                    {
                        string key = xn.Attributes["UniqueID"].Value;
                        if (!menuList.Contains(key))
                            menuList.Add(key, xn.Attributes["String"].Value.Replace("&", ""));
                    }
                    catch (Exception) { }
                }

                menuChildList = new SortedList();

                xnl = xmlRoot.SelectNodes("/Application//Menu[@Type=1]");
                foreach (XmlNode xn in xnl)
                {
                    try
                    {
                        string key = xn.Attributes["UniqueID"].Value;
                        if (!menuChildList.Contains(key) && key.StartsWith("SWALD"))
                            menuChildList.Add(key, xn.Attributes["String"].Value.Replace("&", ""));
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                msg = "Error loading MenuList SortedList : " + e.Message;
                SwissAddonFramework.Messaging.StatusBar.WriteError(msg);
                SwissAddonFramework.Messaging.Debug.WriteMessage(msg, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Walks the menu tree depth-first and adds every popup menu with its caption.
        /// SortedList.Add throws on a duplicate UID, which ends the walk and is handled by the
        /// caller.
        /// </summary>
        public static void GetMenuList(SAPbouiCOM.Menus menus)
        {
            if (menus.Count > 0)
            {
                foreach (SAPbouiCOM.MenuItem menu in menus)
                {
                    if (menu != null)
                    {
                        BoMenuType menuType = menu.Type;
                        if ((menu.Type == SAPbouiCOM.BoMenuType.mt_POPUP) && (menu.String != null) && (menu.UID != null))
                        {
                            menuList.Add(menu.UID, menu.String.Replace("&", ""));
                            if (menu.SubMenus != null)
                                GetMenuList(menu.SubMenus);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Loads ID, e-mail and super-user flag for the logged-in user; when no user row matches,
        /// the previous values stay.
        /// </summary>
        public static void SetUser()
        {
            using (DbDataReader reader = QueryUtils.ExecuteQueries("SELECT [USERID],[SUPERUSER],[E_Mail] FROM [OUSR] WHERE [USER_CODE]='" + SqlEscape(SwissAddonFramework.B1Connector.GetB1Connector().Application.Company.UserName) + "'", true))
            {
                if (reader.Read())
                {
                    UserId = int.Parse(reader["USERID"].ToString());
                    UserCode = SwissAddonFramework.B1Connector.GetB1Connector().Application.Company.UserName;
                    UserEmail = reader["E_Mail"].ToString();
                    IsSuperUser = reader["SUPERUSER"].ToString() == "Y";
                }
            }
        }

        /// <summary>
        /// Takes the default language from the settings table; when the table is empty or cannot be
        /// read, the application language is used instead.
        /// </summary>
        public static void SetLang()
        {
            bool hasMain = false;
            try
            {
                using (DbDataReader reader = QueryUtils.ExecuteQueries("SELECT [U_Lang] From [@TALLANIX_MAIN]", true))
                {
                    if (reader.Read())
                    {
                        hasMain = true;
                        Settings.DefaultLangCode = reader["U_Lang"].ToString();
                    }
                }
            }
            catch (Exception) { hasMain = false; }

            if (!hasMain)
            {
                Settings.DefaultLangCode = LayoutHelper.View.ProgressForm.ApplicationLanguage.ToString();
            }
        }

        /// <summary>
        /// Collects every "$[$...]" token as a key, including the "$[$" prefix and closing bracket,
        /// e.g. "$[$abc]". Each search starts at the previous closing bracket, and duplicates are
        /// stored once.
        /// </summary>
        public static Hashtable GetColumns(string s)
        {
            int s_index = 0;
            int e = 0;
            Hashtable output = new Hashtable();
            do
            {
                s_index = s.IndexOf("$[$", e);
                if (s_index != -1)
                {
                    int s_begin = s_index;
                    e = s.IndexOf("]", s_index);
                    if (e == -1)
                        throw new LayoutException("Error in SQL-String " + s + "\n ] expected");

                    string s_full = s.Substring(s_begin, e - s_begin + 1);


                    bool isAll = s_full == "*";



                    if (!output.Contains(s_full))
                        output.Add(s_full, "");
                }
            } while (s_index != -1);
            return output;
        }
        /// <summary>
        /// Refreshes installed content only when all user-defined objects are installed. Outside
        /// HANA a backup runs first. FillValues1 runs when values are requested or template removal
        /// succeeded; templates are reinstalled after a successful removal, or whenever values are
        /// filled; LDInit runs last on request.
        /// </summary>
        public static void ReInstall(bool fillValues, bool installTemplates, bool initLD, bool backupData)
        {
            if (!Install.MainClass.AllUDOInstalled())
                return;

            if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                BackupData();

            bool tempInst = true;
            if (installTemplates)
                tempInst = Install.MainClass.DeleteTemplateRecords(false);

            if (fillValues || tempInst)
                Install.MainClass.FillValues1();

            if ((tempInst && installTemplates) || fillValues)
                Install.MainClass.InstallTemplates1();

            if (initLD)
                LDInit();
        }

        /// <summary>
        /// Sends eInf through the channel chosen by mode and returns false when it fails. When the
        /// setting is on, carriage returns in the body become "&lt;br /&gt;" in HTML bodies and
        /// line breaks otherwise. Mode "0" falls back to MAPI when the Outlook mailer fails and
        /// reports success if the fallback works. An unknown mode sends nothing and returns true.
        /// </summary>
        public static  bool MailHandler(rensaFen.Email.EmailInfo eInf, string mode)
        {
            bool success = true;
            rensaFen.Email.IEmailer emailer = null;

            if (Config.emailBodyAutoNewLine)
            {
                if (eInf.IsHtmlBody)
                {
                    eInf.Body = eInf.Body.Replace("\r", "<br />");
                }
                else
                {
                    eInf.Body = eInf.Body.Replace("\r", Environment.NewLine);
                }
            }

            switch (mode)
            {
                case "0":
                    //outlook silently
                    try
                    {
                        emailer = new rensaFen.Email.OutlookMailer();
                        emailer.GenEmail(eInf, 1);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.StatusBar.WriteError("zenterel designer: Outlook not found!");
                        SwissAddonFramework.Messaging.Debug.WriteMessage("zenterel Designer : Can not use Outlook Mailer : " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        success = false;
                        emailer = null;
                    }

                    if (emailer == null)
                    {
                        try
                        {
                            emailer = rensaFen.Email.EmailerMapi.GetEmailer();
                            emailer.GenEmail(eInf, 1);
                            success = true;
                        }
                        catch (Exception ex)
                        {
                            SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                            SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Email could not be sent. Neither Outlook nor Outlook Express are installed", 1, "&OK", "", "");
                            success = false;
                        }
                    }
                    break;
                case "1":
                    //SAP silently
                    try
                    {
                        emailer = new rensaFen.Email.SAPMailer();
                        emailer.GenEmail(eInf, 1);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error emailing. " + ex.Message, 1, "OK", "", "");
                        success = false;
                    }
                    break;
                case "2":
                    try
                    {
                        emailer = new rensaFen.Email.SAPMailer();
                        emailer.GenEmail(eInf, 0);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.Messaging.StatusBar.WriteError("Error emailing. " + ex.Message);
                        success = false;
                    }
                    break;
                case "3":
                    // smtp silently
                    try
                    {
                        emailer = new rensaFen.Email.SmtpMailer(Config.smtpSrv, Config.smtpPort, Config.smtpUser, Config.smtpPass, Config.smtpNtfy, Config.smtpSSL);
                        emailer.GenEmail(eInf, 1);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error emailing. " + ex.Message, 1, "OK", "", "");
                        success = false;
                    }
                    break;
                case "4":
                    // smtp with
                    try
                    {
                        emailer = new rensaFen.Email.SmtpMailer(Config.smtpSrv, Config.smtpPort, Config.smtpUser, Config.smtpPass, Config.smtpNtfy, Config.smtpSSL);
                        emailer.GenEmail(eInf, 0);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.Messaging.StatusBar.WriteError("Error emailing. " + ex.Message);
                        success = false;
                    }
                    break;
                case "5":
                    // mapi silently
                    try
                    {
                        emailer = rensaFen.Email.EmailerMapi.GetEmailer();
                        emailer.GenEmail(eInf, 2);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error emailing. " + ex.Message, 1, "OK", "", "");
                        success = false;
                    }
                    break;
                case "6":
                    // mapi
                    try
                    {
                        emailer = rensaFen.Email.EmailerMapi.GetEmailer();
                        emailer.GenEmail(eInf, 0);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.Messaging.StatusBar.WriteError("Error emailing. " + ex.Message);
                        success = false;
                    }
                    break;
                case "7":
                    // Business One mail form
                    try
                    {
                        // Mode "7" opens the Business One mail form through menu 3337 and fills
                        // subject, body and one matrix row per To and Cc address, adding a row
                        // through menu 1292 before each one.
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.ActivateMenuItem("3337");

                        SwissAddonFramework.UI.Components.Form mailForm = SwissAddonFramework.UI.Components.Form.GetFormFromUID(SwissAddonFramework.B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID);

                        SwissAddonFramework.UI.Components.TextEdit.GetFromUID(mailForm, "5").Value = eInf.Subject;
                        SwissAddonFramework.UI.Components.TextEdit.GetFromUID(mailForm, "8").Value = eInf.Body;

                        SwissAddonFramework.UI.Components.Matrix mtx = SwissAddonFramework.UI.Components.Matrix.GetFromUID(mailForm, "3");

                        System.Collections.ArrayList mailList = new System.Collections.ArrayList();
                        
                        if (!string.IsNullOrEmpty(eInf.To))
                        {
                            string[] to = eInf.To.Split(';');
                            foreach (string s in to) mailList.Add(s);
                        }

                        if (!string.IsNullOrEmpty(eInf.Cc))
                        {
                            string[] cc = eInf.Cc.Split(';');
                            foreach (string s in cc) mailList.Add(s);
                        }

                        for (int i = 0; i < mailList.Count; i++)
                        {
                            SwissAddonFramework.B1Connector.GetB1Connector().Application.ActivateMenuItem("1292");
                            ((SAPbouiCOM.EditText)mtx.Columns["4"].Cells[i].Specific).Value = (string)mailList[i];
                            ((SAPbouiCOM.EditText)mtx.Columns["1"].Cells[i].Specific).Value = (string)mailList[i];
                            ((SAPbouiCOM.CheckBox)mtx.Columns["3"].Cells[i].Specific).Checked = true;
                        }
                        SwissAddonFramework.UI.Components.Item.GetFromUID(mailForm, "20").Visible = false;

                        string pr = "1";

                        // Priority "1" selects combo value "2", "3" selects "0", and anything else
                        // selects "1".
                        switch (eInf.Priority)
                        {
                            case "1":
                                pr = "2";
                                break;
                            case "3":
                                pr = "0";
                                break;
                            default:
                                pr = "1";
                                break;
                        }
                        SwissAddonFramework.UI.Components.ComboBox.GetFromUID(mailForm, "17").Select(pr, SwissAddonFramework.UI.Components.ComboBox.SearchKey.ByValue);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error emailing. " + ex.Message, 1, "OK", "", "");
                        success = false;
                    }
                    break;
                case "9":
                    // SAP silently fax
                    try
                    {
                        emailer = new rensaFen.Email.SAPFaxer();
                        emailer.GenEmail(eInf, 0);
                    }
                    catch (Exception ex)
                    {
                        SwissAddonFramework.Messaging.Debug.WriteMessage("Error emailing. " + ex.Message, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                        SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error faxing. " + ex.Message, 1, "OK", "", "");
                        success = false;
                    }
                    break;
            }

            return success;
        }

        public static string GetLang(Hashtable ht)
        {
            // Returns the LangCode parameter when present, otherwise the default language code.
            string langCode = Settings.DefaultLangCode;
            if (ht.Contains("LangCode"))
            {
                langCode = ((FormParam)ht["LangCode"]).paramVal;
            }
            return langCode;
        }

        public static bool CheckLayoutPerm(string layoutCode)
        {
            // Builds the set of layouts the current user may see: layouts with user restriction
            // "Y" that list this user, plus all layouts without that restriction. HANA uses a
            // temporary table to produce the distinct codes. Super users pass every check.
            if (LayoutPerms == null)
            {
                LayoutPerms = new Hashtable();

                string sql = "";
                if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
                {
                    sql = "SELECT  T0.[Code] FROM [@TALLANIX_LAYOUT] T0 " +
                            "LEFT OUTER JOIN [@TALLANIX_LAYOUTPERMS] T1 ON T0.[Code] = T1.[Code] " +
                            "WHERE ((T0.[U_AllowUsr] = 'Y' AND T1.[U_UserId] = '" + SqlEscape(UserCode) + "' ) OR T0.[U_AllowUsr] <> 'Y' OR T0.[U_AllowUsr] IS NULL) GROUP BY T0.[Code]";
                }
                else
                {
                    sql = "\r\nCREATE LOCAL TEMPORARY TABLE \"#tmp1\" AS (\r\n   " +
                            "SELECT  T0.\"Code\" FROM \"@TALLANIX_LAYOUT\" T0 " +
                            "LEFT OUTER JOIN \"@TALLANIX_LAYOUTPERMS\" T1 ON T0.\"Code\" = T1.\"Code\" " +
                            "WHERE ((T0.\"U_AllowUsr\" = 'Y' AND T1.\"U_UserId\" = '" + SqlEscape(UserCode) + "' ) OR T0.\"U_AllowUsr\" <> 'Y' OR T0.\"U_AllowUsr\" IS NULL))/**/;\r\n   " +
                    "\r\n   " +
                    "SELECT DISTINCT \"Code\" FROM \"#tmp1\" \r\n";
                }

                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, false))
                {
                    while (reader.Read())
                    {
                        LayoutPerms.Add(reader["Code"].ToString(), "");
                    }
                }
            }
            return IsSuperUser || LayoutPerms.Contains(layoutCode);
        }

        public static bool CheckLayoutActive(string layoutCode)
        {
            // Active layouts are those whose status is not 1, including a null status; the set is
            // built once and reused.
            if (LayoutActiv == null)
            {
                LayoutActiv = new Hashtable();

                string sql = "SELECT DISTINCT T0.[Code] FROM [@TALLANIX_LAYOUT] T0 WHERE (T0.[U_Status] <> 1 OR T0.[U_Status] IS NULL)";

                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    while (reader.Read())
                    {
                        LayoutActiv.Add(reader["Code"].ToString(), "");
                    }
                }
            }
            return LayoutActiv.Contains(layoutCode);
        }

        public static string SanitizeFileName(string fileName)
        {
            // Strips invalid file name characters from both ends, then replaces ":", "/", "\",
            // "*", "%", quotes and apostrophes with "_", e.g. "Inv/2021*A" becomes "Inv_2021_A".
            // Null or empty returns "".
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            fileName = fileName.Trim(System.IO.Path.GetInvalidFileNameChars());
            fileName = fileName.Replace(":", "_");
            fileName = fileName.Replace("/", "_");
            fileName = fileName.Replace(@"\", "_");
            fileName = fileName.Replace("*", "_");
            fileName = fileName.Replace("%", "_");
            fileName = fileName.Replace("'", "_");
            fileName = fileName.Replace('"', '_');
            return fileName;
        }

        public static string SanitizePath(string path)
        {
            // Like SanitizeFileName but keeps ":" and "\", so drive letters and folder separators
            // survive, e.g. "C:\out\a*b" becomes "C:\out\a_b".
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            path = path.Trim(System.IO.Path.GetInvalidPathChars());

            path = path.Replace("/", "_");
            path = path.Replace("*", "_");
            path = path.Replace("%", "_");
            path = path.Replace("'", "_");
            path = path.Replace('"', '_');
            return path;
        }

        public static void VerifyParams(Hashtable P)
        {
            // Resolves a document from its DocNum or DocEntry parameter and writes the real key
            // fields back into P. P must contain FormType; a non-integer or empty number ends the
            // method with P unchanged. Form type 85 only copies the number into AbsEntry. Other
            // form types must belong to the document, production or payment groups; for those, the
            // document row is read and DocEntry, ObjectId, DocNum, DocDate, Segment, DocSeries and
            // CardCode are set.
            string formType = ((FormParam)P["FormType"]).paramVal;

            if (string.IsNullOrEmpty(formType))
                return;

            int seg = 0;
            bool found = false;

            string docNum = "";

            if (P.Contains("DocNum"))
            {
                docNum = ((FormParam)P["DocNum"]).paramVal;
                seg = ((FormParam)P["DocNum"]).s;
                if (docNum != "")
                    found = true;
            }

            if (!found && P.Contains("DocEntry"))
            {
                docNum = ((FormParam)P["DocEntry"]).paramVal;
                seg = ((FormParam)P["DocEntry"]).s;
                if (docNum != "")
                    found = true;
            }

            if (String.IsNullOrEmpty(docNum)) return;

            try { int.Parse(docNum); }
            catch (Exception) { return; }

            if (!found) return;


            bool updReference = false;
            // For drafts AddMode is forced to "Y"; with the draft replace setting on, the form
            // type is swapped later for the one registered for the object type found.
            if (formType == "TALLANIX_DRAFT")
            {
                if (P.Contains("AddMode"))
                    ((FormParam)P["AddMode"]).paramVal = "Y";
                if (Config.ReplaceDraftFormType)
                    updReference = true;
            }

            if (formType == "85")
            {
                FormParam absFlag;
                if (P.Contains("AbsEntry"))
                {
                    absFlag = (FormParam)P["AbsEntry"];
                }
                else
                {
                    absFlag = new FormParam(seg, "AbsEntry", "N", "0");
                    P.Add("AbsEntry", absFlag);
                }

                absFlag.paramVal = docNum;

                return;
            }

            string sql = "";
            string doc = "";
            string rdrTypes = @"133,
				139,
				140,
				141,
				142,
				143,
				149,
				179,
				180,
				181,
				182,
				940,
				720,
				721,
				65213,
				65214,
				60090,
				60091,
				60092,
				65300,
				65301,
				65308,
				65309,
				140080011,
				140080012,
				TALLANIX_DRAFT,
				540000988,
				1470000200,
				70002,
				70008,
				70011,
				70012,
				65302,
				65303,
				65304,
				65305,
				65306,
				65307,
				1250000940,";
            string prodTypes = @"65211,";
            string vpmTypes = @"426,170,";

            // Group membership is tested on formType + "," inside the comma-terminated lists, so
            // the last list item also needs its trailing comma.
            if (rdrTypes.Contains(formType + ","))
            {
                doc = "Document";
                sql = "SELECT [DocEntry],[ObjType],[DocNum],[DocDate],[Series],[Segment],[CardCode] FROM [O@@RDR] ";
            }
            else if (prodTypes.Contains(formType + ","))
            {
                doc = "ProductionOrder";
                sql = "SELECT [DocEntry],202 AS [ObjType],[DocNum],[PostDate] AS [DocDate],[Series],0 As [Segment], [CardCode] FROM [OWOR] ";
            }
            else if (vpmTypes.Contains(formType + ","))
            {
                doc = "Payment";
                sql = "SELECT [DocEntry],[ObjType],[DocNum],[DocDate],[Series],0 As [Segment], [CardCode] FROM [O@@VPM] ";
            }

            if (doc == "") return;

            Hashtable replaceWithContainers = TemplateData.replaceWithContainers;

            ReplaceWithContainer container = (ReplaceWithContainer)replaceWithContainers[formType];

            string replace = "";
            string with = "";

            if (container != null)
            {
                replace = container.replace;
                with = container.with;
            }

            FormParam formParam;
            if (P.Contains("DocEntry"))
            {
                formParam = (FormParam)P["DocEntry"];
            }
            else
            {
                formParam = new FormParam(seg, "DocEntry", "N", "0");
                P.Add("DocEntry", formParam);
            }

            string sqlW = "";

            // Without a DocEntry the WHERE clause is built from whichever of DocNum, DocDate
            // (PostDate for production orders), DocSeries and Segment are set, and the final four
            // characters drop the trailing "AND ". Example: DocNum 100 alone gives "WHERE 1=1 AND
            // [DocNum]=100 ".
            if (formParam.paramVal == "" || formParam.paramVal == "0")
            {
                string docTmp = "";
                sqlW = "WHERE 1=1 AND ";

                if (P.Contains("DocNum"))
                {
                    docTmp = ((FormParam)P["DocNum"]).paramVal;
                    if (!string.IsNullOrEmpty(docTmp))
                        sqlW += "[DocNum]=" + int.Parse(docTmp).ToString(CultureInfo.InvariantCulture) + " AND ";
                }

                if (P.Contains("DocDate"))
                {
                    docTmp = ((FormParam)P["DocDate"]).paramVal;
                    if (!string.IsNullOrEmpty(docTmp))
                    {
                        if (doc != "ProductionOrder")
                            sqlW += "[DocDate]='" + SqlEscape(docTmp) + "' AND ";
                        else
                            sqlW += "[PostDate]='" + SqlEscape(docTmp) + "' AND ";
                    }
                }

                if (P.Contains("DocSeries"))
                {
                    docTmp = ((FormParam)P["DocSeries"]).paramVal;
                    if (!string.IsNullOrEmpty(docTmp))
                        sqlW += "[Series]=" + int.Parse(docTmp).ToString(CultureInfo.InvariantCulture) + " AND ";
                }

                {
                    if (P.Contains("Segment"))
                    {
                        docTmp = ((FormParam)P["Segment"]).paramVal;
                        if (!string.IsNullOrEmpty(docTmp))
                            sqlW += "[Segment]='" + SqlEscape(docTmp) + "' AND ";
                    }
                }

                sqlW = sqlW.Substring(0, sqlW.Length - 4);
            }
            else
                sqlW = "WHERE [DocEntry]=" + int.Parse(formParam.paramVal).ToString(CultureInfo.InvariantCulture);

            sql += sqlW;

            // In add mode the document and payment tokens are redirected exactly as in
            // TableReplaceWith.
            if (P.Contains("AddMode") && ((FormParam)P["AddMode"]).paramVal == "Y")
            {
                if (sql.ToLower().Contains("@@rdr"))
                    with = "DRF";
                else if (sql.ToLower().Contains("@@vpm"))
                    with = "PDF";
            }

            if (replace != "")
                sql = sql.Replace(replace, with);

            // Fallbacks written into P when no row matches: DocEntry and the other numbers become
            // "0" and the date "20070101".
            string delDocEntry = "0";
            string delObjType = "0";
            string delDocNum = "0";
            string delDocDate = "20070101";
            string seriesId = "0";
            string segment = "0";
            string cardCode = "";

            if (sql != "")
            {
                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    if (reader.Read())
                    {
                        delDocEntry = reader["DocEntry"].ToString();
                        delObjType = reader["ObjType"].ToString();
                        delDocNum = reader["DocNum"].ToString();
                        DateTime dDate = Convert.ToDateTime(reader["DocDate"].ToString());
                        // The date is stored as yyyyMMdd, e.g. 5 March 2021 becomes "20210305".
                        delDocDate = dDate.Year.ToString("0000") + dDate.Month.ToString("00") + dDate.Day.ToString("00");
                        segment = reader["Segment"].ToString();
                        seriesId = reader["Series"].ToString();
                        cardCode = reader["CardCode"].ToString();
                    }
                }
            }

            formParam.paramVal = delDocEntry;

            {
                // For subscriptions, values already in P are kept; only missing parameters are
                // added.
                bool isSubscr = P.Contains("TALLANIX_IsSubscription");

                if (!P.Contains("ObjectId"))
                    P.Add("ObjectId", new FormParam(seg, "ObjectId", "N", delObjType));
                else if(!isSubscr)
                    ((FormParam)P["ObjectId"]).paramVal = delObjType;

                if (!P.Contains("DocNum"))
                    P.Add("DocNum", new FormParam(seg, "DocNum", "N", delDocNum));
                else if (!isSubscr)
                    ((FormParam)P["DocNum"]).paramVal = delDocNum;

                if (!P.Contains("DocDate"))
                    P.Add("DocDate", new FormParam(seg, "DocDate", "D", delDocDate));
                else if (!isSubscr)
                    ((FormParam)P["DocDate"]).paramVal = delDocDate;

                if (!P.Contains("Segment"))
                    P.Add("Segment", new FormParam(seg, "Segment", "A", segment));
                else if (!isSubscr)
                    ((FormParam)P["Segment"]).paramVal = segment;

                if (!P.Contains("DocSeries"))
                    P.Add("DocSeries", new FormParam(seg, "DocSeries", "A", seriesId));
                else if (!isSubscr)
                    ((FormParam)P["DocSeries"]).paramVal = seriesId;

                if (!P.Contains("CardCode"))
                    P.Add("CardCode", new FormParam(seg, "CardCode", "A", cardCode));
                else if (!isSubscr)
                    ((FormParam)P["CardCode"]).paramVal = cardCode;

                if (updReference)
                {
                    string txt = "";
                    txt = LayoutHelper.LD.QueryData("SELECT [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [U_ObjectId] = '" + SqlEscape(delObjType) + "'", true);
                    if (txt != "")
                        ((FormParam)P["FormType"]).paramVal = txt;
                }
            }
        }

        public static void CheckStartFolders()
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing for
            // folders that already exist, so this is safe to call at every start.
            Directory.CreateDirectory(startFolder + "templates\\formparamdefs\\");
            Directory.CreateDirectory(startFolder + "templates\\layouttemplates\\");
            Directory.CreateDirectory(startFolder + "queries\\datadefs\\");
            Directory.CreateDirectory(startFolder + "queries\\rootqueries\\");
            Directory.CreateDirectory(startFolder + "queries\\rootquerydefs\\");
            Directory.CreateDirectory(startFolder + "text\\");
            Directory.CreateDirectory(startFolder + "queries\\queriestoinstall\\data\\");
            Directory.CreateDirectory(startFolder + "queries\\queriestoinstall\\language\\");
            Directory.CreateDirectory(startFolder + "queries\\queriestoinstall\\copy\\");
            Directory.CreateDirectory(startFolder + "queries\\queriestoinstall\\document\\");
        }

        public static void DeleteDraft(string docEntry)
        {
            // Removes the draft with the given entry; a failed removal is only logged, and a
            // missing draft is ignored. docEntry must be an integer or int.Parse throws.
            SAPbobsCOM.Documents drf = (SAPbobsCOM.Documents)SwissAddonFramework.B1Connector.GetB1Connector().Company.GetBusinessObject(BoObjectTypes.oDrafts);
            if (drf.GetByKey(int.Parse(docEntry)))
            {
                int lRetCode;
                lRetCode = drf.Remove();
                if (lRetCode != 0)
                    SwissAddonFramework.Messaging.Debug.WLine("zenterel Designer : Draft could not be deleted. " + lRetCode.ToString() + " " + SwissAddonFramework.B1Connector.GetB1Connector().Company.GetLastErrorDescription());
            }
        }

        public static void OpenPreviewDraft(string docEntry)
        {
            // Opens the draft form, then blocks until another form becomes the last activated one.
            // A separate STA thread polls once per second and Join waits for it. The draft entry
            // is then recorded under the new form's UniqueID in DraftsToDelete.
            string currentUID = RensaFen.LastActivatedForm.UniqueID;

            SwissAddonFramework.UI.Components.Form.OpenFormByKey(((int)BoObjectTypes.oDrafts).ToString(), docEntry);

            System.Threading.ThreadStart ts = new System.Threading.ThreadStart(() =>
            {
                while (currentUID == RensaFen.LastActivatedForm.UniqueID)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            });
            
            System.Threading.Thread thrd = new System.Threading.Thread(ts);
            thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            thrd.Start();
            thrd.Join();

            string uid = RensaFen.LastActivatedForm.UniqueID;

            if (DraftsToDelete.Contains(uid))
            {
                Hashtable ht = (Hashtable)DraftsToDelete[uid];

                if (!ht.Contains(FlagDraftEntry))
                {
                      ht.Add(FlagDraftEntry, FlagDraftEntry);
                      return;
                }
            }
            else
            {
                Hashtable ht = new Hashtable();
                ht.Add(Globals.FlagDraftEntry, Globals.FlagDraftEntry);
                DraftsToDelete.Add(uid, ht);
            }
        }

       
        public static void PrepareLayoutThread(SAPbouiCOM.Form activeForm, string layoutCode,  bool inDesign, bool useWizard, string formTypeCode, bool optimizeQueries)
        {
            string formType = "";
            // Resolves the form type code to its form type before building the starter; an empty
            // code leaves formType empty.
            if (formTypeCode != "")
            {
                using (DbDataReader reader = QueryUtils.ExecuteQueries("Select [U_FormType] FROM [@TALLANIX_FORMTYPE] WHERE [Code] = '" + SqlEscape(formTypeCode) + "'", true))
                {
                    if (reader.Read())
                    {
                        formType = reader["U_FormType"].ToString();
                    }
                }
            }
            LayoutStarter ls = new LayoutStarter(null, layoutCode, true, useWizard, formType, optimizeQueries);
            // On a Windows Forms synchronization context a control is created on the calling
            // thread and handed to the starter, giving it a UI-thread handle; the designer itself
            // runs on a new STA thread started without waiting.
            if (System.Threading.SynchronizationContext.Current is System.Windows.Forms.WindowsFormsSynchronizationContext)
            {
                ls.ui = new System.Windows.Forms.Control();
                ls.ui.CreateControl();
            }

            System.Threading.Thread thrd = new System.Threading.Thread(ls.DesignerThreadStart);
            thrd.SetApartmentState(System.Threading.ApartmentState.STA);
            thrd.Start();

        }

        public static Document AddDefaultDocumentProperties(Document doc)
        {
            // Appends "LayoutHelper" to the document's imports, on a new line when imports already
            // exist.
            if (doc.Imports != "")
                doc.Imports = doc.Imports + Environment.NewLine;
            doc.Imports = doc.Imports + "LayoutHelper";
            return doc;
        }

        public static Hashtable GetTextTable(string langCode)
        {
            // Builds one text per code for langCode, falling back to the application language,
            // then codes "3" and "8", then whichever translation enumerates first, and finally "".
            // Settings.MLTextList must already be loaded.
            Hashtable textTable = new Hashtable();

            foreach (string key in Settings.MLTextList.Keys)
            {
                Hashtable val = (Hashtable)Settings.MLTextList[key];
                string newVal = "";
                if (val.Contains(langCode))
                {
                    newVal = (string)val[langCode];
                }

                if (string.IsNullOrEmpty(newVal))
                {
                    newVal = (string)val[LayoutHelper.View.ProgressForm.ApplicationLanguage.ToString()];
                }

                if (string.IsNullOrEmpty(newVal))
                {
                    newVal = (string)val["3"];
                }

                if (string.IsNullOrEmpty(newVal))
                {
                    newVal = (string)val["8"];
                }

                if (string.IsNullOrEmpty(newVal))
                {
                    foreach (string lang in val.Keys)
                    {
                        newVal = (string)val[lang];
                        break;
                    }
                }

                if (string.IsNullOrEmpty(newVal))
                {
                    newVal = "";
                }
                textTable.Add(key, newVal);
            }
            return textTable;
        }

        public static void RefreshParameterTypes()
        {
            // Rebuilds the parameter type table; for a key listed with several types the first row
            // wins, except keys starting with "T", where the last row wins.
            ParamTypes = new Hashtable();

            string sql = "SELECT DISTINCT [U_Key], [U_PType] FROM [@TALLANIX_PARAM] ";

            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                while (reader.Read())
                {
                    string paramName = reader["U_Key"].ToString();
                    string paramType = reader["U_PType"].ToString();

                    if (!ParamTypes.Contains(paramName))
                        ParamTypes.Add(paramName, paramType);
                    else if (paramName.StartsWith("T"))
                        ParamTypes[paramName] = paramType;
                }
            }
        }

        public static void ScalePages(Document d)
        {
            // Appends the "@@Scale" marker to each page tag once; pages that already carry it are
            // left alone, so repeated calls do not add it twice.
            foreach (Page p in d.Pages)
            {
                if (!p.Tag.Contains("@@Scale"))
                    p.Tag = p.Tag + "@@Scale";
            }
        }

        public static void SetSoftScale()
        {
            // Sets soft scaling on every layout except those of type T0000030.
            QueryUtils.ExecuteNonQuery("UPDATE [@TALLANIX_LAYOUT] SET [U_SoftScale] = 'Y' WHERE [U_LayTypId] <> 'T0000030'", true);
        }
        public static void RefreshCategories()
        {
            // Registers every form type under its category, plus an "all" entry per category that
            // FillComboUseData reads. Form types naming a category that is not installed are
            // reported to the user and skipped.
            string sql = "SELECT [U_FormType],[U_Category] FROM [@TALLANIX_FORMTYPE]";
            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                while (reader.Read())
                {
                    string formType = reader["U_FormType"].ToString();
                    string cat = reader["U_Category"].ToString();

                    if (cat != "")
                    {
                        if (!Categories.CategoryExists(cat))
                        {
                            SwissAddonFramework.UI.Dialogs.MessageBox.Show("Category : " + cat + " in FormType " + formType + " not installed. Please check.", "Ok");
                            continue;
                        }

                        if (!Categories[cat].FormTypeExists(formType))
                        {
                            Categories[cat].Add(formType, new TALLANIX.SemanticLayer.LDDataSources());
                        }
                        if (!Categories[cat].FormTypeExists("all"))
                        {
                            Categories[cat].Add("all", new TALLANIX.SemanticLayer.LDDataSources());
                        }
                    }
                }
            }
        }

        public static bool CheckUserRight(string permId)
        {
            // Builds the set of permission IDs the current user holds with permission "F" once,
            // then answers from it; super users pass every check.
            string userName = UserCode;

            if (UserRight == null)
            {
                UserRight = new Hashtable();

                string sql = "SELECT DISTINCT T1.[PermId] FROM [OUSR] T0 INNER JOIN [USR3] T1 ON T0.[INTERNAL_K] = T1.[UserLink] WHERE T0.[USER_CODE] = '" + SqlEscape(userName) + "'  AND T1.[Permission] = 'F'";
                using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
                {
                    while (reader.Read())
                    {
                        UserRight.Add(reader["PermId"].ToString(), "");
                    }
                }
            }
            return IsSuperUser || UserRight.Contains(permId);
        }

        private static string LogSpecificProcess(Process p)
        {
            // Formats memory, thread and processor-time counters of one process as a text block
            // for the log.
            string msg = "----------ProcessName: " + p.ProcessName + Environment.NewLine;
            msg += "ThreadCount          : " + p.Threads.Count.ToString() + Environment.NewLine;
            msg += "VirtualMemory        : " + p.VirtualMemorySize64.ToString() + Environment.NewLine;
            msg += "PeakVirtualMemory    : " + p.PeakVirtualMemorySize64.ToString() + Environment.NewLine;
            msg += "PrivateMemory        : " + p.PrivateMemorySize64.ToString() + Environment.NewLine;
            msg += "PagedMemory          : " + p.PagedMemorySize64.ToString() + Environment.NewLine;
            msg += "PeakPagedMemory      : " + p.PeakPagedMemorySize64.ToString() + Environment.NewLine;
            msg += "NonPagedSysMemory    : " + p.NonpagedSystemMemorySize64.ToString() + Environment.NewLine;
            msg += "PeakNonPagedSysMemory: " + p.NonpagedSystemMemorySize64.ToString() + Environment.NewLine;
            msg += "Workingset           : " + p.WorkingSet64.ToString() + Environment.NewLine;
            msg += "PeakWorkingset       : " + p.PeakWorkingSet64.ToString() + Environment.NewLine;
            msg += "TotalProcessorTime   : " + p.TotalProcessorTime.ToString() +  Environment.NewLine;
            msg += "---------------------------------------------------------------------------------:";
            return msg;

        }

        public static void LogProcess(string startmsg)
        {
            // Logs this process's counters and those of the first "spoolsv" process found, written
            // at error level so they appear at the default log level.
            if (logProcess)
            {
                var currentProcess = Process.GetCurrentProcess();

                string msg = LogSpecificProcess(currentProcess);

                Process[] b1Processes = Process.GetProcessesByName("spoolsv");

                if (b1Processes.Length > 0)
                {
                    msg += Environment.NewLine + LogSpecificProcess(b1Processes[0]);
                }

                SwissAddonFramework.Messaging.Debug.WriteMessage(startmsg + Environment.NewLine + msg, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        public static bool IsExtensionFolderDefined()
        {
            // Takes the extensions path from the Business One settings and adds a trailing
            // backslash; when it is empty, "ExtensionFolder\" below StartFolder is used. Returns
            // false and informs the user when the folder cannot be created.
            string sql = "SELECT [ExtPath] FROM [OADP]";

            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                if (reader.Read())
                {
                    ExtensionsPath = reader["ExtPath"].ToString();
                }
            }

            if (ExtensionsPath.Length > 0 && !ExtensionsPath.EndsWith("\\"))
            {
                ExtensionsPath += "\\";
            }

            if (string.IsNullOrEmpty(ExtensionsPath))
            {
                ExtensionsPath = StartFolder + "ExtensionFolder\\";
            }

            try
            {
                Directory.CreateDirectory(ExtensionsPath);
            }
            catch (Exception ex)
            {
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("Extension Path : " + ExtensionsPath + " not found. Please check Business One Path Settings!", "OK");
                SwissAddonFramework.Messaging.Debug.WriteMessage(ex.ToString(), SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
                return false;
            }
            return true;
        }

        public static string IsAfterSaveFormType(string formType)
        {
            // Returns the print-on-save value of the first active print definition for the form
            // type, or "N" when none exists; the form type is mapped first, so form type 65 is
            // looked up as 142.
            formType = MapAfterSaveFormType(formType);
            string afterSaveExists = "N";

            string sql = "SELECT T1.[U_PrnSave] " +
            "FROM [@TALLANIX_FORMTYPE] T0 INNER JOIN [@TALLANIX_PRNDEF] T1 ON T0.[Code] = T1.[U_FormType] " +
            "WHERE ISNULL(T1.[U_PrnSave],'N') <> 'N' " +
            "AND T0.[U_FormType] = '" + SqlEscape(formType) + "' AND ISNULL(T1.[U_Status],0) <> '1'";

            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                if (reader.Read())
                {
                    afterSaveExists = reader["U_PrnSave"].ToString();
                }
            }
            return afterSaveExists;
        }

        public static string MapAfterSaveFormType(string formType)
        {
            // Only form type 65 is remapped, to 142; every other form type is returned unchanged.
            string bFormType = formType;
            switch (formType)
            {
                case "65":
                    bFormType = "142";
                    break;
            }
            return bFormType;
        }

        public static AfterSaveObject GetAfterSaveObject(string formType)
        {
            // Returns the first active print-on-save definition for the mapped form type, with its
            // code, object ID and with value, or null when none exists.
            formType = Globals.MapAfterSaveFormType(formType);
            AfterSaveObject afterSaveobject = null;

            string sql = "SELECT T0.[Code], T1.[U_ObjectId],T1.[U_FormType],T1.[U_With] " +
            "FROM [@TALLANIX_PRNDEF] T0 INNER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.[U_FormType] = T1.[Code] " +
            "WHERE T0.[U_PrnSave] != 'N' " +
            "AND (T0.[U_Status] <> '1' OR T0.[U_Status] IS NULL)" +
            "  AND T1.[U_FormType] = '" + SqlEscape(formType) + "'";

            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, true))
            {
                if (reader.Read())
                {
                    afterSaveobject = new AfterSaveObject(
                    reader["Code"].ToString(),
                    formType,
                    reader["U_With"].ToString(),
                    reader["U_ObjectId"].ToString());
                }
            }
            return afterSaveobject;
        }

        #endregion
    }
}
