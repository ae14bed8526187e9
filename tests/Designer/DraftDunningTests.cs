using System;
using System.Data;
using System.Linq;
using System.Threading;
using LayoutHelper.ReportEvent.Definitions;
using rensaFen;
using SpineTests;
using SwissAddonFramework;
using Xunit;

namespace DesignerTests
{
    /// <summary>
    /// The designer's jobs that go through the client's own forms and menus: the preview of a document
    /// still in Add mode (saved as a draft first), the client's dunning wizard and the per-layout user menus.
    /// </summary>
    [Collection("company")]
    public class DraftDunningTests
    {
        public DraftDunningTests(CompanyDatabase db)
        {
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            B1Connector.GetB1Connector();
            // The whole module start: its Run hooks the client's data events, form activation and the dunning wizard.
            LayoutManagementTests.Install();
        }

        private static void Sql(string sql)
        {
            B1Connector.GetB1Connector().ExecuteNonQuery(sql);
        }

        /// <summary>The data of the first layout of the job the action starts; its preview window is not opened.</summary>
        private static DataSet LayoutData(Action action)
        {
            DataSet data = null;
            ReportEventHandler.ReportEvent_Handler before = e =>
            {
                if (e.IsBefore && e.LayoutDef != null && data == null)
                {
                    data = ((DefinitionPos)e.LayoutDef).B1_Data;
                    e.CancelAction();
                }
            };
            ReportEventHandler.ReportEvent += before;
            try
            {
                action();
                for (int i = 0; i < 300 && data == null; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                ReportEventHandler.ReportEvent -= before;
                // the job's form (its data are read from it) is closed by the test
                LayoutHelper.LD.FormUID = "";
            }
            return data;
        }

        [Fact]
        public void PreviewOfADocumentInAddModeShowsItsDraft()
        {
            // The A/R invoice form (133, object 13): its document number is a parameter, and the layout reads the
            // form type's tables ([O@@RDR]: OINV, or ODRF for a draft).
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9104");
            Sql("INSERT INTO \"OUQR\" VALUES (9104, 1, 'Draft', 'SELECT T0.[DocEntry], T0.[CardName] FROM [O@@RDR] T0 WHERE T0.[DocEntry] = [%DocEntry]')");
            Sql("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'TST133'");
            Sql("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\", \"U_ObjectId\", \"U_Category\", \"U_Replace\", \"U_With\") VALUES ('TST133', 'A/R Invoice', '133', '13', 'DOC', '@@RDR', 'INV')");
            Sql("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'TSTDocNum'");
            Sql("INSERT INTO \"@TALLANIX_PARAM\" (\"Code\", \"Name\", \"U_Key\", \"U_PType\", \"U_ItemId\") VALUES ('TSTDocNum', 'DocNum', 'DocNum', 'N', 'DocNum')");
            Sql("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TSTDocNum'");
            Sql("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('TSTDocNum', 1, 'TST133')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTDRF'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\", \"U_Category\") VALUES ('TSTDRF', 'Invoice', 'T0000001', '1.0', 'Y', 'DOC')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TSTDRF'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TSTDRF', 1, 9104)");
            new Layout("TSTDRF").SaveLayout("<?xml version=\"1.0\"?><root type=\"GarteTo.Reporting.DOM.Document\"/>", false);
            Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTPDD'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\") VALUES ('TSTPDD', 'Invoice', 'TST133', '0', '0', 'Y')");
            Sql("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTPDD'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('TSTPDD', 1, 'TSTDRF', 1)");
            Globals.tplData = new TemplateData();
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;
            try
            {
                // A new invoice in Add mode, then Print Preview.
                SAPbouiCOM.StandIn.Dispatch("open", new[] { "133", "DocNum=7", "CardCode=C20000", "CardName=Neu AG" });
                SAPbouiCOM.Form invoice = app.Forms.ActiveForm;
                app.ActivateMenuItem("1282");
                DataSet data = LayoutData(() => app.ActivateMenuItem("519"));

                // The client saved the invoice as a draft; the preview shows the draft, opened in its own form.
                Assert.NotNull(data);
                int draft = Convert.ToInt32(data.Tables["Draft"].Rows[0]["DocEntry"]);
                Assert.Equal("Neu AG", data.Tables["Draft"].Rows[0]["CardName"]);
                Assert.Equal("13", Convert.ToString(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"ObjType\" FROM \"ODRF\" WHERE \"DocEntry\" = " + draft)));
                Assert.True(invoice.Closed);
                SAPbouiCOM.Form draftForm = app.Forms.ActiveForm;
                Assert.Equal(draft.ToString(), ((SAPbouiCOM.EditText)draftForm.Items.Item("DocEntry").Specific).Value);
                // Closing the draft's form removes the draft made for the preview.
                draftForm.Close();
                Assert.Null(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"ObjType\" FROM \"ODRF\" WHERE \"DocEntry\" = " + draft));
            }
            finally
            {
                Sql("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'TST133'");
                Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTPDD'");
                Globals.tplData = new TemplateData();
            }
        }

