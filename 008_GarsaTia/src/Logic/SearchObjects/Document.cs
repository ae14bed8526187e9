/*
 * Searches one kind of business document by building SQL against the header table named "O" plus
 * Tablename, joined to its line and extension tables, and turns each result row into a fresh
 * instance of the concrete subclass. GenerateField2SearchQuery must run before GetObjects(string):
 * it reads the configured search columns and stores OR-lists of conditions in private fields that
 * the text search splices into its WHERE clause. The GetObjects overloads and both GetHistory
 * methods only build a command and its parameters, and FillObject checks the search permission,
 * runs the command and maps columns by position. The remaining members supply display text,
 * context-menu entries, form opening and an XML snapshot of the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using System.Globalization;
using SwissAddonFramework;
using SwissAddonFramework.UI;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

using GarsaTia.Logic;
using GarsaTia.Logic.SearchObjects.Documents;
using GarsaTia.Logic.AutoCompleteObjects;

namespace GarsaTia.Logic.SearchObjects
{
    abstract partial class Document : SearchObject
    {
        /// <summary>
        /// Table stem shared by every query: "O" is prefixed for the header table, and "1" and "12"
        /// are appended for the line and tax-extension tables, so a stem of "INV" makes the queries
        /// read OINV, INV1 and INV12.
        /// </summary>
        internal abstract string Tablename { get; }

        internal abstract string ObjectName { get; }

        public abstract string ObjType { get; }

        /// <summary>
        /// The key is DocEntry as text; the setter uses int.Parse, so a non-numeric or empty value
        /// throws instead of being stored.
        /// </summary>
        public override string Key
        {
            get
            {
                return DocEntry.ToString();
            }
            set
            {
                DocEntry = int.Parse(value);
            }
        }

        /// <summary>
        /// Builds "date, total currency, card name" and then either "." when Comments is empty or
        /// ", " plus the comments, always ending in a space; with DocTotal 150.5, DocCur "EUR" and
        /// empty comments the tail reads "150.5 EUR, &lt;CardName&gt;. ". The setter discards its
        /// value.
        /// </summary>
        public override string Description
        {
            get
            {
                return DocDate.ToShortDateString() + ", " + DocTotal + " " + DocCur +  ", " + CardName + (Comments == "" ? "." : ", " + Comments) + " ";
            }
            set
            {
            }
        }

        /// <summary>
        /// Backed by DocUpdateDate; FillObject writes the database UpdateDate through this
        /// property.
        /// </summary>
        public override DateTime UpdateDate
        {
            get
            {
                return DocUpdateDate;
            }
            set
            {
                DocUpdateDate = value;
            }
        }

        public int DocEntry { get; set; }
        public int DocNum { get; set; }
        public string DocType { get; set; }
        public string DocStatus { get; set; }
        public DateTime DocDate { get; set; }
        public DateTime DocDueDate { get; set; }
        /// <summary>
        /// The base class always reports false; subclasses may override it.
        /// </summary>
        public virtual bool DueDateIsLimit { get { return false; } }
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string DocCur { get; set; }
        public double DocTotal { get; set; }
        public double DocTotalFC { get; set; }
        public string Comments { get; set; }
        public string CustomerReference { get; set; }
        public DateTime DocUpdateDate { get; set; }
        public bool Canceled { get; set; }

        protected abstract string PermissionKey { get; }
        protected abstract string MenuUID { get; }

        private string queryWhere;
        private string queryWhereInLine;
        private string queryWhereContactPerson;
        private string querySerialNumber;
        private string queryUsage;
        private string queryTaxExtension;


        // To debugg QUERY
        private string cmdText;

        public override List<SearchObject> GetObjects(AutoCompleteObjects.AutoCompleteObject auObject)
        {
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

                // This local hides the field of the same name, so the configured search columns
                // play no part in this overload.
                string queryWhere = "";

                if (auObject is AutoCompleteObjects.BP)
                {
                    // Reserve invoices are told apart by isIns: only SalesReserveInvoice with type
                    // "13" or PurchaseReserveInvoice with type "18" ask for isIns='Y', every other
                    // document asks for isIns<>'Y'. Down-payment requests need Posted='N' and
                    // down-payment invoices Posted='Y'. Closed documents are hidden unless
                    // IncludeClosed or IncludeCanceled is set.
                    queryWhere = "WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") +
                        ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "") +    //#dp
                        ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "") +    //#dp
                        " AND T0.CardCode=@prm " + (IncludeCanceled ? "" : " AND T0.CANCELED='N' ")
                        + ((IncludeClosed || IncludeCanceled) ? "" : " AND T0.DocStatus!='C'")
                        + (OnlyMyDocuments ? " AND T2.userId = " + B1Connector.GetB1Connector().UserId : ""); // Use BP
                    // The business partner's Key is bound as @prm rather than concatenated, so its
                    // text reaches SQL only as a value.
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                
                else if (auObject is AutoCompleteObjects.BPContact)
                {
                    queryWhere = "WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") +
                        ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "") +    //#dp
                        ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "") +    //#dp
                        " AND T0.CntCtCode=@prm " + (IncludeCanceled ? "" : " AND T0.CANCELED='N' ")
                        + ((IncludeClosed || IncludeCanceled) ? "" : " AND T0.DocStatus!='C'")
                        + (OnlyMyDocuments ? " AND T2.userId = " + B1Connector.GetB1Connector().UserId : ""); // Use BPContact
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                
                else if (auObject is AutoCompleteObjects.Employee)
                {
                    // Employees are matched through T2, the OHEM row joined on OwnerCode, so
                    // documents without an owner never match here.
                    queryWhere = "WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") +
                        ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "") +    //#dp
                        ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "") +    //#dp
                        " AND T2.userId=@prm " + (IncludeCanceled ? "" : " AND T0.CANCELED='N' ")
                        + ((IncludeClosed || IncludeCanceled) ? "" : " AND T0.DocStatus!='C'")
                        + (OnlyMyDocuments ? " AND T2.userId = " + B1Connector.GetB1Connector().UserId : ""); // Use Employee
                    AutoCompleteObjects.Employee cw = (AutoCompleteObjects.Employee)auObject;
                    // For employees the bound value is the user id of the employee, not its Key.
                    cmd.Parameters.AddWithValue("@prm", cw.UserId);
                }
                else if (auObject is AutoCompleteObjects.ItemMasterData)
                {
                    // Item searches join the line table, so a document with several lines for the
                    // same item would appear several times; the SELECT DISTINCT below collapses
                    // them to one header row.
                    queryWhere = "INNER JOIN " + Tablename + "1 T1 ON T0.DocEntry=T1.DocEntry\r\n" +
                                 "                             WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") +
                        ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "") +    //#dp
                        ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "") +    //#dp
                        " AND T1.ItemCode=@prm " + (IncludeCanceled ? "" : " AND T0.CANCELED='N' ")
                        + ((IncludeClosed || IncludeCanceled) ? "" : " AND T0.DocStatus!='C'")
                        + (OnlyMyDocuments ? " AND T2.userId = " + B1Connector.GetB1Connector().UserId : ""); // Use ItemMaster
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else if (auObject is AutoCompleteObjects.B1User)
                {
                    int queryUID = B1Connector.GetB1Connector().UserId;
                    // The current user's id is read here but not used; the filter relies on @prm
                    // alone, and OnlyMyDocuments is not appended for this kind.
                    queryWhere = "WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'")
                                 + ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "")     //#dp
                                 + ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "")     //#dp
                                 + " AND (T2.userId=@prm) " + (IncludeCanceled ? "" : " AND T0.CANCELED='N' ")
                                 + ((IncludeClosed || IncludeCanceled) ? "" : " AND T0.DocStatus!='C'"); // Use B1User, Do not use OwnerCode!
                    cmd.Parameters.AddWithValue("@prm", auObject.Key);
                }
                else
                {
                    return new List<SearchObject>();
                }

                // Column order here is the order FillObject reads by index. DocTotal shows the
                // foreign-currency total when one is set: DocTotalFC 0 or NULL with DocTotal 200
                // gives 200, while DocTotalFC 80 gives 80.
                cmd.CommandText = "SELECT DISTINCT T0.DocEntry, T0.DocNum, T0.DocType, T0.DocStatus, T0.ObjType, T0.DocDate, T0.DocDueDate, T0.CardCode, ISNULL(T0.CardName,'<unknow>') AS CardName, T0.DocCur, ISNULL((CASE ISNULL(T0.DocTotalFC,0) WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, ISNULL(T0.DocTotalFC, DocTotal) AS DocTotalFC, ISNULL(T0.Comments,''), ISNULL(T0.NumAtCard,''), T0.UpdateDate, T0.CANCELED\r\n" +
                "                                    FROM O" + Tablename + " T0 \r\n" +
					"                                    LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID " + queryWhere + " ORDER BY T0.DocEntry DESC";

                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                // Any failure while building or running the query is logged and turned into an
                // empty result.
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetObjects(string txt)
        {
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

                // Contact, tax-extension, usage and serial-number tables are joined only when
                // their condition list is not empty, and line-level joins only when
                // IncludeDocumentLines is set. The inner join to OCRD drops documents whose
                // CardCode has no partner row. Non-empty lists are separated by " OR ", so a
                // contact list "C1.X LIKE @prm " and a header list " T0.Y LIKE @prm " give "AND (
                // C1.X LIKE @prm  OR  T0.Y LIKE @prm  )".
                cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED\r\n" +
                                "SELECT DISTINCT T0.DocEntry, T0.DocNum, T0.DocType, T0.DocStatus, T0.ObjType, T0.DocDate, T0.DocDueDate, T0.CardCode, ISNULL(T0.CardName,'<unknow>') AS CardName, T0.DocCur, ISNULL((CASE ISNULL(T0.DocTotalFC,0) WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, ISNULL(T0.DocTotalFC, DocTotal) AS DocTotalFC, ISNULL(T0.Comments,''), ISNULL(T0.NumAtCard,''), T0.UpdateDate, T0.CANCELED\r\n" +
                                "FROM O" + Tablename + " T0\r\n" +
                                "LEFT JOIN OHEM E0 ON T0.OwnerCode = E0.empID " +
                                (queryWhereContactPerson == "" ? "" : " LEFT JOIN OCPR C1 ON T0.CntctCode = C1.CntctCode ") +
                                (queryTaxExtension == "" ? "" : " LEFT JOIN " + Tablename + "12 T12 ON  T0.DocEntry = T12.DocEntry ") +
                                (IncludeDocumentLines ? "LEFT OUTER JOIN " + Tablename + "1 AS T1 ON T1.DocEntry=T0.DocEntry" : "") + 
                                ((IncludeDocumentLines && queryUsage != "") ? " LEFT JOIN OUSG U1 ON T1.Usage = U1.ID " : " ") +
                                ((IncludeDocumentLines && querySerialNumber != "") ? " LEFT OUTER JOIN SRI1 ON SRI1.BaseEntry=T0.DocEntry AND SRI1.BaseType=T0.ObjType " +
                                                                                            "LEFT OUTER JOIN OSRI S1 ON SRI1.SysSerial=S1.SysSerial " : " ") +
                                "\r\n" +
                                "INNER JOIN OCRD C0 ON T0.CardCode = C0.CardCode -- Enables to search after the new CardName, not the old saved one\r\n" + 
                                "WHERE T0.ObjType=" + ObjType + " AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) 
                                || (ObjType == "18" && this.GetType() == typeof(PurchaseReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") + 
                                (IncludeCanceled ? "" : " AND T0.CANCELED='N' ") + (IncludeClosed || IncludeCanceled ? "" : "AND DocStatus!='C'") +
                                ((GetType() == typeof(SalesDownPaymentRequest)) ? " AND T0.Posted = 'N' " : "") +    //#dp
                                ((GetType() == typeof(SalesDownPaymentInvoice)) ? " AND T0.Posted = 'Y' " : "") +    //#dp
                                " AND ( " + queryTaxExtension + ((queryTaxExtension != "" && queryWhereContactPerson != "") ? " OR " : "") +
                                queryWhereContactPerson + ((queryWhereContactPerson != "" && queryWhere != "") ? " OR " : "") +
                                queryWhere + (((queryWhereContactPerson != "" || queryWhere != "") && (IncludeDocumentLines && queryWhereInLine != ""))
                                ? " OR " : "") + (IncludeDocumentLines ? queryWhereInLine : "") + ((IncludeDocumentLines && queryUsage != "") ? " OR " : "") +
                                (IncludeDocumentLines ? queryUsage : "") + ((IncludeDocumentLines && querySerialNumber != "") ? " OR " : "") +
                                (IncludeDocumentLines ? querySerialNumber : "") + " )\r\n" +
                                (OnlyMyDocuments ? "AND E0.userId =" + B1Connector.GetB1Connector().UserId : "") +
                                "\r\n" + 
                                "ORDER BY T0.DocEntry DESC";
                
                // When every list is empty, or only line lists are set while lines are excluded,
                // the bracket is left as "(  )", which is not valid SQL; it is swapped for a
                // condition on T0.DocEntry IS NULL so the statement still runs.
                if(cmd.CommandText.Contains("(  )"))
                {
                    cmd.CommandText = cmd.CommandText.Replace("(  )", " T0.DocEntry IS NULL ");
                }
                // Date validation. Changes @prm to the 'yyyyMMdd' format if the input is a date
                
                DateTime dtInputDate;
                // Dates are parsed with the B1 culture against the add-on's short and long
                // patterns; percent signs are removed only for this parse attempt.
                CultureInfo vCI = B1Connector.GetB1Connector().DefaultSAPB1CultureInfo;
                string[] DateFormats = { Global.ShortDatePattern, Global.LongDatePattern };                

                bool vIsDate = DateTime.TryParseExact(txt.Replace("%",""),DateFormats,   
                                                       vCI.DateTimeFormat,
                                                       DateTimeStyles.AssumeLocal, out dtInputDate);
               
                         
                if (vIsDate == true)
                {
                    // A recognised date is bound as a yyyyMMdd string, the same form that CONVERT
                    // style 112 produces for the configured date columns, so equality on those
                    // columns can match.
                    cmd.Parameters.AddWithValue("@prm", dtInputDate.ToString("yyyyMMdd"));
                }
                else
                {
                   // Input that is not a date is bound exactly as typed, wildcards included, for
                   // the LIKE conditions.
                   cmd.Parameters.AddWithValue("@prm", txt);
                }
                
                // Kept in the field so the catch block below can log the exact statement that
                // failed.
                cmdText = cmd.CommandText;
                return FillObject(cmd);
            }
            catch (Exception ex)
            {
                // The logged message appends the last stored query text to the exception.
                Debug.WriteMessage(ex + "Query that generated the error: " + cmdText, Debug.DebugLevel.ERROR);
                return new List<SearchObject>();
            }
        }

        public override List<SearchObject> GetHistory(int maxResult)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            // ADOC holds one row per logged change; the subquery keeps only the row with the
            // highest LogInstanc for each DocEntry and ObjType, so a document edited several times
            // appears once. Documents with no owner are included alongside the user's own.
            cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED\r\n" +
                                "SELECT TOP (@prm1) DocEntry, DocNum, DocType, DocStatus, ObjType, ISNULL(DocDate,GETDATE()) AS 'DocDate', ISNULL(DocDueDate,GETDATE()) AS 'DocDueDate', CardCode, ISNULL(CardName,'<unknow>') AS 'CardName', ISNULL(DocCur,'') AS 'DocCur', ISNULL((CASE T0.DocTotalFC WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, ISNULL(DocTotalFC, DocTotal) AS 'DocTotalFC', ISNULL(Comments,'') AS 'Comments', ISNULL(NumAtCard,'') AS 'NumAtCard', T0.UpdateDate, T0.CANCELED\r\n" +

                "FROM ADOC T0\r\n" +
					"LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID\r\n" +

                                "WHERE T0.ObjType = @prm3 AND (T2.userId=@prm2 OR T0.OwnerCode IS NULL)\r\n" +

                                "AND T0.LogInstanc = (SELECT MAX(LogInstanc) FROM ADOC T1 WHERE T0.DocEntry=T1.DocEntry AND T0.ObjType=T1.ObjType) ORDER BY T0.UpdateDate DESC, T0.DocEntry DESC";
            // All three values are bound as parameters; @prm3 carries ObjType as a string.
            cmd.Parameters.AddWithValue("@prm1", maxResult);
            cmd.Parameters.AddWithValue("@prm2", B1Connector.GetB1Connector().UserId);
            cmd.Parameters.AddWithValue("@prm3", ObjType);
            return FillObject(cmd);

        }

        /// <summary>
        /// Returns documents of this type whose last logged UpdateDate is on or after fromDate,
        /// with no owner restriction in the active SQL.
        /// </summary>
        public override List<SearchObject> GetHistory(DateTime fromDate)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            // SELECT DISTINCT collapses identical log rows; unlike the other queries, only the
            // sales reserve invoice type "13" switches the isIns filter to 'Y' here.
            cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED\r\n" +
                                "SELECT DISTINCT DocEntry, DocNum, DocType, DocStatus, ObjType, ISNULL(DocDate,GETDATE()) AS 'DocDate', ISNULL(DocDueDate,GETDATE()) AS 'DocDueDate', CardCode, ISNULL(CardName,'<unknow>') AS 'CardName', ISNULL(DocCur,'') AS 'DocCur', ISNULL((CASE T0.DocTotalFC WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, ISNULL(DocTotalFC, DocTotal) AS 'DocTotalFC' , ISNULL(Comments,'') AS 'Comments', ISNULL(NumAtCard,'') AS 'NumAtCard', T0.UpdateDate, T0.CANCELED\r\n" +

                                "FROM ADOC T0\r\n" +
					"LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID\r\n" +

                                "WHERE T0.ObjType = @prm3 \r\n" +
                                "-- AND (T2.userId=@prm2 OR T0.OwnerCode IS NULL) \r\n" +
                                "AND " + ((ObjType == "13" && this.GetType() == typeof(SalesReserveInvoice)) ? "isIns='Y'" : "isIns<>'Y'") + "\r\n" +
                                "AND T0.UpdateDate>=@prm1 ORDER BY T0.UpdateDate DESC, T0.DocEntry DESC";
            cmd.Parameters.AddWithValue("@prm1", fromDate);
            cmd.Parameters.AddWithValue("@prm2", B1Connector.GetB1Connector().UserId);
            cmd.Parameters.AddWithValue("@prm3", ObjType);
            return FillObject(cmd);
        }

        /// <summary>
        /// Rebuilds the six condition lists from the user-field configuration table, reading only
        /// active, undeleted DOC rows with both table and field set, ordered by table.
        /// </summary>
        public override void GenerateField2SearchQuery()
        {
            try
            {
                // Get additional search fields
                string Qstr = "SELECT U_Table, U_Field \r\n" +
                            "FROM [@COR_SEARCH_USERFS]\r\n" +
                            "WHERE U_Category='DOC' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

                // Reset to null so each run starts from scratch; appending a string to null in C#
                // yields just that string, so the first condition needs no special case.
                queryWhere = null;
                queryWhereInLine = null;
                queryWhereContactPerson = null;
                querySerialNumber = null;
                queryUsage = null;
                queryTaxExtension = null;

                using (System.Data.SqlClient.SqlDataReader oRecords = B1Connector.GetB1Connector().ExecuteQuery(Qstr))
                {

                    while (oRecords.Read())
                    {
                        // The configured table name picks the list and the alias: header columns
                        // under OPOR become T0 columns of whichever header table this subclass
                        // queries, and POR1 columns become T1 line columns.
                        switch (oRecords.GetString(0))
                        {
                            case "OPOR":
                                // Header date fields are compared as yyyyMMdd text for equality
                                // instead of LIKE, matching the date format GetObjects(string)
                                // binds.
                                if(oRecords.GetString(1) == "DocDate" || oRecords.GetString(1) == "DocDueDate" || oRecords.GetString(1) == "CreateDate")
                                {
                                    queryWhere = queryWhere +  " CONVERT(nvarchar(8), T0." + oRecords.GetString(1) + ", 112) = @prm OR ";
                                }
                                else
                                {
                                    // Field names are taken from the configuration rows and placed
                                    // into the SQL text as they are.
                                    queryWhere = queryWhere + " T0." + oRecords.GetString(1) + " LIKE @prm OR ";
                                }
                                break;
                            case "POR1":
                                // Line conditions take effect only when IncludeDocumentLines is
                                // set at search time.
                                queryWhereInLine = queryWhereInLine + " T1." + oRecords.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "OCPR":
                                queryWhereContactPerson = queryWhereContactPerson + "C1." + oRecords.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "OSRI":
                                querySerialNumber = querySerialNumber + "S1." + oRecords.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "OUSG":
                                queryUsage = queryUsage + "U1." + oRecords.GetString(1) + " LIKE @prm OR ";
                                break;
                            case "POR12":
                                queryTaxExtension = queryTaxExtension + "T12." + oRecords.GetString(1) + " LIKE @prm OR ";
                                break;
                        }
                    }
                }
                // Each condition ends in "OR ", so removing the last three characters turns " T0.X
                // LIKE @prm OR " into " T0.X LIKE @prm "; a list that stayed null becomes empty.
                queryWhere = queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3); queryWhereInLine = queryWhereInLine == null ? "" : queryWhereInLine.Remove(queryWhereInLine.Length - 3, 3);
                queryWhereContactPerson = queryWhereContactPerson == null ? "" : queryWhereContactPerson.Remove(queryWhereContactPerson.Length - 3, 3);
                querySerialNumber = querySerialNumber == null ? "" : querySerialNumber.Remove(querySerialNumber.Length - 3, 3);
                queryUsage = queryUsage == null ? "" : queryUsage.Remove(queryUsage.Length - 3, 3);
                queryTaxExtension = queryTaxExtension == null ? "" : queryTaxExtension.Remove(queryTaxExtension.Length - 3, 3);

            }
            catch (Exception ex)
            {
                // On failure the header and line lists are cleared before the error is logged.
                queryWhere = "";
                queryWhereInLine = "";
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Runs the prepared command and maps each row to a new document; the list stays empty when
        /// search is switched off or not permitted, and in that case the command is never executed.
        /// </summary>
        protected virtual List<SearchObject> FillObject(System.Data.SqlClient.SqlCommand cmd)
        {
            List<SearchObject> lInvoices = new List<SearchObject>();

            // Permission is refreshed from PermissionKey on every call before the flags below are
            // checked.
            SetSearchAllowed(PermissionKey);

            if (!SearchActivated || !SearchAllowed)
                return lInvoices;

            using (System.Data.SqlClient.SqlDataReader oRecords = B1Connector.GetB1Connector().ExecuteQuery(cmd))
            {
                while (oRecords.Read())
                {
                    try
                    {
                        // Each row gets its own instance from the subclass, so results carry the
                        // concrete document type.
                        Document si = CreateDocument();
                        si.DocEntry = oRecords.GetInt32(0);
                        si.DocNum = oRecords.GetInt32(1);
                        si.DocType = oRecords.GetString(2);
                        si.DocStatus = oRecords.GetString(3);
                        // Columns are read by position as laid out in the SELECT statements;
                        // column 4, ObjType, is not read. Dates are assigned only when not NULL,
                        // otherwise they keep DateTime's default.
                        if (!oRecords.IsDBNull(5)) si.DocDate = oRecords.GetDateTime(5);
                        if (!oRecords.IsDBNull(6)) si.DocDueDate = oRecords.GetDateTime(6);
                        si.CardCode = oRecords.GetString(7);
                        si.CardName = oRecords.GetString(8);
                        si.DocCur = oRecords.GetString(9);
                        // The SQL totals arrive as decimal and are converted to double.
                        si.DocTotal = (double)oRecords.GetDecimal(10);
                        si.DocTotalFC = (double)oRecords.GetDecimal(11);
                        si.Comments = oRecords.GetString(12);
                        si.CustomerReference = oRecords.GetString(13);
                        if (!oRecords.IsDBNull(14)) si.UpdateDate = oRecords.GetDateTime(14);
                        // Only "Y" marks a document as cancelled; any other value counts as not
                        // cancelled.
                        si.Canceled = oRecords.GetString(15) == "Y" ? true : false;
                        lInvoices.Add(si);
                    }
                    catch (Exception ex)
                    {
                        // A row that fails to convert is logged and skipped, and the remaining
                        // rows are still read.
                        Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                    }
                }
            }
            return lInvoices;
        }

        /// <summary>
        /// Subclasses return a new empty instance of their own type, which FillObject then fills.
        /// </summary>
        protected abstract Document CreateDocument();

        /// <summary>
        /// Opens the document form using ObjType as form type and DocEntry as key; errors are
        /// logged rather than thrown.
        /// </summary>
        public override void ObjectOpenAction()
        {
            try
            {
                SwissAddonFramework.UI.Components.Form.OpenFormByKey(ObjType, Key);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Builds the three fixed entries for a document and hands the list to
        /// RegisterExternalMenuEvents before returning it; on error an empty list is returned.
        /// </summary>
        public override List<MenuItem> CreateOwnContextMenu()
        {
            try
            {
                List<MenuItem> Entries = new List<MenuItem>();

                MenuItem OpenDocument = new MenuItem();
                OpenDocument.Header = LanguageManager.T(Global.AddOn, "Open Document");
                OpenDocument.Click += new System.Windows.RoutedEventHandler(miOpenDocument_Click);
                Entries.Add(OpenDocument);

                MenuItem OpenBP = new MenuItem();
                OpenBP.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
                OpenBP.Click += new System.Windows.RoutedEventHandler(miOpenBP_Click);
                Entries.Add(OpenBP);

                MenuItem NewActivity = new MenuItem();
                NewActivity.Header = LanguageManager.T(Global.AddOn, "Add a linked activity");
                NewActivity.Click += new System.Windows.RoutedEventHandler(miCreateActivity_Click);
                Entries.Add(NewActivity);

                RegisterExternalMenuEvents(Entries);

                return Entries;
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        private void miOpenDocument_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ObjectOpenAction();
        }

        /// <summary>
        /// Opens form type "2" with the document's CardCode for the business-partner entry.
        /// </summary>
        private void miOpenBP_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                SwissAddonFramework.UI.Components.Form.OpenFormByKey("2", CardCode);
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
            }
        }

        /// <summary>
        /// Offers a "create document" entry for a selected partner or contact when its kind matches
        /// this document: CardType "S" pairs with purchase documents, and every other CardType with
        /// sales documents. Otherwise, or on error, the list is empty.
        /// </summary>
        public override List<MenuItem> CreateExternalContextMenu(SearchObject externalObject)
        {
            try
            {
                if (externalObject is BP)
                {
                    if ((((BP)externalObject).CardType == "S" && this is IPurchaseDocument) 
                        || (((BP)externalObject).CardType != "S" && this is ISalesDocument))
                    {
                        MenuItem CreateDocument = new MenuItem();
                        CreateDocument.Header = LanguageManager.T(Global.AddOn, "Create Document " + MenuUID);
                        // The partner or contact is stored in Tag so the click handler can read
                        // which object the new document is for.
                        CreateDocument.Tag = externalObject;
                        CreateDocument.Click += new System.Windows.RoutedEventHandler(miCreateDocument_Click);

                        return new List<MenuItem>() { CreateDocument };
                    }
                }
                else if(externalObject is BPContact)
                {
                    if ((((BPContact)externalObject).CardType == "S" && this is IPurchaseDocument)
                        || (((BPContact)externalObject).CardType != "S" && this is ISalesDocument))
                    {
                        MenuItem CreateDocument = new MenuItem();
                        CreateDocument.Header = LanguageManager.T(Global.AddOn, "Create Document " + MenuUID);
                        CreateDocument.Tag = externalObject;
                        CreateDocument.Click += new System.Windows.RoutedEventHandler(miCreateDocumentContact_Click);

                        return new List<MenuItem>() { CreateDocument };
                    }
                }
                // Reached for any other external object type, or when the card type does not match
                // this document's side.
                return new List<MenuItem>();
            }
            catch (Exception ex)
            {
                Debug.WriteMessage(ex, Debug.DebugLevel.ERROR);
                return new List<MenuItem>();
            }
        }

        /// <summary>
        /// Every document subclass reports the Document category.
        /// </summary>
        public override RemoteAPI.CATEGORY Category
        {
            get { return RemoteAPI.CATEGORY.Document; }
        }

        /// <summary>
        /// Serialises a small MenuObject XML snapshot with version "1.0", holding category, key,
        /// description, DocEntry and ObjType.
        /// </summary>
        public override string GetAsXML()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CloseOutput = true;
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("MenuObject");
                writer.WriteAttributeString("version", "1.0");
                writer.WriteElementString("category", Category.ToString());
                writer.WriteElementString("objKey", Key);
                writer.WriteElementString("objDescription", Description);
                writer.WriteElementString("docEntry", DocEntry.ToString());
                writer.WriteElementString("objType", ObjType);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            // The builder is read only after the using block has disposed the writer, which
            // flushes and closes every open element first.
            return sb.ToString();
        }
    }
}
