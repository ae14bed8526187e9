using System;
using System.Runtime.InteropServices;

namespace privoRa.UI.Components.Windows.Library.WIN32
{
    /// <summary>
    /// The Win32 calls of the .NET forms: window repaint and DLL export lookup.
    /// </summary>
    public class CWin32
    {
        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

        [DllImport("kernel32.dll")]
        public static extern int LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll")]
        public static extern int GetProcAddress(int hModule, string lpProcName);

        [DllImport("kernel32.dll")]
        public static extern int FreeLibrary(int hModule);
    }
}
