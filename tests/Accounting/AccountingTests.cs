using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using TALLANIX.SemanticLayer.Sql;
using Xunit;

namespace AccountingTests
{
    /// <summary>
    /// The accounting module (009 IxbeRel.AccountingStart, with 010's booking wizard) on the host stand-in:
    /// its start tried with zenterel.exe --try, its install, report data sources and postings in process.
    /// </summary>
    [Collection("company")]
    public class AccountingTests
    {
        private const string Module = "IxbeRel.AccountingStart";

        private static object Scalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(sql);
        }

        /// <summary>
        /// What the designer module has done in this process when it installed before this one: the data-source
        /// categories its Install loads (the accounting sources register under FIN, BUP, BAN, SAR, SRV and DOC).
        /// </summary>
        private static void DesignerInstalled()
        {
            foreach (string category in new[] { "FIN", "BUP", "BAN", "SAR", "SRV", "DOC" })
            {
                if (!rensaFen.Globals.Categories.CategoryExists(category))
                {
                    rensaFen.Globals.Categories[category] = new TALLANIX.SemanticLayer.FormTypes();
                }
            }
        }

        /// <summary>The module installed in process, as the Loader's PreInstall and Install do.</summary>
        private static void Installed()
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            DesignerInstalled();
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            IxbeRel.AccountingStart module = new IxbeRel.AccountingStart();
            module.PreInstall();
            module.Install();
        }

        /// <summary>The module's start tried after the designer's (zenterel.exe --try) with the user's input: what the client printed.</summary>
        private static string Try(string input)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            string folder = CompanyDatabase.CopyAddonFolder(true);
            try
            {
                foreach (string dir in new[] { "IxbeRel", "TALLANIX" })
                {
                    string source = Path.Combine(CompanyDatabase.AddonFolder, dir);
                    foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                    {
                        string target = Path.Combine(folder, dir, file.Substring(source.Length + 1));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(file, target, true);
                    }
                }
                // The designer module first, as in the Loader: the accounting module registers its data sources in the
                // designer's categories and exports the designer's old layouts.
                int exitCode;
                string output = CompanyDatabase.RunZenterel(folder, "--try rensaFen.RensaFen," + Module + " \"" + CompanyDatabase.ConnectionString + "\"", input + "quit\n", out exitCode);
                Assert.Equal(0, exitCode);
                return output;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void StartInstallsTablesMapsTheAccountsAndAddsTheMenu()
        {
            string output = Try("menu CORFINMAP\nselect RENROLOR_FIN_MAP0 cGroupMask 1\npress RENROLOR_FIN_MAP0 bOverview\n");

            Assert.Contains("TRY: PreInstall zenterel accounting -> False", output);
            Assert.Contains("MENU ADDED: CORFIN \"zenterel accounting\" under 1536 (popup)", output);
            Assert.Contains("MENU ADDED: CORFINMAP \"Mapping\" under CORFIN", output);
            Assert.Contains("TRY: Run done", output);
            // The mapping form; its Overview hands report T0005401 to the designer (LayoutOpener -> the designer's
            // subscriber), which has no such layout: no accounting layout package ships in the repo.
            Assert.Contains("form opened RENROLOR_FIN_MAP0 type=COR_FIN_MAPPING", output);
            // Group mask 1 (assets) is a balance-sheet group in the installed group masks.
            Assert.Contains("item RENROLOR_FIN_MAP0 cTyp selected \"B\" \"Balance Sheet\"", output);
            Assert.Contains("zenterel designer: Layout T0005401 not found.", output);
            // 010 starts only on SQL Server: no JV import menu on this HANA company.
            Assert.DoesNotContain("COR_JVImport", output);
            Assert.Equal("4.60.20947", Scalar("SELECT \"U_Version\" FROM \"@COR_ACCT_CONF\""));
            Assert.Equal("100", Scalar("SELECT \"U_COR_FIN_Cls\" FROM \"OACT\" WHERE \"AcctCode\" = '1000'"));
            Assert.Equal("650", Scalar("SELECT \"U_COR_FIN_Cls\" FROM \"OACT\" WHERE \"AcctCode\" = '6500'"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_DOC6'"));
            Assert.Equal("COR_FIN", Scalar("SELECT \"ParentID\" FROM \"OUPT\" WHERE \"PermId\" = 'COR_FIN_MAPPING'"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM \"@COR_FIN_ACCTCLSGRP\" WHERE \"U_ClsGroup\" = '1080'"));
        }

        [Fact]
        public void MappingFormSavesTheGroupTypeOnOkAndAsksBeforeAnotherGroupIsShown()
        {
            // Group 4: type P -> B, OK. Group 5, which has no group-mask record: type P -> B, then group 1 is picked:
            // the save question, Ok saves group 5.
            Installed();
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_FIN_ACCTGRPMSK\" WHERE \"U_GroupMask\" = '5'");
            string output = Try("menu CORFINMAP\nselect RENROLOR_FIN_MAP0 cGroupMask 4\nselect RENROLOR_FIN_MAP0 cTyp B\npress RENROLOR_FIN_MAP0 1\n"
                + "select RENROLOR_FIN_MAP0 cGroupMask 5\nselect RENROLOR_FIN_MAP0 cTyp B\nselect RENROLOR_FIN_MAP0 cGroupMask 1\nanswer 1\n");

            // The user's change puts the form from Find into Update mode.
            Assert.Contains("item RENROLOR_FIN_MAP0 cTyp selected \"B\" \"Balance Sheet\"\nform RENROLOR_FIN_MAP0 mode fm_UPDATE_MODE\nSTATUS SUCCESS: Operation completed successfully", output);
            Assert.Single(Regex.Matches(output, "MESSAGEBOX: Would you like to save changes\\?"));
            Assert.Equal("B", Scalar("SELECT \"U_Typ\" FROM \"@COR_FIN_ACCTGRPMSK\" WHERE \"U_GroupMask\" = '4'"));
            Assert.Equal("B", Scalar("SELECT \"U_Typ\" FROM \"@COR_FIN_ACCTGRPMSK\" WHERE \"U_GroupMask\" = '5'"));
        }

        [Fact]
        public void EveryDataSourceRunsItsQueriesAndReturnsItsLinkFields()
        {
            Installed();
            Type[] types;
            try
            {
                types = typeof(IxbeRel.AccountingStart).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // The WPF view of the JV import does not load here (no WPF under Mono).
                types = ex.Types;
            }
            List<Type> sources = types.Where(t => t != null && typeof(ISqlDataSource).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            Assert.True(sources.Count >= 40, sources.Count + " data sources");
            Dictionary<string, int> rows = new Dictionary<string, int>();
            foreach (Type type in sources)
            {
                ISqlDataSource source = (ISqlDataSource)Activator.CreateInstance(type, true);
                foreach (SqlSourceParam param in source.GetSources())
                {
                    CheckQuery(type.Name + "." + param.QueryName, param.QueryString, param.LinkFld, rows);
                    if (!string.IsNullOrEmpty(param.QueryName2))
                    {
                        CheckQuery(type.Name + "." + param.QueryName2, param.QueryString2, param.LinkFld2, rows);
                    }
                }
            }
            // The demo company: 10 postable accounts, two journal lines to business partners, one VAT code used.
            Assert.Equal(10, rows["AccountBalance.Balance"]);
            Assert.True(rows["AccountCalc.AccountCalc"] > 0);
            Assert.Equal(2, rows["BusinessPartnerAgeing.BusinessPartnerAgeing"]);
            Assert.Equal(1, rows["VatByCode.VatByCode"]);
        }

        [Fact]
        public void VatSourceReturnsOnlyThePostingsOfThePeriodTheDesignerFillsIn()
        {
            B1Connector b1 = B1Connector.GetB1Connector();
            // A VAT posting in March beside the February invoice's (8000 + 600 on UN81).
            b1.ExecuteNonQuery("INSERT INTO \"JDT1\" (\"TransId\", \"Line_ID\", \"Account\", \"ShortName\", \"Debit\", \"Credit\", \"RefDate\", \"VatGroup\") VALUES (902, 0, '3200', '3200', 0, 100, '2026-03-15', 'UN81')");
            ISqlDataSource source = (ISqlDataSource)Activator.CreateInstance(typeof(IxbeRel.AccountingStart).Assembly.GetType("IxbeRel.Data.VatByCode"), true);
            string query = source.GetSources()[0].QueryString;
            try
            {
                Assert.Equal(8600m, VatAmount(query, "20260201", "20260228"));
                Assert.Equal(100m, VatAmount(query, "20260301", "20260331"));
                Assert.Equal(0m, VatAmount(query, "20260101", "20260131"));
            }
            finally
            {
                b1.ExecuteNonQuery("DELETE FROM \"JDT1\" WHERE \"TransId\" = 902");
            }
        }

        /// <summary>The VAT amount the query returns with the period filled in as the designer fills a layout's parameters.</summary>
        private static decimal VatAmount(string query, string from, string to)
        {
            System.Collections.Hashtable parameters = new System.Collections.Hashtable();
            parameters["FromDate"] = new rensaFen.FormParam(1, "FromDate", "D", from);
            parameters["ToDate"] = new rensaFen.FormParam(2, "ToDate", "D", to);
            decimal amount = 0;
            using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(Hana.ConvertSqlQuery2HanaQuery(rensaFen.Globals.ReplaceParam(query, parameters, true))))
            {
                while (reader.Read())
                {
                    amount += Convert.ToDecimal(reader["Amount"]);
                }
            }
            return amount;
        }

        private static void CheckQuery(string name, string query, string linkFields, Dictionary<string, int> rows)
        {
            // The designer fills the parameters ([%FromDate] ...) before it runs a query: the year 2026.
            string sql = Regex.Replace(query, @"\[%(\w+)\]", m => m.Value.EndsWith("FromDate]") ? "2026-01-01" : "2026-12-31");
            List<string> columns = new List<string>();
            int count = 0;
            try
            {
                using (DbDataReader reader = B1Connector.GetB1Connector().ExecuteReader(Hana.ConvertSqlQuery2HanaQuery(sql)))
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        columns.Add(reader.GetName(i));
                    }
                    while (reader.Read())
                    {
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(name + ": " + ex.Message, ex);
            }
            foreach (string field in (linkFields ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Assert.True(columns.Contains(field), name + " lacks its link field " + field);
            }
            rows[name] = count;
        }

        [Fact]
        public void ClassCheckPassesOverTitleAccountsWithAnUnknownClass()
        {
            Installed();
            // A title account (not postable) needs no class; one left with a class that no longer exists is passed over.
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"OACT\" SET \"U_COR_FIN_Cls\" = '999' WHERE \"AcctCode\" = '1'");
            try
            {
                Assert.True(LayoutHelper.Settings.CheckAccountingClasses(false));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"OACT\" SET \"U_COR_FIN_Cls\" = NULL WHERE \"AcctCode\" = '1'");
            }
        }

        [Fact]
        public void StartCheckFindsARequiredColumnOfATableWithoutRows()
        {
            Installed();
            B1Connector b1 = B1Connector.GetB1Connector();
            // The group masks kept aside: the table and its column U_GroupMask stay, without rows.
            b1.ExecuteNonQuery("CREATE TABLE \"GRPMSK_KEPT\" AS SELECT * FROM \"@COR_FIN_ACCTGRPMSK\"");
            try
            {
                b1.ExecuteNonQuery("DELETE FROM \"@COR_FIN_ACCTGRPMSK\"");
                Assert.True(IxbeRel.Data.DVO.CheckDataValues());
            }
            finally
            {
                b1.ExecuteNonQuery("INSERT INTO \"@COR_FIN_ACCTGRPMSK\" SELECT * FROM \"GRPMSK_KEPT\"");
                b1.ExecuteNonQuery("DROP TABLE \"GRPMSK_KEPT\"");
            }
        }

        [Fact]
        public void MappingFromFileAssignsTheClassesOfTheFileAndKeepsTheOthers()
        {
            Installed();
            B1Connector.GetB1Connector().ExecuteNonQuery("UPDATE \"OACT\" SET \"U_COR_FIN_Cls\" = '650' WHERE \"AcctCode\" = '6000'");
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<mapping><plan id=\"CH\"><map acct=\"1000\" class=\"102\"/><map acct=\"4200\" class=\"392\"/></plan></mapping>");
                IxbeRel.Install.MappingFromFile(file);

                Assert.Equal("102", Scalar("SELECT \"U_COR_FIN_Cls\" FROM \"OACT\" WHERE \"AcctCode\" = '1000'"));
                Assert.Equal("392", Scalar("SELECT \"U_COR_FIN_Cls\" FROM \"OACT\" WHERE \"AcctCode\" = '4200'"));
                Assert.Equal("650", Scalar("SELECT \"U_COR_FIN_Cls\" FROM \"OACT\" WHERE \"AcctCode\" = '6000'"));
            }
            finally
            {
                File.Delete(file);
                IxbeRel.Install.MappingFromFile(Path.Combine(CompanyDatabase.AddonFolder, "IxbeRel", "CountryClasses", "CH", "mapping.xml"));
            }
        }
    }
}
