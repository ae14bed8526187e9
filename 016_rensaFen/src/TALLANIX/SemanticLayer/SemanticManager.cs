using System;
using System.Collections.Generic;
using SwissAddonFramework.Language;
using TALLANIX.SemanticLayer.Sql;
using System.Collections;

namespace TALLANIX.SemanticLayer
{
    /// <summary>
    /// Registry of all data sources, keyed by the path from EnsureCompatibility1.GetPath. One
    /// shared instance is obtained through GetManager.
    /// </summary>
    public class SemanticManager
    {
        protected static SemanticManager manager;

        /// <summary>
        ///     Holds all data sources. Indexed by the datasouce paths
        /// </summary>
        protected Dictionary<String, IDataSource> dataSources = new Dictionary<String, IDataSource>();

        /// <summary>
        ///     Factory method. Retrieves singleton instance of class.
        /// </summary>
        /// <returns>SemanticManager instance</returns>
        public static SemanticManager GetManager()
        {
            // The instance is created on the first call. Every later call returns that same
            // instance.
            if (manager == null)
            {
                manager = new SemanticManager();
            }

            return manager;
        }

        /// <summary>
        ///     Adds a new data source and provides access to all its fields on document forms, which have a valid sql object id.
        /// </summary>
        /// <param name="dataSource">DataSource instance</param>
        public void AddDataSource(IDataSource dataSource)
        {
            // An existing entry under Category + "." + DataSourceName is removed first.
            // Dictionary.Add throws on a duplicate key, so replacing a source relies on sPath
            // being that same key.
            if (dataSources.ContainsKey(dataSource.Category + "." +  dataSource.DataSourceName)) // needed due to multiple custom fields
            {
                dataSources.Remove(dataSource.Category + "." + dataSource.DataSourceName);
            }

            string sPath = EnsureCompatibility1.GetPath(dataSource.Category, dataSource.DataSourceName);
            // If GetValidFormTypes throws, the old entry is already removed and the new one is not
            // yet added.
            Dictionary<String, LDFormType> formTypes = dataSource.GetValidFormTypes();

            
            dataSources.Add(sPath, dataSource);

            // SQL source is just available via query
            if (dataSource.DataSourceName != "MasterData")
            {
                // Every valid form type, and the "all" entry, must already exist in
                // Globals.Categories for this category and source name.
                foreach (string formType in formTypes.Keys)
                {
                    rensaFen.Globals.Categories[dataSource.Category][formType][dataSource.DataSourceName].DataSourceName = dataSource.DataSourceName;
                }
                rensaFen.Globals.Categories[dataSource.Category]["all"][dataSource.DataSourceName].DataSourceName = dataSource.DataSourceName;
            }
        }

        #region additional functions for layouting

        /// <summary>
        ///     Converts a data source id (category+datasource) to a dictionary of all associated SQL query sources
        /// </summary>
        /// <param name="category">data source category (e.g. MasterDataHeader)</param>
        /// <param name="name">name of data source (e.g. OCRD)</param>
        /// <param name="sources">Collection containing the SQL source parameters (e.g. Query, filter, order, ...)</param>
        internal void AddSourcesFromDataSrcId(String category, string name, ArrayList sources)
        {
            // Appends to sources and never clears it, so repeated calls accumulate query sources.
            string sPath = EnsureCompatibility1.GetPath(category, name);

            // Throws for an empty path, for a path that is not registered, and for a source that
            // is not an ISqlDataSource.
            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException(LanguageManager.T("TALLANIX", "No empty data source path allowed"));
            }

            if (!dataSources.ContainsKey(sPath))
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "not found in data source list"));
            }
            else if (dataSources[sPath] is ISqlDataSource)
            {
                // The source fills a typed list first, and that list is then appended to the
                // untyped ArrayList.
                var sqlSources = new List<SqlSourceParam>();
                ((ISqlDataSource)dataSources[sPath]).AddSource(sqlSources);
                sources.AddRange(sqlSources);
            }
            else
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "is not from type ISQLDataSource"));
            }
        }

        /// <summary>
        ///     Converts the passed data source id into the corresponding SQL data source
        /// </summary>
        /// <param name="category">data source category (e.g. MasterDataHeader)</param>
        /// <param name="name">name of data source (e.g. OCRD)</param>
        /// <returns>ISQLDataSource instance</returns>
        public ISqlDataSource GetSqlDataSourceFromDataSrcId(String category, string name)
        {
            ISqlDataSource result = null;
            string sPath = EnsureCompatibility1.GetPath(category, name);

            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException(LanguageManager.T("TALLANIX", "No empty data source path allowed"));
            }

            if (!dataSources.ContainsKey(sPath))
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "not found in data source list"));
            }
            else if (dataSources[sPath] is ISqlDataSource)
            {
                result = (ISqlDataSource)dataSources[sPath];
            }
            else
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "is not from type ISQLDataSource"));
            }

            return result;
        }

        /// <summary>
        ///     Converts the passed data source id into the corresponding datasource
        /// </summary>
        /// <param name="category">data source category (e.g. MasterDataHeader)</param>
        /// <param name="name">name of data source (e.g. OCRD)</param>
        /// <returns>IDataSource instance</returns>
        public IDataSource GetDataSourceFromDataSrcId(String category, string name)
        {
            // An empty or null name returns null without a lookup. An empty category with a name
            // still goes through GetPath.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            IDataSource result = null;
            string sPath = EnsureCompatibility1.GetPath(category, name);

            if (string.IsNullOrEmpty(sPath))
            {
                throw new ArgumentNullException(LanguageManager.T("TALLANIX", "No empty data source path allowed"));
            }

            if (!dataSources.ContainsKey(sPath))
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "not found in data source list"));
            }
            else if (dataSources[sPath] != null)
            {
                result = dataSources[sPath];
            }
            else
            {
                throw new ArgumentException(LanguageManager.T("TALLANIX", "DataSource with path") + " " + sPath + " " + LanguageManager.T("TALLANIX", "is not from type IDataSource"));
            }

            return result;
        }

        /// <summary>
        ///     Gets all data sources
        /// </summary>
        public Dictionary<string, IDataSource> GetDataSources()
        {
            // Returns the live dictionary, not a copy. Changes made by the caller change the
            // registry.
            return dataSources;
        }

        #endregion

        /// <summary>
        ///     checks, if the passed parameter exists in the passed hash table
        /// </summary>
        /// <param name="pName">parameter name</param>
        /// <param name="p">parameter hashtable</param>
        protected void CheckParam(string pName, Hashtable p)
        {
            // Throws a plain Exception naming the missing parameter. The hashtable is not changed.
            if (!p.Contains(pName))
            {
                throw new Exception("zenterel designer : Parameter " + pName + " is missing!");
            }
        }
    }
}
