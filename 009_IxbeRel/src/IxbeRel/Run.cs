/*
 * At startup, finds non-template layouts that use older data sources, lists them to the user and,
 * if they choose export and remove, writes them to a timestamped XML backup. Each layout is
 * deleted only after that backup file exists. Nothing changes when no such layout is found or the
 * user picks the reminder button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using IxbeRel.Logic;
using TALLANIX.View;
using SAPbobsCOM;
using TALLANIX;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Utils;

namespace IxbeRel
{
    internal class Run
    {
        #region Last Call At Application Startup
        /// <summary>
        /// Both parameters are passed by value, so the assignments below only steer this call and
        /// never reach the caller.
        /// </summary>
        public static void checkOldLayouts(bool hasOldReports, bool delLayouts)
        {
            // Check reports
            string sQuery = Hana.ConvertSqlQuery2HanaQuery(@"SELECT [Code], [Name] FROM [@TALLANIX_LAYOUT] WHERE (LEFT([Code],3) <> 'T00' OR [U_IsTemplate] <> 'Y') AND [U_UseDataId] IN('Balance','ProfitAndLoss','AccountMovements2','AccountMovements','JournalEntry','BPAccountMovements','Budget')");
            string sLayouts = "";
            // Keyed by "Layout" plus the code and sorted by that key; Add throws on a repeated
            // key.
            SortedList sOldLayoutActions = new SortedList();
            using (DbDataReader dbReader = B1Connector.GetB1Connector().ExecuteReader(sQuery))
            {
                while (dbReader.Read())
                {
                    hasOldReports = true;

                    string sCode = dbReader["Code"].ToString();
                    ActionContainer cont = new ActionContainer("Layout", sCode, "");
                    cont.ObjectNewCode = sCode;
                    sOldLayoutActions.Add("Layout" + sCode, cont);

                    // Name
                    string sName = dbReader["Name"].ToString();

                    sLayouts += "\nCode : "+sCode +" Name : "+ sName;
                }
            }

            // The dialog overwrites delLayouts: Button1 (export and remove) gives true, and the
            // reminder button gives false, leaving every layout untouched.
            if (hasOldReports)
            {
                string msgTxt = LanguageManager.T("CSA", "Datasource Update")+":\n";
                msgTxt += LanguageManager.T("CSA", "The Following Layouts will be exported and removed") + ":";
                msgTxt += sLayouts;
		                  msgTxt += "\n" + LanguageManager.T("CSA", "You can find further instructions in the changelog");
                delLayouts = MessageBox.Show(msgTxt
                                            , LanguageManager.T("CSA", "Export and Remove")
                                            , LanguageManager.T("CSA", "Remind me again")
                                                        , MessageBox.Buttons.Button1) == MessageBox.Buttons.Button1;
            }

            if (hasOldReports && delLayouts)
            {
                try
                {
                    DateTime dtNow = DateTime.Now;
                    // The name carries month, day, hour, minute and second but no year; on 3 March
                    // at 14:05:09 it ends accounting20datasourceupdate_0303140509.xml.
                    string sExportFile = rensaFen.Globals.TempFolder + @"\backups\accounting20datasourceupdate_" + dtNow.Month.ToString("00") + dtNow.Day.ToString("00") + dtNow.Hour.ToString("00") + dtNow.Minute.ToString("00") + dtNow.Second.ToString("00") + ".xml";
                    // Export Layouts
                    LayoutManagement oLayout = new LayoutManagement(sOldLayoutActions, null, null, sExportFile, true);
                    // Layouts are deleted only once the export file exists; the constructor above
                    // is relied on to write it, and a missing file raises the exception caught
                    // below.
                    if (File.Exists(sExportFile))
                    {
                        foreach (ActionContainer cont in sOldLayoutActions.Values)
                        {
                            rensaFen.Globals.DeleteLayout(cont.ObjectCode);
                        }
                    }
                    else
                        throw new Exception("Exportfile not generated...");

                }
                catch (Exception ex)
                {
                    // Any failure, including one partway through deleting, ends in this message;
                    // layouts already deleted stay deleted.
                    MessageBox.Show("zenterel accounting: Error Export and Clean up : " + ex.Message,
                                 "Ok");
                }
            }
        }
        #endregion Last Call At Application Startup
    }
}
