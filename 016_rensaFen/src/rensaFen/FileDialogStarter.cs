/*
 * Shows an XML open-file dialog owned by the foreground window and, depending on mode, exports or
 * imports text for lang through Globals.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using LayoutHelper;

namespace rensaFen
{
	class FileDialogStarter
	{

		[DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern IntPtr GetForegroundWindow();

		private String mode;
		private String lang;

		public FileDialogStarter(String mode, String lang)
		{
			this.mode = mode;
			this.lang = lang;
		}

		public void FileDialogStart()
		{

			OpenFileDialog openFileDialog = new OpenFileDialog();

			// Wrapping the foreground window handle gives the dialog an owner, so it opens in
			// front of that window.
			WindowWrapper oWindowWrapper = new WindowWrapper(GetForegroundWindow());

			openFileDialog.DefaultExt = "xml";
			openFileDialog.Filter = "xml - Files (*.xml)|*.xml";

			openFileDialog.FilterIndex = 0;
			// Off, so the name of a file that does not exist yet is accepted.
			openFileDialog.CheckFileExists = false;
			openFileDialog.ShowDialog(oWindowWrapper);

			String sFile = openFileDialog.FileName;

			// FileName stays empty when the dialog is cancelled, so nothing runs; any other mode
			// value is ignored.
			if (sFile != "")
			{
                    switch (mode)
                    {
                        case "TextExport":
                            Globals.ExportText(sFile, lang);
                            break;
                        case "TextImport":
                            try
                            {
                                SwissAddonFramework.B1Connector.GetB1Connector().Application.SetStatusBarMessage("Importing Text ...", SAPbouiCOM.BoMessageTime.bmt_Medium, false);
                                Globals.ImportText(sFile, lang, true, "");
                                // After a successful import, U_Lang in every row of @TALLANIX_MAIN
                                // is set to the default language code, with quotes doubled.
                                SwissAddonFramework.Utils.SQL.ExecuteNonQuery(LayoutHelper.QueryUtils.FormatQuery("UPDATE [@TALLANIX_MAIN] SET [U_Lang] = '" + ("" + LayoutHelper.Settings.DefaultLangCode).Replace("'", "''") + "'"));

                            }
                            catch (Exception oEx)
                            {
                                // Import errors are only logged; export has no handler, so its
                                // exceptions reach the caller.
                                Debug.WLine("zenterel Designer : Error Importing Text " + sFile + " " + oEx.Message);
                            }
                            break;
                    }
            }

		}

	}
}
