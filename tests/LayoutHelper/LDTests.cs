using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using LayoutHelper;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using Xunit;

namespace LayoutHelperTests
{
    /// <summary>The layout script API's formatting rules (LD).</summary>
    [Collection("company")]
    public class LDTests
    {
        public LDTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void FStrFormatsNumbersAndReportsWhatItCannotFormat()
        {
            Assert.Equal("1234.50", LD.FStr("1234.5", "0.00"));
            Assert.Equal("1,234.50", LD.FStr(1234.5m, "#,##0.00"));
            Assert.Equal("0.00", LD.FStr("abc", "0.00"));
            Assert.Equal("empty value", LD.FStr(DBNull.Value, "0.00"));
            NumberFormatInfo swiss = new NumberFormatInfo { NumberDecimalSeparator = ".", NumberGroupSeparator = "'" };
            Assert.Equal("12'345.60", LD.FStr("12345.6", "#,##0.00", swiss));
            Assert.Equal("Not Numeric", LD.FStr("x", "0", swiss));
        }

        [Fact]
        public void DateReadsParameterDatesAsYearMonthDay()
        {
            Assert.Equal("31.12.2024", LD.Date("20241231", "dd.MM.yyyy"));
            Assert.Equal("05.03.2025", LD.Date(new DateTime(2025, 3, 5), "dd.MM.yyyy"));
            Assert.Equal("empty Date", LD.Date(null, "dd.MM.yyyy"));
            Assert.Equal("invalid Date length", LD.ParamDate("2024123", "dd"));
        }

        [Fact]
        public void WeekNumbersFollowTheirCalendarRule()
        {
            // Sunday 2023-01-01: a new week in the US count, still week 1 counted from Monday.
            Assert.Equal(1, LD.WeekOfYear(new DateTime(2023, 1, 1)));
            Assert.Equal(2, LD.WeekOfYear(new DateTime(2023, 1, 8)));
            Assert.Equal(1, LD.WeekOfYearMon(new DateTime(2023, 1, 1)));
            Assert.Equal(2, LD.WeekOfYearMon(new DateTime(2023, 1, 2)));
            // ISO 8601: 2021-01-03 belongs to week 53 of 2020, 2024-12-30 to week 1 of 2025.
            Assert.Equal(53, LD.WeekOfYearISO8601(new DateTime(2021, 1, 3)));
            Assert.Equal(1, LD.WeekOfYearISO8601(new DateTime(2024, 12, 30)));
            Assert.Equal(0, LD.WeekOfYear(DBNull.Value));
        }

        [Fact]
        public void EanCheckDigitWeighsFromTheRight()
        {
            Assert.Equal(1, LD.GetEANCheckDigit("400638133393"));
            Assert.Equal(4, LD.GetEANCheckDigit("9638507"));
            Assert.Equal(0, LD.GetEANCheckDigit("7612345"));
        }

        [Fact]
        public void ScriptCallsOpenMenusAndObjectsOnTheClient()
        {
            B1Connector.GetB1Connector();
            MenuItem folder = MenuItem.CreateNew("LDT_REP");
            folder.Value = "Reports";
            folder.Type = MenuItem.MenuType.mt_POPUP;
            MenuItem financials = MenuItem.GetFromUID("1536");
            financials.SubMenus.AddMenuItem(folder);
            financials.Load();
            MenuItem entry = MenuItem.CreateNew("LDT_BAL");
            entry.Value = "Balance Sheet";
            folder = MenuItem.GetFromUID("LDT_REP");
            folder.SubMenus.AddMenuItem(entry);
            folder.Load();

            TextWriter console = Console.Out;
            StringWriter client = new StringWriter();
            Console.SetOut(client);
            try
            {
                // Searched from the Modules menu down through its folders.
                Assert.True(LD.OpenMenuByParentAndName("43520", "Balance"));
                Assert.False(LD.OpenMenuByParentAndName("43520", "No such entry"));
                LD.OpenObjectByLink(SAPbouiCOM.BoLinkedObject.lf_BusinessPartner, "C20000");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("MENU CLICKED: LDT_BAL \"Balance Sheet\"", client.ToString());
            Assert.Contains("CLIENT: form of object 2 opened on key C20000", client.ToString());
        }

        [Fact]
        public void GetDescGivesTheTextOfAUserFieldsValidValue()
        {
            SAPbobsCOM.UserFieldsMD field = (SAPbobsCOM.UserFieldsMD)B1Connector.GetB1Connector().Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
            field.TableName = "OCRD";
            field.Name = "LDT_Rating";
            field.Type = SAPbobsCOM.BoFieldTypes.db_Alpha;
            field.EditSize = 1;
            field.ValidValues.Value = "A";
            field.ValidValues.Description = "Good";
            field.ValidValues.Add();
            field.ValidValues.Value = "B";
            field.ValidValues.Description = "Poor";
            Assert.Equal(0, field.Add());

            Assert.Equal("Poor", LD.GetDesc("OCRD", "U_LDT_Rating", "B"));
            Assert.Equal("", LD.GetDesc("OCRD", "U_LDT_Rating", "C"));
        }

        [Fact]
        public void GetAllFormDataReadsTheFieldsOfTheFormTheReportStartedOn()
        {
            B1Connector.GetB1Connector();
            // The user has an A/R invoice open (the client form: customer and remarks).
            SAPbouiCOM.StandIn.Dispatch("open", new[] { "133", "4=C20000", "16=Deliver before noon" });
            SAPbouiCOM.Form form = B1Connector.GetB1Connector().Application.Forms.ActiveForm;
            LD.FormUID = form.UniqueID;
            System.Data.DataSet data = new System.Data.DataSet();

            try
            {
                LD.GetAllFormData(data);
            }
            finally
            {
                // The user closes the invoice; later jobs come from no form.
                form.Close();
                LD.FormUID = "";
            }

            System.Data.DataTable head = data.Tables["FormData_Head"];
            Assert.Equal("C20000", head.Rows[0]["4"]);
            Assert.Equal("Deliver before noon", head.Rows[0]["16"]);
        }

        [Fact]
        public void ReplaceTextParamFallsBackThroughTheLanguages()
        {
            Hashtable greeting = new Hashtable();
            greeting["9"] = "Hallo";
            greeting["3"] = "Hello";
            Hashtable texts = new Hashtable();
            texts["Greeting"] = greeting;
            Settings.MLTextList = texts;

            Assert.Equal("Hallo Anna [@Unknown]", LD.ReplaceTextParam("[@Greeting] Anna [@Unknown]", "9"));
            Assert.Equal("Hello Anna", LD.ReplaceTextParam("[@Greeting] Anna", "1"));
            Assert.StartsWith("Error in Param-String", LD.ReplaceTextParam("[@Greeting Anna", "9"));
        }
    }
}
