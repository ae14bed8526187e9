namespace privoRa.UI.Components.Windows.Library.WIN32
{
    /// <summary>
    /// The operating systems DetectOS tells apart; NONE means not detected yet.
    /// </summary>
    public enum OS_NAME
    {
        NONE,
        UNKNOWN,
        UNIX,
        WIN_95,
        WIN_98,
        WIN_98SE,
        WIN_ME,
        WIN_NT40,
        WIN_2K,
        WIN_XP,
        WIN_2003,
        WIN_VISTA,
        WIN_CE
    }
}
