/*
 * Loads an Excel file, chosen by drag and drop or an open-file dialog, and parses it into journal
 * voucher rows through a factory-created parser. It shows the rows in a list view, validates them
 * and then posts them. A private Mode drives the single action button: NoData, then Validate after
 * a successful parse, then Import or ValidationFailed, then Imported after posting. The jvRows and
 * fileShortName fields are set by file selection and read by validation and posting; the short
 * file name becomes the posting reference. Errors go to the status bar and to the debug log.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SeldaRix.Logic;
using SwissAddonFramework.Messaging;

namespace SeldaRix.View
{
    /// <summary>
    /// Interaction logic for ImportUI.xaml
    /// </summary>
    public partial class ImportUI : UserControl
    {
        /// <summary>
        /// States of btnCreateJV; the FormMode setter maps each one to a caption and an enabled
        /// flag.
        /// </summary>
        private enum Mode
        {
            /// <summary>
            /// Rows are loaded but not yet checked; the button reads "Validate".
            /// </summary>
            Validate,
            /// <summary>
            /// Validation passed, so the button now posts the rows.
            /// </summary>
            Import,
            /// <summary>
            /// Posting succeeded; the button stays disabled until a new file is loaded.
            /// </summary>
            Imported,
            /// <summary>
            /// Entering this state discards jvRows and clears the list.
            /// </summary>
            NoData,
            /// <summary>
            /// At least one row failed; the button is disabled, but the rows remain listed.
            /// </summary>
            ValidationFailed
        }

        /// <summary>
        /// Backing field for FormMode. Write through the property so the button stays in step with
        /// the state.
        /// </summary>
        private Mode formMode;
        /// <summary>
        /// Rows from the last successful parse; null in NoData and also after a failed parse.
        /// </summary>
        private List<JournalVoucherRow> jvRows = null;
        /// <summary>
        /// File name without its directory. It is set as soon as a file is picked, before parsing,
        /// and is passed to the posting as Reference.
        /// </summary>
        private string fileShortName = string.Empty;

        #region Properties

        /// <summary>
        /// Each text property translates its literal on every read; the constructor makes this
        /// control its own DataContext, so these can serve as binding sources.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return Utils.Translate("Drag and drop the Excel file to import or click the Import button to select a file.");
            }
        }

        public string ImportButtonText
        {
            get
            {
                return Utils.Translate("Import");
            }
        }

        public string CreateButtonText
        {
            get
            {
                return Utils.Translate("Create Journal Vouchers");
            }
        }

        public string ExportButtonText
        {
            get
            {
                return Utils.Translate("Export Template");
            }
        }

        #region Text

        /// <summary>
        /// Translated column headers, one per journal voucher row field.
        /// </summary>
        public string DateColumnHeader
        {
            get
            {
                return Utils.Translate("Date");
            }
        }

        public string DueDateColumnHeader
        {
            get
            {
                return Utils.Translate("Due Date");
            }
        }

        public string AccountColumnHeader
        {
            get
            {
                return Utils.Translate("Account");
            }
        }

        public string DebitAmountColumnHeader
        {
            get
            {
                return Utils.Translate("Debit Amount");
            }
        }

        public string CreditAmountColumnHeader
        {
            get
            {
                return Utils.Translate("Credit Amount");
            }
        }

        public string CurrencyColumnHeader
        {
            get
            {
                return Utils.Translate("Currency");
            }
        }

        public string TextColumnHeader
        {
            get
            {
                return Utils.Translate("Text");
            }
        }

        public string VatCodeColumnHeader
        {
            get
            {
                return Utils.Translate("Vat Code");
            }
        }

        public string ProfitCenterColumnHeader
        {
            get
            {
                return Utils.Translate("Profit Center");
            }
        }

        public string Dimension2ColumnHeader
        {
            get
            {
                return Utils.Translate("Dimension 2");
            }
        }

        public string Dimension3ColumnHeader
        {
            get
            {
                return Utils.Translate("Dimension 3");
            }
        }

        public string Dimension4ColumnHeader
        {
            get
            {
                return Utils.Translate("Dimension 4");
            }
        }

        public string Dimension5ColumnHeader
        {
            get
            {
                return Utils.Translate("Dimension 5");
            }
        }

        public string ProjectColumnHeader
        {
            get
            {
                return Utils.Translate("Project");
            }
        }

        public string JVReferenceColumnHeader
        {
            get
            {
                return Utils.Translate("JV Reference");
            }
        }

        public string NotesColumnHeader
        {
            get
            {
                return Utils.Translate("Notes");
            }
        }

        public string Ref1ColumnHeader
        {
            get
            {
                return Utils.Translate("Ref1");
            }
        }

        public string Ref2ColumnHeader
        {
            get
            {
                return Utils.Translate("Ref2");
            }
        }

        public string Ref3ColumnHeader
        {
            get
            {
                return Utils.Translate("Ref3");
            }
        }

        #endregion

        /// <summary>
        /// The setter reconfigures btnCreateJV before storing the new state; only NoData also
        /// resets the data.
        /// </summary>
        private Mode FormMode
        {
            get
            {
                return formMode;
            }
            set
            {
                switch (value)
                {
                    case Mode.Import:
                        btnCreateJV.Content = Utils.Translate("Create Journal Vouchers");
                        btnCreateJV.IsEnabled = true;
                        break;
                    case Mode.Imported:
                        btnCreateJV.Content = Utils.Translate("Create Journal Vouchers");
                        btnCreateJV.IsEnabled = false;
                        break;
                    case Mode.Validate:
                        btnCreateJV.Content = Utils.Translate("Validate");
                        btnCreateJV.IsEnabled = true;
                        break;
                    case Mode.NoData:
                        btnCreateJV.Content = Utils.Translate("Validate");
                        btnCreateJV.IsEnabled = false;
                        // Dropping the rows here means a file that fails to parse leaves nothing
                        // behind to validate or post.
                        jvRows = null;
                        MyListView.Items.Clear();
                        break;
                    case Mode.ValidationFailed:
                        btnCreateJV.Content = Utils.Translate("Validate");
                        btnCreateJV.IsEnabled = false;
                        break;
                }

                formMode = value;
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent must run before FormMode is set, because the setter touches
        /// btnCreateJV and MyListView.
        /// </summary>
        public ImportUI()
        {
            InitializeComponent();
            this.DataContext = this;

            FormMode = Mode.NoData;

            MyListView.Items.Refresh();
        }

        /// <summary>
        /// Appends every parsed row to the list, which the NoData reset has already emptied, then
        /// arms validation. If jvRows is null the foreach throws, and the callers' catch blocks
        /// report it.
        /// </summary>
        private void FillTable()
        {
            foreach (JournalVoucherRow jvRow in jvRows)
            {
                ListViewItem lvItem = new ListViewItem();
                lvItem.DataContext = jvRow;
                MyListView.Items.Add(jvRow);
            }

            FormMode = Mode.Validate;
        }

        /// <summary>
        /// Calls Validate on every row with no early exit, so all rows are checked even after a
        /// failure. The list is then refreshed so it re-reads the rows after their own Validate
        /// calls.
        /// </summary>
        private bool Validate()
        {
            bool valid = true;

            List<JournalVoucherRow> invalidRows = new List<JournalVoucherRow>();

            foreach (var jvRow in jvRows)
            {
                if (!jvRow.Validate())
                {
                    invalidRows.Add(jvRow);
                    valid = false;
                }
            }

            MyListView.Items.Refresh();

            return valid;
        }

        /// <summary>
        /// Handles a file dropped onto the control. It resets to NoData first, so a rejected or
        /// failed drop leaves an empty list. Parsing and filling run in separate try blocks so each
        /// failure gets its own message.
        /// </summary>
        private void ImageDrop_Drop(object sender, DragEventArgs e)
        {
            string filePath = string.Empty;

            try
            {
                FormMode = Mode.NoData;

                // If the drop carries no file list, the cast yields null and the Length check
                // throws; the catch below reports this.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (files.Length > 1)
                {
                    StatusBar.WriteError(Utils.Translate("Only one file is allowed."));
                    return;
                }

                // The lower-cased check accepts both extensions in any case; for example,
                // "Book.XLSX" passes.
                if (!files[0].ToLower().EndsWith(".xlsx") && !files[0].ToLower().EndsWith(".xls"))
                {
                    StatusBar.WriteError(Utils.Translate("Only Excel files are supported (*.xlsx)"));
                    return;
                }

                filePath = files[0];

                textBoxPath.Text = $"{Utils.Translate("File selected")}: {filePath}";

                //extract short file name
                fileShortName = System.IO.Path.GetFileName(filePath);
            }
            catch (Exception ex)
            {
                StatusBar.WriteError(ex.Message);
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                return;
            }

            // The path is only non-empty when every check above passed.
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // The factory picks the parser for this path; a parse exception aborts before
                    // the table is touched.
                    IExcelParser jvParser = Factories.CreateExcelParser(filePath);
                    jvRows = jvParser.Parse();
                }
                catch (Exception ex)
                {
                    StatusBar.WriteError($"{Utils.Translate("An error occurred while parsing the file")}: {ex.Message}");
                    Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    return;
                }

                try
                {
                    FillTable();
                }
                catch (Exception ex)
                {
                    StatusBar.WriteError(ex.Message);
                    Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Does the same as the drop handler, but the file comes from an open-file dialog. The list
        /// is cleared even if the user then cancels.
        /// </summary>
        private void buttonImport_Click(object sender, RoutedEventArgs e)
        {
            string filePath = string.Empty;

            try
            {
                FormMode = Mode.NoData;

                var dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.DefaultExt = ".xlsx";
                dialog.Filter = $"{Utils.Translate("Excel files")} (*.xlsx, *.xls)|*.xlsx;*.xls";
                // Only one file can be chosen, which matches the single-file rule in the drop
                // handler.
                dialog.Multiselect = false;

                // Display OpenFileDialog
                var result = dialog.ShowDialog();

                // ShowDialog returns bool?, so comparing to true treats both cancel (false) and
                // null as no selection, which leaves filePath empty and skips parsing.
                if (result == true)
                {
                    // store the selected file name
                    filePath = dialog.FileName;
                    textBoxPath.Text = $"{Utils.Translate("File selected")}: {filePath}";
                    
                    //extract short file name
                    fileShortName = System.IO.Path.GetFileName(filePath);
                }
            }
            catch (Exception ex)
            {
                StatusBar.WriteError(ex.Message);
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                return;
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    IExcelParser jvParser = Factories.CreateExcelParser(filePath);
                    jvRows = jvParser.Parse();
                }
                catch (Exception ex)
                {
                    StatusBar.WriteError($"{Utils.Translate("An error occurred while parsing the file")}: {ex.Message}");
                    Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    return;
                }

                try
                {
                    FillTable();
                }
                catch (Exception ex)
                {
                    StatusBar.WriteError(ex.Message);
                    Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Acts according to the current state. Validate runs row validation, and Import posts the
        /// rows. Every other state reports an invalid action, even though the button is disabled in
        /// those states.
        /// </summary>
        private void btnCreateJV_Click(object sender, RoutedEventArgs e)
        {
            switch (FormMode) 
            {
                case Mode.Validate:
                    try
                    {
                        // Passing moves to Import so the next click posts; failing disables the
                        // button.
                        if (Validate())
                        {
                            FormMode = Mode.Import;
                            StatusBar.WriteSucess(Utils.Translate("Validation passed."));
                        }
                        else
                        {
                            FormMode = Mode.ValidationFailed;
                            StatusBar.WriteError(Utils.Translate("Validation failed."));
                        }
                    }
                    catch (Exception ex)
                    {
                        StatusBar.WriteError($"{Utils.Translate("An error occurred while validating the file")}: {ex.Message}");
                        Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    }
                    break;
                case Mode.Import:
                    try
                    {
                        // Reference must be set before Post so the vouchers carry the source file
                        // name.
                        IJVPosting jePosting = JVPostingFactory.GetJVPosting(jvRows);
                        jePosting.Reference = fileShortName;
                        jePosting.Post();

                        StatusBar.WriteSucess(Utils.Translate("Journal Vouchers were succesfully created."));
                        // Only a successful post reaches Imported; after an exception the state
                        // stays Import, so the button still allows another attempt.
                        FormMode = Mode.Imported;

                        // Re-reads the rows so any state the posting set on them is shown.
                        MyListView.Items.Refresh();
                    }
                    catch (Exception ex)
                    {
                        StatusBar.WriteError($"{Utils.Translate("An error occurred while importing the file")}: {ex.Message}");
                        Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    }
                    break;
                default:
                    StatusBar.WriteError(Utils.Translate("Invalid action."));
                    break;
            }
        }

        /// <summary>
        /// The clicked Image's Tag text is cut at its first tab, and the part before it is used as
        /// the key. For example, a Tag of "123\tx" gives "123". The key is passed with form type
        /// "28" to OpenFormByKey.
        /// </summary>
        private void jvLink_MouseDown(object sender, MouseButtonEventArgs e)
        {

            try
            {
                // A sender that is not an Image, or a null Tag, throws, and the catch below
                // reports it.
                Image img = (Image)sender;

                string internalKey = img.Tag.ToString();
                internalKey = internalKey.Split('\t')[0];

                SwissAddonFramework.UI.Components.Form.OpenFormByKey("28",internalKey);
            }
            catch (Exception ex)
            {
                StatusBar.WriteError($"{Utils.Translate("Unable to open the Journal Voucher")}: {ex.Message}");
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Asks for a target path with a WinForms save dialog, proposing "Template.xlsx".
        /// </summary>
        private void btnExportTemplate_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
                dlg.Filter = $"{Utils.Translate("Excel files")} (.xlsx)|*.xlsx";
                dlg.FileName = "Template.xlsx";
                // The export runs in FileOk, which fires only when the user confirms a file name,
                // so cancelling writes nothing. Its own try block gives export failures a separate
                // message from dialog failures.
                dlg.FileOk += delegate (object dlgSender, System.ComponentModel.CancelEventArgs cancelEventArgs) 
                {
                    try 
                    {
                        ExcelTemplate template = new ExcelTemplate();
                        template.Export(dlg.FileName);
                        StatusBar.WriteSucess($"{Utils.Translate("Template exported to")} {dlg.FileName}.");
                    }
                    catch (Exception ex)
                    {
                        StatusBar.WriteError($"{Utils.Translate("Failed to export template")}: {ex.Message}");
                        Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
                    }
                };

                dlg.ShowDialog();
            }
            catch (Exception ex)
            { 
                StatusBar.WriteError($"{Utils.Translate("Unable to save the Excel template")}: {ex.Message}");
                Debug.WriteMessage(ex.ToString(), Debug.DebugLevel.ERROR);
            }
        }

        private void MyListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void MyListView_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
