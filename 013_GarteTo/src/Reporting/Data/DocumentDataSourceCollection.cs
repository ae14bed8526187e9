/*
 * A list of document data sources with a lookup by name. The string indexer scans in order and
 * returns the first source whose Name equals the key, or null when none does.
 */
namespace GarteTo.Reporting.Data {
    using System.Collections.ObjectModel;

    public class DocumentDataSourceCollection : Collection<DocumentDataSource> {
        public DocumentDataSource this[string name] {
            get {
                foreach (DocumentDataSource ds in this) {
                    if (ds.Name == name) {
                        return ds;
                    }
                }
                return null;
            }
        }
    }
}
