using System.Threading;

namespace SwissAddonFramework.Utils.Windows
{
    /// <summary>
    /// The save file dialog in front of the client: ShowDialog opens it on its own (STA) thread and returns at
    /// once; the chosen path comes with FileSetEvent, a cancel with FileNotSetEvent.
    /// </summary>
    public class SaveFileDialog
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
                using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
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
}
