/*
 * Supplies service call queries as SqlSourceParam entries through ISqlDataSource. The constructor
 * loads seven query texts from "EvnoDor.DataSources.SRV.ServiceCall", or from its ".hana" subpath
 * when the database is HANA. It adds four standalone entries and three linked entries that pair
 * ServiceCall's callID with Solutions, Expenses and Activities. Parameters are built from the list
 * on the first GetValidParameters call and then cached.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TALLANIX.SemanticLayer.Util;
using TALLANIX.SemanticLayer.DataSources;
using TALLANIX.SemanticLayer.Sql;

namespace TALLANIX.SemanticLayer.DataSources
{
    public sealed class ServiceCall : ISqlDataSource
    {
        public bool paramsSet = false;

        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();

        public UserPermission UserPermission
        {
            get
            {
                return null;
            }
        }

        public ServiceCall()
        {
            // Every query name below must exist under this path and under its .hana variant,
            // because the HANA branch changes the path for all of them.
            string resPath = "EvnoDor.DataSources.SRV.ServiceCall";

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                resPath += ".hana";

            string ServiceCall = Helper.GetRessource(resPath, "ServiceCall");
            string ServicecallContract = Helper.GetRessource(resPath, "ServicecallContract");
            string Solutions = Helper.GetRessource(resPath, "Solutions");
            string Expenses = Helper.GetRessource(resPath, "Expenses");
            string Activities = Helper.GetRessource(resPath, "Activities");
            string BusinessPartner = Helper.GetRessource(resPath, "BusinessPartner");
            string DocumentContact = Helper.GetRessource(resPath, "DocumentContact");
            
            SqlSourceParam q;

            // ServiceCall is both a standalone entry and the first query of the three callID links
            // below.
            q = new SqlSourceParam("ServiceCall", ServiceCall, "");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("ServicecallContract", ServicecallContract, "");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("ServiceCall", ServiceCall, "callID", "Solutions", Solutions, "callID");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("ServiceCall", ServiceCall, "callID", "Expenses", Expenses, "callID");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("ServiceCall", ServiceCall, "callID", "Activities", Activities, "callID");
            this.SourcesList.Add(q);

            // BusinessPartner and DocumentContact have an empty link field, so no entry here ties
            // them to ServiceCall.
            q = new SqlSourceParam("BusinessPartner", BusinessPartner, "");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("DocumentContact", DocumentContact, "");
            this.SourcesList.Add(q);
        }

        /// <summary>
        /// Appends a newly built copy of each entry to the caller's list in stored order, without
        /// clearing that list first.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam p in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(p.QueryName, p.QueryString,
                    p.LinkFld, p.QueryName2, p.QueryString2, p.LinkFld2, p.myFormType, p.myFormDesc));
            }
        }

        public string Category
        {
            get
            {
                return "SRV";
            }
        }

        public string DataSourceName
        {
            get
            {
                return "ServiceCall";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // The first call builds the parameters and later calls reuse them, even after
            // SetSources replaces the list.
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
        /// Stores the given list by reference. If it is null, AddSource throws when it iterates.
        /// </summary>
        public void SetSources(List<SqlSourceParam> src)
        {
            this.SourcesList = src;
        }

    }
}
