using System;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// The user right (Key, with its display Name) a data source requires.
    /// </summary>
    public class UserPermission
    {
        public string Key;
        public string Name;

        public UserPermission(string key, string name)
        {
            Key = key;
            Name = name;
        }
    }
}
