using System;
using System.Drawing;
using System.Resources;

namespace SWA_ZenterelEditor.Properties
{
    /// <summary>
    /// The editor's images (embedded SWA_ZenterelEditor.Properties.Resources.resources).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan = new ResourceManager("SWA_ZenterelEditor.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The "insert new page" tool button image.
        /// </summary>
        internal static Bitmap NextPageHS
        {
            get { return (Bitmap)resourceMan.GetObject("NextPageHS"); }
        }
    }
}
