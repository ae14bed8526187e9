/*
 * Registers the SQL queries for production orders as SqlSourceParam entries and exposes them
 * through ISqlDataSource. The constructor picks the resource path by database type and loads nine
 * query texts. It adds a standalone Document entry, then links Document to its item, sales order,
 * business partner and bill of materials, and to a Row query with three row-level lookups.
 * GetValidParameters derives parameters from validFormTypes and the list on first use and caches
 * them. AddSource, GetSources and SetSources read or replace that same list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TALLANIX.SemanticLayer.Util;
using TALLANIX.SemanticLayer.DataSources;
using TALLANIX.SemanticLayer.Sql;

namespace TALLANIX.SemanticLayer.DataSources
{
    public sealed class ProductionOrder : ISqlDataSource
    {
        public bool paramsSet = false;

        public List<SqlSourceParam> SourcesList = new List<SqlSourceParam>();

        public Dictionary<string, LDParam> validParameters = new Dictionary<string, LDParam>();

        public Dictionary<string, LDFormType> validFormTypes = new Dictionary<string, LDFormType>();

        public UserPermission UserPermission
        {
            get
            {
                return null;
            }
        }

        public ProductionOrder()
        {
            // On HANA all queries load from "EvnoDor.DataSources.PRD.hana", so each name below
            // must exist under both paths.
            string resPath = "EvnoDor.DataSources.PRD";

            // For any database type other than HANA, the path without the suffix is used.
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
                resPath += ".hana";

            string Document = Helper.GetRessource(resPath, "Document");
            string BusinessPartner = Helper.GetRessource(resPath, "BusinessPartner");
            string DocumentBillOfMaterials = Helper.GetRessource(resPath, "DocumentBillOfMaterials");
            string DocumentItem = Helper.GetRessource(resPath, "DocumentItem");
            string DocumentSalesOrder = Helper.GetRessource(resPath, "DocumentSalesOrder");
            string Row = Helper.GetRessource(resPath, "Row");
            string RowItems = Helper.GetRessource(resPath, "RowItems");
            string RowItemsBillOfMaterials = Helper.GetRessource(resPath, "RowItemsBillOfMaterials");
            string RowItemsWareHouse = Helper.GetRessource(resPath, "RowItemsWareHouse");
                       
            SqlSourceParam q;


            q = new SqlSourceParam("Document", Document, "");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "ItemCode", "DocumentItem", DocumentItem, "ItemCode");
            this.SourcesList.Add(q);

            // The order's OriginAbs pairs with DocEntry of DocumentSalesOrder.
            q = new SqlSourceParam("Document", Document, "OriginAbs", "DocumentSalesOrder", DocumentSalesOrder, "DocEntry");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "CardCode", "BusinessPartner", BusinessPartner, "CardCode");
            this.SourcesList.Add(q);

            // The order's ItemCode is linked twice: to DocumentItem.ItemCode and to
            // DocumentBillOfMaterials.Code.
            q = new SqlSourceParam("Document", Document, "ItemCode", "DocumentBillOfMaterials", DocumentBillOfMaterials, "Code");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Document", Document, "DocEntry", "Row", Row, "DocEntry");
            this.SourcesList.Add(q);            

            q = new SqlSourceParam("Row", Row, "ItemCode", "RowItems", RowItems, "ItemCode");
            this.SourcesList.Add(q);

            q = new SqlSourceParam("Row", Row, "WHSCode", "RowItemsWareHouse", RowItemsWareHouse, "WHSCode");
            this.SourcesList.Add(q);

            // Row's VisOrder, not its ItemCode, pairs with ChildNum of RowItemsBillOfMaterials.
            q = new SqlSourceParam("Row", Row, "VisOrder", "RowItemsBillOfMaterials", RowItemsBillOfMaterials, "ChildNum");
            this.SourcesList.Add(q);

        }
        
        /// <summary>
        /// Appends one new SqlSourceParam per entry to the caller's list and leaves that list's
        /// existing items in place.
        /// </summary>
        public void AddSource(List<SqlSourceParam> sources)
        {
            foreach (SqlSourceParam p in this.SourcesList)
            {
                sources.Add(new SqlSourceParam(p.QueryName, p.QueryString,
                    p.LinkFld, p.QueryName2, p.QueryString2, p.LinkFld2, p.myFormType, p.myFormDesc));
            }
        }

        public string Category
        {
            get
            {
                return "PRD";
            }
        }

        public string DataSourceName
        {
            get
            {
                return "ProductionOrder";
            }
        }

        public Dictionary<string, LDFormType> GetValidFormTypes()
        {
            return this.validFormTypes;
        }

        public Dictionary<string, LDParam> GetValidParameters()
        {
            // Computed only once. The cached parameters stay in place even if SetSources later
            // swaps the list.
            if (!this.paramsSet)
            {
                this.validParameters = Helper.GetValidParams(this.validFormTypes, this.SourcesList);
                this.paramsSet = true;
            }

            return this.validParameters;
        }

        public List<SqlSourceParam> GetSources()
        {
            // Returns the live list, so a caller's edits affect this source.
            return this.SourcesList;
        }

        public void SetSources(List<SqlSourceParam> src)
        {
            // If this is set to null, AddSource throws when it iterates.
            this.SourcesList = src;
        }
    }
}
