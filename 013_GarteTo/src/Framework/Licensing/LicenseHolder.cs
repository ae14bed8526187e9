using System.Runtime.InteropServices;

namespace GarteTo.Framework.Licensing
{
    /// <summary>
    /// Summary description for LicenseHolder.
    /// </summary>
    [ExcludeDocumentation]
    [ComVisible(true)]
    public abstract class LicenseHolder
    {
        /// <summary>
        /// Gets the path to end user license 
        /// agreement file.
        /// </summary>
        /// <value>Path to end user license 
        /// agreement file.</value>
        public abstract string LicenseAgreement { get; }
        /// <summary>
        /// Gets product name.
        /// </summary>
        /// <value>Product name.</value>
        public abstract string ProductName { get; }
        /// <summary>
        /// Gets shop web site link.
        /// </summary>
        /// <value>Shop web site link.</value>
        public abstract string BuyLink { get; }
    }
}
