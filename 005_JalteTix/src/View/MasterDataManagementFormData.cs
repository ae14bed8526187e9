/*
 * Binds the master-data form to one record of the "@RENROLOR_CUSTOM_MDM" table and converts
 * between that record and the form's controls, grids and user datasources. ObjectType selects the
 * mode: "2" uses the business-partner controls and grids, "4" uses the item ones. Load pulls the
 * stored XML from U_Data and the property/UDF configuration for ObjectKey, then fills the 64-row
 * property grid, the UDF grid and the typed fields. PreSave runs the other way: it writes every
 * field and all 64 properties as attributes of one Data element into U_Data, and the UDF
 * name/value pairs into U_UDF. Both property and UDF grids must be initialised before values are
 * read or written, because rows are located by position and by NAME.
 */
using System;
using System.Xml;
using System.Data;
using System.Linq;
using RenvaTia;
using JalteTix.Logic.MasterDataManagement;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.Collections.Generic;

namespace JalteTix.View
{
    internal class MasterDataManagementFormData : FormDataBase
    {
        /// <summary>
        /// The key doubles as the record's Name: the setter writes the same value to Code and Name,
        /// so both columns always match when set here. Only this class can assign it, through
        /// GenerateObjectKey.
        /// </summary>
        public string ObjectKey
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "Code"); }
            protected set
            {
                SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "Code", value);
                SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "Name", value);
            }
        }

        public string Name
        {
            // The header fields below read and write columns of the current "@RENROLOR_CUSTOM_MDM"
            // row directly, so changes are part of the record the form saves.
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Name"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Name", value); }
        }

        public string NameId
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_NameId"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_NameId", value); }
        }

        public string ObjectType
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_ObjType"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_ObjType", value); }
        }

        public string QuerySource
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_DSType"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_DSType", value); }
        }

        public string QueryId
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_QueryId"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_QueryId", value); }
        }

        public string QueryText
        {
            get { return GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Query"); }
            set { SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Query", value); }
        }

        // OCRD
        public string BPName
        {
            // Business-partner fields come from two sources: ids used with
            // Get/SetUserDatasourceValue go through user datasources, and the rest go through
            // GetValue/SetValue with a control id. Load and PreSave use these properties, so the
            // ids here decide what is stored in U_Data.
            get { return GetUserDatasourceValue("T_BPNAME"); }
            set { SetUserDatasourceValue("T_BPNAME", value); }
        }

        public string BPType
        {
            get { return GetValue("C_BPTYPE"); }
            set { SetValue("C_BPTYPE", value); }
        }

        public string BPCurrency
        {
            get { return GetValue("C_BPCUR"); }
            set { SetValue("C_BPCUR", value); }
        }

        public string BPShippingType
        {
            get { return GetValue("C_BPSTYPE"); }
            set { SetValue("C_BPSTYPE", value); }
        }

        public string BPProject
        {
            get { return GetValue("C_BPPROJ"); }
            set { SetValue("C_BPPROJ", value); }
        }

        public string BPIndustry
        {
            get { return GetValue("C_BPIND"); }
            set { SetValue("C_BPIND", value); }
        }

        public string BPPartnerType
        {
            get { return GetValue("C_BPPTYPE"); }
            set { SetValue("C_BPPTYPE", value); }
        }

        public string BPGeneralRemarks
        {
            get { return GetUserDatasourceValue("T_BPREM1"); }
            set { SetUserDatasourceValue("T_BPREM1", value); }
        }

        
        public string BPRemarks
        {
            get { return GetUserDatasourceValue("X_BPREM2"); }
            set { SetUserDatasourceValue("X_BPREM2", value); }
        }

        public string BPSalesEmployee
        {
            get { return GetValue("C_BPSALEMP"); }
            set { SetValue("C_BPSALEMP", value); }
        }

        public string BPChannelCode
        {
            get { return GetUserDatasourceValue("T_BPCCODE"); }
            set { SetUserDatasourceValue("T_BPCCODE", value); }
        }

        public string BPTechnician
        {
            get { return GetValue("C_BPTECH"); }
            set { SetValue("C_BPTECH", value); }
        }

        public string BPLanguage
        {
            get { return GetValue("C_BPLANG"); }
            set { SetValue("C_BPLANG", value); }
        }

        public string BPPaymentTerm
        {
            get { return GetValue("C_BPTERMS"); }
            set { SetValue("C_BPTERMS", value); }
        }

        public string BPPriceList
        {
            get { return GetValue("C_BPPLIST"); }
            set { SetValue("C_BPPLIST", value); }
        }

        public string BPTotalDiscount
        {
            get { return GetUserDatasourceValue("T_BPDISC"); }
            set { SetUserDatasourceValue("T_BPDISC", value); }
        }

        public string BPCreditLimit
        {
            get { return GetUserDatasourceValue("T_BPCLIM"); }
            set { SetUserDatasourceValue("T_BPCLIM", value); }
        }

        public string BPDunningTerm
        {
            get { return GetValue("C_BPDTERM"); }
            set { SetValue("C_BPDTERM", value); }
        }

        public string BPEffectiveDiscount
        {
            get { return GetValue("C_BPEDISC"); }
            set { SetValue("C_BPEDISC", value); }
        }

        public string BPAverageDelay
        {
            get { return GetUserDatasourceValue("T_BPADEL"); }
            set { SetUserDatasourceValue("T_BPADEL", value); }
        }

        public string BPConsolidatingBP
        {
            get { return GetUserDatasourceValue("T_BPCBP"); }
            set { SetUserDatasourceValue("T_BPCBP", value); }
        }

        public string BPConsolidationType
        {
            get { return GetValue("C_BPCTYPE"); }
            set { SetValue("C_BPCTYPE", value); }
        }

        public string BPAccountsPayable
        {
            get { return GetUserDatasourceValue("T_BPAP"); }
            set { SetUserDatasourceValue("T_BPAP", value); }
        }

        public string BPDownPaymentClearingAccount
        {
            get { return GetUserDatasourceValue("T_BPDPCA"); }
            set { SetUserDatasourceValue("T_BPDPCA", value); }
        }

        public string BPDownPaymentInterimAccount
        {
            get { return GetUserDatasourceValue("T_BPDPIA"); }
            set { SetUserDatasourceValue("T_BPDPIA", value); }
        }

        public string BPVatStatus
        {
            get { return GetValue("C_BPVATS"); }
            set { SetValue("C_BPVATS", value); }
        }

        public string BPVatCode
        {
            get { return GetValue("T_BPVATC"); }
            set { SetValue("T_BPVATC", value); }
        }

        // OITM

        public string Item_ItemName
        {
            // Item fields follow the same split. Numeric item values are held as strings; Load
            // converts them with GetValueAsString, so decimals arrive in invariant-culture form.
            get { return GetUserDatasourceValue("T_ITNAME"); }
            set { SetUserDatasourceValue("T_ITNAME", value); }
        }

        public string Item_ItemType
        {
            get { return GetValue("C_ITTYPE"); }
            set { SetValue("C_ITTYPE", value); }
        }

        public string Item_ItmsGrpCod
        {
            get { return GetValue("C_ITGRP"); }
            set { SetValue("C_ITGRP", value); }
        }

        public string Item_UgpEntry
        {
            get { return GetValue("C_ITUOM"); }
            set { SetValue("C_ITUOM", value); }
        }

        public string Item_FirmCode
        {
            get { return GetValue("C_ITMANUF"); }
            set { SetValue("C_ITMANUF", value); }
        }

        public string Item_ShipType
        {
            get { return GetValue("C_ITSHIP"); }
            set { SetValue("C_ITSHIP", value); }
        }

        public string Item_UserText
        {
            get { return GetUserDatasourceValue("X_ITREM"); }
            set { SetUserDatasourceValue("X_ITREM", value); }
        }

        public string Item_CardCode
        {
            get { return GetUserDatasourceValue("T_ITVENDOR"); }
            set { SetUserDatasourceValue("T_ITVENDOR", value); }
        }

        public string Item_NumInBuy
        {
            get { return GetUserDatasourceValue("T_ITUNIT"); }
            set { SetUserDatasourceValue("T_ITUNIT", value); }
        }

        public string Item_PurPackUn
        {
            get { return GetUserDatasourceValue("T_ITQUANT"); }
            set { SetUserDatasourceValue("T_ITQUANT", value); }
        }

        public string Item_CstGrpCode
        {
            get { return GetValue("C_ITCGRP"); }
            set { SetValue("C_ITCGRP", value); }
        }

        public string Item_VatGroupPu
        {
            get { return GetValue("C_ITTGRP"); }
            set { SetValue("C_ITTGRP", value); }
        }

        public string Item_BLength1
        {
            get { return GetUserDatasourceValue("T_ITBLEN"); }
            set { SetUserDatasourceValue("T_ITBLEN", value); }
        }

        public string Item_BWidth1
        {
            get { return GetUserDatasourceValue("T_ITBWID"); }
            set { SetUserDatasourceValue("T_ITBWID", value); }
        }

        public string Item_BHeight1
        {
            get { return GetUserDatasourceValue("T_ITBHEI"); }
            set { SetUserDatasourceValue("T_ITBHEI", value); }
        }

        public string Item_BVolume
        {
            get { return GetUserDatasourceValue("T_ITBVOL"); }
            set { SetUserDatasourceValue("T_ITBVOL", value); }
        }

        public string Item_BWeight1
        {
            get { return GetUserDatasourceValue("T_ITBWEI"); }
            set { SetUserDatasourceValue("T_ITBWEI", value); }
        }

        public string Item_VatGourpSa
        {
            get { return GetValue("C_ITTXGRP"); }
            set { SetValue("C_ITTXGRP", value); }
        }

        public string Item_SLength1
        {
            get { return GetUserDatasourceValue("T_ITSLEN"); }
            set { SetUserDatasourceValue("T_ITSLEN", value); }
        }

        public string Item_SWidth1
        {
            get { return GetUserDatasourceValue("T_ITSWID"); }
            set { SetUserDatasourceValue("T_ITSWID", value); }
        }

        public string Item_SHeight1
        {
            get { return GetUserDatasourceValue("T_ITSHEI"); }
            set { SetUserDatasourceValue("T_ITSHEI", value); }
        }

        public string Item_SVolume
        {
            get { return GetUserDatasourceValue("T_ITSVOL"); }
            set { SetUserDatasourceValue("T_ITSVOL", value); }
        }

        public string Item_SWeight1
        {
            get { return GetUserDatasourceValue("T_ITSWEI"); }
            set { SetUserDatasourceValue("T_ITSWEI", value); }
        }

        public string Item_PlaningSys
        {
            get { return GetValue("C_ITPLMTHD"); }
            set { SetValue("C_ITPLMTHD", value); }
        }

        public string Item_PrcrmntMtd
        {
            get { return GetValue("C_ITPRMTHD"); }
            set { SetValue("C_ITPRMTHD", value); }
        }

        public string Item_MinOrdrQty
        {
            get { return GetUserDatasourceValue("T_ITMINQ"); }
            set { SetUserDatasourceValue("T_ITMINQ", value); }
        }
        /// <summary>
        /// Holds no state of its own. Every value lives in the wrapped form's datasources, controls
        /// and grids.
        /// </summary>
        public MasterDataManagementFormData(Form form)
            : base(form)
        {

        }

        /// <summary>
        /// Index is 1-based and maps to grid row index-1, e.g. property 64 is row 63. An index
        /// larger than the row count returns "N", the same default InitPropertyGrids writes.
        /// GetPropertyGrid returns null unless ObjectType is "2" or "4", so this needs one of those
        /// types.
        /// </summary>
        public string GetProperty(int index)
        {
            var grid = GetPropertyGrid();
            if (grid.Rows.Count >= index)
            {
                var answer = grid.GetValue("VALUE", index - 1);
                return answer;
            }
            return "N";
        }

        public void SetProperty(int index, string value)
        {
            var grid = GetPropertyGrid();
            // Uses the same 1-based mapping as GetProperty but does no row-count check, so the
            // caller must stay within the rows InitPropertyGrids created.
            grid.SetValue("VALUE", index - 1, value);
        }

        /// <summary>
        /// Collects NAME→VALUE pairs from the UDF grid of the current object type. Rows with an
        /// empty NAME are skipped. If two rows share a name, the later row wins. The result is what
        /// PreSave writes as U_UDF attributes.
        /// </summary>
        public Dictionary<string, string> GetUDFs()
        {
            Dictionary<string, string> udfs = new Dictionary<string, string>();
            var grid = GetUDFGrid();
            for (var i = 0; i < grid.Rows.Count; i++)
            {
                var name = grid.GetValue("NAME", i);
                var value = grid.GetValue("VALUE", i);

                if (!string.IsNullOrEmpty(name))
                {
                    udfs[name] = value;
                }
            }
            return udfs;
        }

        /// <summary>
        /// Writes stored UDF values back into the grid rows whose NAME matches each key. Any type
        /// other than "2" or "4" throws NotImplementedException before any row is touched.
        /// </summary>
        public void SetUDFs(Dictionary<string, string> data)
        {
            var grid = GetUDFGrid();
            if (ObjectType == "2")
            {
                grid = GetGrid("G_BPUDF");
            }
            else if (ObjectType == "4")
            {
                grid = GetGrid("G_ITUDF");
            }
            else
            {
                throw new NotImplementedException();
            }
            foreach (var record in data)
            {
                // Linear search per key, stopping at the first matching row. Keys with no matching
                // row, such as a field no longer in CUFD, are dropped without error.
                for (var i = 0; i < grid.Rows.Count; i++)
                {
                    var name = grid.GetValue("NAME", i);
                    if (name == record.Key)
                    {
                        grid.SetValue("VALUE", i, record.Value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both property grids and reloads both UDF grids, then blanks the BP and item
        /// user datasources. Controls accessed through GetValue are not reset here.
        /// </summary>
        public override void ResetFormData()
        {
            InitPropertyGrids();
            InitUDFGrids();

            var udss = GetUserDatasources();
            foreach (var uds in udss)
            {

                // Only datasources whose UniqueID contains "_BP" or "_IT" belong to the BP/item
                // fields. Any other user datasource, and any data type not listed below, keeps its
                // value.
                if (uds.UniqueID.Contains("_BP") || uds.UniqueID.Contains("_IT"))
                {
                    switch (uds.DataSourceType)
                    {
                        case UserDatasource.DataType.dt_SHORT_TEXT:
                        case UserDatasource.DataType.dt_LONG_TEXT:
                            uds.Value = string.Empty;
                            break;
                        case UserDatasource.DataType.Date:
                            uds.Value = null;
                            break;
                        case UserDatasource.DataType.dt_SHORT_NUMBER:
                        case UserDatasource.DataType.Number:
                        case UserDatasource.DataType.dt_QUANTITY:
                        case UserDatasource.DataType.dt_RATE:
                        case UserDatasource.DataType.dt_SUM:
                        case UserDatasource.DataType.dt_PRICE:
                            // Numeric kinds are reset to "0.0" rather than empty.
                            uds.Value = "0.0";
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The order matters. U_Data and ObjectKey are read first. The property grid is rebuilt
        /// before SetProperty runs, and the UDF grid is reloaded before SetUDFs runs, because
        /// SetUDFs can only fill rows whose NAME already exists.
        /// </summary>
        public void Load()
        {
            var xmlData = GetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Data");

            var configData = MasterDataManagementConfig.Get(ObjectKey);

            InitPropertyGrids();
            var properties = configData.GetProperties();


            // The configured properties are indexed from 1 through 64, matching the 64 rows of the
            // property grid.
            for (var i = 1; i <= 64; i++)
            {
                SetProperty(i, properties[i]);
            }

            InitUDFGrids();
            var udfData = configData.GetUDFs();
            SetUDFs(udfData);

            if (ObjectType == "2")
            {
                var config = BusinessPartnerConfig.GetFromXml(xmlData);

                // With no parseable data the method returns here. The grids are already filled
                // from configuration, but the BP fields keep whatever values they had.
                if (config == null)
                    return;

                BPName = config.BPName;
                BPType = config.BPType;
                BPCurrency = config.Currency;
                BPShippingType = config.ShippingType;
                BPProject = config.Project;
                BPIndustry = config.Industry;
                BPPartnerType = config.PartnerType;
                BPGeneralRemarks = config.GeneralRemarks;
                BPRemarks = config.Remarks;
                BPSalesEmployee = config.SalesEmployee;
                BPChannelCode = config.ChannelCode;
                BPTechnician = config.Technician;
                BPLanguage = config.Language;
                BPPaymentTerm = config.PaymentTerm;
                BPPriceList = config.PriceList;
                BPTotalDiscount = GetValueAsString(config.TotalDiscount);
                BPCreditLimit = GetValueAsString(config.CreditLimit);
                BPDunningTerm = config.DunningTerm;
                BPEffectiveDiscount = config.EffectiveDiscount;
                // A missing average delay is shown as "0" instead of leaving the field null.
                BPAverageDelay = GetValueAsString(IsNull(config.AverageDelay, 0));
                BPConsolidatingBP = config.ConsolidatingBP;
                BPConsolidationType = config.ConsolidationType;
                BPAccountsPayable = config.AccountsPayable;
                BPDownPaymentClearingAccount = config.DownPaymentClearingAccount;
                BPDownPaymentInterimAccount = config.DownPaymentInterimAccount;
                BPVatStatus = config.VatStatus;
                BPVatCode = config.VatCode;
            }
            else if (ObjectType == "4")
            {
                var config = ItemConfig.GetFromXml(xmlData);

                // Same early return for items: grids are set, item fields are left unchanged.
                if (config == null)
                    return;

                Item_ItemName = config.ItemName;
                Item_ItemType = config.ItemType;
                // Group, UoM group, manufacturer, shipping type and other numeric item values are
                // converted to text here. Decimals use invariant culture, e.g. 12.5m becomes
                // "12.5" even under a comma-decimal locale.
                Item_ItmsGrpCod = GetValueAsString(config.ItmsGrpCod);
                Item_UgpEntry = GetValueAsString(config.UgpEntry);
                Item_FirmCode = GetValueAsString(config.FirmCode);
                Item_ShipType = GetValueAsString(config.ShipType);
                Item_UserText = config.UserText;
                Item_CardCode = config.CardCode;
                Item_NumInBuy = GetValueAsString(config.NumInBuy);
                Item_PurPackUn = GetValueAsString(config.PurPackUn);
                Item_CstGrpCode = GetValueAsString(config.CstGrpCode);
                Item_VatGroupPu = config.VatGroupPu;
                Item_BLength1 = GetValueAsString(config.BLength1);
                Item_BWidth1 = GetValueAsString(config.BWidth1);
                Item_BHeight1 = GetValueAsString(config.BHeight1);
                Item_BVolume = GetValueAsString(config.BVolume);
                Item_BWeight1 = GetValueAsString(config.BWeight1);
                Item_VatGourpSa = config.VatGourpSa;
                Item_SLength1 = GetValueAsString(config.SLength1);
                Item_SWidth1 = GetValueAsString(config.SWidth1);
                Item_SHeight1 = GetValueAsString(config.SHeight1);
                Item_SVolume = GetValueAsString(config.SVolume);
                Item_SWeight1 = GetValueAsString(config.SWeight1);
                Item_PlaningSys = config.PlaningSys;
                Item_PrcrmntMtd = config.PrcrmntMtd;
                Item_MinOrdrQty = GetValueAsString(config.MinOrdrQty);
            }
        }

        /// <summary>
        /// Must run before the record is saved. It assigns a key to new records and refreshes
        /// U_Data and U_UDF from the current form state.
        /// </summary>
        public void PreSave()
        {
            // A key is generated only for a new record that has none yet, so an existing or
            // pre-filled key is kept.
            if (Form.Mode == ModeComponent.FormModes.Add && string.IsNullOrEmpty(ObjectKey))
            {
                GenerateObjectKey();
            }

            var doc = new XmlDocument();
            // root is never appended to doc. Its OuterXml is still usable, and doc is only needed
            // as the owner for creating attributes.
            var root = doc.CreateNode(XmlNodeType.Element, "Data", string.Empty);
            var udfRoot = doc.CreateNode(XmlNodeType.Element, "UDF", string.Empty);

            if (ObjectType == "2")
            {
                // The attribute names here must match what BusinessPartnerConfig.GetFromXml reads
                // back in Load. The BP name is stored under "Name".
                AppendAttribute(root, "Name", BPName);
                AppendAttribute(root, "BPType", BPType);
                AppendAttribute(root, "Currency", BPCurrency);
                AppendAttribute(root, "ShippingType", BPShippingType);
                AppendAttribute(root, "Project", BPProject);
                AppendAttribute(root, "Industry", BPIndustry);
                AppendAttribute(root, "PartnerType", BPPartnerType);
                AppendAttribute(root, "GeneralRemarks", BPGeneralRemarks);
                AppendAttribute(root, "Remarks", BPRemarks);
                AppendAttribute(root, "SalesEmployee", BPSalesEmployee);
                AppendAttribute(root, "ChannelCode", BPChannelCode);
                AppendAttribute(root, "Technician", BPTechnician);
                AppendAttribute(root, "Language", BPLanguage);
                AppendAttribute(root, "PaymentTerm", BPPaymentTerm);
                AppendAttribute(root, "PriceList", BPPriceList);
                AppendAttribute(root, "TotalDiscount", BPTotalDiscount);
                AppendAttribute(root, "CreditLimit", BPCreditLimit);
                AppendAttribute(root, "DunningTerm", BPDunningTerm);
                AppendAttribute(root, "EffectiveDiscount", BPEffectiveDiscount);
                AppendAttribute(root, "AverageDelay", BPAverageDelay);
                AppendAttribute(root, "ConsolidatingBP", BPConsolidatingBP);
                AppendAttribute(root, "ConsolidationType", BPConsolidationType);
                AppendAttribute(root, "AccountsPayable", BPAccountsPayable);
                AppendAttribute(root, "DownPaymentClearingAccount", BPDownPaymentClearingAccount);
                AppendAttribute(root, "DownPaymentInterimAccount", BPDownPaymentInterimAccount);
                AppendAttribute(root, "VatStatus", BPVatStatus);
                AppendAttribute(root, "VatCode", BPVatCode);
            }
            else if (ObjectType == "4")
            {
                // Item attributes use the item column-style names, which ItemConfig.GetFromXml
                // reads back in Load.
                AppendAttribute(root, "ItemName", Item_ItemName);
                AppendAttribute(root, "ItemType", Item_ItemType);
                AppendAttribute(root, "ItmsGrpCod", Item_ItmsGrpCod);
                AppendAttribute(root, "UgpEntry", Item_UgpEntry);
                AppendAttribute(root, "FirmCode", Item_FirmCode);
                AppendAttribute(root, "ShipType", Item_ShipType);
                AppendAttribute(root, "UserText", Item_UserText);
                AppendAttribute(root, "CardCode", Item_CardCode);
                AppendAttribute(root, "NumInBuy", Item_NumInBuy);
                AppendAttribute(root, "PurPackUn", Item_PurPackUn);
                AppendAttribute(root, "CstGrpCode", Item_CstGrpCode);
                AppendAttribute(root, "VatGroupPu", Item_VatGroupPu);
                AppendAttribute(root, "BLength1", Item_BLength1);
                AppendAttribute(root, "BWidth1", Item_BWidth1);
                AppendAttribute(root, "BHeight1", Item_BHeight1);
                AppendAttribute(root, "BVolume", Item_BVolume);
                AppendAttribute(root, "BWeight1", Item_BWeight1);
                AppendAttribute(root, "VatGourpSa", Item_VatGourpSa);
                AppendAttribute(root, "SLength1", Item_SLength1);
                AppendAttribute(root, "SWidth1", Item_SWidth1);
                AppendAttribute(root, "SHeight1", Item_SHeight1);
                AppendAttribute(root, "SVolume", Item_SVolume);
                AppendAttribute(root, "SWeight1", Item_SWeight1);
                AppendAttribute(root, "PlaningSys", Item_PlaningSys);
                AppendAttribute(root, "PrcrmntMtd", Item_PrcrmntMtd);
                AppendAttribute(root, "MinOrdrQty", Item_MinOrdrQty);
            }

            // Properties are appended after the type-specific fields as P1..P64, e.g. P1="N" for
            // an untouched row. The result is one element like <Data Name="..." ... P1="N" ...
            // P64="Y"/>.
            for (var i = 1; i <= 64; i++)
            {
                var value = GetProperty(i);
                AppendAttribute(root, "P" + i, value);
            }

            // U_Data is written before the UDFs are read, so the two columns are produced
            // independently.
            SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_Data", root.OuterXml);

            var udfs = GetUDFs();

            // Each UDF's AliasID becomes an attribute name. The dictionary keys are unique, so no
            // name repeats on the UDF element.
            foreach (var record in udfs)
            {
                AppendAttribute(udfRoot, record.Key, record.Value);
            }

            SetSystemDatasourceValue("@RENROLOR_CUSTOM_MDM", "U_UDF", udfRoot.OuterXml);

        }

        /// <summary>
        /// Asks for the next free code of the user table (named without the "@" prefix). The
        /// ObjectKey setter then copies it into both Code and Name.
        /// </summary>
        private void GenerateObjectKey()
        {
            ObjectKey = QueryUtils.GetNextAvailableUDTCode("RENROLOR_CUSTOM_MDM");
        }

        /// <summary>
        /// A null stays null, and AppendAttribute later writes it as an empty attribute. Only
        /// decimal values get invariant-culture formatting; any other type uses its own ToString.
        /// </summary>
        private string GetValueAsString(object val)
        {
            if (val == null)
                return null;

            if (val.GetType() == typeof(decimal))
            {
                var v = Convert.ToDecimal(val).ToString(System.Globalization.CultureInfo.InvariantCulture);
                return v;
            }

            return val.ToString();
        }

        /// <summary>
        /// Returns replaceNull only when value is null, e.g. a null AverageDelay becomes 0.
        /// </summary>
        private object IsNull(object value, object replaceNull)
        {
            if (value == null)
                return replaceNull;
            return value;
        }
        /// <summary>
        /// Maps "2" to the BP UDF grid and "4" to the item UDF grid. Any other type yields null,
        /// which callers then dereference.
        /// </summary>
        private Grid GetUDFGrid()
        {
            Grid grid = null;
            if (ObjectType == "2")
            {
                grid = GetGrid("G_BPUDF");
            }
            else if (ObjectType == "4")
            {
                grid = GetGrid("G_ITUDF");
            }

            return grid;
        }

        /// <summary>
        /// Same mapping for the property grids. The result is null for any type other than "2" or
        /// "4".
        /// </summary>
        private Grid GetPropertyGrid()
        {
            Grid grid = null;
            if (ObjectType == "2")
            {
                grid = GetGrid("G_BPPROP");
            }
            else if (ObjectType == "4")
            {
                grid = GetGrid("G_ITPROP");
            }

            return grid;
        }

        /// <summary>
        /// Gives the system table behind the object type: OCRD for "2", OITM for "4", and an empty
        /// string otherwise.
        /// </summary>
        private string GetSystemTableName()
        {
            if (ObjectType == "2")
            {
                return "OCRD";
            }
            if (ObjectType == "4")
            {
                return "OITM";
            }
            return string.Empty;
        }

        private void AppendAttribute(XmlNode node, string name, object value)
        {
            // A null value is written as an empty attribute rather than omitted, so every expected
            // attribute is always present.
            if (value == null)
                value = string.Empty;

            var att = node.OwnerDocument.CreateAttribute(name);
            att.Value = value.ToString();
            // XmlAttributeCollection.Append replaces an existing attribute with the same name, so
            // a repeated name keeps only the last value.
            node.Attributes.Append(att);
        }

        /// <summary>
        /// Fills both grids regardless of ObjectType, so switching between BP and item mode finds
        /// both ready. Each gets 64 rows with NAME "Property i" and VALUE "N" at row i-1.
        /// </summary>
        private void InitPropertyGrids()
        {
            var bpgrid = Grid.GetFromUID(Form, "G_BPPROP");
            var itgrid = Grid.GetFromUID(Form, "G_ITPROP");

            bpgrid.DataTable.Rows.Clear();
            itgrid.DataTable.Rows.Clear();

            for (var i = 1; i <= 64; i++)
            {
                bpgrid.DataTable.Rows.Add();
                bpgrid.DataTable.SetValue("NAME", i - 1, "Property " + i);
                bpgrid.DataTable.SetValue("VALUE", i - 1, "N");

                itgrid.DataTable.Rows.Add();
                itgrid.DataTable.SetValue("NAME", i - 1, "Property " + i);
                itgrid.DataTable.SetValue("VALUE", i - 1, "N");
            }
        }

        private void InitUDFGrids()
        {
            // Lists user-defined fields of one table from CUFD. Type codes become readable labels,
            // with the edit size for alphanumeric and numeric fields. An empty nvarchar(254) VALUE
            // column provides the editable cell. Rows follow FieldID order, and type codes outside
            // the CASE give a null TYPE.
            var query = QueryUtils.FormatQuery(@"
                SELECT 
	                [AliasID] AS [NAME]
	                ,CASE [TypeID]
		                WHEN 'B' THEN 'Float'
		                WHEN 'A' THEN 'Alphanumeric (' + CAST([EditSize] AS varchar) + ')'
		                WHEN 'M' THEN 'Memo'
		                WHEN 'D' THEN 'Date'
		                WHEN 'N' THEN 'Numeric (' + CAST([EditSize] AS varchar) + ')'
	                END AS [TYPE]
	                ,CAST('' AS nvarchar(254)) AS [VALUE]
                FROM [CUFD]
                WHERE [TableID] = '{0}'
                ORDER BY [FieldID]");

            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                // HANA concatenates strings with || instead of +. Every '+' in the query text is
                // one of those concatenations, so a blanket replace is enough.
                query = query.Replace("+", "||");
            }

            var bpgrid = Grid.GetFromUID(Form, "G_BPUDF");
            var itgrid = Grid.GetFromUID(Form, "G_ITUDF");

            // The {0} placeholder receives the table name, so each grid lists only that table's
            // fields. The query text must contain no other braces for string.Format to work.
            bpgrid.ExecuteQuery(string.Format(query, "OCRD"));
            itgrid.ExecuteQuery(string.Format(query, "OITM"));
        }
    }
}
