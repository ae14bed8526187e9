using System;
using SwissAddonFramework.DI.UserTables;

namespace SwissAddonFramework.DI
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FieldTypeAttribute : Attribute
    {
        public FieldTypeAttribute(DTOUserTable.FieldTypes fieldType)
        {
            FieldType = fieldType;
        }

        public DTOUserTable.FieldTypes FieldType { get; private set; }
    }
}
