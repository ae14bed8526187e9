/*
 * Holds the business partner field settings for a master data batch and reads them from the
 * attributes of a /Data XML root element. Each string setting is either a literal value or a
 * placeholder that BusinessPartnerBatchUpdater resolves against the current result row through
 * GetData. Some numeric settings are converted directly when the partner is updated.
 */
using System.Xml;

namespace JalteTix.Logic.MasterDataManagement
{
    class BusinessPartnerConfig : ObjectConfigBase
    {
        #region Properties

        /// <summary>
        /// An empty string means the setting was absent from the XML and is skipped by the updater.
        /// The nullable numbers are null in that case.
        /// </summary>
        public string BPName { get; set; }
        public string BPType { get; set; }
        public string Currency { get; set; }
        public string ShippingType { get; set; }
        public string Project { get; set; }
        public string Industry { get; set; }
        public string PartnerType { get; set; }
        public string GeneralRemarks { get; set; }
        public string Remarks { get; set; }
        public string SalesEmployee { get; set; }
        public string ChannelCode { get; set; }
        public string Technician { get; set; }
        public string Language { get; set; }
        public string PaymentTerm { get; set; }
        public string PriceList { get; set; }
        public decimal? TotalDiscount { get; set; }
        public decimal? CreditLimit { get; set; }
        public string DunningTerm { get; set; }
        public string EffectiveDiscount { get; set; }
        public int? AverageDelay { get; set; }
        public string ConsolidatingBP { get; set; }
        public string ConsolidationType { get; set; }
        public string AccountsPayable { get; set; }
        public string DownPaymentClearingAccount { get; set; }
        public string DownPaymentInterimAccount { get; set; }
        public string VatStatus { get; set; }
        public string VatCode { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the input is null or empty or has no /Data root; invalid XML makes
        /// LoadXml throw. Missing attributes become empty strings or null numbers through the base
        /// helpers, and a number that cannot be parsed makes Convert throw. The Name attribute
        /// feeds BPName, and ObjectKey is not set here.
        /// </summary>
        public static BusinessPartnerConfig GetFromXml(string xmlData)
        {
            BusinessPartnerConfig config = null;

            if (!string.IsNullOrEmpty(xmlData))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlData);
                var node = xmlDoc.SelectSingleNode("/Data");
                if (node != null)
                {
                    config = new BusinessPartnerConfig();
                    config.BPName = GetXmlAttributeValueAsString(node, "Name");
                    config.BPType = GetXmlAttributeValueAsString(node, "BPType");
                    config.Currency = GetXmlAttributeValueAsString(node, "Currency");
                    config.ShippingType = GetXmlAttributeValueAsString(node, "ShippingType");
                    config.Project = GetXmlAttributeValueAsString(node, "Project");
                    config.Industry = GetXmlAttributeValueAsString(node, "Industry");
                    config.PartnerType = GetXmlAttributeValueAsString(node, "PartnerType");
                    config.GeneralRemarks = GetXmlAttributeValueAsString(node, "GeneralRemarks");
                    config.Remarks = GetXmlAttributeValueAsString(node, "Remarks");
                    config.SalesEmployee = GetXmlAttributeValueAsString(node, "SalesEmployee");
                    config.ChannelCode = GetXmlAttributeValueAsString(node, "ChannelCode");
                    config.Technician = GetXmlAttributeValueAsString(node, "Technician");
                    config.Language = GetXmlAttributeValueAsString(node, "Language");
                    config.PaymentTerm = GetXmlAttributeValueAsString(node, "PaymentTerm");
                    config.PriceList = GetXmlAttributeValueAsString(node, "PriceList");
                    // Convert.ToDecimal parses with the current culture, so the decimal separator
                    // in the XML must match it.
                    config.TotalDiscount = GetXmlAttributeValueAsNullableDecimal(node, "TotalDiscount");
                    config.CreditLimit = GetXmlAttributeValueAsNullableDecimal(node, "CreditLimit");
                    config.DunningTerm = GetXmlAttributeValueAsString(node, "DunningTerm");
                    config.EffectiveDiscount = GetXmlAttributeValueAsString(node, "EffectiveDiscount");
                    config.AverageDelay = GetXmlAttributeValueAsNullableInt(node, "AverageDelay");
                    config.ConsolidatingBP = GetXmlAttributeValueAsString(node, "ConsolidatingBP");
                    config.ConsolidationType = GetXmlAttributeValueAsString(node, "ConsolidationType");
                    config.AccountsPayable = GetXmlAttributeValueAsString(node, "AccountsPayable");
                    config.DownPaymentClearingAccount = GetXmlAttributeValueAsString(node, "DownPaymentClearingAccount");
                    config.DownPaymentInterimAccount = GetXmlAttributeValueAsString(node, "DownPaymentInterimAccount");
                    config.VatStatus = GetXmlAttributeValueAsString(node, "VatStatus");
                    config.VatCode = GetXmlAttributeValueAsString(node, "VatCode");
                }
            }

            return config;
        }

        #endregion
    }
}
