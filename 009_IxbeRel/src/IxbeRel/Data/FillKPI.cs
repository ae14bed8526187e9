/*
 * Adds missing KPI definitions and their threshold lines: one per service-call priority (L, M, H)
 * and one revenue budget per item group. Each new header gets the next free KPIEntry number. That
 * number is computed once from the current maximum and advanced only when a header is actually
 * saved, so new entries stay consecutive. Existing KPIs are found by linked object, field and
 * value, so running this again adds nothing that is already present.
 */
using System;
using SwissAddonFramework.Utils;
using SwissAddonFramework.Messaging;
using SwissAddonFramework;

namespace IxbeRel.Data
{
    internal sealed class FillKPI
    {
        public static void FillKPITables()
        {
            var ActualKPIEntry = 0;
            // ISNULL turns an empty table into 0, so the first entry becomes 1. If the highest
            // stored entry is 7, numbering continues at 8.
            var query = Hana.ConvertSqlQuery2HanaQuery("SELECT ISNULL(MAX([U_KPIEntry]), 0) AS [maxKPIEntry] FROM [@COR_OKPI]");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                // The aggregate returns one row, so the loop body runs once.
                while (dbReader.Read())
                {
                    ActualKPIEntry = Convert.ToInt32(dbReader["maxKPIEntry"]) + 1;
                }
            }

            /************************************************
            * Service Calls: Processing time for priorities
            * 
            * ************************************************/

            query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_KPIEntry] FROM [@COR_OKPI] WHERE [U_LinkedObj] = 'OSCL' AND [U_LinkedField] = 'Priority' AND [U_LinkedFieldValue] = 'L'");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                // Runs only when no KPI is linked to low priority yet. The same entry number is
                // then used for the header and for both of its lines.
                if (dbReader.HasRows == false)
                {

                    DTOOKPI dto = new DTOOKPI();
                    dto.KPIEntry = ActualKPIEntry.ToString();
                    dto.Category = "SRV";
                    dto.Description = "Call Processing time for Low Service Calls";

                    dto.LinkedObj = "OSCL";
                    dto.LinkedField = "Priority";
                    dto.LinkedFieldValue = "L";

                    dto.Save();

                    // thresholds
                    DTOKPI1 dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "1";
                    dto1.Description = "Expected Call Processing time for Low Service Calls";
                    dto1.ValueNumeric = "10";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    // thresholds
                    dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "2";
                    dto1.Description = "Maximal Call Processing time for Low Service Calls";
                    dto1.ValueNumeric = "30";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    // Advanced only after a save. For example, with entry 8 free and the low KPI
                    // already present, the medium KPI takes 8, not 9.
                    ActualKPIEntry++;

                }
            }

            query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_KPIEntry] FROM [@COR_OKPI] WHERE [U_LinkedObj] = 'OSCL' AND [U_LinkedField] = 'Priority' AND [U_LinkedFieldValue] = 'M'");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (dbReader.HasRows == false)
                {

                    DTOOKPI dto = new DTOOKPI();
                    dto.KPIEntry = ActualKPIEntry.ToString();
                    dto.Category = "SRV";
                    dto.Description = "Call Processing time for Medium Service Calls";

                    dto.LinkedObj = "OSCL";
                    dto.LinkedField = "Priority";
                    dto.LinkedFieldValue = "M";

                    dto.Save();

                    // thresholds
                    DTOKPI1 dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "1";
                    dto1.Description = "Expected Call Processing time for Medium Service Calls";
                    dto1.ValueNumeric = "5";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    // thresholds
                    dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "2";
                    dto1.Description = "Maximal Call Processing time for Medium Service Calls";
                    dto1.ValueNumeric = "10";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    ActualKPIEntry++;
                }
            }

            query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_KPIEntry] FROM [@COR_OKPI] WHERE [U_LinkedObj] = 'OSCL' AND [U_LinkedField] = 'Priority' AND [U_LinkedFieldValue] = 'H'");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                if (dbReader.HasRows == false)
                {

                    DTOOKPI dto = new DTOOKPI();
                    dto.KPIEntry = ActualKPIEntry.ToString();
                    dto.Category = "SRV";
                    dto.Description = "Call Processing time for High Service Calls";

                    dto.LinkedObj = "OSCL";
                    dto.LinkedField = "Priority";
                    dto.LinkedFieldValue = "H";

                    dto.Save();

                    // thresholds
                    DTOKPI1 dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "1";
                    dto1.Description = "Expected Call Processing time for High Service Calls";
                    dto1.ValueNumeric = "2";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    // thresholds
                    dto1 = new DTOKPI1();
                    dto1.KPIEntry = ActualKPIEntry.ToString();
                    dto1.LineNum = "2";
                    dto1.Description = "Maximal Call Processing time for High Service Calls";
                    dto1.ValueNumeric = "5";
                    dto1.Unit = "days";
                    dto1.ValidFrom = "2000-01-01";
                    dto1.ValidTo = "2050-12-31";
                    dto1.Save();

                    ActualKPIEntry++;
                }
            }

            /************************************************
            * Item Groups: Revenue Budget For Item Group
            * ************************************************/
            query = Hana.ConvertSqlQuery2HanaQuery("Select [ItmsGrpCod] FROM [OITB]");
            using (var dbReader = B1Connector.GetB1Connector().ExecuteReader(query))
            {
                while (dbReader.Read())
                {
                    var ItmsGrpCod = dbReader["ItmsGrpCod"].ToString();
                    // Quotes in the group code are doubled so the code can sit inside the SQL
                    // string literal.
                    query = Hana.ConvertSqlQuery2HanaQuery("SELECT [U_KPIEntry] FROM [@COR_OKPI] WHERE [U_LinkedObj] = 'OITB' AND [U_LinkedField] = 'ItmsGrpCod' AND [U_LinkedFieldValue] = '" + ItmsGrpCod.Replace("'", "''") + "'");
                    using (var dbReaderInner = B1Connector.GetB1Connector().ExecuteReader(query))
                    {
                        // Each item group without a KPI gets a SAR header and a single threshold
                        // line of 50000 in unit LC, valid over the same fixed date range as the
                        // service KPIs.
                        if (dbReaderInner.HasRows == false)
                        {
                            DTOOKPI dto = new DTOOKPI();
                            dto.KPIEntry = ActualKPIEntry.ToString();
                            dto.Category = "SAR";
                            dto.Description = "Revenue Budget for Item Group " + ItmsGrpCod;

                            dto.LinkedObj = "OITB";
                            dto.LinkedField = "ItmsGrpCod";
                            dto.LinkedFieldValue = ItmsGrpCod;

                            dto.Save();

                            // thresholds
                            DTOKPI1 dto1 = new DTOKPI1();
                            dto1.KPIEntry = ActualKPIEntry.ToString();
                            dto1.LineNum = "1";
                            dto1.Description = "Revenue Budget for Item Group " + ItmsGrpCod;
                            dto1.ValueNumeric = "50000";
                            dto1.Unit = "LC";
                            dto1.ValidFrom = "2000-01-01";
                            dto1.ValidTo = "2050-12-31";
                            dto1.Save();

                            ActualKPIEntry++;
                        }
                    }
                }
      
            }

        }
    }
}
