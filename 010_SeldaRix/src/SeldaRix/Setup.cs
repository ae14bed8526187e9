/*
 * Sets up and tears down the add-on: menus, user-defined fields on ORDR, translation resources and
 * queries. Booking wizard parts run only when that module is licensed.
 */
using SeldaRix.View;
using DraviRo.Logic;
using IxbeRel.Logic;
using SAPbobsCOM;
using SwissAddonFramework.Language;
using SwissAddonFramework.Utils;
using System;
using System.IO;

namespace SeldaRix
{
    public class Setup
    {
        /// <summary>
        /// Menus are built only on non-HANA databases; each menu is removed before it is
        /// initialized, so a repeated call starts from no menu.
        /// </summary>
        public static void CreateMenu()
        {
            if (SwissAddonFramework.Global.DbType != SwissAddonFramework.Global.DATABASE.HANA)
            {
                MenuView.Instance.RemoveMenu();
                MenuView.Instance.InitializeMenu();

                if (LicenceManager.IsModuleLicenced(LicenceManager.ModuleGUID.BookingWizard))
                {
                    DraviRo.View.MenuView.Instance.RemoveMenu();
                    DraviRo.View.MenuView.Instance.InitializeMenu();
                }
            }
        }

        /// <summary>
        /// Adds the from and to date fields on ORDR; the existence checks let this run again
        /// without adding duplicates.
        /// </summary>
        public static void PreInstall()
        {
            if (!UDF.Exists("ORDR", "RENROLOR_BW_FromDate"))
            {
                UDF udf = new UDF()
                {
                    TableName = "ORDR",
                    Alias = "RENROLOR_BW_FromDate",
                    Description = "Date from",
                    FieldType = BoFieldTypes.db_Date
                };
                udf.Add();
            }
            if (!UDF.Exists("ORDR", "RENROLOR_BW_ToDate"))
            {
                UDF udf = new UDF()
                {
                    TableName = "ORDR",
                    Alias = "RENROLOR_BW_ToDate",
                    Description = "Date to",
                    FieldType = BoFieldTypes.db_Date
                };
                udf.Add();
            }
        }
        /// <summary>
        /// Loads Translations.xml from the module XML folder and throws if it is missing. With a
        /// booking wizard licence, it also loads BookingWizardTranslations.xml the same way. It
        /// then adds the query category before the sample queries.
        /// </summary>
        public static void Install()
        {

            string xmlTranslationPath = Path.Combine(Global.Module.XmlPath, "Translations.xml");
            if (!File.Exists(xmlTranslationPath)) throw new Exception(string.Format("Translation resource file not found: {0}", xmlTranslationPath));
            LanguageManager.AddLanguageResourceFromFile(xmlTranslationPath);

            if (LicenceManager.IsModuleLicenced(LicenceManager.ModuleGUID.BookingWizard))
            {
                string xmlBWTranslationPath = Path.Combine(Global.Module.XmlPath, "BookingWizardTranslations.xml");
                if (!File.Exists(xmlBWTranslationPath)) throw new Exception(string.Format("Translation resource file not found: {0}", xmlBWTranslationPath));
                LanguageManager.AddLanguageResourceFromFile(xmlBWTranslationPath);
                DraviRo.Logic.UserQueries.AddQueryCategory();
                SampleQueries.AddSampleQueries();
            }
        }

        /// <summary>
        /// Removes both menus regardless of licence or database type.
        /// </summary>
        public static void Terminate()
        {
            MenuView.Instance.RemoveMenu();
            DraviRo.View.MenuView.Instance.RemoveMenu();
        }
    }
}
