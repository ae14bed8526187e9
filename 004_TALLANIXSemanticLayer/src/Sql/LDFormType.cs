using System;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// A client form type (e.g. "133") a data source is valid for.
    /// </summary>
    public class LDFormType
    {
        public string Key;

        public LDFormType()
        {
        }

        public LDFormType(string key)
        {
            Key = key;
        }
    }
}
