/*
 * Provides one cached configuration row from the COR_CUSTOM_CONF user table. GetConfigDTO loads
 * the first row it finds, or creates one when the table is empty, and keeps it in a static field
 * for later calls. Refresh drops that cache so the row is read again. GetVersionNumber reads the
 * stored version straight from the database, bypassing the cache.
 */
using System;
using SwissAddonFramework.DI;
using SAPbobsCOM;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Messaging;
using JalteTix.Data.Schema;

namespace JalteTix.Data
{
    [Tablename("COR_CUSTOM_CONF"), Description("customize configuration")]
    class CustomizeConfigDTO : DTOUserTable
    {
        /// <summary>
        /// Shared instance; null until the first GetConfigDTO call and again right after Refresh
        /// clears it.
        /// </summary>
        static CustomizeConfigDTO dto;

        internal CustomizeConfigDTO() { }
        internal CustomizeConfigDTO(string code) 
        {
            Code = code;
        }

        internal static CustomizeConfigDTO GetConfigDTO()
        {
            if (dto == null)
            {
                dto = new CustomizeConfigDTO() ;
                string sql = QueryUtils.FormatQuery("SELECT TOP 1 [Code] FROM [@COR_CUSTOM_CONF]");
                object ret = QueryUtils.ExecuteScalar(sql);
                if (ret != null)
                {
                    string code = (string)ret;
                    dto.Code = code;
                    dto.Load();
                }
                else
                {
                    // With an empty table, saving the new object creates the row, and Load then
                    // reads it back from the table.
                    dto.Save();
                    dto.Load();
                }
            }
            return dto;
        }

        //refresh
        internal static CustomizeConfigDTO Refresh()
        {
            dto = null;
            return GetConfigDTO();
        }

        //version number
        internal static string GetVersionNumber()
        {
            string version = "";
            try
            {
                // If the table does not exist yet, the version is an empty string. A query error
                // is logged and also yields an empty string instead of propagating.
                if(Schema.UDT.Exists("COR_CUSTOM_CONF"))
                {
                    // ISNULL turns a missing version into an empty string inside the query itself.
                    string sql = QueryUtils.FormatQuery("SELECT TOP 1 ISNULL([U_Version],'') FROM [@COR_CUSTOM_CONF]");
                    object ret = QueryUtils.ExecuteScalar(sql);
                    version = ret != null ? (string)ret : "";
                }
            }
            catch (System.Exception ex)
            {
                ModuleUtils.Log(ex);
            }
            return version;
        }
        string version;
        [ToPersist, Description("Version"), Size(50), FieldType(FieldTypes.db_Alpha)]
        public string Version { get { return version; } set { version = value; } }

        //use form resize event
        string useFormResize;
        [ToPersist, Description("Use Form Resize Event"), Size(1), FieldType(FieldTypes.db_Alpha), DefaultValue(@"N")]
        string UseResize { get { return useFormResize; } set { useFormResize = value; } }
        /// <summary>
        /// Only the exact value "Y" reads as true; "N", null or any other stored text reads as
        /// false. Setting the property writes "Y" or "N" back through the persisted UseResize
        /// field.
        /// </summary>
        public bool UseResizeEvent { get { return (useFormResize == "Y"); } set { useFormResize = value ? "Y" : "N" ;  } }
    }
}
