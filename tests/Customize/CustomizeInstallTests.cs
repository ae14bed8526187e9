using System;
using System.Collections.Generic;
using JalteTix.Logic;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>
    /// The customize module's installation (005 Logic.Installer, as its PreInstall/Install run it) on
    /// the company database of the DI stand-in.
    /// </summary>
    [Collection("company")]
    public class CustomizeInstallTests
    {
        private static long Count(string sql)
        {
            return Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        private static void PreInstalled()
        {
            if (Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_CONF'") == 0)
            {
                Assert.False(new Installer().PreInstall());
            }
        }

        [Fact]
        public void PreInstallCreatesRuleTablesObjectsAndPermissionsOnce()
        {
            PreInstalled();

            // the DTO tables under the names their classes create, the schema tables and the UDOs over them
            foreach (string table in new[] { "COR_CUSTOM_CONF", "RENROLOR_CUSTOM_FUNCB", "RENROLOR_CUSTOM_GSCRIPT", "RENROLOR_CUSTOM_NEWITEMS",
                "RENROLOR_CUSTOM_NEWMENU", "COR_CUSTOM_PLACE", "LANVAVEL_FIELD", "LANVAVEL_USRSET", "COR_CUSTOM_FIELD2", "COR_CUSTOM_FUNCB2",
                "COR_CUSTOM_EFRULE", "COR_CUSTOM_EFCOND", "COR_CUSTOM_RFRULE", "COR_CUSTOM_RFROW", "COR_CUSTOM_RFACT", "COR_CUSTOM_GRID",
                "COR_CUSTOM_GRIDCOL", "COR_CUSTOM_GRIDDESP", "COR_CUSTOM_GRIDEFP", "RENROLOR_CUSTOM_MDM" })
            {
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = '" + table + "'"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\" = '@RENROLOR_CUSTOM_MDM' AND \"AliasID\" = 'ExecTime'"));
            foreach (string udo in new[] { "COR_CUSTOM_FIELD2", "COR_CUSTOM_FUNCB2", "COR_CUSTOM_EFRULE", "COR_CUSTOM_RFRULE", "COR_CUSTOM_GRID", "RENROLOR_CUSTOM_MDM" })
            {
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUDO\" WHERE \"Code\" = '" + udo + "'"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"UDO1\" WHERE \"Code\" = 'COR_CUSTOM_EFRULE' AND \"TableName\" = 'COR_CUSTOM_EFCOND'"));

            // the permission tree: EVVILIX with its forms node and the permission groups
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" = 'EVVILIX'"));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" = 'EVVILIX_FORMS' AND \"ParentID\" = 'EVVILIX'"));
            Assert.Equal(15L, Count("SELECT COUNT(*) FROM \"OUPT\" WHERE \"PermId\" LIKE 'EVVILIX_GRP%'"));

            // the installed version is kept, so the next start installs nothing
            Assert.Equal("4.60.21323", JalteTix.Data.CustomizeConfigDTO.GetVersionNumber());
            long tables = Count("SELECT COUNT(*) FROM \"OUTB\"");
            Assert.False(new Installer().PreInstall());
            Assert.Equal(tables, Count("SELECT COUNT(*) FROM \"OUTB\""));
        }
    }
}
