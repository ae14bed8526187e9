using System;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// A SQL data source whose queries come from an XML data definition file.
    /// </summary>
    public interface IXmlSqlDataSource : ISqlDataSource
    {
    }
}
