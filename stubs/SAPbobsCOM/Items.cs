// Stand-in for the ERP client's DI API (SAPbobsCOM.Items): an item as its row of OITM (the properties map to the
// OITM columns; the client's one-letter codes for the enums).
namespace SAPbobsCOM
{
    public enum ItemTypeEnum { itItems = 0, itLabor = 1, itTravel = 2, itFixedAssets = 3 }
    public enum BoPlanningSystem { bop_MRP = 0, bop_None = 1 }
    public enum BoProcurementMethod { bom_Buy = 0, bom_Make = 1 }

    public class Items : MasterDataObject
    {
        internal Items(Company company) : base(company, "OITM", "ItemCode")
        {
            PreferredVendors = new ItemPreferredVendors(this);
        }

        public string ItemCode { get { return GetText("ItemCode"); } }
        public string ItemName { get { return GetText("ItemName"); } set { Set("ItemName", value); } }
        public ItemTypeEnum ItemType { get { return Of<ItemTypeEnum>(GetText("ItemType"), "ILTF"); } set { Set("ItemType", Code(value, "ILTF")); } }
        public int ItemsGroupCode { get { return GetInt("ItmsGrpCod"); } set { Set("ItmsGrpCod", value); } }
        public int Manufacturer { get { return GetInt("FirmCode"); } set { Set("FirmCode", value); } }
        public int ShipType { get { return GetInt("ShipType"); } set { Set("ShipType", value); } }
        public string User_Text { get { return GetText("UserText"); } set { Set("UserText", value); } }
        public double PurchaseItemsPerUnit { get { return GetDouble("NumInBuy"); } set { Set("NumInBuy", value); } }
        public double PurchaseQtyPerPackUnit { get { return GetDouble("PurPackUn"); } set { Set("PurPackUn", value); } }
        public int CustomsGroupCode { get { return GetInt("CstGrpCode"); } set { Set("CstGrpCode", value); } }
        public string PurchaseVATGroup { get { return GetText("VatGroupPu"); } set { Set("VatGroupPu", value); } }
        public double PurchaseUnitLength { get { return GetDouble("BLength1"); } set { Set("BLength1", value); } }
        public double PurchaseUnitWidth { get { return GetDouble("BWidth1"); } set { Set("BWidth1", value); } }
        public double PurchaseUnitHeight { get { return GetDouble("BHeight1"); } set { Set("BHeight1", value); } }
        public double PurchaseUnitVolume { get { return GetDouble("BVolume"); } set { Set("BVolume", value); } }
        public double PurchaseUnitWeight { get { return GetDouble("BWeight1"); } set { Set("BWeight1", value); } }
        public string SalesVATGroup { get { return GetText("VatGourpSa"); } set { Set("VatGourpSa", value); } }
        public double SalesUnitLength { get { return GetDouble("SLength1"); } set { Set("SLength1", value); } }
        public double SalesUnitWidth { get { return GetDouble("SWidth1"); } set { Set("SWidth1", value); } }
        public double SalesUnitHeight { get { return GetDouble("SHeight1"); } set { Set("SHeight1", value); } }
        public double SalesUnitVolume { get { return GetDouble("SVolume"); } set { Set("SVolume", value); } }
        public double SalesUnitWeight { get { return GetDouble("SWeight1"); } set { Set("SWeight1", value); } }
        public BoPlanningSystem PlanningSystem { get { return Of<BoPlanningSystem>(GetText("PlaningSys"), "MN"); } set { Set("PlaningSys", Code(value, "MN")); } }
        public BoProcurementMethod ProcurementMethod { get { return Of<BoProcurementMethod>(GetText("PrcrmntMtd"), "BM"); } set { Set("PrcrmntMtd", Code(value, "BM")); } }
        public double MinOrderQuantity { get { return GetDouble("MinOrdrQty"); } set { Set("MinOrdrQty", value); } }
        public ItemPreferredVendors PreferredVendors { get; private set; }
    }

    /// <summary>The item's preferred vendor (OITM.CardCode).</summary>
    public class ItemPreferredVendors
    {
        private readonly Items item;

        internal ItemPreferredVendors(Items item)
        {
            this.item = item;
        }

        public string BPCode { get { return item.GetText("CardCode"); } set { item.Set("CardCode", value); } }
    }
}
