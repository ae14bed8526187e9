/*
 * Reads saved user queries, with their category names, from OUQR joined to OQCN. GetAllQuery is
 * the shared SELECT with no WHERE or ORDER BY. Get appends a key-and-category filter, GetAll
 * appends an ordering, and GetAllByCategory filters GetAll's result in memory. Instances are built
 * only by these static readers, and the inner join leaves out queries with no matching category
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using SwissAddonFramework.Utils;

namespace JalteTix.Logic
{
    class UserQuery
    {
        #region Properties

        public int InternalKey
        {
            get;
            protected set;
        }

        public int CategoryId
        {
            get;
            protected set;
        }

        public string CategoryName
        {
            get;
            protected set;
        }

        public string QueryName
        {
            get;
            protected set;
        }

        public string QueryText
        {
            get;
            protected set;
        }

        #endregion

        #region Statements

        private const string GetAllQuery = @"
            SELECT
	            [OUQR].[IntrnalKey]
	            ,[OUQR].[QName]
	            ,[OUQR].[QString]
	            ,[OQCN].[CategoryId]
	            ,[OQCN].[CatName]
            FROM [OUQR]
            JOIN [OQCN] ON ([OQCN].[CategoryId] = [OUQR].[QCategory])";

        #endregion Statements

        /// <summary>
        /// Private, so only the static readers create instances.
        /// </summary>
        UserQuery()
        {

        }

        /// <summary>
        /// Returns null when no row matches both internalKey and queryCategory. Otherwise it reads
        /// the first row only.
        /// </summary>
        public static UserQuery Get(int internalKey, int queryCategory)
        {
            UserQuery query = null;

            // Both values are ints formatted as digits, so the clause holds no quoted text.
            string condition = string.Format(
                "WHERE [OUQR].[IntrnalKey] = {0} AND [OUQR].[QCategory] = {1}",
                internalKey.ToString(), queryCategory.ToString());
            // The newline puts the appended clause after the base statement's last line.
            string statement = string.Format("{0}\n{1}", GetAllQuery, condition);

            string executableStatement = QueryUtils.FormatQuery(statement);
            using (DbDataReader reader = SQL.ExecuteReader(executableStatement))
            {
                if (reader.Read())
                {
                    query = new UserQuery();
                    // Uses the argument rather than the column, since the WHERE clause makes them
                    // equal.
                    query.InternalKey = internalKey;
                    query.CategoryId = Convert.ToInt32(reader["CategoryId"]);
                    query.CategoryName = Convert.ToString(reader["CatName"]);
                    query.QueryName = Convert.ToString(reader["QName"]);
                    query.QueryText = Convert.ToString(reader["QString"]);
                }
            }

            return query;
        }

        public static List<UserQuery> GetAll()
        {
            List<UserQuery> list = new List<UserQuery>();

            string orderBy = @"ORDER BY [OUQR].[IntrnalKey]";
            string statement = string.Format("{0}\n{1}", GetAllQuery, orderBy);

            string executableStatement = QueryUtils.FormatQuery(statement);

            using (DbDataReader reader = SQL.ExecuteReader(executableStatement))
            {
                while(reader.Read())
                {
                    UserQuery query = new UserQuery();
                    query.InternalKey = Convert.ToInt32(reader["IntrnalKey"]);
                    query.CategoryId = Convert.ToInt32(reader["CategoryId"]);
                    query.CategoryName = Convert.ToString(reader["CatName"]);
                    query.QueryName = Convert.ToString(reader["QName"]);
                    query.QueryText = Convert.ToString(reader["QString"]);
                    list.Add(query);
                }
            }

            return list;
        }

        /// <summary>
        /// Loads every query and keeps those whose category name equals catName ignoring case,
        /// comparing ToUpper on both sides; e.g. 'sales' matches 'SALES'. catName must not be null
        /// once any query exists, because ToUpper is then called on it.
        /// </summary>
        public static List<UserQuery> GetAllByCategory(string catName)
        {
            List<UserQuery> list = new List<UserQuery>();

            List<UserQuery> all = GetAll();
            foreach (UserQuery q in all)
            {
                if (q.CategoryName.ToUpper() == catName.ToUpper())
                    list.Add(q);
            }

            return list;
        }
    }
}
