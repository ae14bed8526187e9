/*
 * Represents one instalment row of a document in the COR_DOC6 user table and provides the reads
 * and writes on that table. Rows are keyed by object type, document entry and instalment number,
 * and they are not physically removed: deletion sets U_DeletedF to 'Y', and the count and list
 * queries skip such rows. Listing goes through the framework DAO with a where clause, while
 * counting, saving and deleting go through DAL with direct SQL. GetInstalments, Save and
 * DeleteInstalments log failures and show them on the status bar instead of throwing, whereas
 * GetNumInstalments lets DAL's wrapped exception reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.Utils;

namespace DefineInstalments
{
    [Tablename("COR_DOC6")]
    [Description("COR_DOC6")]
    class InstalmentDTO : DTOUserTable
    {
        #region query strings

        private const string DELETE_QUERY = "UPDATE [@COR_DOC6] SET U_DeletedF = 'Y' WHERE U_ObjType = '{0}' AND U_DocEntry = {1} AND U_InstlmntID >= {2}";
        /// <summary>
        /// COALESCE lets a NULL ObjType match '' and a NULL DocEntry match 0. This filter does not
        /// include rows with U_DeletedF = 'Y'.
        /// </summary>
        private const string GETINSTALMENTS_WHERECLAUSE = "WHERE COALESCE(U_ObjType,'')='{0}' AND COALESCE(U_DocEntry,0)={1} AND COALESCE(U_DeletedF,'N')<>'Y'";
        /// <summary>
        /// The count excludes rows marked deleted with U_DeletedF = 'Y'.
        /// </summary>
        private const string GETNUMINSTALMENTS_QUERY = "SELECT COUNT(Code) FROM [@COR_DOC6] WHERE COALESCE(U_ObjType,'')='{0}' AND COALESCE(U_DocEntry,0)={1} AND COALESCE(U_DeletedF,'N')<>'Y'";

        #endregion

        #region Members
        
        private string _objType;
        private int _docEntry;
        private int _instlmntID;
        private DateTime _dueDate;
        private decimal _percent;
        private string _liqRelevant;

        #endregion

        #region Member properties

        /// <summary>
        /// Each ToPersist property carries its column definition in the attributes above it: field
        /// type, default value, description and, where given, a size.
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("")]
        [Description("ObjType")]
        [Size(20)]
        public string ObjType
        {
            get { return _objType; }
            set { _objType = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Numeric)]
        [DefaultValue("-1")]
        [Description("DocEntry")]
        [Size(11)]
        public int DocEntry
        {
            get { return _docEntry; }
            set { _docEntry = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Numeric)]
        [DefaultValue("-1")]
        [Description("InstlmntID")]
        [Size(11)]
        public int InstlmntID
        {
            get { return _instlmntID; }
            set { _instlmntID = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        [Description("DueDate")]
        public DateTime DueDate
        {
            get { return _dueDate; }
            set { _dueDate = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Float)]
        [SubType(SubTypes.st_Rate)]
        [DefaultValue("0")]
        [Description("Percent")]
        public decimal Percent
        {
            get { return _percent; }
            set { _percent = value; }
        }

        [ToPersist]
        [FieldType(FieldTypes.db_Alpha)]
        [DefaultValue("Y")]
        [Description("LiqRelevant")]
        [Size(1)]
        public string LiqRelevant
        {
            get { return _liqRelevant; }
            set { _liqRelevant = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Gets the list of instalments of the given document.
        /// </summary>
        public static List<InstalmentDTO> GetInstalments(string objType, int docEntry)
        {
            List<InstalmentDTO> instalments = null;

            try
            {
                instalments = new List<InstalmentDTO>();
                InstalmentDTO dummyInstallment = new InstalmentDTO();
                // Single quotes in objType are doubled before formatting, so an object type O'X
                // becomes 'O''X' in the SQL literal. A null objType becomes an empty string and so
                // matches rows whose U_ObjType is NULL.
                List<IDTO> list = dummyInstallment.DAO.GetByWhereClause(string.Format(GETINSTALMENTS_WHERECLAUSE, (objType ?? string.Empty).Replace("'", "''"), docEntry.ToString()));
                foreach (IDTO item in list)
                {
                    // Any item that is not an InstalmentDTO instance is added as null by the as
                    // cast.
                    instalments.Add(item as InstalmentDTO);
                }
            }
            catch (Exception ex)
            {
                // On failure the method still returns the list, empty or holding the items added
                // so far, so to the caller an error looks like a document without instalments.
                var msg = "zenterel accounting & reports: Failed to retrieve a list of installments";
                Debug.WriteMessage(String.Format("{0}\n{1}\n{2}", msg, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(msg);
            }
            
            return instalments;
        }

        public static int GetNumInstalments(string objType, int docEntry)
        {
            string query = string.Format(GETNUMINSTALMENTS_QUERY, (objType ?? string.Empty).Replace("'", "''"), docEntry.ToString());
            // In SQL Server, COUNT returns an int, which this unboxing cast relies on. A database
            // error arrives as the Exception thrown by DAL.ExecuteScalar.
            int numInstalments = (int)DAL.ExecuteScalar(query);
            return numInstalments;
        }

        public override void Save()
        {
            // db should not contained double entries! Used primary key is U_ObjType & U_DocEntry & U_InstlmntID & U_DeletedF
            try
            {
                // Runs one batch as an upsert on the active row with the same object type, entry
                // and instalment number. If no such row exists, the new Code is the largest
                // numeric Code in the whole table plus one, and it is used for both Code and Name;
                // for example, existing codes 3, 9 and 12 give 13. Otherwise, due date, percent
                // and LiqRelevant are updated in place. Rows marked deleted do not match, so
                // saving after a delete inserts a fresh row.
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = @"
            IF 0 = (SELECT COUNT(Code) FROM [@COR_DOC6] WHERE U_ObjType = @ObjType AND U_DocEntry = @DocEntry AND U_InstlmntID = @InstlmntID AND U_DeletedF = 'N')
            BEGIN
	            DECLARE @Code nvarchar(8)
	            SELECT @Code = CONVERT(nvarchar,COALESCE(MAX(CONVERT(int, Code)),0) + 1) FROM [@COR_DOC6]	
                INSERT INTO [@COR_DOC6] (Code, Name, U_ObjType, U_DocEntry, U_InstlmntID, U_DueDate, U_Percent, U_DeletedF, U_LiqRelevant) VALUES (@Code, @Code, @ObjType, @DocEntry, @InstlmntID, @DueDate, @Percent, 'N', @LiqRelevant)
            END
            ELSE UPDATE [@COR_DOC6] SET U_DueDate = @DueDate, U_Percent = @Percent, U_LiqRelevant = @LiqRelevant WHERE U_ObjType = @ObjType AND U_DocEntry = @DocEntry AND U_InstlmntID = @InstlmntID AND U_DeletedF = 'N'";

                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ObjType", this.ObjType);
                cmd.Parameters.AddWithValue("@DocEntry", this.DocEntry);
                cmd.Parameters.AddWithValue("@InstlmntID", this.InstlmntID);
                cmd.Parameters.AddWithValue("@DueDate", this.DueDate);
                cmd.Parameters.AddWithValue("@Percent", this.Percent);
                cmd.Parameters.AddWithValue("@LiqRelevant", this.LiqRelevant);
                // DAL.ExecuteNonQuery disposes cmd, and its wrapped exception is caught below, so
                // Save does not throw from the database call.
                int result = DAL.ExecuteNonQuery(cmd);
            }
            catch (Exception ex)
            {
                var msg = "zenterel accounting & reports: Failed to save installments";
                Debug.WriteMessage(String.Format("{0}\n{1}\n{2}", msg, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(msg);
            }
        }

        /// <summary>
        /// Soft-deletes every row of the document whose instalment number is at least startAt; for
        /// example, startAt 3 marks instalments 3, 4 and 5 but keeps 1 and 2. Rows already marked
        /// stay marked, since U_DeletedF is not part of the filter.
        /// </summary>
        public static void DeleteInstalments(string objType, int docEntry, int startAt)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = "UPDATE [@COR_DOC6] SET U_DeletedF = 'Y' WHERE U_ObjType = @ObjType AND U_DocEntry = @DocEntry AND U_InstlmntID >= @InstlmntID";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ObjType", objType);
                cmd.Parameters.AddWithValue("@DocEntry", docEntry);
                cmd.Parameters.AddWithValue("@InstlmntID", startAt);
                int result = DAL.ExecuteNonQuery(cmd);
            }
            catch (Exception ex)
            {
                var msg = "zenterel accounting & reports: Failed to delete installments";
                Debug.WriteMessage(String.Format("{0}\n{1}\n{2}", msg, ex.Message, ex.StackTrace), Debug.DebugLevel.ERROR);
                StatusBar.WriteError(msg);
            }
        }

        #endregion
    }
}
