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
        public string ItemName { set { Set("ItemName", value); } }
        public ItemTypeEnum ItemType { set { Set("ItemType", Code(value, "ILTF")); } }
        public int ItemsGroupCode { set { Set("ItmsGrpCod", value); } }
        public int Manufacturer { set { Set("FirmCode", value); } }
        public int ShipType { set { Set("ShipType", value); } }
        public string User_Text { set { Set("UserText", value); } }
        public double PurchaseItemsPerUnit { set { Set("NumInBuy", value); } }
        public double PurchaseQtyPerPackUnit { set { Set("PurPackUn", value); } }
        public int CustomsGroupCode { set { Set("CstGrpCode", value); } }
        public string PurchaseVATGroup { set { Set("VatGroupPu", value); } }
        public double PurchaseUnitLength { set { Set("BLength1", value); } }
        public double PurchaseUnitWidth { set { Set("BWidth1", value); } }
        public double PurchaseUnitHeight { set { Set("BHeight1", value); } }
        public double PurchaseUnitVolume { set { Set("BVolume", value); } }
        public double PurchaseUnitWeight { set { Set("BWeight1", value); } }
        public string SalesVATGroup { set { Set("VatGourpSa", value); } }
        public double SalesUnitLength { set { Set("SLength1", value); } }
        public double SalesUnitWidth { set { Set("SWidth1", value); } }
        public double SalesUnitHeight { set { Set("SHeight1", value); } }
        public double SalesUnitVolume { set { Set("SVolume", value); } }
        public double SalesUnitWeight { set { Set("SWeight1", value); } }
        public BoPlanningSystem PlanningSystem { set { Set("PlaningSys", Code(value, "MN")); } }
        public BoProcurementMethod ProcurementMethod { set { Set("PrcrmntMtd", Code(value, "BM")); } }
        public double MinOrderQuantity { set { Set("MinOrdrQty", value); } }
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

        public string BPCode { set { item.Set("CardCode", value); } }
    }
}
