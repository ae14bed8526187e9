using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SpineTests;
using SwissAddonFramework;
using TALLANIX.SemanticLayer.DataSources;
using TALLANIX.SemanticLayer.Sql;
using Xunit;

namespace LayoutHelperTests
{
    [Collection("company")]
    public class SemanticLayerTests
    {
        public SemanticLayerTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
        }

        /// <summary>The sources EvnoDor.Install registers on this company (HANA, version 10).</summary>
        public static IEnumerable<object[]> RegisteredSources()
        {
            yield return new object[] { "SalesDocuments" };
            yield return new object[] { "Document_88" };
            yield return new object[] { "Document_88WithBin" };
            yield return new object[] { "Document_88Simple" };
            yield return new object[] { "Document_90" };
            yield return new object[] { "PickList" };
            yield return new object[] { "BlanketAgreement" };
            yield return new object[] { "ItemTree" };
            yield return new object[] { "ServiceCall" };
            yield return new object[] { "ProductionOrder" };
        }

        [Theory]
        [MemberData(nameof(RegisteredSources))]
        public void EachQueryOfASourceSelectsTheFieldsItIsLinkedOn(string name)
        {
            Type type = typeof(PickList).Assembly.GetType("TALLANIX.SemanticLayer.DataSources." + name);
            ISqlDataSource source = (ISqlDataSource)Activator.CreateInstance(type);

            List<SqlSourceParam> sources = new List<SqlSourceParam>();
            source.AddSource(sources);
            Assert.NotEmpty(sources);
            foreach (SqlSourceParam sp in sources)
            {
                AssertSelects(sp.QueryName, sp.QueryString, sp.LinkFld);
                if (!string.IsNullOrEmpty(sp.QueryName2))
                    AssertSelects(sp.QueryName2, sp.QueryString2, sp.LinkFld2);
            }
        }

        [Fact]
        public void EvnoDorInstallRegistersTheSourcesUnderTheirCategories()
        {
            // The categories the designer module loads from @TALLANIX_CATEGORIES in its Install, before it calls EvnoDor.Install.
            foreach (string category in new[] { "SAR", "DOC", "BUP", "PRD", "STO", "SRV" })
            {
                if (!rensaFen.Globals.Categories.CategoryExists(category))
                    rensaFen.Globals.Categories[category] = new TALLANIX.SemanticLayer.FormTypes();
            }

            EvnoDor.EvnoDor.Install();

            TALLANIX.SemanticLayer.SemanticManager manager = TALLANIX.SemanticLayer.SemanticManager.GetManager();
            Assert.IsType<Document_90>(manager.GetDataSourceFromDataSrcId("DOC", "Document_90"));
            Assert.IsType<PickList>(manager.GetDataSourceFromDataSrcId("STO", "PickList"));
            Assert.IsType<ProductionOrder>(manager.GetDataSourceFromDataSrcId("PRD", "ProductionOrder"));
            Assert.IsType<ServiceCall>(manager.GetDataSourceFromDataSrcId("SRV", "ServiceCall"));
            // Off HANA only: this company reports HANA.
            Assert.DoesNotContain("SAR.SalesDashboard", manager.GetDataSources().Keys);
        }

        [Fact]
        public void CompatibilityUpdateFilesALayoutOnTheOldDunningLetterListUnderDocuments()
        {
            DesignerTests.DesignerTests.Install();
            B1Connector b1 = B1Connector.GetB1Connector();
            // A user's layout from an older version: the dunning letter list's old data id, no category yet.
            b1.ExecuteNonQuery("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'UDUNLIST'");
            b1.ExecuteNonQuery("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_UseDataId\") VALUES ('UDUNLIST', 'Dunning letters', 'T0000001', 'DunningLetterList')");

            typeof(rensaFen.RensaFen).Assembly.GetType("TALLANIX.SemanticLayer.EnsureCompatibility1").GetMethod("DoUpdates1").Invoke(null, null);

            Assert.Equal("DOC", b1.ExecuteScalar("SELECT \"U_Category\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'UDUNLIST'"));
        }

        private static void AssertSelects(string queryName, string query, string column)
        {
            Assert.False(string.IsNullOrEmpty(query), queryName + " has no query");
            if (string.IsNullOrEmpty(column))
                return;
            string select = query.Substring(0, query.IndexOf(" FROM ", StringComparison.Ordinal));
            Assert.True(Regex.IsMatch(select, "[\\[\"]" + Regex.Escape(column) + "[\\]\"](,|$| )"), queryName + " does not select " + column + ": " + select);
        }
    }
}
