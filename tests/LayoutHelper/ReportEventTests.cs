using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using LayoutHelper;
using LayoutHelper.ReportEvent;
using LayoutHelper.ReportEvent.Definitions;
using Xunit;
using SubmittedParamDefinition = LayoutHelper.ReportEvent.Definitions.General.SubmittedParameter.SubmittedParamDefinition;

namespace LayoutHelperTests
{
    /// <summary>The jobs the designer hands to other modules: report events and LayoutOpener.DoLayout.</summary>
    [Collection("company")]
    public class ReportEventTests
    {
        private static ArrayList ParamSets(params string[] docEntries)
        {
            ArrayList sets = new ArrayList();
            foreach (string docEntry in docEntries)
            {
                Dictionary<string, SubmittedParamDefinition> set = new Dictionary<string, SubmittedParamDefinition>();
                set.Add("DocEntry", new SubmittedParamDefinition(0, "DocEntry", "N", docEntry));
                set.Add("FormType", new SubmittedParamDefinition(0, "FormType", "A", "133"));
                sets.Add(set);
            }
            return sets;
        }

        [Fact]
        public void SubscribersSeeTheJobAndMayCancelOrChangeItsMode()
        {
            General general = new General("133", new General.SubmittedParameter(ParamSets("5", "6"), 1));
            Definition printDef = new Definition("INV_MAIL", "Invoice by mail", "", "Invoice", "", "9", "anna@example.com", "PD0001");
            DefinitionPos layout = new DefinitionPos("L0001", "1", "Invoice", new DataSet(), new DataSet(), printDef);
            List<string> seen = new List<string>();
            ReportEventHandler.ReportEvent_Handler handler = delegate(ReportEvent r)
            {
                seen.Add(r.GeneralData.OriginatingFormType + " " + r.PrintDef.Id + " " + r.LayoutDef.Code + " "
                    + r.GeneralData.SubmittedParams.GetParameterValue("DocEntry"));
                if (r.IsBefore)
                    r.Mode = LayoutOpener.OpenLayoutModes.PDF;
                else
                {
                    ((DefinitionPos)r.LayoutDef).CancelPrintDef();
                    r.CancelAction();
                }
            };
            ReportEventHandler.ReportEvent += handler;
            try
            {
                ReportEvent before = new ReportEvent(true, LayoutOpener.OpenLayoutModes.Email, general, printDef, layout);
                ReportEventHandler.StartReportEvent(before);
                Assert.True(before.ModeChanged);
                Assert.Equal(LayoutOpener.OpenLayoutModes.PDF, before.Mode);
                Assert.False(before.Cancel);

                ReportEvent after = new ReportEvent(false, before.Mode, general, printDef, layout);
                ReportEventHandler.StartReportEvent(after);
                Assert.True(after.Cancel);
                Assert.True(layout.PrintDefCanceled);
                Assert.True(printDef.WasCanceled);
                Assert.Same(layout, printDef.LayoutDefList[0]);
                Assert.Equal(new[] { "133 INV_MAIL L0001 6", "133 INV_MAIL L0001 6" }, seen.ToArray());
            }
            finally
            {
                ReportEventHandler.ReportEvent -= handler;
            }
        }

        [Fact]
        public void SubmittedParametersAnswerPerSet()
        {
            General.SubmittedParameter p = new General.SubmittedParameter(ParamSets("5", "6"));
            Assert.Equal(2, p.GetParameterSetCount());
            Assert.Equal("5", p.GetParameterValue("DocEntry"));
            Assert.Equal("6", p.GetParameterValue("DocEntry", 1));
            Assert.Null(p.GetParameterValue("DocEntry", 2));
            Assert.False(p.ParameterExists("CardCode"));
            DataTable table = p.GetSubmittedParameters();
            Assert.Equal(4, table.Rows.Count);
            Assert.Equal("6", table.Select("SetId = 1 AND Key = 'DocEntry'")[0]["Value"]);
        }

        [Fact]
        public void OpenLayoutHandsTheJobToTheDesigner()
        {
            string job = null;
            // With the designer module started in this process, its worker queue runs the job too: awaited (its end event).
            bool designerStarted = typeof(LayoutOpener).GetField("DoLayout", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null) != null;
            System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            LayoutOpener.DoLayoutEvent_Handler designer = delegate(string xml, bool batchPrint, bool onlyData) { job = xml; };
            LayoutOpener.DoLayout += designer;
            try
            {
                LayoutOpener.OpenLayout(LayoutOpener.OpenLayoutModes.Preview, "133", "DocEntry", "5<@@>6");
                Assert.True(!designerStarted || done.WaitOne(60000));
            }
            finally
            {
                LayoutOpener.DoLayout -= designer;
                ReportEventHandler.ReportEvent -= end;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(job);
            XmlElement type = (XmlElement)doc.SelectSingleNode("/job/type");
            Assert.Equal("Preview", type.GetAttribute("mode"));
            Assert.Equal("133", type.GetAttribute("formtype"));
            XmlElement param = (XmlElement)doc.SelectSingleNode("/job/paramsets/paramset/params/param");
            Assert.Equal("DocEntry", param.GetAttribute("key"));
            Assert.Equal("5;6", param.GetAttribute("value"));
        }

        [Fact]
        public void APreviewActionBeforeTheFilterKeepsTheFilter()
        {
            string job = null;
            bool designerStarted = typeof(LayoutOpener).GetField("DoLayout", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null) != null;
            System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
            ReportEventHandler.ReportEvent_Handler end = e =>
            {
                if (!e.IsBefore && e.PrintDef == null && e.LayoutDef == null)
                    done.Set();
            };
            ReportEventHandler.ReportEvent += end;
            LayoutOpener.DoLayoutEvent_Handler designer = delegate(string xml, bool batchPrint, bool onlyData) { job = xml; };
            LayoutOpener.DoLayout += designer;
            try
            {
                // A report's hyperlink [OpenLayout;INV01;TALLANIX_PREVIEWFORMACTION;TALLANIX_CLOSE;DocEntry;5].
                LayoutOpener.OpenLayout("INV01", "TALLANIX_PREVIEWFORMACTION", "TALLANIX_CLOSE", "DocEntry", "5");
                Assert.True(!designerStarted || done.WaitOne(60000));
            }
            finally
            {
                LayoutOpener.DoLayout -= designer;
                ReportEventHandler.ReportEvent -= end;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(job);
            Assert.NotNull(doc.SelectSingleNode("/job/paramsets/paramset/params/param[@key='DocEntry' and @value='5']"));
        }
    }
}
