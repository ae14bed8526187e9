using System;
using System.Collections.Generic;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// A data source made of linked SQL queries (SqlSourceParam).
    /// </summary>
    public interface ISqlDataSource : IDataSource
    {
        /// <summary>
        /// Appends copies of the source's queries to sources.
        /// </summary>
        void AddSource(List<SqlSourceParam> sources);

        List<SqlSourceParam> GetSources();

        void SetSources(List<SqlSourceParam> src);
    }
}
