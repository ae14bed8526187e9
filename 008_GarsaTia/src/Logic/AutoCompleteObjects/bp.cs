/*
 * Autocomplete source for business partners. UpdateCache reloads every row of OCRD into the
 * CacheManager instance for this type, building a search keyword string and a one-line detail text
 * per partner, and CreateNewFromCache turns a cached entry back into a BP object.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    /// <summary>
    /// autocomplete object for BP
    /// </summary>
    internal class BP : AutoCompleteObject
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="category"></param>
        public BP(string category)
            : base(category)
        {

        }

        /// <summary>
        /// update the cache of this object
        /// </summary>
        public override void UpdateCache()
        {
            try
            {
                SqlCommand cmdV = new SqlCommand();
                // ISNULL keeps GetString from failing on NULL text columns. The detail line falls
                // back to code and type alone when zip, address or city is NULL, because the
                // concatenation then yields NULL; e.g. code C100, type C, zip 8000, address Main
                // 1, city Bern gives 'C100 [ C ] 8000, Main 1, Bern'.
                cmdV.CommandText = @"SELECT CardCode, ISNULL(CardName,'') AS Cardname, ISNULL(E_Mail, '') AS E_Mail, ISNULL(Address,'') AS Address, ISNULL(City,'') AS City, ISNULL(ZipCode,'') AS ZipCode, CardType,
                                    ISNULL(CardCode + ' [ ' + CardType + ' ] ' + ZipCode + ', ' + Address + ', ' + City, CardCode + ' [ ' + CardType + ' ] ') AS DetailDescription
                                    FROM OCRD";

                // fill the cache
                CacheManager cm = CacheManager.GetInstance(GetObjectType());
                // The cache is emptied before reading, so a failure part way through leaves only
                // the rows read so far, not the previous contents.
                cm.Clear();
                using (var reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteQuery(cmdV))
                {
                    while (reader.Read())
                    {
                        // Keywords are all eight column values joined by spaces, including the
                        // code and the combined detail text, so any of them can be matched.
                        string kw = "";
                        object[] vals = new Object[reader.FieldCount];
                        reader.GetValues(vals);

                        // generate keywords from all values
                        foreach (var val in vals)
                            kw += " " + val.ToString();

                        // CardCode becomes the key, CardName the description and column 7 the
                        // detail line.
                        cm.Add(new CacheItem()
                        {
                            Key = reader.GetString(0),
                            Description = reader.GetString(1),
                            DetailDescription = reader.GetString(7),
                            KeyWords = kw.Trim()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                SwissAddonFramework.Messaging.Debug.WriteMessage(e, SwissAddonFramework.Messaging.Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// create a new Business Partner
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        public override AutoCompleteObject CreateNewFromCache(CacheItem ci)
        {
            // The new object always gets the category "BP", whatever category this instance was
            // built with; keywords are not carried over.
            return new BP("BP")
            {
                Key = ci.Key,
                Description = ci.Description,
                DetailDescription = ci.DetailDescription,
            };
        }

        /// <summary>
        /// get the type of this object
        /// </summary>
        /// <returns></returns>
        public override Type GetObjectType()
        {
            // Returns the runtime type, which selects the CacheManager instance that UpdateCache
            // fills.
            return this.GetType();
        }

        /// <summary>
        /// indicates if this type uses the keybox for autocomplete
        /// </summary>
        public override bool KeyCanBeUsedForAutocomplete
        {
            // True allows the partner code itself to be used for autocomplete, whereas Employee
            // returns false.
            get { return true; }
        }
    }
}
