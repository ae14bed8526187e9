/*
 * Builds the list of print orders for one print definition. Each definition line that passes the
 * optional subscription-layout filter becomes a PrintOrder carrying its layout, copy count,
 * language and job option. Before any per-line query runs, the shared parameter table ht is
 * updated with the current layout and definition codes, so the stored queries for copy counts and
 * free text see this line's values. Copy counts come from a stored query chosen by
 * pr.isDocPrinting, are capped at one in export-like modes, and may be confirmed by the user
 * through a blocking dialog in print modes.
 */
using LayoutHelper;
using GarteTo.Reporting.DOM;
using SAPbobsCOM;
using rensaFen;
using rensaFen.Viewer;
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing.Printing;
using System.Globalization;

public class OrderCopyPrinter
{
    /// <summary>
    /// Filled by the constructor with PrintOrder objects in definition line order, because the
    /// query sorts by LineId.
    /// </summary>
    public ArrayList printOrders;
    private PrintDef pd;
    public PrintdefResolver pr;

    public OrderCopyPrinter(PrintdefResolver pr, PrintDef pd, Hashtable ht)
    {
        this.pr = pr;
        this.pd = pd;
        this.printOrders = new ArrayList();
        int num = 0;
        // The definition code is embedded with its single quotes doubled, and a null code is
        // queried as an empty string.
        using (DbDataReader reader = QueryUtils.ExecuteQueries("SELECT [@TALLANIX_PRNDEFORD].[Code], [@TALLANIX_PRNDEFORD].[LineId], [U_LayoutId],[U_CountSQL],[U_CountMSQL],[@TALLANIX_LAYOUT].[Name] AS [LayoutName], [U_FreeText1], [U_EFileName], [U_LangCode], [U_JobOption] FROM [@TALLANIX_PRNDEFORD] INNER JOIN [@TALLANIX_LAYOUT] ON [@TALLANIX_PRNDEFORD].[U_LayoutId] = [@TALLANIX_LAYOUT].[Code]  WHERE [@TALLANIX_PRNDEFORD].[Code] = '" + (pd.code ?? "").Replace("'", "''") + "' ORDER BY [LineId]", true))
        {
            string contQuery = "";
            string layoutName = "";
            string code = "";
            while (reader.Read())
            {
                bool getInitCopies = false;
                contQuery = reader["U_CountSQL"].ToString();
                layoutName = reader["LayoutName"].ToString();
                // This layout id is used both for the subscription filter below and as the
                // LayoutDefCode parameter.
                code = reader["U_LayoutId"].ToString();
                // When ht holds TALLANIX_SubscrLayoutId, only the line with that layout id is
                // kept.
                if (!ht.Contains("TALLANIX_SubscrLayoutId") || (((FormParam) ht["TALLANIX_SubscrLayoutId"]).paramVal == code))
                {
                    // All three entries share the position returned for ht. Existing entries are
                    // replaced, so over several lines ht always carries the current line's layout
                    // code, not the first line's.
                    int pos = LDParams.GetPosFromParamSet(ht);
                    FormParam param = new FormParam(pos, "LayoutDefCode", "A", code);
                    if (ht.Contains("LayoutDefCode"))
                    {
                        ht["LayoutDefCode"] = param;
                    }
                    else
                    {
                        ht.Add("LayoutDefCode", param);
                    }
                    param = new FormParam(pos, "PrintDefCode", "A", pd.code);
                    if (ht.Contains("PrintDefCode"))
                    {
                        ht["PrintDefCode"] = param;
                    }
                    else
                    {
                        ht.Add("PrintDefCode", param);
                    }
                    param = new FormParam(pos, "PrintDefId", "A", pd.nameId);
                    if (ht.Contains("PrintDefId"))
                    {
                        ht["PrintDefId"] = param;
                    }
                    else
                    {
                        ht.Add("PrintDefId", param);
                    }

                    // Copy count rules: with no count query (empty or "0") the count is 0. Outside
                    // document printing, U_CountSQL is used and a failing or non-numeric result
                    // gives 1. In document printing, U_CountMSQL is used and a failure gives 0.
                    int startCopies =0;
                    if (!pr.isDocPrinting)
                    {
                        if ((contQuery != "") && (contQuery != "0"))
                        {
                            string cq = "";
                            // The count setting is the internal key of a stored query in OUQR. Its
                            // text is then run by Globals.GetData against ht, and a text
                            // containing @@ChooseCopies also marks the line for the copies dialog.
                            using (DbDataReader reader2 = QueryUtils.ExecuteQueries("SELECT [QString] FROM [OUQR] WHERE [QCategory] > 0 AND [IntrnalKey] = " + contQuery, true))
                            {
                                if (reader2.Read())
                                {
                                    cq = reader2[0].ToString();
                                    if (cq.Contains("@@ChooseCopies"))
                                    {
                                        getInitCopies = true;
                                    }
                                }
                            }
                            try
                            {
                                string res = Globals.GetData(cq, ht);
                                // NumberStyles.Any lets "2.00" parse to 2, while "2.5" throws and
                                // falls into the catch.
                                startCopies = int.Parse(res, NumberStyles.Any);
                            }
                            catch (Exception)
                            {
                                startCopies = 1;
                            }
                        }
                        num = startCopies;
                    }
                    else
                    {
                        startCopies = 0;
                        // Document printing reads the alternative count query column instead of
                        // U_CountSQL.
                        contQuery = reader["U_CountMSQL"].ToString();
                        if ((contQuery != "") && (contQuery != "0"))
                        {
                            string cq = "";
                            using (DbDataReader reader2 = QueryUtils.ExecuteQueries("SELECT [QString] FROM [OUQR] WHERE [QCategory] > 0 AND [IntrnalKey] = " + contQuery, true))
                            {
                                if (reader2.Read())
                                {
                                    cq = reader2[0].ToString();
                                    if (cq.Contains("@@ChooseCopies"))
                                    {
                                        getInitCopies = true;
                                    }
                                }
                            }
                            try
                            {
                                string res = Globals.GetData(cq, ht);
                                startCopies = int.Parse(res, NumberStyles.Any);
                            }
                            catch (Exception)
                            {
                                startCopies = 0;
                            }
                        }
                        num = startCopies;
                    }

                    //if preview or Email multiple copies were chosen one copy only
                    if (pr.Mode == "Preview" || pr.Mode =="Email" || pr.Mode == "Excel" || pr.Mode == "Word" || pr.Mode == "PDF")
                    {
                        // A count of 0 stays 0 here; only counts above one are reduced to one.
                        if (num > 1)
                            num = 1;
                    }

                    // The dialog is offered only in Print and PrnAfterSave modes, so in any other
                    // mode a @@ChooseCopies query keeps the computed count.
                    if (pr.Mode != "Print" && pr.Mode != "PrnAfterSave")
                        getInitCopies = false;

                    //if dialog for nr of copies has to been shown.
                    if (getInitCopies)
                        num = DoNrOfCopyInputForm(num, layoutName);

                    // Language falls back in three steps: the line's U_LangCode, then the
                    // definition's langCode when the line has "" or "0", then the default language
                    // when GetLanguage returns an empty string.
                    string lngCode = reader["U_LangCode"].ToString();
                    if (lngCode == "" || lngCode == "0")
                    {
                        lngCode = pd.langCode;
                    }
                    string lc = PrinterGlobals.GetLanguage(lngCode, ht);
                    if (lc == "")
                    {
                        lc = LayoutHelper.Settings.DefaultLangCode;
                    }

                    string jobOption = reader["U_JobOption"].ToString();
                    if (string.IsNullOrEmpty(jobOption))
                    {
                        jobOption = "0";
                    }

                    // ht must hold a FormType entry, since its paramVal is read without a check.
                    // The free text is resolved through GetData with the same ht, so it can refer
                    // to the parameters set above.
                    PrintOrder ord = new PrintOrder(reader["Code"].ToString(), reader["LineId"].ToString(), reader["U_LayoutId"].ToString(), reader["LayoutName"].ToString(), num, Globals.GetData(reader["U_FreeText1"].ToString(), ht), reader["U_EFileName"].ToString(), lc, ((FormParam) ht["FormType"]).paramVal, lngCode, jobOption);
                    this.printOrders.Add(ord);
                }
            }
        }
    }

    /// <summary>
    /// Shows the copies form and blocks until the user answers. A helper STA thread polls ResCopies
    /// every 200 ms while it is -1, and Join keeps the caller waiting until it changes. Returns the
    /// form's result, or the initial count unchanged if anything throws.
    /// </summary>
    private int DoNrOfCopyInputForm(int initalValue, string labelText)
    {
        int resValue = initalValue;
        try
        {
            frmNrOfCopy copyFrm = new frmNrOfCopy(initalValue, labelText);
            copyFrm.LoadToSap();
            System.Threading.ThreadStart ts = delegate()
            {
                while (copyFrm.ResCopies == -1)
                {
                    System.Threading.Thread.Sleep(200);
                }
            };
            System.Threading.Thread formThread = new System.Threading.Thread(ts);
            formThread.SetApartmentState(System.Threading.ApartmentState.STA);
            formThread.Start();
            formThread.Join();
            resValue = copyFrm.ResCopies;
            copyFrm.Close();
            return resValue;
        }
        catch (Exception)
        {
        }
        return resValue;
    }
}
