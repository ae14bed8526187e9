/*
 * Base for table definitions. Create adds the user table when UDT.GetByName finds none, then adds
 * only those declared fields whose alias is missing, so running it again skips what already
 * exists.
 */
namespace JalteTix.Data.Schema {
    abstract class SchemaBase {
        #region Fields
        public string TableName { get; protected set; }
        protected string TableDescription { get; set; }
        protected SAPbobsCOM.BoUTBTableType TableType { get; set; }
        protected UDF[] Fields { get; set; }
        #endregion

        #region Methods
        public virtual void Create() {
            // UDT
            UDT udt = UDT.GetByName(TableName);
            if (udt == null) {
                udt = new UDT(TableName, TableDescription, TableType);
                udt.Add();
            }

            // UDF
            var udfDict = UDF.GetByTableName(string.Format("@{0}", TableName));
            if (Fields != null) {
                foreach (var field in Fields) {
                    if (!udfDict.ContainsKey(field.Alias)) {
                        field.Add();
                    }
                }
            }
        }
        #endregion
    }
}
