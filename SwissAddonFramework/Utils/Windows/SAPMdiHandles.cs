using System;
using System.Collections.Generic;

namespace SwissAddonFramework.Utils.Windows
{
    /// <summary>
    /// The window handles of the client's MDI area, which the add-on's own windows take as owner.
    /// On the host stand-in there is no client window, so the list stays empty.
    /// </summary>
    public class SAPMdiHandles
    {
        public static readonly SAPMdiHandles MdiWindow = new SAPMdiHandles();

        private readonly List<IntPtr> hwnds = new List<IntPtr>();

        public List<IntPtr> Hwnds
        {
            get { return hwnds; }
        }
    }
}
