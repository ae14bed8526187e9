using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The subscriptions' 30-second checker from the module's start (ModuleTry.exe rensaFen.RensaFen): closing the
    /// subscription form registers the active subscriptions; each check locks over the add-on's own ODBC connection,
    /// runs the subscriptions that are due and records their run.
    /// </summary>
    [Collection("company")]
    public class SubscriptionCheckerTests
    {
        public SubscriptionCheckerTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
        }

        private static B1Connector B1 { get { return B1Connector.GetB1Connector(); } }

        private static string Scalar(string sql)
        {
            return Convert.ToString(B1.ExecuteScalar(sql));
        }

        /// <summary>Opens and closes the subscription form, then leaves the client running until the checker's run is recorded.</summary>
        private static string RunChecker(Func<bool> recorded)
        {
            string folder = CompanyDatabase.CopyAddonFolderWithDesignerFiles();
            try
            {
                int exitCode;
                return CompanyDatabase.RunZenterel(folder, "--try rensaFen.RensaFen \"" + CompanyDatabase.ConnectionString + "\"", delegate(TextWriter user, Func<string> output)
                {
                    user.WriteLine("menu TALLANIX_SUB");
                    for (int i = 0; i < 600 && !output().Contains("type=TALLANIX_SUBSCR2"); i++)
                        Thread.Sleep(100);
                    user.WriteLine("close TALLANIX_SUBSCR2");
                    // the first check comes within the checker's 30 seconds
                    for (int i = 0; i < 120 && !recorded(); i++)
                        Thread.Sleep(1000);
                    user.WriteLine("quit");
                }, out exitCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>An active subscription as the subscription form saves it: its last run, then the given columns' values.</summary>
        private static void Subscription(string code, string interval, string columns, string values)
        {
            B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = '" + code + "'");
            B1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_SUBSCR2\" (\"Code\", \"Name\", \"U_NameId\", \"U_Active\", \"U_T_Interval\", \"U_Query\", \"U_M_ColDocType\", \"CreateDate\", \"CreateTime\", \"U_T_ExeEndD\""
                + columns + ") VALUES ('" + code + "', '" + code + "', 'TSTSUBPDF', 'Y', '" + interval + "', 'SELECT T0.[DocEntry] FROM [OINV] T0', 'TSTSUBSCR (Test)', CURRENT_DATE, 0, " + values + ")");
        }

        [Fact]
        public void CheckerRunsTheDueSubscriptionsJobsAndRecordsTheirRuns()
        {
            DesignerTests.Install();
            DesignerTests.Definitions();
            string folder = Path.Combine(Path.GetTempPath(), "sub_" + Guid.NewGuid().ToString("N"));
            // The subscription's own print definition (a copy of the template: type SB, the subscription's name id) with
            // the invoice layout, one copy per row of the subscription's query.
            B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'TSTSUBS'");
            B1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_Category\") VALUES ('TSTSUBS', 'Subscriptions', 'TSTSUBSCR', 'DOC')");
            B1.ExecuteNonQuery("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9393");
            B1.ExecuteNonQuery("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QCategory\", \"QName\", \"QString\") VALUES (9393, 1, 'TALLANIX_1', 'SELECT 1 FROM DUMMY')");
            B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTSBPD'");
            B1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_NameId\", \"U_DefType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\", \"U_PrnPDF\", \"U_OpenExp\", \"U_ExpPath\") "
                + "VALUES ('TSTSBPD', 'Invoices', 'TSTSUBS', 'TSTSUBPDF', 'SB', '0', '0', 'Y', 'Y', 'N', '" + folder.Replace('/', '\\') + "')");
            B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTSBPD'");
            B1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountMSQL\") VALUES ('TSTSBPD', 1, 'TSTINV', 9393)");
            Subscription("TSTCHK", "S", ", \"U_A_Export\", \"U_T_Seconds\"", "NULL, 'Y', 3600");
            // The due-time rule of the schedules: weekly on the chosen weekdays every n weeks, at most once a day; monthly on
            // day d every n months. Subscriptions with no action only count their runs.
            string today = ", \"U_T_" + DateTime.Today.DayOfWeek + "\", \"U_T_Weeks\"";
            string month = ", \"U_T_Day\", \"U_T_Month\"";
            Subscription("TSTW1", "W", today, "CURRENT_TIMESTAMP - INTERVAL '7 days', 'Y', 1");
            Subscription("TSTW2", "W", today, "CURRENT_TIMESTAMP - INTERVAL '2 hours', 'Y', 1");
            Subscription("TSTW3", "W", today, "CURRENT_TIMESTAMP - INTERVAL '7 days', 'Y', 2");
            Subscription("TSTM1", "M", month, "CURRENT_TIMESTAMP - INTERVAL '1 month', " + DateTime.Today.Day + ", 1");
            Subscription("TSTM2", "M", month, "CURRENT_TIMESTAMP - INTERVAL '1 month', " + (DateTime.Today.Day % 28 + 1) + ", 1");
            try
            {
                RunChecker(() => Scalar("SELECT COUNT(*) FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" IN ('TSTCHK', 'TSTW1', 'TSTM1') AND \"U_NrOfRuns\" = 1") == "3"
                    && Directory.Exists(folder) && Directory.GetFiles(folder, "Invoice*.pdf").Length > 0);

                // The first check found it due (never run; then every hour), exported the invoice of the query's one row as PDF into the print
                // definition's folder and recorded the run.
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "Invoice*.pdf") : new string[0];
                Assert.Single(files);
                Assert.StartsWith("%PDF", File.ReadAllText(files[0]));
                Assert.Equal("1", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTCHK'"));
                Assert.Equal("1", Scalar("SELECT COUNT(*) FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTCHK' AND \"U_T_ExeEndD\" > CURRENT_TIMESTAMP - INTERVAL '2 minutes'"));
                // due: this weekday, a week after the last run; this day of the month, a month after the last run
                Assert.Equal("1", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTW1'"));
                Assert.Equal("1", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTM1'"));
                // not due: already run today; every second week only; another day of the month
                Assert.Equal("0", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTW2'"));
                Assert.Equal("0", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTW3'"));
                Assert.Equal("0", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTM2'"));
            }
            finally
            {
                B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" IN ('TSTCHK', 'TSTW1', 'TSTW2', 'TSTW3', 'TSTM1', 'TSTM2')");
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CheckerRunsOnlyTheSubscriptionsOfTheUsersNamedInThem()
        {
            DesignerTests.Install();
            // the user of the module try is manager; "submanager" only ends with that code
            Subscription("TSTUSR1", "S", ", \"U_T_User\"", "NULL, 'b1user;manager'");
            Subscription("TSTUSR2", "S", ", \"U_T_User\"", "NULL, 'b1user;submanager'");
            try
            {
                // a few seconds more after the run is recorded, for the rest of that check
                int polls = 0;
                RunChecker(() => Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTUSR1'") == "1" && ++polls > 3);

                Assert.Equal("1", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTUSR1'"));
                Assert.Equal("0", Scalar("SELECT \"U_NrOfRuns\" FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" = 'TSTUSR2'"));
            }
            finally
            {
                B1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_SUBSCR2\" WHERE \"Code\" IN ('TSTUSR1', 'TSTUSR2')");
            }
        }
    }
}
