using System;
using SwissAddonFramework.DI.UserTables;

namespace SwissAddonFramework.DI
{
    /// <summary>The sub type of a persisted field (e.g. st_Rate for a float).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SubTypeAttribute : Attribute
    {
        public SubTypeAttribute(DTOUserTable.SubTypes subType)
        {
            SubType = subType;
        }

        public DTOUserTable.SubTypes SubType { get; private set; }
    }
}
