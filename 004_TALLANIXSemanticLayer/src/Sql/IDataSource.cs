using System;
using System.Collections.Generic;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// A data source of the semantic layer, registered in the SemanticManager under Category and
    /// DataSourceName. UserPermission is null when everyone may use it.
    /// </summary>
    public interface IDataSource
    {
        string Category { get; }

        string DataSourceName { get; }

        UserPermission UserPermission { get; }

        Dictionary<string, LDFormType> GetValidFormTypes();

        Dictionary<string, LDParam> GetValidParameters();
    }
}
