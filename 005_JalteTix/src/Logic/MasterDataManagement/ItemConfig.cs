/*
 * Holds the item-level settings of a master-data job, read from the attributes of the /Data root
 * of the job's DataXml. GetFromXml builds it once per batch for ItemBatchUpdater. That class
 * passes the string properties, together with each row, to GetData and writes the numeric ones as
 * constants; an empty string or a null number means the field is left alone. Each attribute name
 * matches its property name.
 */
using System.Xml;

namespace JalteTix.Logic.MasterDataManagement {
    internal class ItemConfig : ObjectConfigBase {
        public string ItemName { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// ItemBatchUpdater writes the short codes only when they are non-null, converting them
        /// with Convert.ToInt32.
        /// </summary>
        public short? ItmsGrpCod { get; set; }
        public int? UgpEntry { get; set; }
        public short? FirmCode { get; set; }
        public short? ShipType { get; set; }
        public string UserText { get; set; }

        public string CardCode { get; set; }
        /// <summary>
        /// Decimal settings are written by ItemBatchUpdater only when they are non-null and
        /// non-zero.
        /// </summary>
        public decimal? NumInBuy { get; set; }
        public decimal? PurPackUn { get; set; }
        public short? CstGrpCode { get; set; }
        public string VatGroupPu { get; set; }
        public decimal? BLength1 { get; set; }
        public decimal? BWidth1 { get; set; }
        public decimal? BHeight1 { get; set; }
        public decimal? BVolume { get; set; }
        public decimal? BWeight1 { get; set; }
        public string VatGourpSa { get; set; }
        public decimal? SLength1 { get; set; }
        public decimal? SWidth1 { get; set; }
        public decimal? SHeight1 { get; set; }
        public decimal? SVolume { get; set; }
        public decimal? SWeight1 { get; set; }
        /// <summary>
        /// Single-letter codes: PlaningSys takes M or N and PrcrmntMtd takes B or M.
        /// ItemBatchUpdater ignores any other value.
        /// </summary>
        public string PlaningSys { get; set; }
        public string PrcrmntMtd { get; set; }
        public decimal? MinOrdrQty { get; set; }

        /// <summary>
        /// Returns null when xmlData is null or empty or has no /Data root element. Malformed XML
        /// makes LoadXml throw an XmlException.
        /// </summary>
        public static ItemConfig GetFromXml(string xmlData) {

            ItemConfig config = null;

            if (string.IsNullOrEmpty(xmlData) == false) {
                XmlDocument document = new XmlDocument();
                // With no resolver set, external entities and DTD references are not fetched while
                // parsing.
                document.XmlResolver = null;
                document.LoadXml(xmlData);
                XmlNode node = document.SelectSingleNode("/Data");
                if (node != null) {
                    // Each property is assigned from the attribute of the same name, using the
                    // string, short, int or decimal reader that matches its type.
                    config = new ItemConfig();
                    config.ItemName = ObjectConfigBase.GetXmlAttributeValueAsString(node, "ItemName");
                    config.ItemType = ObjectConfigBase.GetXmlAttributeValueAsString(node, "ItemType");
                    config.ItmsGrpCod = ObjectConfigBase.GetXmlAttributeValueAsNullableShort(node, "ItmsGrpCod");
                    config.UgpEntry = ObjectConfigBase.GetXmlAttributeValueAsNullableInt(node, "UgpEntry");
                    config.FirmCode = ObjectConfigBase.GetXmlAttributeValueAsNullableShort(node, "FirmCode");
                    config.ShipType = ObjectConfigBase.GetXmlAttributeValueAsNullableShort(node, "ShipType");
                    config.UserText = ObjectConfigBase.GetXmlAttributeValueAsString(node, "UserText");

                    config.CardCode = ObjectConfigBase.GetXmlAttributeValueAsString(node, "CardCode");
                    config.NumInBuy = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "NumInBuy");
                    config.PurPackUn = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "PurPackUn");
                    config.CstGrpCode = ObjectConfigBase.GetXmlAttributeValueAsNullableShort(node, "CstGrpCode");
                    config.VatGroupPu = ObjectConfigBase.GetXmlAttributeValueAsString(node, "VatGroupPu");
                    config.BLength1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "BLength1");
                    config.BWidth1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "BWidth1");
                    config.BHeight1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "BHeight1");
                    config.BVolume = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "BVolume");
                    config.BWeight1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "BWeight1");
                    config.VatGourpSa = ObjectConfigBase.GetXmlAttributeValueAsString(node, "VatGourpSa");
                    config.SLength1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "SLength1");
                    config.SWidth1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "SWidth1");
                    config.SHeight1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "SHeight1");
                    config.SVolume = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "SVolume");
                    config.SWeight1 = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "SWeight1");
                    config.PlaningSys = ObjectConfigBase.GetXmlAttributeValueAsString(node, "PlaningSys");
                    config.PrcrmntMtd = ObjectConfigBase.GetXmlAttributeValueAsString(node, "PrcrmntMtd");
                    config.MinOrdrQty = ObjectConfigBase.GetXmlAttributeValueAsNullableDecimal(node, "MinOrdrQty");

                }
            }

            return config;
        }
    }
}
