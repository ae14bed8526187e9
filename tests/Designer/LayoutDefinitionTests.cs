using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The layout definition form (TALLANIX_LAYOUT, TALLANIX.View.LayoutForm) and the function buttons the
    /// designer puts on it and on the print definition form (TALLANIX.View.FormControl), and the report wizard the
    /// client's query manager starts (TALLANIX.View.ReportWizard), from the module's start on the host stand-in.
    /// </summary>
    [Collection("company")]
    public class LayoutDefinitionTests
    {
        private readonly SAPbouiCOM.Application app;
        private readonly List<string> menusClicked = new List<string>();

        public LayoutDefinitionTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            app = B1Connector.GetB1Connector().Application;
            LayoutManagementTests.Install();
        }

        private static void Sql(string sql)
        {
            B1Connector.GetB1Connector().ExecuteNonQuery(sql);
        }

        private static string Scalar(string sql)
        {
            return Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar(sql));
        }

        private static void Do(string command, params string[] args)
        {
            SAPbouiCOM.StandIn.Dispatch(command, args);
        }

        private void MenuClicked(ref SAPbouiCOM.MenuEvent pVal, out bool bubbleEvent)
        {
            bubbleEvent = true;
            if (pVal.BeforeAction)
                menusClicked.Add(pVal.MenuUID);
        }

        /// <summary>The query (item 8) and category (item 20) the client's query manager (952) shows as it closes.</summary>
        private readonly List<string> queryManagerClosed = new List<string>();

        private void QueryManagerClosing(string formUID, ref SAPbouiCOM.ItemEvent pVal, out bool bubbleEvent)
        {
            bubbleEvent = true;
            if (pVal.FormTypeEx == "952" && pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && pVal.BeforeAction)
            {
                SAPbouiCOM.Form form = app.Forms.Item(formUID);
                queryManagerClosed.Add(((SAPbouiCOM.EditText)form.Items.Item("20").Specific).Value + ":" + ((SAPbouiCOM.EditText)form.Items.Item("8").Specific).Value);
            }
        }

        /// <summary>The newest open form of the type.</summary>
        private SAPbouiCOM.Form Newest(string formType)
        {
            SAPbouiCOM.Form form = null;
            foreach (SAPbouiCOM.Form f in app.Forms)
            {
                if (f.TypeEx == formType)
                    form = f;
            }
            return form;
        }

        private void CloseAll(params string[] formTypes)
        {
            foreach (string type in formTypes)
            {
                for (SAPbouiCOM.Form f = Newest(type); f != null; f = Newest(type))
                    f.Close();
            }
        }

        private static string Cell(SAPbouiCOM.Form form, string matrix, string column, int row)
        {
            return ((SAPbouiCOM.EditText)((SAPbouiCOM.Matrix)form.Items.Item(matrix).Specific).Columns.Item(column).Cells.Item(row).Specific).Value;
        }

        [Fact]
        public void LayoutFormOpensALayoutByKeyDeploysItsFileViaTheDatabaseAndFillsParameterSamples()
        {
            string file = Path.Combine(Path.GetTempPath(), "udoform_ext1.txt");
            File.WriteAllText(file, "preview v1");
            Sql("DELETE FROM \"OQCN\" WHERE \"CategoryId\" = 95");
            Sql("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (95, 'Layouts')");
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9501");
            Sql("INSERT INTO \"OUQR\" VALUES (9501, 95, 'Sales', 'SELECT 1 FROM DUMMY')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTBLOB\" WHERE \"Code\" = 'UFEXT1'");
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'UFEXT1'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Status\", \"U_FileId\", \"U_PrwPath\", \"U_DataExpId\", \"U_FromDB\", \"U_Category\", \"U_UseDataId\") VALUES ('UFEXT1', 'Sales board', 'T0000030', '0', 'UFEXT1', '" + file + "', '0', 'N', 'SAR', 'SalesDocuments')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'UFEXT1'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('UFEXT1', 1, 9501)");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTPARAM\" WHERE \"Code\" = 'UFEXT1'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTPARAM\" (\"Code\", \"LineId\", \"U_ParDesc\") VALUES ('UFEXT1', 1, 'Choice')");
            app.MenuEvent += MenuClicked;
            app.ItemEvent += QueryManagerClosing;
            RensaFen.OpenLayoutForm("UFEXT1");
            SAPbouiCOM.Form form = app.Forms.Item("TALLANIX_LAYOUT");
            try
            {
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_OK_MODE, form.Mode);
                Assert.Equal("Sales board", ((SAPbouiCOM.EditText)form.Items.Item("tName").Specific).Value);

                // the external report's file into the database and back out into the file
                Do("press", "TALLANIX_LAYOUT", "pExtRep");
                Do("press", "TALLANIX_LAYOUT", "cmdInDB");
                Do("press", "TALLANIX_LAYOUT", "1");
                Assert.Equal("Y", Scalar("SELECT \"U_FromDB\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'UFEXT1'"));
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("preview v1")), Scalar("SELECT \"U_LdData\" FROM \"@TALLANIX_LAYOUTBLOB\" WHERE \"Code\" = 'UFEXT1'"));
                File.WriteAllText(file, "changed meanwhile");
                Do("press", "TALLANIX_LAYOUT", "cmdOutDB");
                Do("press", "TALLANIX_LAYOUT", "1");
                Assert.Equal("N", Scalar("SELECT \"U_FromDB\" FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'UFEXT1'"));
                Assert.Equal("preview v1", File.ReadAllText(file));

                // a parameter sample from the sample value's context menu
                Do("press", "TALLANIX_LAYOUT", "pParams");
                Do("cell", "TALLANIX_LAYOUT", "LayParam", "tDesVal", "1");
                Do("rightclick", "TALLANIX_LAYOUT", "LayParam", "tDesVal", "1");
                app.ActivateMenuItem("SWALDCBOS");
                Assert.Equal("[Y;Yes;N;No]", Cell(form, "LayParam", "tDesVal", 1));

                // the data source's authorisations and the query of a line in the client's query manager
                Do("press", "TALLANIX_LAYOUT", "bAuthor");
                Do("press", "TALLANIX_LAYOUT", "pQueries");
                Do("cell", "TALLANIX_LAYOUT", "LaySrc", "cQuery", "1");
                Do("rightclick", "TALLANIX_LAYOUT", "LaySrc", "cQuery", "1");
                app.ActivateMenuItem("SWALDOPENQ");
                Assert.Contains("3332", menusClicked);
                Assert.Contains("4865", menusClicked);
                // the line's query chosen in the client's query manager, which the layout form then closes
                Assert.Equal(new[] { "Layouts:Sales" }, queryManagerClosed);
                Assert.Null(Newest("952"));
            }
            finally
            {
                app.MenuEvent -= MenuClicked;
                app.ItemEvent -= QueryManagerClosing;
                form.Close();
            }
        }

        [Fact]
        public void QueryManagersButtonOpensTheReportWizardWithOnePanePerStep()
        {
            Sql("DELETE FROM \"OQCN\" WHERE \"CategoryId\" = 97");
            Sql("INSERT INTO \"OQCN\" (\"CategoryId\", \"CatName\") VALUES (97, 'Wizard')");
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9701");
            Sql("INSERT INTO \"OUQR\" VALUES (9701, 97, 'Open orders', 'SELECT 1 FROM DUMMY')");
            app.ActivateMenuItem("4865");
            SAPbouiCOM.Form manager = Newest("952");
            try
            {
                // the category expanded, its query chosen, button 19 ("Create new Userreport?" answered Ok)
                int row = 1;
                while (Cell(manager, "6", "1", row) != "Wizard")
                    row++;
                Do("cell", manager.UniqueID, "6", "1", row.ToString());
                Do("cell", manager.UniqueID, "6", "1", (row + 1).ToString());
                Do("press", manager.UniqueID, "19");
                SAPbouiCOM.Form wizard = Newest("TALLANIX_REPORTWIZ");
                Assert.NotNull(wizard);
                Assert.Equal(1, wizard.PaneLevel);
                string[] steps = { "cCategory", "tDataSrc", "tLayDesc", "cMenuId", "cFType", "Parameter", "Parameter2" };
                for (int pane = 1; pane <= steps.Length; pane++)
                    Assert.Equal(pane, wizard.Items.Item(steps[pane - 1]).FromPane);
            }
            finally
            {
                CloseAll("TALLANIX_REPORTWIZ", "952");
            }
        }

        [Fact]
        public void FunctionButtonsOpenTheDefaultFormsMenusAndANewLayoutDefinition()
        {
            Sql("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'UFPAR1'");
            app.MenuEvent += MenuClicked;
            RensaFen.OpenLayoutForm("");
            try
            {
                // the parameters in the client's default form of their object; saving one refreshes the layout form
                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_PAR");
                SAPbouiCOM.Form param = Newest("UDO_FT_TALLANIX_PARAM");
                Assert.NotNull(param);
                Globals.LayoutFormNeedsRefresh = false;
                Do("set", param.UniqueID, "Code", "UFPAR1");
                Do("set", param.UniqueID, "U_Key", "Project");
                Do("set", param.UniqueID, "U_PType", "A");
                Do("press", param.UniqueID, "1");
                Assert.Equal("Project", Scalar("SELECT \"U_Key\" FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'UFPAR1'"));
                Assert.True(Globals.LayoutFormNeedsRefresh);

                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_FTYPE");
                Assert.NotNull(Newest("UDO_FT_TALLANIX_FORMTYPE"));
                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_TEXT");
                Assert.NotNull(Newest("UDO_FT_TALLANIX_TEXT"));
                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_QUERY");
                Assert.NotNull(Newest("952"));
                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_QUERYG");
                Assert.Contains("4865", menusClicked);
                Assert.Contains("4102", menusClicked);
                Do("press", "TALLANIX_LAYOUT", "TALLANIX_LAYOUT_SUBSCR");
                Assert.NotNull(Newest("TALLANIX_SUBSCR2"));

                // the print definition form's new layout definition: the layout form in Add mode
                Globals.OpenPrnDefForm("");
                CloseAll("TALLANIX_LAYOUT");
                Do("press", "TALLANIX_PRNDEF", "TALLANIX_PRNDEF_LAYOUT");
                Assert.Equal(SAPbouiCOM.BoFormMode.fm_ADD_MODE, app.Forms.Item("TALLANIX_LAYOUT").Mode);
            }
            finally
            {
                app.MenuEvent -= MenuClicked;
                CloseAll("TALLANIX_LAYOUT", "952", "UDO_FT_TALLANIX_PARAM", "UDO_FT_TALLANIX_FORMTYPE", "UDO_FT_TALLANIX_TEXT", "TALLANIX_SUBSCR2", "TALLANIX_PRNDEF");
            }
        }
    }
}
