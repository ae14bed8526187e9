/*
 * Holds module-wide constants: the module identifier, the XML folder built from it and a
 * comma-separated list of localization codes.
 */
using System;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.Language;

namespace SeldaRix
{
    class Global
    {
        public Global() { }
        #region Constants

        public class Module
        {
            public const string Guid = "SeldaRix";
            /// <summary>
            /// Framework base directory plus the module folder and its XML subfolder; WizardForm
            /// combines it with its layout file name.
            /// </summary>
            public static readonly string XmlPath = SwissAddonFramework.Global.BaseDirectory + @"\" + Module.Guid + @"\XML\";

            public Module() { }
        }

        public class Localization
        {
            public const string SupportedLocalizations = "DE,CH,NL,BE,FR,US,HU,GB,ZA,BR,AU,AT,SG,CY,IL,CN";
            public Localization() { }
        }

        #endregion
    }
}
