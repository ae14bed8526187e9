/*
 * Supplies business partner contact persons as autocomplete entries. UpdateCache rebuilds this
 * type's cache from contacts joined to their partners, storing partner code, partner name and
 * e-mail alongside a space-joined keyword string. CreateNewFromCache turns a cached item back into
 * a BPContact carrying those partner fields. The key is the numeric contact code and is not
 * offered for autocomplete.
 */
using System;
using System.Text;
using System.Windows.Controls;
using GarsaTia.Logic.SearchObjects;
using SwissAddonFramework;
using SAPbobsCOM;
using System.Data.SqlClient;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;
using SAPbouiCOM;

namespace GarsaTia.Logic.AutoCompleteObjects
{
    class BPContact : AutoCompleteObject
    {
        public string CardCode { get; set;}
        public string CardName { get; set; }
        public string EMail { get; set; }

        #region overrider getter

        public override void UpdateCache()
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                // The inner join drops contacts without a matching partner. ISNULL keeps the text
                // columns from being DBNull for the GetString calls below; the two code columns
                // are not wrapped.
                cmd.CommandText = @"SELECT OCPR.CntctCode, OCPR.CardCode, ISNULL(OCRD.CardName,''), ISNULL(OCPR.Name,''), ISNULL(OCPR.Address,''), ISNULL(OCPR.E_MailL,''), ISNULL(OCRD.Address,''), ISNULL(OCRD.City,''), ISNULL(OCRD.ZipCode,'')
                                FROM OCPR
                                INNER JOIN OCRD ON OCRD.CardCode=OCPR.CardCode";

                CacheManager cm = CacheManager.GetInstance(GetObjectType());
                // The cache is cleared before the query runs. If reading fails, the catch only
                // logs, and the cache stays empty or partly filled.
                cm.Clear();

                using (SqlDataReader reader = B1Connector.GetB1Connector().ExecuteQuery(cmd))
                {
                    while (reader.Read())
                    {
                        string keyWords = "";
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        // Starts at 1 to leave the numeric contact code out of the keywords. For
                        // example, values (12, "C1", "Acme", "Sales", "", …) give " C1 Acme Sales
                        // …". Trim removes only the outer spaces, so empty columns leave double
                        // spaces inside.
                        for (int i = 1; i < values.Length; i++)
                        {
                            keyWords += " " + values[i];
                        }

                        // The key is the contact code as text, and the description is the
                        // contact's name (column 3).
                        cm.Add(new BPCCacheItem() { Key = reader.GetInt32(0).ToString(), Description = reader.GetString(3), KeyWords = keyWords.Trim(), CardCode=reader.GetString(1), CardName=reader.GetString(2), EMail=reader.GetString(5) });
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }

        }

        /// <summary>
        /// A BPCCacheItem restores the partner fields. Any other CacheItem gives a contact with
        /// empty code and e-mail, and a single space as CardName.
        /// </summary>
        public override AutoCompleteObject CreateNewFromCache(CacheItem ci)
        {
            BPCCacheItem bpc = ci as BPCCacheItem;

            if (bpc != null)
            {
                return new BPContact("BPC") { Key = bpc.Key , Description = bpc.Description, CardCode = bpc.CardCode, CardName = bpc.CardName, EMail = bpc.EMail};
            }

            return new BPContact("BPC") { Key = ci.Key, Description = ci.Description, CardCode = "", CardName = " ", EMail = "" };

        }

        public override Type GetObjectType()
        {
            return this.GetType();
        }

        /// <summary>
        /// Contacts are found only through their keywords, not by typing the contact code.
        /// </summary>
        public override bool KeyCanBeUsedForAutocomplete
        {
            get { return false; }
        }

        #endregion

        public BPContact(string category) : base(category)
        {
            
        }

        /// <summary>
        /// Adds partner code, name and e-mail to the cache entry. Copy carries these along so that
        /// copies keep them.
        /// </summary>
        public class BPCCacheItem : CacheItem
        {
            public string CardCode;
            public string CardName;
            public string EMail;


            public override CacheItem Copy()
            {
                return new BPCCacheItem() { Key = this.Key, Description = this.Description, KeyWords = this.KeyWords, CardCode = this.CardCode, CardName = this.CardName, EMail = this.EMail };
            }

        }
    }
}
