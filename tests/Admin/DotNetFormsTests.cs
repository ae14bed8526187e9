using System;
using System.Drawing;
using System.Threading;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components.Windows;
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
    }
}
