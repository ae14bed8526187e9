/*
 * Shows a file save or file open dialog on a new STA thread, owned by the current foreground
 * window, and blocks the calling thread until the dialog closes. Each public method resets its
 * result field, creates a fresh semaphore with a count of zero, starts the worker thread and waits
 * on it. The worker releases the semaphore in its finally block, so the caller resumes even when
 * the dialog throws. The result and the filter are passed between the two threads through instance
 * fields, and each call replaces those fields.
 */
namespace JalteTix.View
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;

    using SwissAddonFramework.Language;

    /// <summary>
    /// used for opening file dialogs on a separate STA thread, owned by the current foreground window
    /// </summary>
    internal class DirectoryOpener
    {
        /// <summary>
        /// The handle returned here is passed through WindowWrapper as the dialog's owner, so the
        /// dialog opens in front of the window the user is working in.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        protected static extern int GetForegroundWindow();

        /// <summary>
        /// Created with an initial count of 0 and a maximum of 1, so WaitOne blocks until the
        /// worker's single Release.
        /// </summary>
        private Semaphore sem;
        private string selectedPath;
        private string selectedFile;
        /// <summary>
        /// Set by the public method before the worker starts, and read by the worker when it builds
        /// the dialog.
        /// </summary>
        private string fileType;

        public string OpenDirectory(string _fileType)
        {
            fileType = _fileType;
            selectedPath = null;
            sem = new Semaphore(0, 1);
            Thread startDialog = new Thread(new ThreadStart(ChooseDirectory));
            // WinForms common dialogs must be shown from an STA thread, and the calling thread may
            // not be STA.
            startDialog.SetApartmentState(ApartmentState.STA);
            startDialog.Start();
            // Returns after the worker's finally block runs; selectedPath is still null if the
            // user cancelled or the dialog threw.
            sem.WaitOne();
            startDialog.Abort();
            return selectedPath;
        }

        private void ChooseDirectory()
        {
            try
            {
                // SaveFileDialog lets the user pick a folder and enter a new file name at once
                SaveFileDialog fdDlg = new SaveFileDialog();
                fdDlg.Filter = fileType;
                fdDlg.OverwritePrompt = true;
                // When the user types a name without an extension, the dialog appends this default
                // extension.
                fdDlg.DefaultExt = "cocu";
                fdDlg.Title = LanguageManager.T("EVVILIX", "Please choose a folder to save into and a filename");
                WindowWrapper parentWindow = new WindowWrapper(new IntPtr(GetForegroundWindow()));
                DialogResult result = fdDlg.ShowDialog(parentWindow);
                // Only OK stores the name, so Cancel leaves the null set by OpenDirectory.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    selectedPath = fdDlg.FileName;
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                // Runs on every path, so the waiting caller is never left blocked by a failure.
                sem.Release();
            }
        }

        public string OpenFile(string _fileType)
        {
            fileType = _fileType;
            selectedFile = null;
            sem = new Semaphore(0, 1);
            Thread startDialog = new Thread(new ThreadStart(ChooseFile));
            startDialog.SetApartmentState(ApartmentState.STA);
            startDialog.Start();
            sem.WaitOne();
            startDialog.Abort();
            return selectedFile;
        }

        private void ChooseFile()
        {
            try
            {
                OpenFileDialog fdDlg = new OpenFileDialog();
                fdDlg.Multiselect = false;
                // Unlike ChooseDirectory, a null or empty filter is not assigned and the dialog
                // keeps its default.
                if (!string.IsNullOrEmpty(fileType))
                {
                    fdDlg.Filter = fileType;
                }
                WindowWrapper parentWindow = new WindowWrapper(new IntPtr(GetForegroundWindow()));
                DialogResult result = fdDlg.ShowDialog(parentWindow);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    selectedFile = fdDlg.FileName;
                }
            }
            catch (Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            finally
            {
                sem.Release();
            }
        }
    }
}
