using System;
using BrilaNix.Logic;
using BrilaNix.Logic.ImportExport;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace UITests
{
    /// <summary>
    /// A form bound to a user-defined object on the client stand-in: 007's UDT handler configuration (UDO
    /// COR_CUSTOM_UDTCONF) opens in Add mode, "1" writes its record, the after-add form-data event gives it its menu,
    /// and in Find mode the name loads the record back.
    /// </summary>
    [Collection("company")]
    public class UdoFormTests
    {
        private const string FormType = "RENROLOR_UDT_CONFIG";

        private static object Scalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(sql);
        }

        private static void Act(string command, params string[] args)
        {
            SAPbouiCOM.StandIn.Dispatch(command, args);
        }

        [Fact]
        public void ConfigurationFormSavesItsRecordAndMenuAndFindsItByName()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'TALLANIX_PARAM'") == null)
                rensaFen.Install.MainClass.AddTablesAndUDOs();
            BrilaNix.Setup.Instance.PreInstall();
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'UDO_TEST'") == null)
            {
                SAPbobsCOM.UserTablesMD table = (SAPbobsCOM.UserTablesMD)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
                table.TableName = "UDO_TEST";
                table.TableDescription = "udo test";
                table.TableType = SAPbobsCOM.BoUTBTableType.bott_NoObject;
                Assert.Equal(0, table.Add());
            }
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            new BrilaNix.View.UDTConfigForm(true).Load();
            try
            {
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_ADD_MODE, app.Forms.ActiveForm.Mode);
                Act("set", FormType, "tNameId", "UdoFormTest");
                Act("select", FormType, "cUDT", "UDO_TEST");
                Act("set", FormType, "tFormTitle", "Test table");
                Act("select", FormType, "tMFather", "43520");
                Act("set", FormType, "tMenuDesc", "UDO test");
                Act("press", FormType, "1");

                string menuId = Convert.ToString(Scalar("SELECT \"U_MenuId\" FROM \"@COR_CUSTOM_UDTCONF\" WHERE \"U_NameId\" = 'UdoFormTest' AND \"U_FormDesc\" = 'Test table'"));
                Assert.NotEqual("", menuId);
                Assert.Equal("UDO test", app.Menus.Item(menuId).String);
                // after the add the client shows the form empty again, in Add mode, for the next record
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_ADD_MODE, app.Forms.ActiveForm.Mode);

                app.ActivateMenuItem("1281");
                Assert.Equal("", ((SAPbouiCOM.EditText)app.Forms.ActiveForm.Items.Item("tFormTitle").Specific).Value);
                Act("set", FormType, "tNameId", "UdoFormTest");
                Act("press", FormType, "1");
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_OK_MODE, app.Forms.ActiveForm.Mode);
                Assert.Equal("Test table", ((SAPbouiCOM.EditText)app.Forms.ActiveForm.Items.Item("tFormTitle").Specific).Value);
            }
            finally
            {
                Act("press", FormType, "2");
                Act("close", FormType);
                MenuManager.Instance.RemoveAllMenus();
                Config saved = Config.GetByNameId("UdoFormTest");
                if (saved != null)
                    saved.Delete();
                BrilaNix.Data.ConfigData.RefreshCache();
            }
        }
    }
}
