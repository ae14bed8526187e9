using System.Collections.Generic;
using SwissAddonFramework.DI;

namespace IxbeRel
{
    /// <summary>
    /// State of the accounting module shared by its start, install and data sources: the company's
    /// constants (set by Install.SetCompanyConstants), the install lists and the reinstall flag.
    /// </summary>
    internal static class Global
    {
        public static bool needsReinstall = false;
        public static bool hasAccountingLic = false;
        public static bool additionalDebugInfo = false;

        /// <summary>LawsSet of the company (CINF), e.g. "CH".</summary>
        public static string Country = "";
        /// <summary>Chart of accounts plan the mapping files are written for (the company's LawsSet).</summary>
        public static string CompType = "";

        public static bool delLayouts = false;
        public static bool hasOldReports = false;

        public static List<IDTO> tableList = new List<IDTO>();
        public static List<Data.SQLVIEWO.ISQLVIEWO> viewList = new List<Data.SQLVIEWO.ISQLVIEWO>();
        public static List<Data.DVO.IDVO> valueList = new List<Data.DVO.IDVO>();
        public static List<Data.DVO.IDVO> columnList = new List<Data.DVO.IDVO>();
        public static List<Data.DVO.IDVO> duplicateValueList = new List<Data.DVO.IDVO>();
        public static List<Logic.LicenceManager.ModuleGUID> enabledModules = new List<Logic.LicenceManager.ModuleGUID>();
    }
}
