/*
 * Applies a batch of master-data updates to existing SAPbobsCOM Items. For each row of the data
 * table it loads the item by the key in the configured primary-key column and copies in the values
 * chosen by the ItemConfig parsed from the job's DataXml, along with property flags and user
 * fields. It then calls Update and reports the outcome through OnRowProcessed. String settings in
 * ItemConfig are passed with the row to GetData, while numeric settings are written as the same
 * constant for every row. When RollBackOnError is "Y", the whole table runs in one company
 * transaction that is rolled back at the first failed update and committed only after the loop
 * ends.
 */
using JalteTix.Logic;

namespace JalteTix.Logic.MasterDataManagement {
    /// <summary>
    /// Construction only hands the job configuration to the base class, and Process reads it back
    /// through Config.
    /// </summary>
    internal class ItemBatchUpdater : BatchUpdaterBase, IBatchUpdater {

        public ItemBatchUpdater(MasterDataManagementConfig config)
            : base(config) {
        }

        /// <summary>
        /// One Items object is created per batch and reused, with GetByKey reloading it for each
        /// row in table order.
        /// </summary>
        protected override void Process(System.Data.DataTable dt) {
            // The transaction is opened before any row is touched, so the rollback after a failed
            // Update and the commit after the loop both cover every row. With any other value,
            // each Update stands on its own.
            if (this.Config.RollBackOnError == "Y") {
                Company.StartTransaction();
            }

            SAPbobsCOM.Items item = (SAPbobsCOM.Items)Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oItems);
            
            // ItemConfig is parsed once per batch, not once per row.
            ItemConfig config = ItemConfig.GetFromXml(this.Config.DataXml);

            string itemCode;
            double doubleValue;
            double doubleValue1;
            double doubleValue2;
            double doubleValue3;
            double doubleValue4;
            double doubleValue5;
            double doubleValue6;
            double doubleValue7;
            double doubleValue8;
            double doubleValue9;
            double doubleValue10;
            double doubleValue11;
            double doubleValue12;
            System.Collections.Generic.Dictionary<int, string> flags;
            System.Collections.Generic.Dictionary<string, string> udfs;
            object value;
            string type;
            string fieldName;
            int result;
            string errMsg;
            
