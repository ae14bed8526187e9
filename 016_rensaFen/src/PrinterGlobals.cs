/*
 * Helper routines for printing that work on a Hashtable of FormParam values keyed by parameter
 * name. SetLanguage and GetLanguage treat langCode as the key of a stored query in OUQR. They load
 * that query's text and evaluate it against the parameters through Globals.GetData. SetLanguage
 * also stores the result as LangCode. isCardCodeInPrintDef looks up a business partner code in a
 * user table, and SetPrintFlag marks a document as printed in a table chosen from its form type.
 */
using System;
using System.Collections;
using rensaFen;
using LayoutHelper;

public static class PrinterGlobals
{
    public static void SetLanguage(string langCode, Hashtable ht,string formType)
    {
        // The position given to a new LangCode entry is taken from the parameter set itself.
        int pos   = LDParams.GetPosFromParamSet(ht);
        // Starts from the configured default, which is kept only when langCode is "0" or empty;
        // otherwise langCode must parse as an int or int.Parse throws.
        string result = LayoutHelper.Settings.DefaultLangCode;

        if (langCode != "0" && langCode != "")
        {
            string rQry = "";
            using (System.Data.Common.DbDataReader rs = LayoutHelper.QueryUtils.ExecuteQueries("SELECT [QString] FROM [OUQR] WHERE [QCategory] > 0 AND [IntrnalKey]=" + int.Parse(langCode), true))
            {
                if (rs.Read())
                {
                    rQry = rs[0].ToString();
                }
            }

            // An empty rQry, from a key with no stored query, is passed on as it is; the value
            // GetData returns replaces the default, so an empty result leaves LangCode unset.
            result = Globals.GetData(rQry, ht);

            if (result != "")
            {
                if (!ht.Contains("LangCode"))
                {
                    ht.Add("LangCode", new FormParam(pos, "LangCode", "N", result));
                }
                else
                {
                    // An existing LangCode entry is overwritten with the value just evaluated.
                    ht["LangCode"] = new FormParam(pos, "LangCode", "N", result);
                }
            }
        }

        // After a successful lookup LangCode already exists, so this adds the default only when
        // langCode was "0" or empty; e.g. langCode "0" with a default of "1" adds LangCode "1"
        // unless the table already has one.
        if (result != "" && !ht.Contains("LangCode"))
        {
            ht.Add("LangCode", new FormParam(pos, "LangCode", "N", result));
        }
    }

    public static string GetLanguage(string langCode,Hashtable ht)
    {
        string result = "";

        if (ht.Contains("FormType"))
        {
            string FormType = ((FormParam)ht["FormType"]).paramVal;
        }

        // Unlike SetLanguage, this path leaves the table unchanged and returns "" when langCode is
        // "0" or empty.
        if (langCode != "0" && langCode != "")
        {       
            string rQry = LayoutHelper.LD.QueryData("SELECT [QString] FROM [OUQR] WHERE [QCategory] > 0 AND [IntrnalKey]=" + int.Parse(langCode), true);
            result = Globals.GetData(rQry, ht);
        }

        return result;
    }

    public static bool isCardCodeInPrintDef(string cardCode)
    {
        // Single quotes in the card code are doubled before it goes into the literal; any matching
        // row gives true.
        string rQry = "SELECT [U_CardCode] FROM [@TALLANIX_PRNDEFCARD] WHERE [U_CardCode] ='" + cardCode.Replace("'","''") + "'";
        using (System.Data.Common.DbDataReader rs = LayoutHelper.QueryUtils.ExecuteQueries(rQry, true))
        {
            return rs.HasRows;
        }
    }

    public static void SetPrintFlag(string formType, Hashtable ht)
    {
        try
        {
            if (ht != null)
            {
                string DocEntryKey = "DocEntry";
                // Forms "85" and "60020" identify their document by AbsEntry instead of DocEntry.
                if (formType == "85" || formType == "60020")
                {
                    DocEntryKey = "AbsEntry";
                }

                // Nothing is updated when the key is missing, "0" or empty.
                if (ht.Contains(DocEntryKey) && ((FormParam)ht[DocEntryKey]).paramVal != "0" && ((FormParam)ht[DocEntryKey]).paramVal != "")
                {
                    //Frage Datenbank nach Draft
                    bool draft = Globals.isaDraft(ht);

                    // A non-numeric key makes int.Parse throw, and the outer catch swallows it.
                    int DocEntry = int.Parse(((FormParam)ht[DocEntryKey]).paramVal);
                    string ReplaceWith = "";
                    ReplaceWithContainer replacer = null;
                    if (TemplateData.replaceWithContainers.Contains(formType))
                    {
                        replacer = (ReplaceWithContainer)TemplateData.replaceWithContainers[formType];
                        if (replacer.with != "")
                        {
                            ReplaceWith = replacer.with;
                        }
                    }

                    // For drafts the table suffix depends on the replacer's pattern: "@@RDR"
                    // becomes "DRF" and "@@VPM" becomes "PDF"; with no replacer and no suffix, the
                    // check below returns without updating.
                    if (draft && replacer != null && replacer.replace == "@@RDR")
                    {
                        ReplaceWith = "DRF";
                    }
                    else if (draft && replacer != null && replacer.replace == "@@VPM")
                    {
                        ReplaceWith = "PDF";
                    }

                    if (string.IsNullOrEmpty(ReplaceWith))
                    {
                        return;
                    }

                    // The table name is "O" plus the suffix; e.g. suffix "DRF" with DocEntry 42
                    // gives UPDATE [ODRF] SET [Printed]='Y' WHERE [DocEntry] = 42.
                    string Table = "O" + ReplaceWith;
                    string UPDATEQRY = "UPDATE [" + Table + "] SET [Printed]='Y' WHERE [" + DocEntryKey + "] = " + DocEntry;
                    try
                    {
                        // The update runs through the reader call, and the reader is disposed
                        // without being read.
                        using(System.Data.Common.DbDataReader rs = QueryUtils.ExecuteQueries(UPDATEQRY, true))
                        {
                            //there is no data to read
                        }
                    }
                    catch (Exception)
                    {
                        // A failed update just ends the method; like the outer catch, it reports
                        // nothing to the caller.
                        return;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
