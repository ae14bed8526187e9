using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using SwissAddonFramework.Messaging;
using System.Drawing;
using SAPbouiCOM;

namespace SwissAddonFramework.UI.Components.Windows {
    /// <summary>
    /// Locates the client's document area window once and hands its handle and screen rectangle to
    /// the forms manager.
    /// </summary>
    internal class SAPMdiHandle {

        private const int WM_SETREDRAW = 0x000B;
        private const int WM_PAINT = 0x000F;

        /// <summary>
        /// This delegate is called for each enumerated child window (even if it is not visible)
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public delegate bool WindowEnumDelegate(IntPtr hwnd, int lParam);

        [DllImport("user32.dll")]
        public static extern int EnumChildWindows(IntPtr hwnd, WindowEnumDelegate del, int lParam);

        [DllImport("User32.Dll")]
        public static extern void GetClassName(int h, StringBuilder s, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern int GetWindowRect(Int32 hwnd, ref System.Drawing.Rectangle rc);

        private static SAPMdiHandle windowMdiHandle;

        private IntPtr mdiHandle = IntPtr.Zero;
        private SAPProcessFinder sapFinder;

        System.Drawing.Rectangle mdiRect = new System.Drawing.Rectangle();

        //SAPMdiHandle is a singleton that is created upon the first request
        public static SAPMdiHandle GetSAPMdiWindow() {
            // The search runs only when the instance is first created; later calls return the
            // stored handle without searching again.
            if (windowMdiHandle == null) {
                SAPProcessFinder SAPProcess = new SAPProcessFinder();
                windowMdiHandle = new SAPMdiHandle(SAPProcess);
                windowMdiHandle.Search();
            }

            return windowMdiHandle;

        }

        /// <summary>
        /// SAPMdiHandle hooks the SAP mdi window so you can use the mdi window to embed any window into.
        /// </summary>
        /// <param name="sapFinder">this has the sap process instance, that is being searched with Process class</param>
        public SAPMdiHandle(SAPProcessFinder sapFinder) {
            this.sapFinder = sapFinder;
        }

        /// <summary>
        /// This enumerates through the main windows (even if hidden) to find mdi client
        /// classes
        /// </summary>
        public void Search() {

            // EnumChildWindows visits all descendants of the client's main window, not only its
            // direct children.
            WindowEnumDelegate delWin = new WindowEnumDelegate(this.WindowEnumProc);
            EnumChildWindows(sapFinder.SAPProcess.MainWindowHandle, delWin, 0);
        }

        public void SendPaint() {
            WindowEnumDelegate delWin = new WindowEnumDelegate(this.ReDraw);
            EnumChildWindows(mdiHandle, delWin, 0);
        }

        //stores the handle of the window whose class is the mdi client class
        private bool WindowEnumProc(IntPtr hwnd, int lParam) {
            StringBuilder className = new StringBuilder(50);
            GetClassName(hwnd.ToInt32(), className, className.Capacity);
            // Every match overwrites the stored handle, so the last one in enumeration order wins;
            // with no match Hwnd stays IntPtr.Zero.
            if (className.ToString() == "TMMDIClientClass") {
                mdiHandle = hwnd;
            }
            // Returning true keeps the enumeration going through every window.
            return true;
        }

        private bool ReDraw(IntPtr hwnd, int lParam) {
            // Sent to each descendant of the document area, not to the area itself.
            SendMessage(hwnd, WM_PAINT, new UIntPtr(0), new IntPtr(0));
            return true;
        }

        public IntPtr Hwnd {
            get {
                return mdiHandle;
            }
        }

        public System.Drawing.Rectangle Dimensions {
            get {
                // Read fresh on every get, in screen coordinates.
                GetWindowRect(mdiHandle.ToInt32(), ref mdiRect);
                mdiRect = new System.Drawing.Rectangle(mdiRect.X, mdiRect.Y, mdiRect.Width - mdiRect.X, mdiRect.Height - mdiRect.Y);
                return mdiRect;
            }
        }
    }
}
