using System;
using System.Collections.Generic;
using System.Data.Common;
using LayoutHelper;
using SpineTests;
using SwissAddonFramework;
using TALLANIX.SemanticLayer.DataSources;
using TALLANIX.SemanticLayer.Sql;
using Xunit;

namespace LayoutHelperTests
{
    [Collection("company")]
    public class DataSourceRowsTests
    {
        public DataSourceRowsTests(CompanyDatabase db)
        {
            B1Connector.GetB1Connector();
        }

        private static string Query(ISqlDataSource source, string name)
        {
            foreach (SqlSourceParam sp in source.GetSources())
            {
                if (sp.QueryName == name) return sp.QueryString;
                if (sp.QueryName2 == name) return sp.QueryString2;
            }
            throw new ArgumentException(name);
        }

        [Fact]
        public void DocumentSourceReturnsTheInvoiceAndItsRowsForTheDocumentKey()
        {
            QueryUtils.ExecuteNonQuery("DELETE FROM \"INV1\" WHERE \"DocEntry\" = 901/**/;DELETE FROM \"OINV\" WHERE \"DocEntry\" = 901/**/;"
                + "INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"DocTotal\") VALUES (901, 5901, 'C20000', 'Muster AG', 215.4)/**/;"
                + "INSERT INTO \"INV1\" (\"DocEntry\", \"LineNum\", \"VisOrder\", \"ItemCode\", \"Quantity\") VALUES (901, 1, 1, 'B', 2)/**/;"
                + "INSERT INTO \"INV1\" (\"DocEntry\", \"LineNum\", \"VisOrder\", \"ItemCode\", \"Quantity\") VALUES (901, 0, 0, 'A', 1)", false);

            Document_88 source = new Document_88();
            using (DbDataReader doc = QueryUtils.ExecuteQueries(Query(source, "Document").Replace("[%DocEntry]", "901").Replace("@@RDR", "INV"), false))
            {
                Assert.True(doc.Read());
                Assert.Equal("C20000", doc["CardCode"]);
                Assert.Equal(5901, Convert.ToInt32(doc["DocNum"]));
                Assert.False(doc.Read());
            }
            List<string> items = new List<string>();
            using (DbDataReader rows = QueryUtils.ExecuteQueries(Query(source, "Row").Replace("[%DocEntry]", "901").Replace("@@RDR", "INV"), false))
                while (rows.Read())
                    items.Add(rows["ItemCode"] + "/" + rows["LineNum"]);
            Assert.Equal(new[] { "A/0", "B/1" }, items.ToArray());
        }
    }
}
