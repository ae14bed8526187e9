/*
 * Holds static settings and a layout-print query, plus a simple record type and a Windows
 * key-state helper. The PrintSQL property picks between two versions of that query by database
 * type. The query returns layout-print rows that either match a given user, form type, free-text
 * condition and language or leave those columns empty, ranked so the most specific row comes
 * first. The @@ tokens in the query text must be replaced before it can run. The static fields
 * start at the defaults shown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SwissAddonFramework;

namespace rensaFen
{
    /// <summary>
    /// Bundles four strings that are filled only through the constructor; each field starts as an
    /// empty string rather than null.
    /// </summary>
    public class AfterSaveObject
    {
        public string PrintDef = "";
        public string FormType = "";
        public string DBTable = "";
        public string ObjectId = "";
        public AfterSaveObject(string printDef, string formType, string dbTable, string objectId)
        {
            this.PrintDef = printDef;
            this.FormType = formType;
            this.DBTable = dbTable;
            this.ObjectId = objectId;
        }
    }

    public class Config
    {

        public static bool prwSize = true;
        public static string prwWnd = "1";
        public static bool LogQuery = false;
        public static bool SoftScale = false;
        public static bool setFlagP = false;
        public static bool setFlagE = false;

        public static bool setFlagF = false;
        public static bool setFPDF = false;
        public static bool allowInUpdate = false;
        public static bool allowAutoMetaUpdate =false;
        public static bool emailBodyAutoNewLine = false;
        
        public static bool WaitForEndPrint = false;
        public static bool UseFreeLike = false;
        public static bool UseSimpleJobNames = false;
        public static string ShowStatus = "N";
        public static bool ReplaceDraftFormType = false;
        public static bool MatrixParamFromPane = false;
        public static bool forceDefaultPrinter = false;

        public static bool selectGridAutoSelect = false;
        public static int selectGridX = 100;
        public static int selectGridY = 100;
        public static int selectGridStepX = 20;
        public static int selectGridStepY = 20;
        public static int selectGridWidth = 780;
        public static int selectGridHeight = 463;

        public static string smtpSrv = "";
        public static string smtpPort = "";
        public static string smtpUser = "";
        public static string smtpPass = "";
        public static bool smtpSSL = false;
        public static string smtpNtfy = "0";
        public static string mailMode = "0";
        public static int bbTimer = 0;

        

        /// <summary>
        /// Only Global.DbType equal to HANA yields the HANA text; every other database type gets
        /// the ISNULL/#tmp1 variant.
        /// </summary>
        public static string PrintSQL
        {
            get
            {
                if (Global.DbType != Global.DATABASE.HANA)
                    return printSQL;
                else
                    return printSQLHANA;
            }
        }
        public static string printSQL = @"SELECT ISNULL(U_UserId,'') AS U_UserId,U_Copy,U_Page,T1.U_FormType,U_LangCode, U_FreeText1, U_Printer, U_PaperSrc,U_ChoosePrn, T0.U_BackLay,T0.U_Duplex 

        , CASE WHEN ISNULL(U_UserId ,'') <> '' THEN 1024 ELSE 0 END 
        + CASE WHEN ISNULL(T1.U_FormType,'') <> '' THEN 512 ELSE 0 END
        + CASE WHEN ISNULL(U_FreeText1,'') <> '' THEN 256 ELSE 0 END 
		+ CASE WHEN ISNULL(U_LangCode,'') <> '' THEN 128 ELSE 0 END
        + CASE WHEN U_Copy IS NOT NULL THEN 64 ELSE 0 END
        + CASE WHEN U_Page = 1 THEN 32 ELSE CASE WHEN U_Page = 0 THEN  8 ELSE 16 END END AS Sort

INTO #tmp1
FROM [@TALLANIX_LAYOUTPRINT] T0 LEFT OUTER JOIN [@TALLANIX_FORMTYPE] T1 ON T0.U_FormType=T1.Code WHERE T0.Code = '@@LayoutCode' AND (U_UserId ='@@UserId'  OR ISNULL(U_UserId,'') = '')  AND (T1.U_FormType ='@@FormType'  OR ISNULL(T1.U_FormType,'') ='') AND (@@FreeText) AND (T0.U_LangCode = '@@LangCode'  OR ISNULL(T0.U_LangCode,'') = '') 
SELECT * FROM #tmp1 ORDER BY Sort DESC";




/// <summary>
/// Same weighting as printSQL, cast to INTEGER, but it builds a local temporary table and then
/// selects from it as a second statement. Here an empty language is tested as 0 rather than as an
/// empty string.
/// </summary>
private static string printSQLHANA = @"
CREATE LOCAL TEMPORARY  TABLE ""#tmp1"" AS (
SELECT IFNULL(""U_UserId"",'') AS ""U_UserId"",""U_Copy"",""U_Page"",T1.""U_FormType"",""U_LangCode"", ""U_FreeText1"", ""U_Printer"", ""U_PaperSrc"",""U_ChoosePrn"", T0.""U_BackLay"",T0.""U_Duplex"" 

        , CAST(CASE WHEN IFNULL(""U_UserId"" ,'') <> '' THEN 1024 ELSE 0 END 
        + CASE WHEN IFNULL(T1.""U_FormType"",'') <> '' THEN 512 ELSE 0 END
        + CASE WHEN IFNULL(""U_FreeText1"",'') <> '' THEN 256 ELSE 0 END 
		+ CASE WHEN IFNULL(""U_LangCode"",0) <> 0 THEN 128 ELSE 0 END
        + CASE WHEN ""U_Copy"" IS NOT NULL THEN 64 ELSE 0 END
        + CASE WHEN ""U_Page"" = 1 THEN 32 ELSE CASE WHEN ""U_Page"" = 0 THEN  8 ELSE 16 END END AS INTEGER) AS ""Sort""


FROM ""@TALLANIX_LAYOUTPRINT"" T0 LEFT OUTER JOIN ""@TALLANIX_FORMTYPE"" T1 ON T0.""U_FormType""=T1.""Code"" WHERE T0.""Code"" = '@@LayoutCode' AND (""U_UserId"" ='@@UserId'  OR IFNULL(""U_UserId"",'') = '')  AND (T1.""U_FormType"" ='@@FormType'  OR IFNULL(T1.""U_FormType"",'') ='') AND (@@FreeText) AND (T0.""U_LangCode"" = '@@LangCode'  OR IFNULL(T0.""U_LangCode"",0) = 0) 
) /**/; 
SELECT * FROM ""#tmp1"" ORDER BY ""Sort"" DESC";

    public static bool SetMargin = true;
    }

   
    public class KeyHandler
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern short GetKeyState(ushort virtualKeyCode);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr GetAsyncKeyState(IntPtr vKey);

        /// <summary>
        /// GetAsyncKeyState sets bit 0x8000 while the key is held down, so the method returns true
        /// only when that bit is set at the time of the call.
        /// </summary>
        public static bool CheckKeyDown(Keys vKey)
        {
            bool result = !(0 == ((long)GetAsyncKeyState((IntPtr)(long)(int)vKey) & 0x8000));
            return result;
        }

    }
}