            foreach (System.Data.DataRow row in dt.Rows) {
                // The key comes from the column named by PKColumn. A row whose key finds no item
                // is reported as "Item not found" and skipped, and this neither rolls back nor
                // ends the transaction.
                itemCode = row[this.Config.PKColumn].ToString();
                if (item.GetByKey(itemCode) == false) {
                    this.OnRowProcessed(new BatchUpdaterBase.RowResult(itemCode, "Item not found"));
                } else {
                    // An empty or missing setting leaves the item's current name untouched.
                    if (string.IsNullOrEmpty(config.ItemName) == false) {
                    item.ItemName = this.GetData(row, config.ItemName);
                    }

                    // ItemType is not checked for empty. Any result other than I, L or T matches
                    // no case and leaves the item type unchanged.
                    switch (this.GetData(row, config.ItemType)) {
                        case "I":
                            item.ItemType = SAPbobsCOM.ItemTypeEnum.itItems;
                            break;
                        case "L":
                            item.ItemType = SAPbobsCOM.ItemTypeEnum.itLabor;
                            break;
                        case "T":
                            item.ItemType = SAPbobsCOM.ItemTypeEnum.itTravel;
                            break;
                    }
                    // Group, manufacturer and shipping type come straight from the configuration,
                    // not from the row, so every item in the batch gets the same code.
                    if (config.ItmsGrpCod != null) {
                        item.ItemsGroupCode = System.Convert.ToInt32(config.ItmsGrpCod);
                    }
                    if (config.FirmCode != null) {
                        item.Manufacturer = System.Convert.ToInt32(config.FirmCode);
                    }
                    if (config.ShipType != null) {
                        item.ShipType = System.Convert.ToInt32(config.ShipType);
                    }
                    if (string.IsNullOrEmpty(config.UserText) == false) {
                        item.User_Text = this.GetData(row, config.UserText);
                    }
                    //Purchase
                    if (string.IsNullOrEmpty(config.CardCode) == false) {
                        item.PreferredVendors.BPCode = this.GetData(row, config.CardCode);
                    }
                    if (config.NumInBuy != null) {
                        // Numeric settings are decimal? in ItemConfig and are converted to double.
                        // A configured 0 is treated like an absent value, so zero is never written
                        // and the stored figure stays. For example, NumInBuy 12 sets
                        // PurchaseItemsPerUnit to 12, while NumInBuy 0 changes nothing.
                        doubleValue = System.Convert.ToDouble(config.NumInBuy);
                        if (doubleValue != 0) {
                            item.PurchaseItemsPerUnit = doubleValue;
                        }
                    }
                    if (config.PurPackUn != null) {
                        doubleValue1 = System.Convert.ToDouble(config.PurPackUn);
                        if (doubleValue1 != 0) {
                            item.PurchaseQtyPerPackUnit = doubleValue1;
                        }
                    }
                    if (config.CstGrpCode != null) {
                        item.CustomsGroupCode = System.Convert.ToInt32(config.CstGrpCode);
                    }
                    if (string.IsNullOrEmpty(config.VatGroupPu) == false) {
                        item.PurchaseVATGroup = this.GetData(row, config.VatGroupPu);
                    }
                    // The purchase dimension and weight fields follow the same rule: null or 0
                    // keeps the item's current value.
                    if (config.BLength1 != null) {
                        doubleValue2 = System.Convert.ToDouble(config.BLength1);
                        if (doubleValue2 != 0) {
                            item.PurchaseUnitLength = doubleValue2;
                        }
                    }
                    if (config.BWidth1 != null) {
                        doubleValue3 = System.Convert.ToDouble(config.BWidth1);
                        if (doubleValue3 != 0) {
                            item.PurchaseUnitWidth = doubleValue3;
                        }
                    }
                    if (config.BHeight1 != null) {
                        doubleValue4 = System.Convert.ToDouble(config.BHeight1);
                        if (doubleValue4 != 0) {
                            item.PurchaseUnitHeight = doubleValue4;
                        }
                    }
                    if (config.BVolume != null) {
                        doubleValue5 = System.Convert.ToDouble(config.BVolume);
                        if (doubleValue5 != 0) {
                            item.PurchaseUnitVolume = doubleValue5;
                        }
                    }
                    if (config.BWeight1 != null) {
                        doubleValue6 = System.Convert.ToDouble(config.BWeight1);
                        if (doubleValue6 != 0) {
                            item.PurchaseUnitWeight = doubleValue6;
                        }
                    }

                    //Sales
                    if (string.IsNullOrEmpty(config.VatGourpSa) == false) {
                        item.SalesVATGroup = this.GetData(row, config.VatGourpSa);
                    }
                    // The sales dimension and weight fields follow the same null-or-zero rule as
                    // the purchase ones.
                    if (config.SLength1 != null) {
                        doubleValue7 = System.Convert.ToDouble(config.SLength1);
                        if (doubleValue7 != 0) {
                            item.SalesUnitLength = doubleValue7;
                        }
                    }
                    if (config.SWidth1 != null) {
                        doubleValue8 = System.Convert.ToDouble(config.SWidth1);
                        if (doubleValue8 != 0) {
                            item.SalesUnitWidth = doubleValue8;
                        }
                    }
                    if (config.SHeight1 != null) {
                        doubleValue9 = System.Convert.ToDouble(config.SHeight1);
                        if (doubleValue9 != 0) {
                            item.SalesUnitHeight = doubleValue9;
                        }
                    }
                    if (config.SVolume != null) {
                        doubleValue10 = System.Convert.ToDouble(config.SVolume);
                        if (doubleValue10 != 0) {
                            item.SalesUnitVolume = doubleValue10;
                        }
                    }
                    if (config.SWeight1 != null) {
                        doubleValue11 = System.Convert.ToDouble(config.SWeight1);
                        if (doubleValue11 != 0) {
                            item.SalesUnitWeight = doubleValue11;
                        }
                    }
                    //Planning
                    switch (config.PlaningSys) {
                        case "M":
                            item.PlanningSystem = SAPbobsCOM.BoPlanningSystem.bop_MRP;
                            break;
                        case "N":
                            item.PlanningSystem = SAPbobsCOM.BoPlanningSystem.bop_None;
                            break;
                    }
                    switch (config.PrcrmntMtd) {
                        case "B":
                            item.ProcurementMethod = SAPbobsCOM.BoProcurementMethod.bom_Buy;
                            break;
                        case "M":
                            item.ProcurementMethod = SAPbobsCOM.BoProcurementMethod.bom_Make;
                            break;
                    }

                    // A minimum order quantity of 0 is skipped like the other numeric settings.
                    if (config.MinOrdrQty != null) {
                        doubleValue12 = System.Convert.ToDouble(config.MinOrdrQty);
                        if (doubleValue12 != 0) {
                            item.MinOrderQuantity = doubleValue12;
                        }
                    }

                    // Properties
                    flags = this.Config.GetProperties();
                    // GetProperties returns flags 1 to 64 defaulting to N, and only Y is written
                    // here. A flag configured as N, or as anything else, therefore never clears a
                    // property already set on the item.
                    foreach (System.Collections.Generic.KeyValuePair<int, string> kvp in flags) {
                        if (kvp.Value == "Y") {
                            item.set_Properties(kvp.Key, SAPbobsCOM.BoYesNoEnum.tYES);
                        }
                    }

                    // UDFs
                    udfs = this.Config.GetUDFs();
                    foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in udfs) {
                        // Empty attribute values are skipped.
                        if (string.IsNullOrEmpty(kvp.Value) == false) {
                            value = null;
                            // The data type GetUDFDataType reports for the OITM field decides the
                            // conversion. A and M values go through GetData with the row, while N,
                            // B and D convert the configured text itself, so those fields get the
                            // same value for every row. An unknown type leaves value null.
                            type = this.GetUDFDataType("OITM", kvp.Key);
                            switch (type) {
                                case "A":
                                    value = this.GetData(row, kvp.Value);
                                    break;
                                case "N":
                                    value = System.Convert.ToInt32(kvp.Value);
                                    break;
                                case "B":
                                    value = System.Convert.ToDouble(kvp.Value);
                                    break;
                                case "M":
                                    value = this.GetData(row, kvp.Value);
                                    break;
                                case "D":
                                    value = System.Convert.ToDateTime(kvp.Value);
                                    break;
                            }
                            // UDF attributes carry the field name without the U_ prefix, which is
                            // added here; for example, attribute Color becomes U_Color.
                            fieldName = string.Format("U_{0}", kvp.Key);
                            item.UserFields.Fields.Item(fieldName).Value = value;
                        }
                    }
                    
                    // Update item
                    result = item.Update();
                    if (result == 0) {
                        OnRowProcessed(new BatchUpdaterBase.RowResult(itemCode));
                    } else {
                        errMsg = Company.GetLastErrorDescription();
                        OnRowProcessed(new BatchUpdaterBase.RowResult(itemCode, string.Format("[{0}] - {1}", result, errMsg)));
                        if (this.Config.RollBackOnError == "Y") {
                            Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
                            // Returning here skips both the remaining rows and the commit below.
                            return;
                        }
                    }
                }
            }

            // This point is reached only when no update failed, so all row changes are committed
            // together.
            if (this.Config.RollBackOnError == "Y") {
                Company.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
            }
        }
    }
}
