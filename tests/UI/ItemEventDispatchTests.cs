using System.Collections.Generic;
using SpineTests;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using Xunit;

namespace UITests
{
    /// <summary>
    /// The framework's dispatch of the client's item events to the handlers of a form's components, driven by the
    /// stand-in's input commands: event kinds, before/after order, ExecuteSAPAction stopping the client, form modes.
    /// </summary>
    [Collection("company")]
    public class ItemEventDispatchTests
    {
        [Fact]
        public void BeforeHandlerStopsThePressAndHandlersRunOnlyInTheirModes()
        {
            B1Connector.GetB1Connector();
            Form form = Form.CreateNewForm("UI_TEST", SwissAddonFramework.Utils.UniqueStringGenerator.Next());
            form.AddItem(CheckBox.CreateNew("C1"));
            form.AddItem(TextEdit.CreateNew("T1"));
            form.Load();
            CheckBox box = CheckBox.GetFromUID(form, "C1");
            List<string> seen = new List<string>();
            bool refuse = true;
            box.AddHandler_Click(ModeComponent.FormModes.All, e => seen.Add("click before " + e.ItemUID), e => seen.Add("click after"));
            box.AddHandler_ItemPressed(ModeComponent.FormModes.All, e => { seen.Add("press before"); e.ExecuteSAPAction = !refuse; },
                e => seen.Add("press after " + ((CheckBox)e.EventSource).Checked));
            TextEdit.GetFromUID(form, "T1").AddHandler_Validate(ModeComponent.FormModes.Find, null, (Validate e) => seen.Add("validate " + e.ItemChanged));

            SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "C1" });
            Assert.False(box.Checked);
            refuse = false;
            SAPbouiCOM.StandIn.Dispatch("press", new[] { form.UniqueID, "C1" });
            Assert.True(box.Checked);
            SAPbouiCOM.StandIn.Dispatch("set", new[] { form.UniqueID, "T1", "x" });
            form.Mode = ModeComponent.FormModes.Find;
            SAPbouiCOM.StandIn.Dispatch("set", new[] { form.UniqueID, "T1", "y" });
            form.Close();

            Assert.Equal(new[] { "click before C1", "click after", "press before", "click before C1", "click after", "press before", "press after True", "validate True" }, seen);
        }
    }
}
