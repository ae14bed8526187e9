/*
 * Constants for module identity, the lowest supported SAP version, the module's XML folder and the
 * table and object names holding UDT configuration, fields and parameters.
 */
namespace BrilaNix.Logic {
    class Global {
        public class Module {
            public const string Guid              = "RENROLOR_UDTHANDLER";
            public const string NamespacePrefix   = "RENROLOR_UDT";
            public const int MinSupportedSapVersion = 800200;

            /// <summary>
            /// The path to the XML folder included with this module.
            /// </summary>
            public static readonly string XmlPath = SwissAddonFramework.Global.BaseDirectory + "\\BrilaNix\\XML\\";
        }

        public class Tables {
            public const string ConfigTable = "COR_CUSTOM_UDTCONF";
            public const string FieldsTable = "COR_CUSTOM_UDTFLD";
            public const string ParamTable = "COR_CUSTOM_UDTPARAM";
        }

        public class UDO {
            /// <summary>
            /// The config object has the same name as the config table.
            /// </summary>
            public const string ConfigUDO = "COR_CUSTOM_UDTCONF";
        }
    }
}
