using JalteTix.View;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>The customize module's main menu (MenuView loads it through MenuCreator from the menu resource).</summary>
    [Collection("company")]
    public class CustomizeMenuTests
    {
        [Fact]
        public void MenuBatchAddsTheCustomizeEntriesUnderAddOnsAndTools()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            SAPbouiCOM.Menus menus = B1Connector.GetB1Connector().Application.Menus;
            if (!menus.Exists("COR_CUS_M1"))
            {
                MenuCreator.GetInstance().LoadBatchMenuItems();
            }

            Assert.Equal("zenterel customize", menus.Item("COR_CUS_M1").String);
            Assert.True(menus.Item("43523").SubMenus.Exists("COR_CUS_M1"));
            Assert.True(menus.Item("4864").SubMenus.Exists("COR_CUS_ADM"));
            foreach (string uid in new[] { "COR_CUS_FO", "COR_CUS_IP", "COR_CUS_FB", "COR_CUS_NI", "COR_CUS_NM", "COR_CUS_EF", "COR_CUS_RF", "COR_CUS_EC", "COR_CUS_GRD", "COR_CUS_MDM", "COR_CUS_EW" })
            {
                Assert.True(menus.Item("COR_CUS_M1").SubMenus.Exists(uid), uid);
            }
            foreach (string uid in new[] { "COR_CUS_EX", "COR_CUS_IM", "COR_CUS_IX" })
            {
                Assert.True(menus.Item("COR_CUS_IE").SubMenus.Exists(uid), uid);
            }
            foreach (string uid in new[] { "COR_CUS_FO2", "COR_CUS_FB2", "COR_CUS_SEARCH" })
            {
                Assert.True(menus.Item("COR_CUS_ADM").SubMenus.Exists(uid), uid);
            }
            // the texts come through the module's translation file
            Assert.Equal("Field Optimizer", menus.Item("COR_CUS_FO").String);
            Assert.Equal(SAPbouiCOM.BoMenuType.mt_POPUP, menus.Item("COR_CUS_IE").Type);
        }
    }
}
