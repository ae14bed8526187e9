using System;

#if !LAYOUTHELPER
using SwissAddonFramework.Messaging;
#endif
public class WindowWrapper : System.Windows.Forms.IWin32Window
{
    /// <summary>
    /// Window abstraction
    /// </summary>
    IntPtr _hwnd;




    /// <summary>
    /// Window abstraction
    /// </summary>
    public WindowWrapper(IntPtr handle)
    {
        _hwnd = handle;
    }


    /// <summary>
    /// Window Handle abstraction
    /// </summary>
    public IntPtr Handle
    {
        get
        {
            return _hwnd;
        }
    }
}
