/*
 * Builds the "AccountCalc" FIN data source from a "Prepare" query and a main query whose resource
 * key is chosen from the connected company's version and the database type. The constructor fills
 * SourcesList once. AddSource copies it, GetSources returns it, and GetValidParameters derives its
 * parameters from it on first use.
 */
namespace IxbeRel.Data
{
    using System;
    using System.Collections.Generic;

    using TALLANIX.SemanticLayer;
    using TALLANIX.SemanticLayer.Sql;
    using SwissAddonFramework;


    sealed class AccountCalc : ISqlDataSource
    {
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public bool paramsSet = false;

        public AccountCalc()
        {
            // initialize the account data
            string key = "Prepare";
            // Both entries come from this one resource name, with ".hana" appended when the
            // database is HANA.
            string lqueryRessource = "IxbeRel.Data.Queries.Base.V25.AccountCalc";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                lqueryRessource += ".hana";

            string ls_Query = Helper.GetRessource(lqueryRessource, key);
            SqlSourceParam source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);

            key = "AccountCalc";
            string qkey = key;

            // Reads the version from the B1 connector's company; the cast to SAPbobsCOM.ICompany
            // throws InvalidCastException if that object is of another type.
            int version = ((SAPbobsCOM.ICompany)B1Connector.GetB1Connector().Company).Version;

            // Traced key choice: version 900000 gives "AccountCalc_881", and 910000 on a non-HANA
            // database gives "AccountCalc9_1". Version 910000 on HANA, and any version up to
            // 881313, fall through to the else branch and also give "AccountCalc_881".
            if (version > 881313 && version < 910000)
            {
                qkey += "_881";
            }
            else if (version >= 910000 && SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
            {
                qkey += "9_1";
            }
            else
            {
                qkey = "AccountCalc_881";
            }
            ls_Query = Helper.GetRessource(lqueryRessource, qkey);
            // The entry keeps the name "AccountCalc" whichever key variant the query text was read
            // with.
            source = new SqlSourceParam(key, ls_Query, "", "", "", "", "", "");
            this.SourcesList.Add(source);

        }

        public UserPermission UserPermission
        {
            get
            {
                return new UserPermission("TALLANIX_D_AccountData", "Accounting Data");
            }
        }

        /// <summary>
        /// Copies each entry field by field into a new SqlSourceParam and appends it to the
        /// caller's list, leaving SourcesList unchanged.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam source in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(source.QueryName, source.QueryString, source.LinkFld, source.QueryName2, source.QueryString2, source.LinkFld2, source.myFormType, source.myFormDesc));
            }
        }

        public string Category
        {
            get { return "FIN"; }
        }

        public string DataSourceName
        {
            get { return "AccountCalc"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        /// <summary>
        /// The first call builds validParameters from validFormTypes and SourcesList; every later
        /// call returns that same dictionary.
        /// </summary>
        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!this.paramsSet)
            {
                this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
                this.paramsSet = true;
            }
            return this.validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            return this.SourcesList;
        }

        /// <summary>
        /// Replaces only the list reference; parameters already cached by GetValidParameters are
        /// kept as they are.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }
    }
}
