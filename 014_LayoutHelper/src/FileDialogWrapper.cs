using System;
using System.Threading;
using System.Windows.Forms;

namespace LayoutHelper
{
    /// <summary>
    /// An open or save file dialog shown on a thread of its own (STA), as the client's add-on threads
    /// may not show it themselves.
    /// </summary>
    public class FileDialogWrapper
    {
        public enum DialogType
        {
            ForOpening = 0,
            SaveFileDialog = 1
        }

        private DialogType type;

        public FileDialogWrapper(DialogType type)
        {
            this.type = type;
            Filter = "";
            FileName = "";
            CheckFileExists = type == DialogType.ForOpening;
        }

        public string Filter { get; set; }
        public string FileName { get; set; }
        public bool CheckFileExists { get; set; }

        /// <summary>
        /// True when the user chose a file (FileName then holds it).
        /// </summary>
        public bool ShowDialog()
        {
            bool ok = false;
            Thread t = new Thread(delegate()
            {
                using (FileDialog dialog = type == DialogType.ForOpening ? (FileDialog)new OpenFileDialog() : new SaveFileDialog())
                {
                    dialog.Filter = Filter;
                    dialog.FileName = FileName;
                    dialog.CheckFileExists = CheckFileExists;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        FileName = dialog.FileName;
                        ok = true;
                    }
                }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            return ok;
        }
    }
}
