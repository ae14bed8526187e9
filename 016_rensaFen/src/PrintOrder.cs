/*
 * Loads the printer settings for one layout when a print order is created. A configured SQL
 * template has its placeholders filled, is optionally logged, and each row it returns becomes a
 * MyPrinterSetting. The order's other fields only keep the values passed in. They are assigned
 * after the query has run, so a failing query throws from the constructor before they are set.
 */
using System;
using LayoutHelper;
using LayoutHelper.ReportEvent;
using rensaFen;
using System.Collections;
using System.Windows.Forms;
using LayoutHelper.ReportEvent.Definitions;
using SwissAddonFramework.UI.Dialogs;
using TALLANIX.Logic;

public class PrintOrder
{
    public string code;
    public string lineid;
    public string layoutId;
    public string layoutName;
    public int copy;
    public string freeText;
    public string eFileName;
    public string langCode = "";
    public System.Collections.ArrayList myPrinterSettings;
    public string langID;
    public string PrintJobOption = "0";

    public PrintOrder(string code, string lineid, string layoutId, string layoutName, int copy,
        string freeText1, string eFileName, string langCode, string formType, string langID, string printJobOption) {
        this.code = code;
        this.lineid = lineid;
        this.layoutId = layoutId;
        string sql = "";
        sql = Config.PrintSQL;
        // Each "@@" placeholder in Config.PrintSQL is replaced as plain text; every value except
        // FreeText goes through EscapeSql, while FreeText is turned into SQL by
        // PrintHandling.GetFreeTextSQL.
        sql = sql.Replace("@@LayoutCode", GenerateLayout.EscapeSql(layoutId));
        sql = sql.Replace("@@UserId", GenerateLayout.EscapeSql(rensaFen.Globals.UserCode));
        sql = sql.Replace("@@FormType", GenerateLayout.EscapeSql(formType));
        sql = sql.Replace("@@FreeText", rensaFen.PrintHandling.GetFreeTextSQL(freeText1));
        sql = sql.Replace("@@LangCode", GenerateLayout.EscapeSql(langCode));
		
        // With query logging on, the final SQL is written under a marker comment and flushed at
        // once, so the log holds it even if the query then fails.
        if (Config.LogQuery) {
            Globals.queryLogWriter.WriteLine("/* Printerquery */");
            Globals.queryLogWriter.WriteLine(sql);
            Globals.queryLogWriter.Flush();
        }

        using (System.Data.Common.DbDataReader rs2 = QueryUtils.ExecuteQueries(sql, false)) {
            // Settings are kept in row order; a query with no rows leaves an empty list rather
            // than null.
            myPrinterSettings = new System.Collections.ArrayList();
            while (rs2.Read()) {
                // Columns are taken as strings, and only U_ChoosePrn becomes a flag, true just for
                // "Y".
                MyPrinterSetting myPrinterSetting = new MyPrinterSetting(
                    rs2["U_UserId"].ToString(),
                    rs2["U_Page"].ToString(),
                    rs2["U_Copy"].ToString(),
                    rs2["U_Printer"].ToString(),
                    rs2["U_PaperSrc"].ToString(),
                    rs2["U_ChoosePrn"].ToString() == "Y",
                    rs2["U_BackLay"].ToString(),
                    rs2["U_Duplex"].ToString());

                myPrinterSettings.Add(myPrinterSetting);
            }
        }
        this.layoutName = layoutName;
        this.copy = copy;
        this.freeText = freeText1;
        this.eFileName = eFileName;
        this.langCode = langCode;
        this.langID = langID;
        this.PrintJobOption = printJobOption;
    }
}

/// <summary>
/// Holds one row of printer settings, with every column kept as the string read from the query.
/// </summary>
public class MyPrinterSetting
{
    public string userId;
    public string page;
    public string copy;
    public string printer;
    public string papersource;
    public string backLay;
    public string duplex;

    public MyPrinterSetting(string userId, string page, string copy, string printer,
        string papersource, bool choose, string backLay, string duplex)
	{
        this.userId = userId;
        this.page = page;
        this.copy = copy;
        this.printer = printer;

        // When the user picks the printer, a marker and the paper source are appended to the name,
        // e.g. "HP1" with source "2" becomes "HP1TALLANIX_Choose2". papersource is also kept on
        // its own.
        if (choose) {
            this.printer = this.printer + "TALLANIX_Choose" + papersource;
        }

        this.papersource = papersource;
        this.backLay = backLay;
        this.duplex = duplex;
	}
}
