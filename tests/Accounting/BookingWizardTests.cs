using System;
using DraviRo.Logic;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace AccountingTests
{
    /// <summary>
    /// The booking wizard's postings (010 DraviRo, behind the BookingWizard licence in the module): the rows of a query,
    /// grouped, validated and posted as journal entries or one voucher through the DI stand-in.
    /// </summary>
    [Collection("company")]
    public class BookingWizardTests
    {
        private static object Scalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(sql);
        }

        private static JournalEntryManager TwoGroups()
        {
            JournalEntryManager manager = new JournalEntryManager();
            DateTime date = new DateTime(2026, 3, 31);
            manager.AddRow(0, "A", date, "6000", "", 1200, 0, 0, 0, "", "ADMIN", "Miete März", "BW", "", "", "", null, "", "", "", "", "N", null, null);
            manager.AddRow(1, "A", date, "1020", "", 0, 1200, 0, 0, "", "", "Miete März", "", "", "", "", null, "", "", "", "", "N", null, null);
            manager.AddRow(2, "B", date, "4200", "", 300, 0, 0, 0, "", "", "Umbuchung", "", "", "", "", null, "", "", "", "", "N", null, null);
            manager.AddRow(3, "B", date, "1000", "", 0, 300, 0, 0, "", "", "Umbuchung", "", "", "", "", null, "", "", "", "", "N", null, null);
            return manager;
        }

        [Fact]
        public void BookingWizardPostsTheGroupsAsOneVoucher()
        {
            object before = Scalar("SELECT COALESCE(MAX(\"BatchNum\"), 0) FROM \"OBTD\"");

            Assert.Equal(1, TwoGroups().CreateJournalEntries(true));

            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM \"OBTF\" WHERE \"BatchNum\" = " + before + " + 1"));
            Assert.Equal(4L, Scalar("SELECT COUNT(*) FROM \"BTF1\" WHERE \"BatchNum\" = " + before + " + 1"));
        }

        [Fact]
        public void WizardRunsASavedQueryAndPostsOneJournalEntryPerGroup()
        {
            // The wizard's form file is read from the add-on folder.
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            // The wizard's query category, added by its install.
            UserQueries.AddQueryCategory();
            // A saved query of the wizard's category (written in this company's SQL): two groups of two rows.
            SAPbobsCOM.UserQueries saved = (SAPbobsCOM.UserQueries)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserQueries);
            saved.QueryCategory = UserQueries.GetCategoryId();
            saved.QueryDescription = "Rent split";
            saved.Query = "SELECT 'A' AS \"Group\", '20260331' AS \"Refdate\", '6000' AS \"Account\", 800 AS \"Debit\", 0 AS \"Credit\", 'ADMIN' AS \"ProfitCode\" FROM DUMMY"
                + " UNION ALL SELECT 'A', '20260331', '1020', 0, 800, '' FROM DUMMY"
                + " UNION ALL SELECT 'B', '20260331', '4200', 50, 0, '' FROM DUMMY"
                + " UNION ALL SELECT 'B', '20260331', '1000', 0, 50, '' FROM DUMMY";
            Assert.Equal(0, saved.Add());
            string key = Scalar("SELECT MAX(\"IntrnalKey\") FROM \"OUQR\"").ToString();
            object before = Scalar("SELECT COALESCE(MAX(\"TransId\"), 0) FROM \"OJDT\"");

            new DraviRo.View.WizardForm().Show();
            SAPbouiCOM.StandIn.Dispatch("select", new[] { "RENROLOR_BKW_WIZ", "C_QUERY", key });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "RENROLOR_BKW_WIZ", "B_QUERY" });
            SAPbouiCOM.StandIn.Dispatch("press", new[] { "RENROLOR_BKW_WIZ", "B_CREATEJE" });

            string newEntries = "FROM \"JDT1\" WHERE \"TransId\" > " + before;
            Assert.Equal(2L, Scalar("SELECT COUNT(DISTINCT \"TransId\") " + newEntries));
            Assert.Equal(850m, Scalar("SELECT SUM(\"Debit\") " + newEntries));
            Assert.Equal("ADMIN", Scalar("SELECT \"ProfitCode\" " + newEntries + " AND \"Account\" = '6000'"));
        }

        [Fact]
        public void BookingWizardValidationRejectsMixedRows()
        {
            DateTime date = new DateTime(2026, 3, 31);
            JournalEntryManager bpAndAccount = new JournalEntryManager();
            bpAndAccount.AddRow(0, "A", date, "1100", "C1000", 100, 0, 0, 0, "", "", "", "", "", "", "", null, "", "", "", "", "N", null, null);
            Assert.False(bpAndAccount.ValidateJERows());

            JournalEntryManager debitAndCredit = new JournalEntryManager();
            debitAndCredit.AddRow(0, "A", date, "1000", "", 100, 0, 0, 5, "EUR", "", "", "", "", "", "", null, "", "", "", "", "N", null, null);
            Assert.False(debitAndCredit.ValidateJERows());

            JournalEntryManager stornoWithoutFlag = new JournalEntryManager();
            stornoWithoutFlag.AddRow(0, "A", date, "1000", "", 100, 0, 0, 0, "", "", "", "", "", "", "", null, "", "", "", "", "y", date.AddDays(1), null);
            Assert.False(stornoWithoutFlag.ValidateJERows());

            JournalEntryManager fcWithoutCurrency = new JournalEntryManager();
            fcWithoutCurrency.AddRow(0, "A", date, "1000", "", 0, 0, 50, 0, "", "", "", "", "", "", "", null, "", "", "", "", "N", null, null);
            Assert.False(fcWithoutCurrency.ValidateJERows());
        }
    }
}
