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

        /// <summary>The values of a column of a matrix, row by row.</summary>
        private static string Column(string formUID, string matrixUID, string column)
        {
            SAPbouiCOM.Matrix matrix = (SAPbouiCOM.Matrix)B1Connector.GetB1Connector().Application.Forms.Item(formUID).Items.Item(matrixUID).Specific;
            string[] values = new string[matrix.RowCount];
            for (int row = 1; row <= matrix.RowCount; row++)
                values[row - 1] = ((SAPbouiCOM.EditText)matrix.Columns.Item(column).Cells.Item(row).Specific).Value;
            return string.Join(",", values);
        }

        /// <summary>The customize module's grid configuration (UDO COR_CUSTOM_GRID), behind the designer's tables.</summary>
        private static void GridConfigurationInstalled()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'TALLANIX_PARAM'") == null)
                rensaFen.Install.MainClass.AddTablesAndUDOs();
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_GRID'") == null)
                new JalteTix.Logic.Installer().PreInstall();
        }

        [Fact]
        public void GridConfigurationDeletesTheRightClickedParameterRow()
        {
            GridConfigurationInstalled();
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            new JalteTix.View.GridConfigForm().Show();
            string uid = app.Forms.ActiveForm.UniqueID;
            string code = null;
            try
            {
                Act("set", uid, "T_NAMEID", "UdoGridTest");
                Act("set", uid, "T_FTITLE", "Parameters");
                Act("select", uid, "C_PFORM1", "43523");
                Act("set", uid, "T_MNAME1", "UDO grid test");
                Act("press", uid, "F_QUERY");
                Act("press", uid, "O_QUERYTXT");
                Act("set", uid, "X_QUERYTXT", "SELECT 1 FROM DUMMY");
                Act("press", uid, "F_PARAMS");
                for (int row = 0; row < 3; row++)
                {
                    Act("rightclick", uid, "M_DPARAMS", "DESC", row.ToString());
                    app.ActivateMenuItem("1292");
                    Act("cell", uid, "M_DPARAMS", "DESC", (row + 1).ToString(), "abc".Substring(row, 1));
                }
                // a new configuration (Add mode): the right-clicked row goes (matrix rows count from 1)
                Act("rightclick", uid, "M_DPARAMS", "DESC", "2");
                app.ActivateMenuItem("1293");
                Assert.Equal("a,c", Column(uid, "M_DPARAMS", "DESC"));
                Act("rightclick", uid, "M_DPARAMS", "DESC", "2");
                app.ActivateMenuItem("1292");
                Act("cell", uid, "M_DPARAMS", "DESC", "3", "d");
                Act("press", uid, "1");
                code = Convert.ToString(Scalar("SELECT \"Code\" FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'UdoGridTest'"));
                Assert.Equal("a,c,d", Convert.ToString(Scalar("SELECT STRING_AGG(\"U_ParamDesc\", ',' ORDER BY \"LineId\") FROM \"@COR_CUSTOM_GRIDDESP\" WHERE \"Code\" = '" + code + "'")));

                // the saved configuration: its right-clicked row is removed by the update
                app.ActivateMenuItem("1281");
                Act("set", uid, "T_CODE", code);
                Act("press", uid, "C_ACTIVE");
                Act("press", uid, "1");
                Act("press", uid, "F_PARAMS");
                Act("rightclick", uid, "M_DPARAMS", "DESC", "2");
                app.ActivateMenuItem("1293");
                Act("press", uid, "1");
                Assert.Equal("a,d", Convert.ToString(Scalar("SELECT STRING_AGG(\"U_ParamDesc\", ',' ORDER BY \"LineId\") FROM \"@COR_CUSTOM_GRIDDESP\" WHERE \"Code\" = '" + code + "'")));
            }
            finally
            {
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_GRIDDESP\" WHERE \"Code\" IN (SELECT \"Code\" FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'UdoGridTest')");
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@COR_CUSTOM_GRID\" WHERE \"U_NameId\" = 'UdoGridTest'");
                if (!string.IsNullOrEmpty(code) && app.Menus.Exists("COR_GRID_" + code))
                    app.Menus.RemoveEx("COR_GRID_" + code);
                Act("close", uid);
            }
        }

        [Fact]
        public void AddRowOnAnotherFormWorksWhileTheGridConfigurationIsOpen()
        {
            GridConfigurationInstalled();
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            new JalteTix.View.GridConfigForm().Show();
            string config = app.Forms.ActiveForm.UniqueID;
            // the client's default form of the designer's parameters, with the matrix of its lines
            app.ActivateMenuItem("47616_TALLANIX_PARAM");
            string udo = app.Forms.ActiveForm.UniqueID;
            try
            {
                app.ActivateMenuItem("1292");
                Assert.Equal(1, ((SAPbouiCOM.Matrix)app.Forms.Item(udo).Items.Item("TALLANIX_PARAMFTYPE").Specific).RowCount);
            }
            finally
            {
                Act("close", udo);
                Act("close", config);
            }
        }
    }
}
