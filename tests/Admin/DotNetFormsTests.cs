using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components.Windows;
using SwissAddonFramework.UI.Components.Windows.Data;
using Xunit;

namespace AdminTests
{
    /// <summary>The .NET forms (011) on the host stand-in, under Xvfb.</summary>
    [Collection("company")]
    public class DotNetFormsTests
    {
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        private static SAPDotNetForm Open()
        {
            SAPDotNetForm form = new SAPDotNetForm(true, "TEST_DNF", SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            form.LoadToSap();
            WaitFor(() => SAPDotNetFormsManager.GetManager().CurrentForms.Contains(form) && form.Visible);
            return form;
        }

        [Fact]
        public void FormSizeIsSavedOnCloseAllAndRestoredOnTheNextOpen()
        {
            SAPDotNetForm first = Open();
            first.Invoke(new Action(() => first.Size = new Size(321, 234)));

            // The client's Window > Close All.
            SAPbouiCOM.Application.Current.ActivateMenuItem("1026");
            WaitFor(() => first.IsDisposed && !SAPDotNetFormsManager.GetManager().CurrentForms.Contains(first));
            Assert.Equal(321L, Convert.ToInt64(B1Connector.GetB1Connector().ExecuteScalar("SELECT \"U_Width\" FROM \"@COR_COR_FS\" WHERE \"U_FormType\" = 'TEST_DNF'")));

            SAPDotNetForm second = Open();
            try
            {
                Assert.Equal(new Size(321, 234), (Size)second.Invoke(new Func<Size>(() => second.Size)));
            }
            finally
            {
                SAPbouiCOM.Application.Current.ActivateMenuItem("1026");
                WaitFor(() => second.IsDisposed);
            }
        }

        [Fact]
        public void TwoFormsSavingNewPlacesAtOnceGetTwoCodes()
        {
            // (the forms' manager makes the table of saved places)
            SAPDotNetFormsManager.GetManager();
            B1Connector b1 = B1Connector.GetB1Connector();
            Barrier together = new Barrier(2);
            Action<string> save = formType =>
            {
                FormSettings settings = new FormSettings();
                settings.FormType = formType;
                settings.UserId = b1.UserId;
                together.SignalAndWait();
                settings.Save();
            };
            // Close All closes two forms, each saving its new place on its own thread.
            Task.WaitAll(Task.Run(() => save("TEST_AT_ONCE_1")), Task.Run(() => save("TEST_AT_ONCE_2")));
            Assert.Equal(2L, Convert.ToInt64(b1.ExecuteScalar("SELECT COUNT(DISTINCT \"Code\") FROM \"@COR_COR_FS\" WHERE \"U_FormType\" LIKE 'TEST_AT_ONCE_%'")));
        }

        [Fact]
        public void FormInsideTheClientOpensAtItsSavedPlaceAndCascadePlacesAndSavesIt()
        {
            // The user's code editor was last left at 140,90 in the client's document area.
            B1Connector b1 = B1Connector.GetB1Connector();
            // (the forms' manager makes the table of saved places)
            SAPDotNetFormsManager.GetManager();
            b1.ExecuteNonQuery("DELETE FROM \"@COR_COR_FS\" WHERE \"U_FormType\" = 'COR_CUST_EDITOR'");
            FormSettings saved = new FormSettings();
            saved.FormType = "COR_CUST_EDITOR";
            saved.UserId = b1.UserId;
            saved.Dimension = new Rectangle(140, 90, 600, 400);
            saved.Save();
            Func<string> place = () => Convert.ToString(b1.ExecuteScalar("SELECT CAST(\"U_Left\" AS varchar) || ',' || CAST(\"U_Top\" AS varchar) FROM \"@COR_COR_FS\" WHERE \"U_FormType\" = 'COR_CUST_EDITOR'"));
            int exitCode;
            string output = CompanyDatabase.RunZenterel(CompanyDatabase.AddonFolder, "--try rensaFen.RensaFen,JalteTix.COR_Customize_Start \"" + CompanyDatabase.ConnectionString + "\"", delegate(TextWriter user, Func<string> printed)
            {
                int answered = 0;
                Func<string, int, Match> wait = (pattern, seconds) =>
                {
                    for (int i = 0; i < seconds * 2 && !Regex.IsMatch(printed(), pattern); i++)
                    {
                        Thread.Sleep(500);
                        // the messages of the modules' install are confirmed as they come
                        for (int n = Regex.Matches(printed(), "^MESSAGEBOX: ", RegexOptions.Multiline).Count; answered < n; answered++)
                            user.WriteLine("answer 1");
                        if (pattern.StartsWith("window"))
                            user.WriteLine("forms");
                    }
                    return Regex.Match(printed(), pattern);
                };
                user.WriteLine("menu COR_CUS_EC");
                // (on a new company the modules' install comes first)
                user.WriteLine("press " + wait("form opened (\\S+) type=COR_CUSTOM_EC", 600).Groups[1].Value + " B_Edit1");
                wait("window \"zenterel customize editor\" at 140,90", 60);
                // Window > Cascade, then Window > Close All, which saves the place.
                user.WriteLine("menu 1025");
                wait("window \"zenterel customize editor\" at 25,25", 60);
                user.WriteLine("menu 1026");
                for (int i = 0; i < 100 && place() != "25,25"; i++)
                    Thread.Sleep(100);
                user.WriteLine("quit");
            }, out exitCode);
            Assert.Equal(0, exitCode);
            // It opened at its saved place; Cascade moved it to the first cascade place, where Close All saved it.
            Assert.Matches("window \"zenterel customize editor\" at 140,90[\\s\\S]*MENU CLICKED: 1025[\\s\\S]*window \"zenterel customize editor\" at 25,25", output);
            Assert.Equal("25,25", place());
        }
    }
}
