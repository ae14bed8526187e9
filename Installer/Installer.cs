namespace privoRa.Installer
{
    /// <summary>Called by the downloader with the add-on folder; starts the loader there.</summary>
    public class Installer
    {
        public void Start(string dir)
        {
            new privoRa.Loader.Loader().Start(dir);
        }
    }
}
