/*
 * Shared wizard types: the install choice, the step numbers STEP_0 to STEP_6, and the interface
 * each step form exposes so the next step can read its form and settings.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net.NetworkInformation;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework.Language;

using SAPbouiCOM;
using SAPbobsCOM;
using System.Net.Sockets;
using System.Diagnostics.Eventing.Reader;


namespace privoRa.Administration
{
    internal enum INSTALL_TYPE
    {
        DEMO,
        PRODUCTIVE,
        ND
    }

    /// <summary>
    /// A step keeps the previous step through this interface and asks it for values.
    /// </summary>
    internal interface IWizardForm
    {
        SwissAddonFramework.UI.Components.Form GetBaseForm();
        STEP GetStepId();
        INSTALL_TYPE GetInstallType();
        ConfigMetaData GetConfigMetaData();
    }


    internal enum STEP
    {
        STEP_0,
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_6
    }
}
