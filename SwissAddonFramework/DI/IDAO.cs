using System.Collections.Generic;

namespace SwissAddonFramework.DI
{
    /// <summary>Access to the table behind a DTO class.</summary>
    public interface IDAO
    {
        bool TableExists();
        void CreateTable();
        List<IDTO> Search(params string[] propertyNames);
        List<IDTO> GetByWhereClause(string whereClause);
    }
}
