/*
 * Builds the blanket agreement data source for the semantic layer. The constructor picks query
 * suffixes from the company version, loads the SQL texts from embedded resources and stores them
 * as a list of master/detail query pairs. The interface members then hand out that list, either as
 * fresh copies through AddSource or as the live list through GetSources. They also derive the
 * valid macro parameters from the list once and cache them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using SAPbouiCOM;

using TALLANIX.SemanticLayer.Sql;
using TALLANIX.SemanticLayer.Util;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;

namespace TALLANIX.SemanticLayer.DataSources
{
    public sealed class BlanketAgreement : ISqlDataSource
    {

        #region Variable-Description

        /// <summary>
        /// Set by the first GetValidParameters call. SetSources leaves it untouched, so parameters
        /// derived from an earlier list stay cached.
        /// </summary>
        public bool paramsSet = false;
        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();
        /// <summary>
        /// Nothing in this class adds entries. Unless outside code fills this public dictionary,
        /// GetValidParams sees no form type and runs only its form-type-independent query.
        /// </summary>
        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();
        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public BlanketAgreement()
        {
            int version = B1Connector.GetB1Connector().Company.Version;
            string myBu;
            string myCp;

            // Picks the resource suffixes: myBu is used for every query and myCp only for the
            // owner query. Worked cases: 900057 gives 90/90 and 890000 gives 88/813, while 900000
            // to 900056 and anything below 882078 fall through to 88/88.
            if (version > 900056)
            {
                myBu = "90";
                myCp = "90";
            }
            else if ((version >= 882078) && (version < 900000))
            {
                myBu = "88";
                myCp = "813";
            }
            else
            {
                myBu = "88";
                myCp = "88";
            }


            // Each resource name is path plus name plus suffix, so BlanketAgreement with suffix 90
            // reads EvnoDor.DataSources.BUP.BlanketAgreement.BlanketAgreement90.txt. If any
            // resource is missing, the constructor throws.
            string path = "EvnoDor.DataSources.BUP.BlanketAgreement";

            string BlanketAgreementPrepare = Helper.GetRessource(path, "BlanketAgreementPrepare" + myBu);
            string BlanketAgreement = Helper.GetRessource(path, "BlanketAgreement" + myBu);
            string BlanketAgreementDetails = Helper.GetRessource(path, "BlanketAgreementDetails" + myBu);
            string BlanketAgreementActivity = Helper.GetRessource(path, "BlanketAgreementActivity" + myBu);
            string BusinessPartner = Helper.GetRessource(path, "BusinessPartner" + myBu);
            string ContactPerson = Helper.GetRessource(path, "ContactPerson" + myBu);
            string BlanketAgreementOwner = Helper.GetRessource(path, "BlanketAgreementOwner" + myCp);
            string Row = Helper.GetRessource(path, "Row" + myBu);
            string RowItems = Helper.GetRessource(path, "RowItems" + myBu);
            string BlanketAgreementDocument = Helper.GetRessource(path, "BlanketAgreementDocuments" + myBu);
            // The unprepare script carries no suffix, so one text serves every version.
            string BlanketAgreementUnPrepare = Helper.GetRessource(path, "BlanketAgreementUnPrepare");


            // The Prepare and UnPrepare entries carry only a first query and empty link fields.
            // The list keeps insertion order, so Prepare is first and UnPrepare sits just before
            // the final Row/RowItems pair.
            SqlSourceParam ssBlanketAgreementPrepare = new SqlSourceParam("BlanketAgreementPrepare", BlanketAgreementPrepare, ""
                , "", "", "", "", "");
            this.SourcesList.Add(ssBlanketAgreementPrepare);
            // Each following entry pairs the same master query with one detail query, linked by
            // the named fields, here AbsID on both sides as for most details.
            SqlSourceParam ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "BlanketAgreementDetails", BlanketAgreementDetails, "AbsID", "", "");
            this.SourcesList.Add(ssBlanketAgreement);

            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "BlanketAgreementActivity", BlanketAgreementActivity, "AbsID", "", "");
            this.SourcesList.Add(ssBlanketAgreement);
            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "BusinessPartner", BusinessPartner, "AbsID", "", "");
            this.SourcesList.Add(ssBlanketAgreement);
            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "ContactPerson", ContactPerson, "AbsID", "", "");

            this.SourcesList.Add(ssBlanketAgreement);
            
            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "BlanketAgreementOwner", BlanketAgreementOwner, "AbsID", "", "");
            this.SourcesList.Add(ssBlanketAgreement);

            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "Row", Row, "AbsID", "", "");
            
            this.SourcesList.Add(ssBlanketAgreement);
            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "RowItems", RowItems, "AbsID", "", "");
            this.SourcesList.Add(ssBlanketAgreement);
            
            // This is the only pair whose second link field differs: the master's AbsID is matched
            // against AgrNo.
            ssBlanketAgreement = new SqlSourceParam("BlanketAgreement", BlanketAgreement, "AbsID"
                , "BlanketAgreementDocuments", BlanketAgreementDocument, "AgrNo", "", "");
            this.SourcesList.Add(ssBlanketAgreement);
            
            SqlSourceParam ssBlanketAgreementUnPrepare = new SqlSourceParam("BlanketAgreementUnPrepare", BlanketAgreementUnPrepare, ""
                , "", "", "", "", "");
            this.SourcesList.Add(ssBlanketAgreementUnPrepare);

            // Row and RowItems are linked directly on AgrLineNum, in addition to each being a
            // detail of the master.
            ssBlanketAgreement = new SqlSourceParam("Row", Row, "AgrLineNum"
                , "RowItems", RowItems, "AgrLineNum", "", "");
            this.SourcesList.Add(ssBlanketAgreement);
        }

        #endregion

        #region ISqlDataSource Members

        public UserPermission UserPermission
        {
            // Always null here, so callers get no permission object from this source.
            get { return null; }
        }

        public void AddSource(List<SqlSourceParam> sources)
        {
            // Copies every entry into a new SqlSourceParam, so changes to the caller's objects
            // leave SourcesList entries alone.
            foreach (SqlSourceParam p in SourcesList)
            {
                sources.Add(new SqlSourceParam(
                    p.QueryName, p.QueryString, p.LinkFld,
                    p.QueryName2, p.QueryString2, p.LinkFld2, p.myFormType, p.myFormDesc));
            }
        }

        public string Category
        {
            get { return "BUP"; }
        }

        public string DataSourceName
        {
            get { return "BlanketAgreement"; }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            if (!paramsSet)
            {
                // Computed on the first request only, from the form types and the query texts of
                // all entries.
                validParameters = Helper.GetValidParams(validFormTypes, this.SourcesList);
                paramsSet = true;
            }

            return validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the live list rather than a copy, unlike AddSource.
            return SourcesList;
        }
        public void SetSources(List<SqlSourceParam> src)
        {
            // Stores the caller's list reference itself, without copying it.
            this.SourcesList = src;
        }

        #endregion
    }
}
