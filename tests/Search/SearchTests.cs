using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarsaTia;
using GarsaTia.Data;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace SearchTests
{
    /// <summary>
    /// The enterprise search (008): its start on the client stand-in, the user's settings and the
    /// API for other add-ons. Its own SQL Server queries (SqlCommand) reach no database here, and
    /// its search objects, whose context menus are WPF menu items, do not load without WPF.
    /// </summary>
    [Collection("company")]
    public class SearchTests
    {
        public SearchTests(CompanyDatabase db)
        {
        }

        [Fact]
        public void ModuleStartCreatesItsTablesAndMenusAndTheMenuOpensTheSearchWindow()
        {
            // The company as before the module's first start: none of its tables.
            Execute("DELETE FROM \"CUFD\" WHERE \"TableID\" LIKE '@COR_SEARCH_%'; DELETE FROM \"OUTB\" WHERE \"TableName\" LIKE 'COR_SEARCH_%'; " +
                    "DROP TABLE IF EXISTS \"@COR_SEARCH_CONF\", \"@COR_SEARCH_USERSE\", \"@COR_SEARCH_USERCS\", \"@COR_SEARCH_USERFS\"");
            int exitCode;
            string output = CompanyDatabase.RunZenterel(CompanyDatabase.AddonFolder,
                "--try GarsaTia.GarsaTia_Main \"" + CompanyDatabase.ConnectionString + "\"", "menu COR_Enterprise_Search2\nforms\nquit\n", out exitCode);

            Assert.Contains("Installing UserFieldSettingsDTO", output);
            Assert.Contains("STATUS SUCCESS: zenterel enterprise search sucessfully installed", output);
            Assert.Equal(1, CountRows("CUFD", "TableID", "@COR_SEARCH_USERFS", "AliasID", "Act"));
            Assert.Contains("MENU ADDED: COR_Enterprise_Search \"zenterel enterprise search\" under 43523", output);
            Assert.Contains("MENU ADDED: COR_Enterprise_Search2 \"zenterel enterprise search\" under 43564", output);
            // Run (no cockpit) opens a search window; the menu entry opens a second one.
            int runWindow = output.IndexOf("type=COR_EntrSearch");
            int clicked = output.IndexOf("MENU CLICKED: COR_Enterprise_Search2");
            Assert.True(runWindow >= 0 && clicked > runWindow, output);
            Assert.Contains("type=COR_EntrSearch", output.Substring(clicked));
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void ConfigurationWhoseReadFailedIsReadAgainOnTheNextCall()
        {
            // The read goes through the SQL Server reader, which a HANA company lacks: it fails at each call.
            Assert.ThrowsAny<Exception>(() => EnterpriseSearchConfigDTO.GetConfigDTO());
            // The next call reads again instead of handing back default settings that were never loaded.
            Assert.ThrowsAny<Exception>(() => EnterpriseSearchConfigDTO.GetConfigDTO());
        }

        [Fact]
        public void SettingsAreKeptPerUserInOneRowEach()
        {
            new UserSettingsDTO().DAO.CreateTable();
            new UserCategorySettingsDTO().DAO.CreateTable();
            new UserFieldSettingsDTO().DAO.CreateTable();

            // A setting never stored counts as on and is stored so; the map widget counts as off.
            Assert.True(UserSettingsDTO.IsActivated("lines"));
            Assert.False(UserSettingsDTO.IsActivated("widget_map"));
            UserSettingsDTO.Activate("lines", false);
            UserSettingsDTO.Activate("canceled", true);
            Assert.False(UserSettingsDTO.IsActivated("lines"));
            List<string> on = UserSettingsDTO.GetActivatedSettings();
            Assert.Contains("canceled", on);
            Assert.DoesNotContain("lines", on);
            Assert.Equal(1, CountRows("@COR_SEARCH_USERSE", "U_Name", "lines"));

            // Categories: on unless switched off.
            Assert.True(UserCategorySettingsDTO.IsActivated("SOR"));
            UserCategorySettingsDTO.Activate("SOR", false);
            UserCategorySettingsDTO.Activate("SOR", false);
            Assert.Contains("SOR", UserCategorySettingsDTO.GetDeactivatedCategories());
            UserCategorySettingsDTO.Activate("SOR", true);
            Assert.DoesNotContain("SOR", UserCategorySettingsDTO.GetDeactivatedCategories());
            Assert.Equal(1, CountRows("@COR_SEARCH_USERCS", "U_Category", "SOR"));

            // Fields: document categories share "DOC"; a field is switched per table.
            UserFieldSettingsDTO.Activate("SIN", "NumAtCard", "OINV", true);
            UserFieldSettingsDTO.Activate("SOR", "U_Project", "ORDR", false);
            UserFieldSettingsDTO.Activate("DOC", "NumAtCard", "OINV", false);
            Assert.Empty(UserFieldSettingsDTO.GetActivatedFields("DOC"));
            Assert.Equal(2, UserFieldSettingsDTO.GetAllFields("DOC").Count);
            Assert.True(UserFieldSettingsDTO.GetAllFields("DOC").Single(f => f.Field == "U_Project").UDF);
        }

        [Fact]
        public void OtherAddOnsStartSearchesAndTheirFailuresStayTheirs()
        {
            List<string> started = new List<string>();
            RemoteAPI.StartSearchHandler handler = delegate(string txt) { started.Add(txt); };
            RemoteAPI.StartSearchCalled += handler;
            try
            {
                RemoteAPI.StartSearch("C20000");
            }
            finally
            {
                RemoteAPI.StartSearchCalled -= handler;
            }
            Assert.Equal(new[] { "C20000" }, started.ToArray());

            RemoteAPI.CallPhoneHandler failing = delegate(string phone) { throw new InvalidOperationException("no phone"); };
            RemoteAPI.CallPhone += failing;
            try
            {
                string output = CaptureOutput(delegate { RemoteAPI.RaiseCallPhone("+41 44 000 00 00"); });
                Assert.Contains("STATUS ERROR: An external add-on raised an exception calling phone nr. +41 44 000 00 00", output);
            }
            finally
            {
                RemoteAPI.CallPhone -= failing;
            }
        }

        private static void Execute(string sql)
        {
            using (var con = new Npgsql.NpgsqlConnection(CompanyDatabase.ConnectionString))
            {
                con.Open();
                new Npgsql.NpgsqlCommand(sql, con).ExecuteNonQuery();
            }
        }

        /// <summary>Rows of the table whose columns have the values (column, value, column, value ...).</summary>
        private static int CountRows(string table, params string[] columnsAndValues)
        {
            using (var con = new Npgsql.NpgsqlConnection(CompanyDatabase.ConnectionString))
            {
                con.Open();
                var cmd = new Npgsql.NpgsqlCommand("", con);
                string where = "";
                for (int i = 0; i < columnsAndValues.Length; i += 2)
                {
                    where += (i == 0 ? " WHERE " : " AND ") + "\"" + columnsAndValues[i] + "\" = @v" + i;
                    cmd.Parameters.AddWithValue("v" + i, columnsAndValues[i + 1]);
                }
                cmd.CommandText = "SELECT COUNT(*) FROM \"" + table + "\"" + where;
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        private static string CaptureOutput(Action action)
        {
            B1Connector.GetB1Connector();
            TextWriter saved = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(saved);
            }
            return output.ToString();
        }

    }
}
