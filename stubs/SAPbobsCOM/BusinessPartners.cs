// Stand-in for the ERP client's DI API (SAPbobsCOM.BusinessPartners): a business partner as its row of OCRD
// (the properties map to the OCRD columns; the client's one-letter codes for the enums).
namespace SAPbobsCOM
{
    public enum BoCardTypes { cCustomer = 0, cSupplier = 1, cLid = 2 }
    public enum BoCardCompanyTypes { cCompany = 0, cPrivate = 1, cGovernment = 2, cEmployee = 3 }
    public enum DiscountGroupRelationsEnum { dgrLowestDiscount = 0, dgrHighestDiscount = 1, dgrAverageDiscount = 2, dgrDiscountTotals = 3, dgrMultipliedDiscount = 4 }
    public enum BoFatherCardTypes { cPayments_sum = 0, cDelivery_sum = 1 }
    public enum BoVatStatus { vLiable = 0, vExempted = 1, vEC = 2 }

    public class BusinessPartners : MasterDataObject
    {
        internal BusinessPartners(Company company) : base(company, "OCRD", "CardCode")
        {
            AccountRecivablePayables = new BPAccountReceivablePayables(this);
        }

        public string CardCode { get { return GetText("CardCode"); } }
        public string CardName { set { Set("CardName", value); } }
        public BoCardTypes CardType { set { Set("CardType", Code(value, "CSL")); } }
        public string Currency { set { Set("Currency", value); } }
        public int ShippingType { set { Set("ShipType", value); } }
        public string ProjectCode { set { Set("ProjectCod", value); } }
        public int Industry { set { Set("IndustryC", value); } }
        public BoCardCompanyTypes CompanyPrivate { set { Set("CmpPrivate", Code(value, "CIGE")); } }
        public string Notes { set { Set("Notes", value); } }
        public string FreeText { set { Set("Free_Text", value); } }
        public int SalesPersonCode { set { Set("SlpCode", value); } }
        public string ChannelBP { set { Set("ChannlBP", value); } }
        public int DefaultTechnician { set { Set("DfTcnician", value); } }
        public int LanguageCode { set { Set("LangCode", value); } }
        public int PayTermsGrpCode { set { Set("GroupNum", value); } }
        public int PriceListNum { set { Set("ListNum", value); } }
        public double DiscountPercent { set { Set("Discount", value); } }
        public double CreditLimit { set { Set("CreditLine", value); } }
        public string DunningTerm { set { Set("DunTerm", value); } }
        public DiscountGroupRelationsEnum DiscountRelations { set { Set("DiscRel", Code(value, "LHASM")); } }
        public int AvarageLate { set { Set("AvrageLate", value); } }
        public string FatherCard { set { Set("FatherCard", value); } }
        public BoFatherCardTypes FatherType { set { Set("FatherType", Code(value, "PD")); } }
        public string DownPaymentClearAct { set { Set("DpmClear", value); } }
        public string DownPaymentInterimAccount { set { Set("DpmIntAct", value); } }
        public BoVatStatus VatLiable { set { Set("VatStatus", Code(value, "YNE")); } }
        public string VatGroup { set { Set("VatGroup", value); } }
        public BPAccountReceivablePayables AccountRecivablePayables { get; private set; }
    }

    /// <summary>The business partner's control account (OCRD.DebPayAcct).</summary>
    public class BPAccountReceivablePayables
    {
        private readonly BusinessPartners bp;

        internal BPAccountReceivablePayables(BusinessPartners bp)
        {
            this.bp = bp;
        }

        public string AccountCode { set { bp.Set("DebPayAcct", value); } }
    }
}
