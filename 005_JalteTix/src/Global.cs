/*
 * Holds the add-on's fixed identity constants: an add-on key, a version string, a module name, an
 * info link and a required framework version stored as a double.
 */
using SwissAddonFramework.Messaging;
using SwissAddonFramework.Utils;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;
using SwissAddonFramework.UI.Dialogs;
using System.Windows.Forms;
using SwissAddonFramework.Language;
using SwissAddonFramework;
using SwissAddonFramework.UI;

namespace JalteTix
{
    class Global
    {
        public const string ADDON_KEY = "EVVILIX";
        public const string VERSION = "4.60.21323";
        public const string MODULENAME = "zenterel customize";
        public const string MODULEINFOLINK = "http://www.addon-vendor.example/customize";

        public const double RequiredFrameworkVersion = 4.5;
    }
}
