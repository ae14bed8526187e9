using SwissAddonFramework;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace rensaFen.Data
{
    /// <summary>
    /// One record per installed package, naming it and its version in the TALLANIX_INSTPACK user
    /// table.
    /// </summary>
    [Tablename("TALLANIX_INSTPACK")]
    class DTOPackageInstalled: DTOUserTable
    {
        private string packageName;
        private string packageVersion;

        [ToPersist]
        public string PName { get { return packageName; } set { packageName=value; } }

        [ToPersist]
        public string PVersion { get { return packageVersion; } set { packageVersion = value; } }


        public DTOPackageInstalled(string packageName, string packageVersion)
        {
            this.PName = packageName;
            this.PVersion = packageVersion;
            
         }


        /// <summary>
        /// Leaves PName and PVersion null until they are set.
        /// </summary>
        public DTOPackageInstalled()
        {
        } 

    } 


}
