/*
 * Collects header values of an open document form into a DocumentInfo object. The form type is
 * mapped to an object type and then to a master table name. Values are read from the form's system
 * data source for that table, and the paid-to-date sum is queried from the database. If either
 * lookup yields nothing, an exception is thrown before any data is read. The two query texts
 * differ only in identifier quoting for HANA.
 */
using System;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;

namespace DefineInstalments
{
    /// <summary>
    /// Data access class for determining and retrieving data of application document types (i.e. forms).
    /// </summary>
    class DocumentInfo
    {
        #region query strings

        /// <summary>
        /// {0} takes the master table name and {1} the document entry. COALESCE makes the sum 0
        /// when no row matches, so the scalar result is not null.
        /// </summary>
        private const string PAIDTODATE_QUERY = "SELECT COALESCE(SUM(PaidToDate),0) FROM {0} WHERE DocEntry = {1}";
        private const string PAIDTODATE_QUERYHANA = "SELECT COALESCE(SUM(\"PaidToDate\"),0) FROM {0} WHERE \"DocEntry\" = {1}";
        #endregion

        #region Members
        private int _docEntry = 0;
        private string _docStatus = string.Empty;
        private string _objType = string.Empty;
        private string _docCur = string.Empty;
        private decimal _docTotal = 0;
        private decimal _paidToDate = 0;
        private string _tableName = string.Empty;
        #endregion

        #region Properties

        public int DocEntry
        {
            get { return _docEntry; }
            set { _docEntry = value; }
        }
        public string DocStatus
        {
            get { return _docStatus; }
            set { _docStatus = value; }
        }
        public string ObjType
        {
            get { return _objType; }
            set { _objType = value; }
        }
        public string DocCur
        {
            get { return _docCur; }
            set { _docCur = value; }
        }
        public decimal DocTotal
        {
            get { return _docTotal; }
            set { _docTotal = value; }
        }
        public decimal PaidToDate
        {
            get { return _paidToDate; }
            set { _paidToDate = value; }
        }
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        #endregion



        /// <summary>
        /// Retrieves the header informations of a document (i.e. form) from SBO.
        /// </summary>
        /// <param name="form">Form</param>
        /// <returns>DocumentItem</returns>
        public static DocumentInfo GetByForm(Form form)
        {
            DocumentInfo docItem = new DocumentInfo();

            string objType = InstalmentUtils.GetObjectTypeByFormType(form.Type);

            if (string.IsNullOrEmpty(objType))
            {
                throw new Exception("Invalid form type: " + form.Type);
            }
            string tableName = InstalmentUtils.GetMasterTableName(objType);
            if (string.IsNullOrEmpty(tableName))
            {
                throw new Exception("Invalid form type: " + form.Type);
            }
            
            docItem.TableName = tableName;

            // Only row 0 of the data source is read; each property takes the value at a fixed
            // column index, so the index-to-field match depends on the layout of that data source.
            SystemDatasource ds = form.SystemDataSources[tableName];
            int i = 0;
            // When the entry value is not an integer, DocEntry keeps its default 0 and i stays 0,
            // so the paid-to-date query below runs with DocEntry = 0.
            if (int.TryParse(ds.GetValue(0, 0).Trim(), out i))
            {
                docItem.DocEntry = i;
            }
            
            docItem.DocStatus = ds.GetValue(6, 0).Trim();
            docItem.ObjType = ds.GetValue(9, 0).Trim();
            docItem.DocCur = ds.GetValue(22, 0).Trim();

            decimal j = 0;                
            // Parsing uses the invariant culture with Number style, so "1,234.50" yields 1234.50
            // regardless of the user's locale. An unparsable value leaves DocTotal at 0.
            if (decimal.TryParse(ds.GetValue(24, 0).Trim(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out j))
            {
                docItem.DocTotal = j;
            }
             
            #region get PaidToDate
            string paidToDateQuery;
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                paidToDateQuery = String.Format(PAIDTODATE_QUERYHANA, tableName, i.ToString());
                // The unboxing cast requires the scalar to come back as a decimal; any other boxed
                // numeric type makes it throw InvalidCastException.
                docItem.PaidToDate = (decimal)B1Connector.GetB1Connector().ExecuteScalar(paidToDateQuery);
            }
            else
            {
                paidToDateQuery = String.Format(PAIDTODATE_QUERY, tableName, i.ToString());
                docItem.PaidToDate = (decimal)B1Connector.GetB1Connector().ExecuteScalar(paidToDateQuery);
            }
            #endregion
            return docItem;
        }

        /// <summary>
        /// Maps only the sales quotation form type to its table; every other form type throws.
        /// </summary>
        private static string getTableNameByFormType(string formType)
        {
            switch (formType)
            {
                case Global.FormTypes.SalesQuotation:
                    return Global.Tables.OQUT;

                default:
                    throw new Exception("Invalid form type: " + formType);
            }
        }
    }
}
