/*
 * Runs a configured query and applies each result row as an update to an SAP Business One master
 * data object through the DI API, reporting every row through the RowProcessed event.
 * BatchUpdaterBase owns the common flow: GetQuery selects the SQL from a stored user query or from
 * inline text, ProcessBatch fills a DataSet on SQL Server or HANA and passes the first table to
 * Process, which each subclass implements. BatchUpdaterFactory chooses the subclass from the
 * object type. When RollBackOnError is "Y", the subclass opens a company transaction and
 * ProcessBatch rolls it back if Process throws. BusinessPartnerBatchUpdater maps
 * BusinessPartnerConfig values, either literals or row-column placeholders resolved by GetData,
 * onto each business partner before updating it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using SwissAddonFramework;
using System.Data.Odbc;

namespace JalteTix.Logic.MasterDataManagement
{
    #region BatchUpdaterBase

    /// <summary>
    /// Subclasses implement Process and use Company, Config, GetData and GetUDFDataType, and they
    /// report each row through OnRowProcessed.
    /// </summary>
    abstract class BatchUpdaterBase
    {
        //Event
        public event RowProcessedHandler RowProcessed;
        
        //Properties
        SAPbobsCOM.Company company;
        /// <summary>
        /// The DI API company is fetched from the connector on first access and then reused for
        /// every later call on this instance.
        /// </summary>
        protected SAPbobsCOM.Company Company
        {
            get
            {
                if (company == null)
                {
                    company = SwissAddonFramework.B1Connector.GetB1Connector().Company;
                }

                return company;
            }
        }

        MasterDataManagementConfig config;
        protected MasterDataManagementConfig Config
        {
            get
            {
                return config;
            }
        }

        //Constructor
        public BatchUpdaterBase(MasterDataManagementConfig config)
        {
            this.config = config;
        }

        //Run
        public void ProcessBatch()
        {
            // An unrecognized DSType or an unresolvable user query produces an empty string, and
            // that empty string is still executed.
            var query = GetQuery();

            DataSet ds = new DataSet();

            using (var conn = SwissAddonFramework.Utils.SQL.CreateConnection())
            {
                conn.Open();

                // On HANA the connection is first switched to the company schema so
                // unqualified table names in the query resolve there. The same command then runs
                // the query on that connection.
                if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = string.Format(@"SET SCHEMA ""{0}""", ((SAPbobsCOM.Company)B1Connector.GetB1Connector().Company).CompanyDB);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = query;
                        using (DbDataAdapter a = SwissAddonFramework.Utils.SQL.ProviderFactory.CreateDataAdapter())
                        {
                            a.SelectCommand = cmd;
                            a.Fill(ds);
                        }
                    }
                }
                else
                {
                    // The non-HANA path casts the connection to SqlConnection, so any other
                    // provider fails at this cast.
                    using (DataAdapter da = new SqlDataAdapter(query, (SqlConnection)conn))
                    {
                        da.Fill(ds);
                    }
                }
            }

            // Only the first result table is processed. A row that throws ends the batch, and the
            // transaction opened for RollBackOnError is rolled back.
            try
            {
                // A query that returns no result set leaves Tables empty, and indexing it throws
                // inside the try.
                Process(ds.Tables[0]);
            }
            catch
            {
                // RollBackOnError is compared with "Y" exactly, and InTransaction keeps
                // EndTransaction from being called when no transaction is open.
                if (config.RollBackOnError == "Y" && Company.InTransaction)
                {
                    Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                }
                throw;
            }
        }

        protected abstract void Process(DataTable dt);

        /// <summary>
        /// The delegate is copied to a local variable first, so a handler removed between the null
        /// check and the call does not lead to invoking null.
        /// </summary>
        protected void OnRowProcessed(RowResult result)
        {
            var handler = RowProcessed;
            if (handler != null)
                handler(result);
        }

        //Inner Class
        //  Delegate
        public delegate void RowProcessedHandler(RowResult result);

        //  Row Result
        public class RowResult
        {
            /// <summary>
            /// A RowResult is immutable from outside: the constructor that takes a message marks
            /// the row as failed, and the key-only constructor marks it as succeeded with an empty
            /// message.
            /// </summary>
            public string Key { get; protected set; }
            public bool Success { get; protected set; }
            public string ErrorMessage { get; protected set; }

            public RowResult(string key, string errorMessage)
            {
                Key = key;
                Success = false;
                ErrorMessage = errorMessage;
            }

            public RowResult(string key)
            {
                Key = key;
                Success = true;
                ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Looks up the field type code in CUFD for a user-defined field given its table and alias
        /// without the U_ prefix, for example "OCRD" and "MyField". An empty string is returned
        /// when the field is unknown.
        /// </summary>
        protected string GetUDFDataType(string table, string alias)
        {
            string welcome = QueryUtils.FormatQuery(string.Format(@"
                SELECT [TypeID] 
                FROM [CUFD]
                WHERE [TableID] = '{0}'
                AND [AliasID] = '{1}'", EscapeSqlValue(table), EscapeSqlValue(alias)));
            var scalar = SwissAddonFramework.Utils.SQL.ExecuteScalar(welcome);
            var typeId = scalar != null ? (string)scalar : string.Empty;

            return typeId;
        }

        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Determine Query

        /// <summary>
        /// For DSType "U", QueryId must have the form "category_query". For example, "3_15" loads
        /// user query 15 of category 3. Any other number of parts leaves the query empty, and a
        /// part that is not a number makes Convert.ToInt32 throw. DSType "T" uses the inline
        /// QueryText.
        /// </summary>
        private string GetQuery()
        {
            string query = string.Empty;

            if (config.DSType == "U")
            {
                if (!string.IsNullOrEmpty(config.QueryId))
                {
                    UserQuery uq = null;
                    string[] queryIds = config.QueryId.Split('_');
                    if (queryIds.Length == 2)
                    {
                        int catId = Convert.ToInt32(queryIds[0]);
                        int qId = Convert.ToInt32(queryIds[1]);
                        uq = UserQuery.Get(catId, qId);
                    }

                    if (uq != null)
                    {
                        query = uq.QueryText;
                    }
                }
            }
            else if (config.DSType == "T")
            {
                query = config.QueryText;
            }

            return query;
        }

        #endregion

        /// <summary>
        /// A configured value is either a literal or a placeholder. Only the first placeholder is
        /// considered, and if its FieldIndex is "G_PRES" the named column of the current row is
        /// returned as a string. Any other value is returned unchanged, which lets literal settings
        /// pass through.
        /// </summary>
        protected string GetData(DataRow dr, string value)
        {
            var placeHolders = JalteTix.Logic.EasyFunction.PlaceHolderParser.GetPlaceHolders(value);
            if (placeHolders != null && placeHolders.Count > 0)
            {
                EasyFunction.PlaceHolderParser.FormInfo formInfo = JalteTix.Logic.EasyFunction.PlaceHolderParser.GetFormInfo(placeHolders[0]);

                if (formInfo.FieldIndex == "G_PRES")
                {
                    return dr[formInfo.Column].ToString();
                }
            }


            return value;
        }

        #endregion
    }


    /// <summary>
    /// Class Factory
    /// </summary>
    class BatchUpdaterFactory
    {
        /// <summary>
        /// Create Batch Updater
        /// </summary>
        /// <param name="config">Batch Config</param>
        /// <returns>Batch Updater</returns>
        public static IBatchUpdater CreateBatchUpdater(MasterDataManagementConfig config)
        {
            // A null config produces a NullReferenceException rather than an
            // ArgumentNullException.
            if (config == null)
            {
                throw new NullReferenceException();
            }

            if (config.ObjectType == "2") //Business Partner
            {
                return new BusinessPartnerBatchUpdater(config);
            }

            if (config.ObjectType == "4") //Item
            {
                return new ItemBatchUpdater(config);
            }

            // Only object types "2" and "4" are supported; any other value throws.
            throw new ArgumentException("Invalid Object Type: " + config.ObjectType);
        }
    }

    class BusinessPartnerBatchUpdater : BatchUpdaterBase, IBatchUpdater
    {
        public BusinessPartnerBatchUpdater(MasterDataManagementConfig Config)
            : base(Config)
        {

        }

        /// <summary>
        /// One BusinessPartners object is reused for every row, and GetByKey reloads it for each
        /// row's key taken from PKColumn. A missing partner is reported as a failure and skipped
        /// without ending the batch. With RollBackOnError "Y", the first failed Update rolls back
        /// the whole transaction and returns, so later rows are not processed. Otherwise the loop
        /// continues past failures and the transaction is committed at the end.
        /// </summary>
        protected override void Process(DataTable dt)
        {
            if (Config.RollBackOnError == "Y")
            {
                Company.StartTransaction();
            }

                SAPbobsCOM.BusinessPartners bp = (SAPbobsCOM.BusinessPartners)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oBusinessPartners);
                // The settings are parsed once per batch and are not reloaded for each row.
                BusinessPartnerConfig bpConfig = BusinessPartnerConfig.GetFromXml(Config.DataXml);
                                
                foreach (DataRow dr in dt.Rows)
                {
                    //Business Partner Code
                    string bpCode = dr[Config.PKColumn].ToString();
                    if (!bp.GetByKey(bpCode))
                    {
                        OnRowProcessed(new RowResult(bpCode, "BP not found"));
                        continue;
                    }

                    //Business Partner Name
                    if (!string.IsNullOrEmpty(bpConfig.BPName))
                    {
                        bp.CardName = GetData(dr, bpConfig.BPName);
                    }

                    //BP Type
                    switch (GetData(dr, bpConfig.BPType))
                    {
                        case "C":
                            bp.CardType = SAPbobsCOM.BoCardTypes.cCustomer;
                            break;
                        case "S":
                            bp.CardType = SAPbobsCOM.BoCardTypes.cSupplier;
                            break;
                        case "L":
                            bp.CardType = SAPbobsCOM.BoCardTypes.cLid;
                            break;
                    }

                    //Currency
                    if (!string.IsNullOrEmpty(bpConfig.Currency))
                    {
                        bp.Currency = GetData(dr, bpConfig.Currency);
                    }
                    //Shipping Type
                    if (!string.IsNullOrEmpty(bpConfig.ShippingType))
                    {
                        // ShippingType, Industry, SalesEmployee, Technician, Language, PaymentTerm
                        // and PriceList are converted directly from the config string without
                        // going through GetData, so these settings hold the same value for every
                        // row.
                        bp.ShippingType = Convert.ToInt32(bpConfig.ShippingType);
                    }
                    //Project
                    if (!string.IsNullOrEmpty(bpConfig.Project))
                    {
                        bp.ProjectCode = GetData(dr, bpConfig.Project);
                    }
                    //Industry
                    if (!string.IsNullOrEmpty(bpConfig.Industry))
                    {
                        bp.Industry = Convert.ToInt32(bpConfig.Industry);
                    }
                    //Partner Type
                    if (!string.IsNullOrEmpty(bpConfig.PartnerType))
                    {
                        // PartnerType is compared as a literal code without GetData, and unknown
                        // codes leave the field unchanged.
                        switch (bpConfig.PartnerType)
                        {
                            case "C":
                                bp.CompanyPrivate = SAPbobsCOM.BoCardCompanyTypes.cCompany;
                                break;
                            case "P":
                                bp.CompanyPrivate = SAPbobsCOM.BoCardCompanyTypes.cPrivate;
                                break;
                        }
                    }
                    //General Remarks (External Use)
                    if (!string.IsNullOrEmpty(bpConfig.GeneralRemarks))
                    {
                        bp.Notes = GetData(dr, bpConfig.GeneralRemarks);
                    }
                    //Remarks (int use)
                    if (!string.IsNullOrEmpty(bpConfig.Remarks))
                    {
                        bp.FreeText = GetData(dr, bpConfig.Remarks);
                    }
                    //Sales Employee
                    if (!string.IsNullOrEmpty(bpConfig.SalesEmployee))
                    {
                        bp.SalesPersonCode = Convert.ToInt32(bpConfig.SalesEmployee);
                    }
                    //Channel
                    if (!string.IsNullOrEmpty(bpConfig.ChannelCode))
                    {
                        bp.ChannelBP = GetData(dr, bpConfig.ChannelCode);
                    }
                    //Technician
                    if (!string.IsNullOrEmpty(bpConfig.Technician))
                    {
                        bp.DefaultTechnician = Convert.ToInt32(bpConfig.Technician);
                    }
                    //Language
                    if (!string.IsNullOrEmpty(bpConfig.Language))
                    {
                        bp.LanguageCode = Convert.ToInt32(bpConfig.Language);
                    }
                    //Payment Term
                    if (!string.IsNullOrEmpty(bpConfig.PaymentTerm))
                    {
                        bp.PayTermsGrpCode = Convert.ToInt32(bpConfig.PaymentTerm);
                    }
                    //Price List
                    if (!string.IsNullOrEmpty(bpConfig.PriceList))
                    {
                        bp.PriceListNum = Convert.ToInt32(bpConfig.PriceList);
                    }
                    //Total Discount
                    if (bpConfig.TotalDiscount != null)
                    {
                        // TotalDiscount and CreditLimit are applied whenever they were present in
                        // the config XML, including a value of zero.
                        bp.DiscountPercent = Convert.ToDouble(bpConfig.TotalDiscount);
                    }
                    //Credit Limit
                    if (bpConfig.CreditLimit != null)
                    {
                        bp.CreditLimit = Convert.ToDouble(bpConfig.CreditLimit);
                    }
                    //Dunning Term
                    if (!string.IsNullOrEmpty(bpConfig.DunningTerm))
                    {
                        bp.DunningTerm = GetData(dr, bpConfig.DunningTerm);
                    }
                    //Effective Discount
                    if (!string.IsNullOrEmpty(bpConfig.EffectiveDiscount))
                    {
                        // Maps L, H, A and S to lowest, highest, average and total discount
                        // relations; any other code leaves the setting unchanged.
                        switch (bpConfig.EffectiveDiscount)
                        {
                            case "L":
                                bp.DiscountRelations = SAPbobsCOM.DiscountGroupRelationsEnum.dgrLowestDiscount;
                                break;
                            case "H":
                                bp.DiscountRelations = SAPbobsCOM.DiscountGroupRelationsEnum.dgrHighestDiscount;
                                break;
                            case "A":
                                bp.DiscountRelations = SAPbobsCOM.DiscountGroupRelationsEnum.dgrAverageDiscount;
                                break;
                            case "S":
                                bp.DiscountRelations = SAPbobsCOM.DiscountGroupRelationsEnum.dgrDiscountTotals;
                                break;
                        }
                    }
                    //Average Delay
                    if (bpConfig.AverageDelay != null)
                    {
                        bp.AvarageLate = Convert.ToInt32(bpConfig.AverageDelay);
                    }
                    //Consolidating BP
                    if (!string.IsNullOrEmpty(bpConfig.ConsolidatingBP))
                    {
                        bp.FatherCard = GetData(dr, bpConfig.ConsolidatingBP);
                    }
                    //Consolidate
                    switch (GetData(dr, bpConfig.ConsolidationType))
                    {
                        case "P":
                            bp.FatherType = SAPbobsCOM.BoFatherCardTypes.cPayments_sum;
                            break;
                        case "D":
                            bp.FatherType = SAPbobsCOM.BoFatherCardTypes.cDelivery_sum;
                            break;
                    }
                    #region Tab do Financeiro
                    //Payable
                    if (!string.IsNullOrEmpty(bpConfig.AccountsPayable))
                    {
                        bp.AccountRecivablePayables.AccountCode = GetData(dr, bpConfig.AccountsPayable);
                    }
                    //Down Payment (Clearing Account)
                    if (!string.IsNullOrEmpty(bpConfig.DownPaymentClearingAccount))
                    {
                        bp.DownPaymentClearAct = GetData(dr, bpConfig.DownPaymentClearingAccount);
                    }
                    //Down Payment (Interim Account)
                    if (!string.IsNullOrEmpty(bpConfig.DownPaymentInterimAccount))
                    {
                        bp.DownPaymentInterimAccount = GetData(dr, bpConfig.DownPaymentInterimAccount);
                    }
                    //Vat Status
                    switch (GetData(dr, bpConfig.VatStatus))
                    {
                        case "L":
                            bp.VatLiable = SAPbobsCOM.BoVatStatus.vLiable;
                            break;
                        case "E":
                            bp.VatLiable = SAPbobsCOM.BoVatStatus.vExempted;
                            break;
                        case "EU":
                            bp.VatLiable = SAPbobsCOM.BoVatStatus.vEC;
                            break;
                    }
                    //Vat Code
                    if (!string.IsNullOrEmpty(bpConfig.VatCode))
                    {
                        bp.VatGroup = GetData(dr, bpConfig.VatCode);
                    }
                    #endregion

                    //Properties
                    var properties = Config.GetProperties();
                    // Only properties marked "Y" are switched on; no property is ever set to NO
                    // here, so ones already set on the partner stay set.
                    foreach (var property in properties)
                    {
                        if (property.Value == "Y")
                        {
                            bp.set_Properties(property.Key, SAPbobsCOM.BoYesNoEnum.tYES);
                        }
                    }

                    #region UDF

                    var udfs = Config.GetUDFs();
                    foreach (var udf in udfs)
                    {
                        // The CUFD type decides the conversion. B becomes a double, D a DateTime
                        // and N an int, all from the literal config value, while M and A are
                        // resolved through GetData per row. For a type outside these cases the
                        // value stays null, and that null is still assigned to the field.
                        if (!string.IsNullOrEmpty(udf.Value))
                        {
                            object value = null;

                            // GetUDFDataType runs one database query for each UDF on each row.
                            var udfDataType = GetUDFDataType("OCRD", udf.Key);
                            switch (udfDataType)
                            {
                                case "B":
                                    value = Convert.ToDouble(udf.Value);
                                    break;
                                case "M":
                                case "A":
                                    value = GetData(dr, udf.Value);
                                    break;
                                case "D":
                                    value = Convert.ToDateTime(udf.Value);
                                    break;
                                case "N":
                                    value = Convert.ToInt32(udf.Value);
                                    break;
                            }

                            var fieldCode = string.Format("U_{0}", udf.Key);
                            bp.UserFields.Fields.Item(fieldCode).Value = value;
                        }
                    }

                    #endregion

                    //Update
                    int retVal = bp.Update();
                    // Update returns 0 on success. Any other code is reported together with the DI
                    // API's last error description, for example "[-10] - some message".
                    if (retVal == 0) //Success
                    {
                        OnRowProcessed(new RowResult(bpCode));
                    }
                    else //Error
                    {
                        var errorMessage = Company.GetLastErrorDescription();
                        OnRowProcessed(new RowResult(bpCode, string.Format("[{0}] - {1}", retVal, errorMessage)));
                        if (Config.RollBackOnError == "Y")
                        {
                            Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                            return;
                        }
                    }
                }

            // This point is reached only when no update failed under RollBackOnError, because the
            // failure path has already returned.
            if (Config.RollBackOnError == "Y")
            {
                Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
            }
        }
    }
}
