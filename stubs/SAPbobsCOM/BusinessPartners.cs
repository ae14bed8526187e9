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
        public string CardName { get { return GetText("CardName"); } set { Set("CardName", value); } }
        public BoCardTypes CardType { get { return Of<BoCardTypes>(GetText("CardType"), "CSL"); } set { Set("CardType", Code(value, "CSL")); } }
        public string Currency { get { return GetText("Currency"); } set { Set("Currency", value); } }
        public int ShippingType { get { return GetInt("ShipType"); } set { Set("ShipType", value); } }
        public string ProjectCode { get { return GetText("ProjectCod"); } set { Set("ProjectCod", value); } }
        public int Industry { get { return GetInt("IndustryC"); } set { Set("IndustryC", value); } }
        public BoCardCompanyTypes CompanyPrivate { get { return Of<BoCardCompanyTypes>(GetText("CmpPrivate"), "CIGE"); } set { Set("CmpPrivate", Code(value, "CIGE")); } }
        public string Notes { get { return GetText("Notes"); } set { Set("Notes", value); } }
        public string FreeText { get { return GetText("Free_Text"); } set { Set("Free_Text", value); } }
        public int SalesPersonCode { get { return GetInt("SlpCode"); } set { Set("SlpCode", value); } }
        public string ChannelBP { get { return GetText("ChannlBP"); } set { Set("ChannlBP", value); } }
        public int DefaultTechnician { get { return GetInt("DfTcnician"); } set { Set("DfTcnician", value); } }
        public int LanguageCode { get { return GetInt("LangCode"); } set { Set("LangCode", value); } }
        public int PayTermsGrpCode { get { return GetInt("GroupNum"); } set { Set("GroupNum", value); } }
        public int PriceListNum { get { return GetInt("ListNum"); } set { Set("ListNum", value); } }
        public double DiscountPercent { get { return GetDouble("Discount"); } set { Set("Discount", value); } }
        public double CreditLimit { get { return GetDouble("CreditLine"); } set { Set("CreditLine", value); } }
        public string DunningTerm { get { return GetText("DunTerm"); } set { Set("DunTerm", value); } }
        public DiscountGroupRelationsEnum DiscountRelations { get { return Of<DiscountGroupRelationsEnum>(GetText("DiscRel"), "LHASM"); } set { Set("DiscRel", Code(value, "LHASM")); } }
        public int AvarageLate { get { return GetInt("AvrageLate"); } set { Set("AvrageLate", value); } }
        public string FatherCard { get { return GetText("FatherCard"); } set { Set("FatherCard", value); } }
        public BoFatherCardTypes FatherType { get { return Of<BoFatherCardTypes>(GetText("FatherType"), "PD"); } set { Set("FatherType", Code(value, "PD")); } }
        public string DownPaymentClearAct { get { return GetText("DpmClear"); } set { Set("DpmClear", value); } }
        public string DownPaymentInterimAccount { get { return GetText("DpmIntAct"); } set { Set("DpmIntAct", value); } }
        public BoVatStatus VatLiable { get { return Of<BoVatStatus>(GetText("VatStatus"), "YNE"); } set { Set("VatStatus", Code(value, "YNE")); } }
        public string VatGroup { get { return GetText("VatGroup"); } set { Set("VatGroup", value); } }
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

        public string AccountCode { get { return bp.GetText("DebPayAcct"); } set { bp.Set("DebPayAcct", value); } }
    }
}
