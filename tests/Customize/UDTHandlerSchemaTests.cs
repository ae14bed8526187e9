using System;
using BrilaNix.Data;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>The UDT handler's (007) tables and object, created as its Setup.PreInstall creates them.</summary>
    [Collection("company")]
    public class UDTHandlerSchemaTests
    {
        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        [Fact]
        public void ConfigurationTablesAndObjectAreCreatedOnceWithTheirFields()
        {
            B1Connector.GetB1Connector();
            ConfigTableSchema.Instance.CreateSchema();
            FieldsTableSchema.Instance.CreateSchema();
            ParamTableSchema.Instance.CreateSchema();
            ConfigUDO.Instance.CreateUDO();

            foreach (string table in new[] { "COR_CUSTOM_UDTCONF", "COR_CUSTOM_UDTFLD", "COR_CUSTOM_UDTPARAM" })
            {
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = '" + table + "'"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\" = '@COR_CUSTOM_UDTCONF' AND \"AliasID\" = 'InActive'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUDO\" WHERE \"Code\" = 'COR_CUSTOM_UDTCONF' AND \"TableName\" = 'COR_CUSTOM_UDTCONF'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"UDO1\" WHERE \"Code\" = 'COR_CUSTOM_UDTCONF' AND \"TableName\" = 'COR_CUSTOM_UDTPARAM'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"UDO2\" WHERE \"Code\" = 'COR_CUSTOM_UDTCONF' AND \"ColAlias\" = 'U_NameId'"));

            // a second installation changes nothing
            long fields = Count("SELECT COUNT(*) FROM \"CUFD\"");
            ConfigTableSchema.Instance.CreateSchema();
            Assert.False(ConfigUDO.Instance.CreateUDO());
            Assert.Equal(fields, Count("SELECT COUNT(*) FROM \"CUFD\""));
        }
    }
}
