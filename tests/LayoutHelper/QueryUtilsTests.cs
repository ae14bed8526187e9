using System;
using System.Data.Common;
using LayoutHelper;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace LayoutHelperTests
{
    [Collection("company")]
    public class QueryUtilsTests
    {
        public QueryUtilsTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
        }

        [Fact]
        public void FormatQueryConvertsTheMssqlSyntaxOnHana()
        {
            Assert.Equal(Global.DATABASE.HANA, Global.DbType);
            Assert.Equal("SELECT IFNULL(T0.\"U_Text\",'') FROM \"@TALLANIX_TEXT\" T0",
                QueryUtils.FormatQuery("SELECT ISNULL(T0.[U_Text],'') FROM [@TALLANIX_TEXT] T0"));
        }

        [Fact]
        public void ExecuteQueriesRunsEveryStatementAndReturnsTheLastRows()
        {
            string sql = "CREATE TEMPORARY TABLE \"#users\" AS (SELECT \"USER_CODE\" FROM \"OUSR\" WHERE \"Locked\" = 'N')/**/;"
                + " SELECT \"USER_CODE\" FROM \"#users\" ORDER BY \"USER_CODE\"/**/; DROP TABLE \"#users\"";
            using (DbDataReader reader = QueryUtils.ExecuteQueries(sql, false))
            {
                Assert.True(reader.Read());
                Assert.Equal("b1user", reader["USER_CODE"]);
                Assert.True(reader.Read());
                Assert.Equal("manager", reader["USER_CODE"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void LdQueryFunctionsGiveTheFirstValueOrTheirDefault()
        {
            Assert.Equal("Demo AG", LD.QueryData("SELECT [CompnyName] FROM [OADM]", true));
            Assert.Equal(2m, LD.QueryDataNum("SELECT [USERID] FROM [OUSR] WHERE [USER_CODE] = 'b1user'", true));
            Assert.Equal(0m, LD.QueryDataNum("SELECT [NoSuchColumn] FROM [OUSR]", true));
            Assert.Equal("", LD.QueryData("SELECT [USER_CODE] FROM [OUSR] WHERE 1 = 0", true));
        }
    }
}
