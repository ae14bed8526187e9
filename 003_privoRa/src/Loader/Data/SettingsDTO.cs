/*
 * Stores named settings as key/value rows in COR_COR_SETTINGS, where every key comes from the KEYS
 * enum. SetDefaultValues loads the non-deleted rows once and calls SetValue for each enum name
 * that has no row yet, while GetValue and SetValue each query the first non-deleted row whose key
 * matches, reading or updating it; SetValue creates a new row when none matches.
 */
using System;
using System.Collections.Generic;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    [Tablename("COR_COR_SETTINGS")]
    [Description("zenterel settings")]
    public class SettingsDTO : DTOUserTable
    {
        #region SettingKeys
        public enum KEYS
        {
            ModulesInactiveByDefault,
            InternetUpdateTimeout,
            ProxyAddress,
            ProxyPort,
            ProxyUseTrusted,
            ProxyUser,
            ProxyPW,
            ProxyDomain,
        }
        #endregion
        #region VARIABLES

        protected string key;
        protected string val;

        #endregion
        #region PROPERTIES

        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [Size(64)]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [Size(250)]
        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        #endregion

        #region Settings Methods
        /// <summary>
        /// Keys are visited in sorted name order, so missing rows are created alphabetically;
        /// existing rows are left untouched, so repeated calls add nothing.
        /// </summary>
        public static void SetDefaultValues()
        {
            List<string> names = new List<string>(Enum.GetNames(typeof(KEYS)));
            names.Sort();

            List<IDTO> currentsettings = new SettingsDTO().DAO.GetByWhereClause("WHERE [U_DeletedF]<>'Y'");
            foreach (string key in names)
            {
                if (currentsettings.Find(dto => ((SettingsDTO)dto).Key == key) == null)
                {
                    // Keys with no case below get an empty string, e.g. ProxyPort starts as ""
                    // while InternetUpdateTimeout starts as "30".
                    String val = "";
                    switch (key)
                    {
                        case "ModulesInactiveByDefault":
                            val = "N";
                            break;
                        case "ProxyUseTrusted":
                            val = "N";
                            break;
                        case "InternetUpdateTimeout":
                            val = "30";
                            break;
                    }
                    SetValue((KEYS)Enum.Parse(typeof(KEYS), key), val);
                }
            }
        }

        public static string GetValue(KEYS key)
        {
            SettingsDTO sd = new SettingsDTO();
            // The key text is the enum name, e.g. KEYS.ProxyPort builds WHERE [U_Key]='ProxyPort'
            // AND [U_DeletedF]<>'Y'; if several rows match only the first is read, and no match
            // yields an empty string.
            List<IDTO> res = sd.DAO.GetByWhereClause("WHERE [U_Key]='" + key.ToString() + "' AND [U_DeletedF]<>'Y'");
            string result ="";
            if (res.Count > 0)
            {
                result = ((SettingsDTO)res[0]).Value;
            }


            return result;
        }

        public static void SetValue(KEYS key, string value)
        {
            SettingsDTO sd = new SettingsDTO();
            List<IDTO> res = sd.DAO.GetByWhereClause("WHERE [U_Key]='" + key.ToString() + "' AND [U_DeletedF]<>'Y'");

            // Reusing the existing row makes the save an update; without a match, the fresh
            // instance is saved as a new row.
            if (res.Count > 0)
            {
                sd = (SettingsDTO)res[0];
            }
            sd.Key = key.ToString();
            sd.Value = value;
            sd.Save();
        }

        #endregion
        #region PRIVATE METHODS

        #endregion
    }
}
