using System;
using System.Collections.Generic;
using System.Xml;
using BrilaNix.Data;
using BrilaNix.Logic;
using BrilaNix.Logic.ImportExport;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace CustomizeTests
{
    /// <summary>The UDT handler (007): its configurations exported and imported, their menus, the grid's queries.</summary>
    [Collection("company")]
    public class UDTHandlerTests
    {
        private const string HandlerXml = @"<COR_CUSTOM_UDTCONF NameId=""C3 Colours"" TableName=""C3_COLORS"" Filter=""T0.[U_Kind] = '[%Kind]'"" OrderBy="""" SrcFType=""134"" MenuId=""OLDMENU1"" MenuFather=""43520"" MenuDesc=""Colours"" FormDesc=""Colours of [%Kind]"" UDTFType="""" Add=""Y"" Delete=""Y"" Update=""Y"" InActive=""N"" FnBtn=""N"" DIAPI=""Y"">
  <COR_CUSTOM_UDTFLD Field=""U_Color"" Sys=""Y"" Visible=""Y"" Enabled=""Y"" Title=""Colour"" Pos=""1"" LinkedTbl=""OCRD"" LinkedFld=""CardCode"" LinkedDesc=""CardName"" LinkedTitle=""Partner"" ShowAs=""C2"" />
  <COR_CUSTOM_UDTFLD Field=""U_Kind"" Sys=""Y"" Visible=""N"" Enabled=""N"" Title=""Kind"" Pos=""2"" LinkedTbl="""" LinkedFld="""" LinkedDesc="""" LinkedTitle="""" ShowAs=""D1"" />
  <COR_CUSTOM_UDTPARAM ParamId=""P_KIND"" Expression=""'A'"" Description=""Kind"" />
</COR_CUSTOM_UDTCONF>";

        private static object Scalar(string sql)
        {
            return B1Connector.GetB1Connector().ExecuteScalar(sql);
        }

        private static void CreateSchemaAndTable()
        {
            SwissAddonFramework.Global.BaseDirectory = CompanyDatabase.AddonFolder;
            // The customize module runs behind the designer module, whose tables (texts, parameters) exist first.
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'TALLANIX_PARAM'") == null)
            {
                rensaFen.Install.MainClass.AddTablesAndUDOs();
            }
            // ... and the UDT handler is started by the customize module, whose tables exist as well
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'COR_CUSTOM_CONF'") == null)
            {
                new JalteTix.Logic.Installer().PreInstall();
            }
            ConfigTableSchema.Instance.CreateSchema();
            FieldsTableSchema.Instance.CreateSchema();
            ParamTableSchema.Instance.CreateSchema();
            ConfigUDO.Instance.CreateUDO();
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'C3_COLORS'") == null)
            {
                SAPbobsCOM.UserTablesMD table = (SAPbobsCOM.UserTablesMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
                table.TableName = "C3_COLORS";
                table.TableDescription = "colours";
                table.TableType = SAPbobsCOM.BoUTBTableType.bott_NoObject;
                Assert.Equal(0, table.Add());
                foreach (string name in new[] { "Color", "Kind" })
                {
                    SAPbobsCOM.UserFieldsMD field = (SAPbobsCOM.UserFieldsMD)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                    field.TableName = "@C3_COLORS";
                    field.Name = name;
                    field.Description = name;
                    field.Type = SAPbobsCOM.BoFieldTypes.db_Alpha;
                    field.EditSize = 20;
                    Assert.Equal(0, field.Add());
                }
            }
        }

        /// <summary>The handler NAME of the table, emptied, with no linked table, filter or parameter.</summary>
        private static Config PlainHandler(string name)
        {
            CreateSchemaAndTable();
            // the window-size table the Loader creates before the modules start
            new SwissAddonFramework.UI.Components.Windows.Data.FormSettings().DAO.CreateTable();
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@C3_COLORS\"");
            ReadHandler(HandlerXml.Replace("C3 Colours", name).Replace("LinkedTbl=\"OCRD\"", "LinkedTbl=\"\"").Replace(" Filter=\"T0.[U_Kind] = '[%Kind]'\"", " Filter=\"\"").Replace("<COR_CUSTOM_UDTPARAM ParamId=\"P_KIND\" Expression=\"'A'\" Description=\"Kind\" />", "")).Import();
            return Config.GetByNameId(name);
        }

        /// <summary>The handler's form, started on its configuration and parameters.</summary>
        private static BrilaNix.View.UDTForm StartForm(Config handler)
        {
            ConfigData.RefreshCache();
            SchemaManager.Instance.InitializeSchemas();
            ConfigData config = ConfigData.GetByCode(handler.Code);
            BrilaNix.View.UDTForm form = new BrilaNix.View.UDTForm(config, config.CloneParameters(), null);
            form.Start();
            return form;
        }

        private static Config ReadHandler(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return Config.GetFromXml(doc.DocumentElement);
        }

        [Fact]
        public void ExportedHandlerIsImportedAsANewConfigurationWithFieldsAndParametersAndDeletedWithThem()
        {
            CreateSchemaAndTable();
            ReadHandler(HandlerXml).Import();

            Config stored = Config.GetByNameId("C3 Colours");
            Assert.NotNull(stored);
            Assert.Matches("^[0-9]{8}$", stored.Code);
            Assert.NotEqual("OLDMENU1", stored.MenuId);
            Assert.True(stored.DIAPI);
            Assert.False(stored.InActive);
            Assert.Equal(new[] { "U_Color", "U_Kind" }, stored.Fields.ConvertAll(f => f.FieldName).ToArray());
            Assert.Equal("C2", stored.Fields[0].ShowAs);
            Assert.Equal("P_KIND", stored.Parameters[0].ParamId);
            Assert.Contains(stored.Code, Config.GetAllWithValidNameId().ConvertAll(c => c.Code));

            // what the export writes reads back as the same handler
            Config again = ReadHandler(stored.ToXml().OuterXml);
            Assert.Equal(stored.TableName, again.TableName);
            Assert.Equal(stored.Filter, again.Filter);
            Assert.Equal("CardName", again.Fields[0].LinkedDescription);
            Assert.Equal("'A'", again.Parameters[0].Expression);

            stored.Delete();
            Assert.Null(Config.GetByNameId("C3 Colours"));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM \"@COR_CUSTOM_UDTFLD\" WHERE \"Code\" = '" + stored.Code + "'")));
        }

        [Fact]
        public void HandlerWhoseTableOrFieldIsMissingIsListedWithItsFields()
        {
            CreateSchemaAndTable();
            Config present = ReadHandler(HandlerXml);
            Config missingTable = ReadHandler(HandlerXml.Replace("C3_COLORS", "C3_NOTHERE").Replace("C3 Colours", "C3 Gone"));
            Config missingField = ReadHandler(HandlerXml.Replace("U_Kind", "U_Size").Replace("C3 Colours", "C3 Sizes"));

            List<SchemaInfo> missing = SchemaInfo.GetMissingSchemaInfo(new List<Config> { present, missingTable, missingField });

            Assert.Equal(new[] { "C3 Gone", "C3 Sizes" }, missing.ConvertAll(m => m.UDTHandlerNameId).ToArray());
            Assert.Equal(new[] { "U_Color", "U_Kind" }, missing[0].FieldNames.ToArray());
        }

        [Fact]
        public void ActiveHandlerGetsItsMenuEntryUnderItsFatherMenu()
        {
            CreateSchemaAndTable();
            Config handler = ReadHandler(HandlerXml.Replace("C3 Colours", "C3 Menu"));
            handler.Import();
            Config inactive = ReadHandler(HandlerXml.Replace("C3 Colours", "C3 Off").Replace("InActive=\"N\"", "InActive=\"Y\""));
            inactive.Import();
            try
            {
                ConfigData.RefreshCache();
                MenuManager.Instance.InitializeMenus();

                SAPbouiCOM.Menus menus = B1Connector.GetB1Connector().Application.Menus;
                Assert.True(menus.Item("43520").SubMenus.Exists(handler.MenuId));
                Assert.Equal("Colours", menus.Item(handler.MenuId).String);
                Assert.False(menus.Exists(inactive.MenuId));
            }
            finally
            {
                MenuManager.Instance.RemoveAllMenus();
                Config.GetByNameId("C3 Menu").Delete();
                Config.GetByNameId("C3 Off").Delete();
                ConfigData.RefreshCache();
            }
        }

        [Theory]
        [InlineData("N")]
        [InlineData("Y")]
        public void HandlerFormShowsTheTableAndSavesANewRowBySqlOrThroughTheDIAPI(string diApi)
        {
            CreateSchemaAndTable();
            // the window-size table the Loader creates before the modules start
            new SwissAddonFramework.UI.Components.Windows.Data.FormSettings().DAO.CreateTable();
            B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@C3_COLORS\"");
            // a row entered in the client's own form of the table, whose code is no number
            B1Connector.GetB1Connector().ExecuteNonQuery("INSERT INTO \"@C3_COLORS\" (\"Code\", \"Name\", \"U_Color\") VALUES ('RED', 'RED', 'Red')");
            string name = "C3 Grid " + diApi;
            ReadHandler(HandlerXml.Replace("C3 Colours", name).Replace(" Filter=\"T0.[U_Kind] = '[%Kind]'\"", " Filter=\"\"").Replace("DIAPI=\"Y\"", "DIAPI=\"" + diApi + "\"").Replace("<COR_CUSTOM_UDTPARAM ParamId=\"P_KIND\" Expression=\"'A'\" Description=\"Kind\" />", "")).Import();
            Config handler = Config.GetByNameId(name);
            try
            {
                BrilaNix.View.UDTForm form = StartForm(handler);
                string uid = form._form.UniqueID;

                B1Connector.GetB1Connector().Application.ActivateMenuItem("1292");
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "1", "Green" + diApi });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });

                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM \"@C3_COLORS\" WHERE \"U_Color\" = 'Green" + diApi + "' AND \"U_DeletedF\" = 'N'")));
                form._form.Close();
            }
            finally
            {
                handler.Delete();
                ConfigData.RefreshCache();
            }
        }

        [Fact]
        public void RowAddedThroughTheDIAPIIsUpdatedByTheNextSave()
        {
            Config handler = PlainHandler("C3 Edit");
            try
            {
                BrilaNix.View.UDTForm form = StartForm(handler);
                string uid = form._form.UniqueID;
                B1Connector.GetB1Connector().Application.ActivateMenuItem("1292");
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "0", "Green" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });

                // the saved row is changed in the same window and saved again
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "0", "Blue" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });

                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM \"@C3_COLORS\" WHERE \"U_Color\" = 'Blue' AND \"U_DeletedF\" = 'N'")));
                Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM \"@C3_COLORS\" WHERE \"U_Color\" = 'Green'")));
                form._form.Close();
            }
            finally
            {
                handler.Delete();
                ConfigData.RefreshCache();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RowWhoseRecordIsGoneIsNotSavedIntoAnotherRecordThroughTheDIAPI(bool deleted)
        {
            Config handler = PlainHandler("C3 Gone");
            try
            {
                BrilaNix.View.UDTForm form = StartForm(handler);
                string uid = form._form.UniqueID;
                B1Connector.GetB1Connector().Application.ActivateMenuItem("1292");
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "0", "Green" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });
                B1Connector.GetB1Connector().Application.ActivateMenuItem("1292");
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "1", "Red" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });

                // another user removes the second record; here the first row is changed, the second changed or deleted
                B1Connector.GetB1Connector().ExecuteNonQuery("DELETE FROM \"@C3_COLORS\" WHERE \"U_Color\" = 'Red'");
                if (deleted)
                {
                    // the form's Delete Row on the selected second row
                    SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "1" });
                    B1Connector.GetB1Connector().Application.ActivateMenuItem("1293");
                }
                else
                {
                    SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "1", "Blue" });
                }
                SAPbouiCOM.StandIn.Dispatch("cell", new[] { uid, "RENROLOR_FGRD", "U_Color", "0", "Pink" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { uid, "1" });

                Assert.Equal("Green", Scalar("SELECT \"U_Color\" FROM \"@C3_COLORS\" WHERE \"U_DeletedF\" = 'N'"));
                form._form.Close();
            }
            finally
            {
                handler.Delete();
                ConfigData.RefreshCache();
            }
        }

        [Fact]
        public void PromptWhoseComboOffersNoValuesStillHandsTheValuesOnAtOk()
        {
            CreateSchemaAndTable();
            ReadHandler(HandlerXml.Replace("C3 Colours", "C3 Prompt")).Import();
            Config handler = Config.GetByNameId("C3 Prompt");
            try
            {
                ConfigData.RefreshCache();
                ConfigData config = ConfigData.GetByCode(handler.Code);
                Dictionary<string, ConfigData.Parameter> parameters = new Dictionary<string, ConfigData.Parameter>
                {
                    { "Partner", new ConfigData.Parameter("Partner", "", "", "Partner", "", "SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = 'NONE'", "A") }
                };
                bool saved = false;
                BrilaNix.View.UDTPromptForm prompt = new BrilaNix.View.UDTPromptForm(config, parameters, null);
                prompt.ParamsSaved += (data, values) => saved = true;
                prompt.Start();

                SAPbouiCOM.StandIn.Dispatch("press", new[] { B1Connector.GetB1Connector().Application.Forms.ActiveForm.UniqueID, "1" });

                Assert.True(saved);
                Assert.True(parameters["Partner"].HasValue);
            }
            finally
            {
                handler.Delete();
                ConfigData.RefreshCache();
            }
        }

        [Fact]
        public void ConfigurationKeepsItsFieldSettingsWhenAnotherTableIsPickedAndTheFormIsCancelled()
        {
            CreateSchemaAndTable();
            if (Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = 'C3_SIZES'") == null)
            {
                SAPbobsCOM.UserTablesMD table = (SAPbobsCOM.UserTablesMD)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
                table.TableName = "C3_SIZES";
                table.TableDescription = "sizes";
                table.TableType = SAPbobsCOM.BoUTBTableType.bott_NoObject;
                Assert.Equal(0, table.Add());
            }
            ReadHandler(HandlerXml.Replace("C3 Colours", "C3 Cancel")).Import();
            Config handler = Config.GetByNameId("C3 Cancel");
            string fields = "SELECT COUNT(*) FROM \"@COR_CUSTOM_UDTFLD\" WHERE \"Code\" = '" + handler.Code + "'";
            long before = Convert.ToInt64(Scalar(fields));
            try
            {
                new BrilaNix.View.UDTConfigForm(false).Load("C3 Cancel");
                SAPbouiCOM.StandIn.Dispatch("set", new[] { "RENROLOR_UDT_CONFIG", "tFormTitle", "Sizes" });
                SAPbouiCOM.StandIn.Dispatch("select", new[] { "RENROLOR_UDT_CONFIG", "cUDT", "C3_SIZES" });
                SAPbouiCOM.StandIn.Dispatch("press", new[] { "RENROLOR_UDT_CONFIG", "2" });

                Assert.Equal(2L, before);
                Assert.Equal(before, Convert.ToInt64(Scalar(fields)));
            }
            finally
            {
                SAPbouiCOM.StandIn.Dispatch("close", new[] { "RENROLOR_UDT_CONFIG" });
                handler.Delete();
                ConfigData.RefreshCache();
            }
        }

        [Fact]
        public void GridQueriesJoinTheLinkedDescriptionApplyTheFilterAndKeepDeletedRowsOut()
        {
            CreateSchemaAndTable();
            Config handler = ReadHandler(HandlerXml.Replace("C3 Colours", "C3 Query"));
            handler.Import();
            try
            {
                ConfigData.RefreshCache();
                ConfigData config = ConfigData.GetByCode(handler.Code);
                List<FieldMetadata> fields = FieldMetadata.GetMetadata(handler.Code);
                QueryGenerator generator = new QueryGenerator(TableMetadata.GetMetadata("C3_COLORS"), fields, config);

                string select = generator.GetSelectQuery();
                Assert.Contains("T1.[CardName] AS [U_Color__]", select);
                Assert.Contains("LEFT JOIN [OCRD] AS T1 ON (T1.[CardCode] = T0.[U_Color])", select);
                Assert.Contains("WHERE ISNULL(T0.[U_DeletedF],'') != 'Y'\nAND T0.[U_Kind] = '[%Kind]'", select);

                Dictionary<string, string> row = new Dictionary<string, string> { { "U_Color", "O'Neil" }, { "U_Kind", "A" } };
                Assert.Contains("'O''Neil'", generator.GetInsertQuery("00000007", row));
                Assert.Contains("\"U_DeletedF\" = 'Y' WHERE \"Code\" = '00000007'", generator.GetDeleteQuery("00000007"));
            }
            finally
            {
                Config.GetByNameId("C3 Query").Delete();
                ConfigData.RefreshCache();
            }
        }
    }
}
