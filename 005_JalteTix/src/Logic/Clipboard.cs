using System;
using System.Threading;

using System.Windows.Forms;

using SwissAddonFramework.UI;

namespace JalteTix.Logic
{
    /// <summary>
    /// Wrapper class for System.Windows.Forms.Clipboard, with specific error handling
    /// </summary>
    //Since this is the only class with a dependency to a .net 2.0 dll, it's in the UTIL.Logic instead of the UTIL.Logic.UI.Controls
    class Clipboard
    {
        /// <summary>
        /// Windows Forms clipboard calls need an STA thread, so the text is set on a new one. This
        /// method returns before the text is set, and failures are only logged.
        /// </summary>
        public static void SetText(string text)
        {
            // Microsoft.Clipboard Util must be placed in another thread, with an apartment state one 
            // can set up the threads state with thread.SetApartmentState(ApartmentState.STA);

            try
            {
                ParameterizedThreadStart pts = new ParameterizedThreadStart(clipboardText =>
                {
                    try
                    {
                        // Exceptions here happen on the worker thread. They must be caught here,
                        // because an unhandled one would end the process.
                        System.Windows.Forms.Clipboard.SetText(clipboardText.ToString());
                    }
                    catch (Exception e)
                    {
                        ModuleUtils.Log(e);
                    }
                });

                Thread thread = new Thread(pts);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(text);
            }
            catch (Exception ex)
            {
                // This only catches failures in creating or starting the thread.
                ModuleUtils.Log(ex);
            }
        }
    }
}
