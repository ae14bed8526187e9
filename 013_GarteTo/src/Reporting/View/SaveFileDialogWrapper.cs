/*
 * Holds save-dialog settings as plain properties and shows the Windows Forms dialog on a dedicated
 * STA thread, blocking the caller until it closes, then copies the chosen file name and filter
 * index back.
 */
using System.Windows.Forms;


namespace GarteTo.Reporting.View
{
	/// <exclude/>
    class SaveFileDialogWrapper
    {
		/// <exclude/>
		public string Title { get; set; }
		/// <exclude/>
		public string Filter { get; set; }
		/// <exclude/>
		public string DefaultExt { get; set; }
		/// <exclude/>
		public bool OverwritePrompt { get; set; }
		/// <exclude/>
		public bool CheckFileExists { get; set; }
		/// <exclude/>
		public string InitialDirectory { get; set; }
		/// <exclude/>
		public string FileName { get; set; }
		/// <exclude/>
		public int FilterIndex { get; set; }

		/// <exclude/>
		public SaveFileDialogWrapper()
		{
			Title = string.Empty;
			Filter = string.Empty;
			DefaultExt = string.Empty;
			OverwritePrompt = false;
			CheckFileExists = false;
			InitialDirectory = string.Empty;
			FileName = string.Empty;
			FilterIndex = 0;
		}

		System.Threading.Thread InvokeThread;
		System.Windows.Forms.DialogResult InvokeResult;
		public System.Windows.Forms.FileDialog InvokeDialog;


		/// <summary>
		/// Returns true only when the dialog ended with OK and yielded a non-empty file name;
		/// otherwise FileName is reset to empty.
		/// </summary>
		public bool ShowDialog()
		{
			InvokeThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ShowWinDialog));
			// Common file dialogs need a single-threaded apartment, so the thread is set to STA
			// before Start; Join makes the call synchronous.
			InvokeThread.SetApartmentState(System.Threading.ApartmentState.STA);
			InvokeThread.Start(this);
			InvokeThread.Join();

			if (InvokeResult == System.Windows.Forms.DialogResult.OK)
			{
				FileName = InvokeDialog.FileName;
			}
			else
			{
				FileName = string.Empty;
			}
			return !string.IsNullOrEmpty(FileName);
		}

		/// <exclude/>
		protected virtual System.Windows.Forms.FileDialog CreateDialog()
		{
			// Overriding lets a subclass supply another FileDialog; OverwritePrompt is then
			// applied only if that dialog is a SaveFileDialog.
			return new System.Windows.Forms.SaveFileDialog();
		}

		void ShowWinDialog(object o)
		{
			InvokeDialog = CreateDialog();

			InvokeDialog.Filter = Filter;
			InvokeDialog.Title = Title;
			InvokeDialog.DefaultExt = DefaultExt;
			InvokeDialog.CheckFileExists = CheckFileExists;
			InvokeDialog.FilterIndex = FilterIndex;
			if (!string.IsNullOrEmpty(InitialDirectory))
			{
				InvokeDialog.InitialDirectory = InitialDirectory;
			}
			InvokeDialog.FileName = FileName;
			if (InvokeDialog is System.Windows.Forms.SaveFileDialog)
				(InvokeDialog as System.Windows.Forms.SaveFileDialog).OverwritePrompt = OverwritePrompt;

			InvokeResult = InvokeDialog.ShowDialog();

			// Copied back whatever the result, so the next show starts on the last chosen filter.
			FilterIndex = InvokeDialog.FilterIndex;
		}
	}
}
