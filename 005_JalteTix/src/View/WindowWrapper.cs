using System;
using System.Linq;
using System.Windows.Forms;

namespace JalteTix.View {
    /// <summary>
    /// Wraps a raw window handle so it can serve as an IWin32Window owner for Windows Forms
    /// dialogs.
    /// </summary>
    class WindowWrapper : IWin32Window {
        // handle to window
        private IntPtr _hwnd;
 
        // constructor
        public WindowWrapper(IntPtr handle) {_hwnd = handle;}
 
        // Return window handle from constructor
        public IntPtr Handle {
            get { return _hwnd; }
        }
    }
}
