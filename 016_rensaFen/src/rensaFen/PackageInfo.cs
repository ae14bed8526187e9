using System.Collections;

namespace rensaFen
{
    /// <summary>
    /// A layout package stored in the database (@TALLANIX_PKGHEAD/PKGBLOB): its id, code and
    /// version, the import option per layout code and per print definition, and its XML content.
    /// </summary>
    public class PackageInfo
    {
        public string PackageId = "";
        public string PackageCode = "";
        public string PackageVersion = "";
        public Hashtable Layouts = new Hashtable();
        public Hashtable Printdefs = new Hashtable();
        public string XmlContent = "";
    }
}
