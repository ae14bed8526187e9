/*
 * Add-on entry points. Install loads context-help mappings and registers data sources with the
 * semantic manager, choosing them by company version and database type. Run only warns the user
 * when the version is too old. Install stops before any registration on versions below 800000,
 * where Run shows its message instead.
 */
using System;
using System.IO;

using SAPbobsCOM;
using SAPbouiCOM;

using TALLANIX.SemanticLayer;
using TALLANIX.SemanticLayer.DataSources;

using SwissAddonFramework;
using SwissAddonFramework.UI.ContextHelp;
using SwissAddonFramework.UI.Dialogs;
using SwissAddonFramework.Messaging;

namespace EvnoDor
{
    public static class EvnoDor
    {
        public static void CompanyChanged()
        {}

        public static void Install()
        {
            // Below this version nothing is registered and no message is shown here; the
            // user-facing notice comes from Run.
            if (B1Connector.GetB1Connector().Company.Version < 800000)
                return;

            var mapping = Global.BaseDirectory + @"\TALLANIX\XML\ContextHelp.xml";
            // A missing mapping file or help folder only produces a warning; the mapping load
            // below is still attempted.
            if (!File.Exists(mapping))
                Debug.WriteMessage(string.Format("Context help mapping file not found: {0}", mapping),
                                   Debug.DebugLevel.WARNING);

            var root = Global.BaseDirectory + @"\TALLANIX\HELP";
            if (!Directory.Exists(root))
                Debug.WriteMessage(string.Format("Help directory not found: {0}", root), Debug.DebugLevel.WARNING);

            HelpManager.AddMappingsFromFile(mapping, root);

            SemanticManager.GetManager().AddDataSource(new SalesDocuments());
            
                // Below 900000 only the two Document_88 sources are added. From 900000 on,
                // Document_88WithBin, Document_90 and PickList join them.
                if (B1Connector.GetB1Connector().Company.Version < 900000)
                {
                    SemanticManager.GetManager().AddDataSource(new TALLANIX.SemanticLayer.DataSources.Document_88());
                    SemanticManager.GetManager().AddDataSource(new Document_88Simple());
                }
                else
                {
                    SemanticManager.GetManager().AddDataSource(new TALLANIX.SemanticLayer.DataSources.Document_88());
                    SemanticManager.GetManager().AddDataSource(new Document_88WithBin());
                    SemanticManager.GetManager().AddDataSource(new Document_88Simple());
                    SemanticManager.GetManager().AddDataSource(new TALLANIX.SemanticLayer.DataSources.Document_90());
                    SemanticManager.GetManager().AddDataSource(new PickList());
                }

            // BlanketAgreement reads the company version again in its own constructor to pick its
            // query texts.
            SemanticManager.GetManager().AddDataSource(new BlanketAgreement());
            SemanticManager.GetManager().AddDataSource(new ItemTree());
            SemanticManager.GetManager().AddDataSource(new ServiceCall());

            // Non-HANA databases get the dashboard and CRM sources, and HANA gets the production
            // order source instead, so exactly one of the two sets is registered.
            if (Global.DbType != Global.DATABASE.HANA)
            {
                SemanticManager.GetManager().AddDataSource(new SalesDashboard());

                SemanticManager.GetManager().AddDataSource(new CRM_88());
            }
            else
            {
                SemanticManager.GetManager().AddDataSource(new ProductionOrder());
            }
        }

        public static void Run()
        {
            if (B1Connector.GetB1Connector().Company.Version < 800000)
            {
                MessageBox.Show("This add-on is not compatible with this SAP B1 Version. Please consult changelog", "Ok");
            }
        }
    }
}
