using System.Threading;

namespace SwissAddonFramework.Utils.Windows
{
    /// <summary>
    /// A file dialog (T: open or save) in front of the client: ShowDialog opens it on its own (STA) thread and
    /// returns at once; the chosen path comes with FileSetEvent, a cancel with FileNotSetEvent.
    /// </summary>
    public class FileDialog<T> where T : System.Windows.Forms.FileDialog, new()
    {
        public delegate void FileSetHandler(string path);
        public delegate void FileNotSetHandler();

        public event FileSetHandler FileSetEvent;
        public event FileNotSetHandler FileNotSetEvent;

        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public bool CheckFileExists { get; set; }

        public void ShowDialog()
        {
            Thread thread = new Thread(delegate()
            {
                using (T dialog = new T())
                {
                    dialog.Filter = Filter;
                    dialog.InitialDirectory = InitialDirectory;
                    dialog.CheckFileExists = CheckFileExists;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (FileSetEvent != null) FileSetEvent(dialog.FileName);
                    }
                    else if (FileNotSetEvent != null)
                    {
                        FileNotSetEvent();
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
    }

    public class OpenFileDialog : FileDialog<System.Windows.Forms.OpenFileDialog>
    {
    }

    public class SaveFileDialog : FileDialog<System.Windows.Forms.SaveFileDialog>
    {
    }
}
