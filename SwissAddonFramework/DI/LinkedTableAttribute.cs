using System;

namespace SwissAddonFramework.DI
{
    /// <summary>The user table a persisted field is linked to (its values are codes of that table).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LinkedTableAttribute : Attribute
    {
        public LinkedTableAttribute(string table)
        {
            Table = table;
        }

        public string Table { get; private set; }
    }
}
