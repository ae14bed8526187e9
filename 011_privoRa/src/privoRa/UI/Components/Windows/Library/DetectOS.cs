/*
 * Works out the running operating system from Environment.OSVersion and keeps the answer in a
 * static field, so later calls return the stored value without checking again. FindDLLFunction is
 * a separate helper that reports whether a named function can be looked up in a named library.
 */
using System;
using privoRa.UI.Components.Windows.Library.WIN32;

namespace privoRa.UI.Components.Windows.Library
{
    class DetectOS
    {
        /// <summary>
        /// NONE marks a value that has not been detected yet; Detect returns early on any other
        /// value.
        /// </summary>
        protected static OS_NAME osName = OS_NAME.NONE;

        public static Boolean FindDLLFunction(String _sDllName, String _sDllFunctionName)
        {
            int iLibrary = CWin32.LoadLibrary(_sDllName);
            int iFunc = CWin32.GetProcAddress(iLibrary, _sDllFunctionName);

            // The library is freed before the result is checked, so the method reports only
            // whether the address lookup returned a nonzero value.
            CWin32.FreeLibrary(iLibrary);

            if (iFunc == 0) return false;
            return true;
        }

        public static OS_NAME Detect()
        {
            if (osName != OS_NAME.NONE) return osName;

            OS_NAME r = OS_NAME.NONE;
            OperatingSystem os = Environment.OSVersion;

            switch (os.Platform)
            {
                case PlatformID.Unix:
                    r = OS_NAME.UNIX;
                    break;

                case PlatformID.Win32NT:
                    // Folds the version into one number: major 6 or higher gives 6, major 5 gives
                    // its minor version, and anything lower gives -1. For example, 5.1 gives 1
                    // (WIN_XP), 6.1 gives 6 (WIN_VISTA), and 4.0 gives -1, which falls to the
                    // default.
                    Int32 n2 = os.Version.Major >= 6 ? 6 : (os.Version.Major == 5 ? os.Version.Minor : -1);
                    switch (n2)
                    {

                        case 0:
                            r = OS_NAME.WIN_2K;
                            break;

                        case 1:
                            r = OS_NAME.WIN_XP;
                            break;

                        case 2:
                            r = OS_NAME.WIN_2003;
                            break;

                        case 6:
                            r = OS_NAME.WIN_VISTA;
                            break;
                        // Any Win32NT version not matched above maps to WIN_NT40.
                        default:
                            r = OS_NAME.WIN_NT40;
                            break;

                    } // end switch
                    break;
                case PlatformID.WinCE:
                    r = OS_NAME.WIN_CE;
                    break;

                case PlatformID.Win32Windows:
                    Int32 n1 = os.Version.Minor;
                    // For minor versions other than 0, 10 and 90 no case matches and r stays NONE.
                    // Nothing useful is then cached, so the next call runs detection again.
                    switch (n1)
                    {

                        case 0:
                            r = OS_NAME.WIN_95;
                            break;

                        case 10:
                            if (os.Version.Revision.ToString() == "2222A")
                            {
                                r = OS_NAME.WIN_98SE;
                            }
                            else
                            {
                                r = OS_NAME.WIN_98;
                            }
                            break;

                        case 90:
                            r = OS_NAME.WIN_ME;
                            break;
                    } // end switch
                    break;
                default:
                    r = OS_NAME.UNKNOWN;
                    break;
            } // end switch

            osName = r;
            return osName;
        }

    }
}
