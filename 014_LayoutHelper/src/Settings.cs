/*
 * Holds process-wide static settings and two database routines: a check that every postable
 * account has a defined accounting class, and a loader that fills MLTextList with each text code's
 * translations keyed by language code. DefaultLangCode both labels the base texts and excludes
 * translations in that same language from the second query part.
 */
using System;
using System.Collections;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;

namespace LayoutHelper
{
    public class Settings
    {
        /// <summary>
        /// Read only when RefreshTextTable runs, so a change takes effect at the next refresh.
        /// </summary>
        public static string DefaultLangCode = "8";

        public static string CompanyDB;	

        /// <summary>
        /// Returns true only when the query runs and finds no postable account whose class is
        /// missing or absent from the class table. A query error returns false and shows its
        /// message unless showDefaultMsg replaces it with the default text; with showDefaultMsg
        /// false and no error, false comes back without a message.
        /// </summary>
        public static Boolean CheckAccountingClasses(Boolean showDefaultMsg)
        {
            string msg = "";
            bool res = false;

            try
            {
                string query = QueryUtils.FormatQuery(
                @"SELECT [AcctCode] FROM [OACT] WHERE [Postable] = 'Y' 
                AND ([U_COR_FIN_Cls] IS NULL OR [U_COR_FIN_Cls] NOT IN
                (SELECT [U_ClsCode] FROM [@COR_FIN_ACCTCLASS]))");

                    using (var reader = B1Connector.GetB1Connector().ExecuteReader(query))
                    {
                        // Any returned row means at least one account lacks a valid class.
                        res = !reader.HasRows;
                    }
            }
            catch (Exception e)
            {
                msg = e.Message;
            }
            if (res == false)
            {
                if (showDefaultMsg)
                    msg = "zenterel accounting classes not fully defined! Please assign the classes from within the Accounting Form";
            }

            if (msg != "")
                MessageBox.Show(msg, "Ok");

            return res;
        }

        #region text table

        //stores the ml texts in a hashtable
        public static Hashtable MLTextList;


        /// <summary>
        /// Rebuilds MLTextList as code to (language code to text): base texts under DefaultLangCode
        /// plus every other-language translation. Rows come sorted by code, so each code's rows are
        /// adjacent and are grouped in one pass; rows (A,3),(A,8),(B,8) give A={3,8} and B={8}.
        /// </summary>
        public static void RefreshTextTable()
        {
            //refresh multilanguage text list
            string qry = QueryUtils.FormatQuery(
                @"SELECT T0.[Code], T0.[U_Text] AS [Text],'" + (DefaultLangCode ?? "").Replace("'", "''") + @"' AS [LangCode] FROM [@TALLANIX_TEXT] T0 
                UNION ALL SELECT T0.[PK] AS [Code] , T1.[Trans] AS [Text], T1.[LangCode] FROM [OMLT] T0
                INNER JOIN [@TALLANIX_TEXT] T2 ON T0.[PK] = T2.[Code] AND T0.[TableName] = '@TALLANIX_TEXT'                 
                INNER JOIN [MLT1] T1 ON T0.[TranEntry] = T1.[TranEntry]
                WHERE T0.[TableName] = '@TALLANIX_TEXT' AND T1.[LangCode] <> '" + (DefaultLangCode ?? "").Replace("'", "''") + @"'
                ORDER BY [Code], [LangCode]");

            // Replaced before the query runs, so if it or the reading fails the table stays empty
            // or partly filled.
            MLTextList = new Hashtable();
            string HashCode = "";
            // Sentinel meaning no group has started, so the first row does not store an empty
            // group.
            string TmpHashCode = "THISISAFUNNYINITVALUE";
            string LayoutText = "";
            string LangCode = "";
            using (var reader = B1Connector.GetB1Connector().ExecuteReader(qry))
            {
                Hashtable paraSet = null;

                while (reader.Read())
                {
                    HashCode = reader["Code"].ToString();
                    if (HashCode != TmpHashCode)
                    {
                        if (TmpHashCode != "THISISAFUNNYINITVALUE")
                        {
                            MLTextList[TmpHashCode] = paraSet;
                        }

                        // The code is first added with a null value that is filled when the next
                        // code starts or after the loop; a repeated language code within one code
                        // makes paraSet.Add throw.
                        MLTextList.Add(HashCode, null);
                        paraSet = new Hashtable();
                        TmpHashCode = HashCode;
                    }
                    LayoutText = reader["Text"].ToString();
                    LangCode = reader["LangCode"].ToString();

                    paraSet.Add(LangCode, LayoutText);
                }

                //if TmpHashCode is not “THISISAFUNNYINITVALUE” we have a record that has not been saved!
                if (TmpHashCode != "THISISAFUNNYINITVALUE")
                {
                    MLTextList[TmpHashCode] = paraSet;
                }
            }
        }

        #endregion

        public static bool ReplaceSpaceByNBSP = false;
        public static bool WriteBackBR = false;
    }

    /// <summary>
    /// for designer meta.
    /// This class is obsolete. This class will be deleted in one of the next versions.
    /// </summary>
    [Obsolete("This class is obsolete. use the LD.SysPar Tree in the Designer")]
    public class LDParam
    {
        public static string PrintDefCode = "";
        public static string LayoutDefCode = "";
        public static string LayoutDefVersion = "";
        public static string LayoutDefName = "";
    }
}
