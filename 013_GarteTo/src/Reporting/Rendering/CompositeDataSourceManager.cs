/*
 * Presents a report document's own data sources and an outer IDataSourceManager as one manager. A
 * lookup by name checks the document first, so a document data source hides an outer one of the
 * same name. Either part may be null and is then skipped. Listing names removes duplicates, while
 * GetDataSources simply concatenates both lists.
 */
using System.Collections.Generic;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.DOM;


#region INTERNAL

namespace GarteTo.Reporting.Rendering
{
    /// <summary>
    /// Combines the data sources of a report document with those of another <see cref="IDataSourceManager"/>.
    /// </summary>
    internal class CompositeDataSourceManager : IDataSourceManager
    {
        private IDataSourceManager sourceManager;
        private Document document;

        /// <summary>
        /// Constructor initializes instance.
        /// </summary>
        /// <param name="sourceManager"> Report source manager.</param>
        /// <param name="document">Report document.</param>
        public CompositeDataSourceManager(IDataSourceManager sourceManager, Document document)
        {
            this.sourceManager = sourceManager;
            this.document = document;
        }

        /// <summary>
        /// Returns report data source manager.
        /// </summary>
        public IDataSourceManager SourceManager
        {
            get { return sourceManager; }
        }

        #region IDataSourceManager Members

        /// <summary>
        /// Returns data source by name.
        /// </summary>
        /// <param name="name">Name of data source.</param>
        public object GetDataSource(string name)
        {
            if (document != null)
            {
                // A hit in the document wins; for example, if both parts define "Orders", the
                // document's entry is returned.
                DocumentDataSource result = document.DataSources[name];
                if (result != null)
                    return result;
            }
            if (sourceManager != null)
                return sourceManager.GetDataSource(name);
            // Null means neither part knows the name.
            return null;
        }

        /// <summary>
        /// Returns names of all known data sources.
        /// </summary>
        public string[] GetKnownDataSourceNames()
        {
            // The dictionary acts as a set keyed by name, using the default case-sensitive
            // comparison; for example, outer names A and B plus document names B and C yield three
            // names.
            Dictionary<string, string> names = new Dictionary<string, string>();
            if (sourceManager != null)
            {
                string[] sourceNames = sourceManager.GetKnownDataSourceNames();
                foreach (string sourceName in sourceNames)
                {
                    if (!names.ContainsKey(sourceName))
                        names.Add(sourceName, sourceName);
                }
            }
            if (document != null)
            {
                foreach (DocumentDataSource dds in document.DataSources)
                {
                    if (!names.ContainsKey(dds.Name))
                        names.Add(dds.Name, dds.Name);
                }
            }
            // The output order follows the dictionary's enumeration, which the dictionary type
            // does not guarantee to match insertion order.
            string[] result = new string[names.Count];
            int index = 0;
            foreach (KeyValuePair<string, string> keyValuePair in names)
            {
                result[index++] = keyValuePair.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns all known data sources.
        /// </summary>
        public object[] GetDataSources()
        {
            // The array starts empty, so a missing outer manager contributes nothing.
            object[] source = new object[0];
            if (sourceManager != null)
                source = sourceManager.GetDataSources();
            int documentDataSourceCount = 0;
            if (document != null)
                documentDataSourceCount = document.DataSources.Count;
            // No duplicates are removed here: with 2 outer sources and 1 document source the
            // result has 3 entries, and the document's source sits at index 2.
            object[] result = new object[source.Length + documentDataSourceCount];
            for (int i = 0; i < source.Length; i++)
                result[i] = source[i];
            if (document != null)
                for (int i = 0; i < document.DataSources.Count; i++)
                    result[i + source.Length] = document.DataSources[i];
            return result;
        }

        #endregion
    }
}
#endregion