        [Fact]
        public void DunningWizardsFinishPreviewsItsLettersWithTheWizardsName()
        {
            // The dunning wizard's print definition (form type 60014, the codes the output tests use too): its
            // wizard name (item 21) is the parameter DunnName of the layout's query.
            Sql("DELETE FROM \"OUQR\" WHERE \"IntrnalKey\" = 9105");
            Sql("INSERT INTO \"OUQR\" VALUES (9105, 1, 'Letters', 'SELECT T0.[CardName], ''[%DunnName]'' AS [Wizard] FROM [OCRD] T0 WHERE T0.[CardCode] = ''C20000''')");
            Sql("DELETE FROM \"@TALLANIX_FORMTYPE\" WHERE \"Code\" = 'TST60014'");
            Sql("INSERT INTO \"@TALLANIX_FORMTYPE\" (\"Code\", \"Name\", \"U_FormType\") VALUES ('TST60014', 'Dunning wizard', '60014')");
            Sql("DELETE FROM \"@TALLANIX_PARAM\" WHERE \"Code\" = 'TSTDunnName'");
            Sql("INSERT INTO \"@TALLANIX_PARAM\" (\"Code\", \"Name\", \"U_Key\", \"U_PType\", \"U_ItemId\") VALUES ('TSTDunnName', 'DunnName', 'DunnName', 'A', '21')");
            Sql("DELETE FROM \"@TALLANIX_PARAMFTYPE\" WHERE \"Code\" = 'TSTDunnName'");
            Sql("INSERT INTO \"@TALLANIX_PARAMFTYPE\" (\"Code\", \"LineId\", \"U_FormType\") VALUES ('TSTDunnName', 1, 'TST60014')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUT\" WHERE \"Code\" = 'TSTDUNL'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUT\" (\"Code\", \"Name\", \"U_LayTypId\", \"U_Version\", \"U_NoNull\") VALUES ('TSTDUNL', 'Dunning letters', 'T0000001', '1.0', 'Y')");
            Sql("DELETE FROM \"@TALLANIX_LAYOUTSRC\" WHERE \"Code\" = 'TSTDUNL'");
            Sql("INSERT INTO \"@TALLANIX_LAYOUTSRC\" (\"Code\", \"LineId\", \"U_QueryId\") VALUES ('TSTDUNL', 1, 9105)");
            new Layout("TSTDUNL").SaveLayout("<?xml version=\"1.0\"?><root type=\"GarteTo.Reporting.DOM.Document\"/>", false);
            Sql("DELETE FROM \"@TALLANIX_PRNDEF\" WHERE \"Code\" = 'TSTDUN'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEF\" (\"Code\", \"Name\", \"U_FormType\", \"U_Status\", \"U_PrnKey\", \"U_PrnN\") VALUES ('TSTDUN', 'Dunning letters', 'TST60014', '0', '0', 'Y')");
            Sql("DELETE FROM \"@TALLANIX_PRNDEFORD\" WHERE \"Code\" = 'TSTDUN'");
            Sql("INSERT INTO \"@TALLANIX_PRNDEFORD\" (\"Code\", \"LineId\", \"U_LayoutId\", \"U_CountSQL\") VALUES ('TSTDUN', 1, 'TSTDUNL', 1)");
            SAPbouiCOM.Application app = B1Connector.GetB1Connector().Application;

            // The client's wizard on its last step: output option "Print", then Finish.
            SAPbouiCOM.StandIn.Dispatch("open", new[] { "60014", "21=DUN7" });
            SAPbouiCOM.Form wizard = app.Forms.ActiveForm;
            SAPbouiCOM.StandIn.Dispatch("press", new[] { wizard.UniqueID, "77" });
            DataSet data = LayoutData(() => SAPbouiCOM.StandIn.Dispatch("press", new[] { wizard.UniqueID, "12" }));

            Assert.True(wizard.Closed);
            Assert.NotNull(data);
            Assert.Equal("DUN7", data.Tables["Letters"].Rows[0]["Wizard"]);
            Assert.Equal("Muster AG", data.Tables["Letters"].Rows[0]["CardName"]);
        }
    }
}
