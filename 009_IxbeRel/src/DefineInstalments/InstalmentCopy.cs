/*
 * Copies instalment rows into COR_DOC6 for a document that has just been saved, taking them from
 * its single base document. CopyFromSourceDocument groups the saved document's lines by base
 * reference and stops if they come from no base or from more than one. It also stops unless the
 * base has active instalments and both documents map to known line tables. When the line totals
 * match, one SQL batch marks the target's existing rows deleted and inserts copies of the base
 * rows. When the totals differ, it only shows a warning.
 */
using System;
using System.Data;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Language;

namespace DefineInstalments
{
    internal class InstalmentCopy
    {
        /// <summary>
        /// Counts active instalment rows of one document; {0} is the object type, inserted inside
        /// quotes as a string literal, and {1} is the DocEntry.
        /// </summary>
        private const string NUMINSTALMENTS_QUERY = "SELECT COUNT(U_InstlmntID) AS NumInstalments FROM [@COR_DOC6] WHERE U_ObjType = '{0}' " +
                                                    "AND U_DocEntry = {1} AND U_DeletedF = 'N'";
        /// <summary>
        /// Returns one row per distinct (BaseRef, BaseType) pair with its summed line total;
        /// COALESCE folds lines without a base into a (0, '') group of their own.
        /// </summary>
        private const string TARGET_QUERY = @"
            SELECT COALESCE(BaseRef,0) AS BaseRef, COALESCE(BaseType,'') AS BaseType, COALESCE(SUM(LineTotal),0) AS LineTotal
            FROM {0}
            WHERE DocEntry = {1}
            GROUP BY COALESCE(BaseRef,0), COALESCE(BaseType,'')";
        /// <summary>
        /// Sum of the base document's line totals; a document with no lines gives 0.
        /// </summary>
        private const string SOURCE_QUERY = "SELECT COALESCE(SUM(LineTotal),0) AS LineTotal FROM {0} WHERE DocEntry = {1}";
        /// <summary>
        /// {0},{1} are the base type and entry, {2},{3} the target. The batch soft-deletes the
        /// target's rows, takes the next Code as the highest numeric Code plus one, then walks
        /// instalment IDs from the base's minimum to its maximum. Example: base IDs 1..3 and
        /// highest Code 40 insert codes 41, 42, 43. With no base rows, min is 0 and max is -1, so
        /// the loop does not run. An ID gap inserts nothing, but Code still advances.
        /// </summary>
        private const string INSERT_QUERY = @"
            DECLARE	@Code int,
		            @InstlmntID	int,
		            @MaxInstlmntID int

            UPDATE	[@COR_DOC6]
            SET		U_DeletedF = 'Y'
            WHERE	U_ObjType = '{2}' AND U_DocEntry = {3}

            SELECT @Code = COALESCE(MAX(CONVERT(int, Code)),0) + 1 FROM [@COR_DOC6]	
            SELECT @InstlmntID = COALESCE(MIN(U_InstlmntID),0), @MaxInstlmntID = COALESCE(MAX(U_InstlmntID),-1) FROM [@COR_DOC6] WHERE U_ObjType = '{0}' AND U_DocEntry = {1} AND U_DeletedF = 'N'
            WHILE @InstlmntID <= @MaxInstlmntID
            BEGIN
                INSERT INTO [@COR_DOC6] (Code, Name, U_ObjType, U_DocEntry, U_InstlmntID, U_DueDate, U_Percent, U_DeletedF, U_LiqRelevant)  
	            SELECT	CONVERT(nvarchar,@Code), CONVERT(nvarchar,@Code), '{2}', {3}, @InstlmntID, U_DueDate, U_Percent, 'N', U_LiqRelevant
	            FROM	[@COR_DOC6] 
	            WHERE	COALESCE(U_ObjType,'') = '{0}' AND COALESCE(U_DocEntry,0) = {1} AND COALESCE(U_InstlmntID,-1) = @InstlmntID AND U_DeletedF = 'N'
	
	            SET @InstlmntID = @InstlmntID + 1
	            SET @Code = @Code + 1
            END";
        /// <summary>
        /// Set once by the constructor; they identify the saved document that receives the copied
        /// rows.
        /// </summary>
        private string _targetObjectType;
        private int _targetDocEntry;

        public InstalmentCopy(string targetObjectType, int targetDocEntry)
        {
            this._targetObjectType = targetObjectType;
            this._targetDocEntry = targetDocEntry;
        }

        public void CopyFromSourceDocument()
        {
            // get document lines to find the base document
            string lineTable = InstalmentUtils.GetLinesTableName(this._targetObjectType);
            // Object types without a known line table are left alone.
            if (String.IsNullOrEmpty(lineTable))
            {
                return;
            }
            string query = string.Format(TARGET_QUERY, lineTable, this._targetDocEntry);
            DataTable dtQueryResult = DAL.ExecuteQuery(query);
            int numBaseRef = 0;
            string baseType = string.Empty;
            decimal lineTotal = 0;
            decimal targetLineTotalTotal = 0;
            // Example: if some lines came from base entry 5 and others have no base, two groups
            // return, (5, ...) and (0, ''), and the method exits without copying.
            for (int i=0; i < dtQueryResult.Rows.Count; i++)
            {
                int numCurrBaseRef = (int)dtQueryResult.Rows[i][0];
                string currBaseType = dtQueryResult.Rows[i][1].ToString();
                decimal currLineTotal = (decimal)dtQueryResult.Rows[i][2];
                // Sums over every group, but the method returns whenever a second group differs,
                // so when used this equals the single group's total.
                targetLineTotalTotal += currLineTotal;
                if (i == 0)
                {
                    numBaseRef = numCurrBaseRef;
                    baseType = currBaseType;
                }
                else
                {
                    // more than one base document
                    if (numCurrBaseRef != numBaseRef || currBaseType != baseType)
                    {
                        return;
                    }
                }
            }

            // An empty result leaves numBaseRef at 0, as does a document whose lines have no base,
            // so both cases end here.
            if (numBaseRef <= 0 || String.IsNullOrEmpty(baseType))
            {
                return;
            }

            // check number of instalments of base document
            string numInstallmentsQuery = String.Format(NUMINSTALMENTS_QUERY, baseType.Replace("'", "''"), numBaseRef.ToString());
            int numInstallments = (int)DAL.ExecuteScalar(numInstallmentsQuery);
            if (numInstallments <= 0)
            {
                return;
            }

            // check line total of target and base document
            string baseLineTable = InstalmentUtils.GetLinesTableName(baseType);
            if (String.IsNullOrEmpty(baseLineTable))
            {
                return;
            }
            string baseLineTotalQuery = string.Format(SOURCE_QUERY, baseLineTable, numBaseRef);
            decimal baseLineTotal =  (decimal)DAL.ExecuteScalar(baseLineTotalQuery);

            // Exact decimal comparison. Example: a target totalling 80 against a base totalling
            // 100 gets the warning and no copied rows.
            if (baseLineTotal == targetLineTotalTotal)
            {
                // copy from base document
                string insertQuery = string.Format(INSERT_QUERY, baseType.Replace("'", "''"), numBaseRef.ToString(), this._targetObjectType, this._targetDocEntry.ToString());
                DAL.ExecuteQuery(insertQuery);
            }
            else
            {
                StatusBar.WriteWarning(LanguageManager.T("CSA", "Redefine installments"));
            }
        }
    }
}
