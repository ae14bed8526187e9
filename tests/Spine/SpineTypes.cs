using System.Collections.Generic;
using privoRa.Licencing;
using privoRa.Loader.Module;
using SwissAddonFramework;
using SwissAddonFramework.License;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.PluginLoader;
using MenuItem = SwissAddonFramework.UI.Components.MenuItem;

namespace SpineTests
{
    /// <summary>A module as the Loader finds and starts it; its menu entry answers a click.</summary>
    public class SpineModule : IModule
    {
        public virtual string ModuleGuid { get { return "SPINE_MODULE"; } }
        public string ModuleVersion { get { return "1.0"; } }
        public string ModuleName { get { return "Spine module"; } }
        public string ModuleInfoLink { get { return ""; } }

        public void CreateMenu(MenuItem menuItemConfiguration)
        {
            B1Connector.GetB1Connector().Application.Menus.Item("43520").SubMenus.Add("SPINE_TRY", "Spine try", SAPbouiCOM.BoMenuType.mt_STRING, 0);
        }

        public void CompanyChanged() { }
        public void LanguageChanged() { }
        public bool PreInstall() { return true; }
        public void Install() { }

        public void Run()
        {
            MenuItem.AddHandler_ClickEvent("SPINE_TRY", delegate { StatusBar.WriteSucess("Spine try clicked by user " + B1Connector.GetB1Connector().UserId); });
        }

        public void Terminate() { }
    }

    /// <summary>A module with its own GUID, for the activation rules.</summary>
    public class NamedModule : SpineModule
    {
        private readonly string guid;

        public NamedModule(string guid)
        {
            this.guid = guid;
        }

        public override string ModuleGuid { get { return guid; } }
    }

    /// <summary>A module that needs a licence (ILicence), as 005, 008 and 009 are.</summary>
    public class LicencedModule : NamedModule, ILicence
    {
        public LicencedModule(string guid) : base(guid) { }

        public Licence Licence { set { } }
        public IModule ModuleObject { get { return this; } }
    }

    public class SpinePlugin : IPlugin
    {
        public static List<string> Calls = new List<string>();

        public virtual string PluginName() { return "SpinePlugin"; }
        public string Version() { return "1.0"; }
        public void Terminate() { }
        public int PreInstall() { Calls.Add(PluginName() + ".PreInstall"); return 0; }
        public void Install() { Calls.Add(PluginName() + ".Install"); }
        public void Run() { Calls.Add(PluginName() + ".Run"); }
        public void ApplicaitonChanged() { }
        public void LanguageChanged() { }
    }

    public class SpineAlwaysRunPlugin : SpinePlugin, IAlwaysRun
    {
        public override string PluginName() { return "SpineAlwaysRunPlugin"; }
    }

    public class SpineLicensedPlugin : SpinePlugin, INeedsLicense
    {
        public override string PluginName() { return "SpineLicensedPlugin"; }
        public object LicenseInformation { set { } }
    }
}
