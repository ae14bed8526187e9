/*
 * Handles incoming print requests: builds a SQL filter over U_FreeText1, and dispatches a
 * PrintdefResolver either to the print definition form or to the worker queue, depending on its
 * mode.
 */
namespace rensaFen
{
    using SAPbobsCOM;
    using System;
    using System.Collections;
    using System.Data;

    public class PrintHandling
    {
        public static volatile bool printjobSemaphore = false;

        /// <summary>
        /// Turns a ';'-separated list into OR-joined LIKE conditions that match a value as a whole
        /// ';'-delimited entry of U_FreeText1. The value X yields ';' + ISNULL(U_FreeText1,'') +
        /// ';' LIKE '%;X;%', which matches "W;X" but not "WX". Single quotes in values are doubled,
        /// HANA gets || and IFNULL, and the trailing "OR " is cut off.
        /// </summary>
        public static string GetFreeTextSQL(string freeText)
        {
            if (!freeText.StartsWith(";"))
            {
                freeText = ";" + freeText;
            }
            if (!freeText.EndsWith(";"))
            {
                freeText = freeText + ";";
            }
            string[] strArray = freeText.Split(new char[] { ';' });
            string str = " ';' + ISNULL(U_FreeText1,'') + ';' LIKE '%;@Val;%' OR ";
            if (SwissAddonFramework.Global.DbType == SwissAddonFramework.Global.DATABASE.HANA)
            {
                str = " ';' || IFNULL(\"U_FreeText1\",'') || ';' LIKE '%;@Val;%' OR ";
            }
            string str2 = "";
            for (int i = 0; i < (strArray.Length - 1); i++)
            {
                str2 = str2 + str.Replace("@Val", strArray[i].Replace("'", "''"));
            }
            return str2.Substring(0, str2.Length - 3);
        }

        /// <summary>
        /// Abort does nothing. Design opens the print definition form, resolved with the first
        /// parameter set if there is one. Every other mode goes on the worker queue and, unless
        /// ShowStatus is "X", shows a status message that adds the queue length when more than one
        /// job is waiting.
        /// </summary>
        public static void PrintHandler(PrintdefResolver pr)
        {
            LayoutHelper.LD.LoadLD(SwissAddonFramework.Utils.SQL.ConnectionString);
            Globals.prnMode = "";
            if (pr.Mode != "Abort")
            {
                Globals.B1ReportDataXML = "";
                string mode = pr.Mode;
                if (mode == "Design")
                {
                    LinkFields.cardCode = "";
                    LinkFields.formType = "";
                    Globals.prnMode = "Design";
                    Globals.defPr = pr;
                    PrintDef printDefs;
                    if (pr.paramList.Count > 0)
                    {
                        printDefs = PrintDef.GetPrintDefs(pr, (Hashtable) pr.paramList[0]);
                    }
                    else
                    {
                        printDefs = PrintDef.GetPrintDefs(pr, null);
                    }
                    if (printDefs != null)
                    {
                        Globals.OpenPrnDefForm(printDefs.code);
                    }
                }
                else
                {
                    WorkerQueue.GetQueue().Enqueue(pr);
                    if (Config.ShowStatus != "X")
                    {
                        SwissAddonFramework.Messaging.StatusBar.WriteWarning(SwissAddonFramework.Language.LanguageManager.T("TALLANIX", pr.Mode.Replace("Preview", "GeneratePreview")) + ((WorkerQueue.GetQueue().GetQueueCount() > 1) ? (" " + SwissAddonFramework.Language.LanguageManager.T("TALLANIX", "JobQueue").Replace("@@Count", WorkerQueue.GetQueue().GetQueueCount().ToString())) : ""), SwissAddonFramework.Messaging.StatusBar.MessageTime.Long);
                    }
                }
            }
        }
    }
}
