/*
 * Registers report data sources with the semantic manager in three groups. AddSpecificDatasources
 * picks a set by Global.Country. AddGeneralDatasources adds sources for every installation, plus
 * three more only when a licence check and a version check both pass. AddOldDatasources registers
 * a separate group of sources. Each registration builds a fresh instance and passes it to
 * SemanticManager.GetManager().AddDataSource.
 */
using System;

using TALLANIX;
using TALLANIX.SemanticLayer;

using SwissAddonFramework;
using SwissAddonFramework.Utils;

using IxbeRel;
using IxbeRel.Logic;

namespace IxbeRel.Data
{
    class AddDatasources
    {
        /// <summary>
        /// Only "CH", "FR" and "BE" have a case. Any other country value adds nothing and leaves no
        /// error.
        /// </summary>
        public static void AddSpecificDatasources()
        {
            switch (Global.Country)
            {
                // Both VAT data sources are registered for Switzerland.
                case "CH":
                    SemanticManager.GetManager().AddDataSource(new VatCH());
                    SemanticManager.GetManager().AddDataSource(new VatCH_2010());
                    break;

                // France and Belgium share this case because "FR" falls through to the "BE" label,
                // so both get the same seven sources.
                case "FR":
                case "BE":
                    // TrialBalance and ChartOfAccount are also added by AddOldDatasources. Calling
                    // both methods for FR or BE passes a second instance of each to AddDataSource.
                    SemanticManager.GetManager().AddDataSource(new TrialBalance());
                    SemanticManager.GetManager().AddDataSource(new ChartOfAccount());

                    SemanticManager.GetManager().AddDataSource(new BPAccountMovementsFR());
                    SemanticManager.GetManager().AddDataSource(new BPAccountMovementsControlFR());

                    SemanticManager.GetManager().AddDataSource(new AccountMovementsFR());
                    SemanticManager.GetManager().AddDataSource(new AccountMovementsAnalyticsFR());
                    SemanticManager.GetManager().AddDataSource(new JournalFR());

                    break;
            }
        }

        /// <summary>
        /// Has no branch on country, so every call adds the same list of sources. Only the three
        /// liquidity sources below depend on a condition.
        /// </summary>
        public static void AddGeneralDatasources()
        {
            SemanticManager.GetManager().AddDataSource(new OpenBalance());
            SemanticManager.GetManager().AddDataSource(new BalanceTemplate());
            SemanticManager.GetManager().AddDataSource(new ProfitAndLossTemplate());
            SemanticManager.GetManager().AddDataSource(new BusinessPartnerAgeing());
            SemanticManager.GetManager().AddDataSource(new BusinessPartnerAgeingBUP()); // Debitorenaltersliste für BUP
            SemanticManager.GetManager().AddDataSource(new VatByAccount());   // MWSt aus Konten-Analyse
            SemanticManager.GetManager().AddDataSource(new VatByCode());      // MWSt aus Steuercode-Analyse
            SemanticManager.GetManager().AddDataSource(new PaymentOverview());
            SemanticManager.GetManager().AddDataSource(new PaymentWizard());
            SemanticManager.GetManager().AddDataSource(new Reconciliation());
            SemanticManager.GetManager().AddDataSource(new DocumentPayment());
            SemanticManager.GetManager().AddDataSource(new JournalByAccount());
            SemanticManager.GetManager().AddDataSource(new BPJournalByAccount());
            SemanticManager.GetManager().AddDataSource(new ChartOfAccounts());
            SemanticManager.GetManager().AddDataSource(new AccountCalc());
            SemanticManager.GetManager().AddDataSource(new JournalByEntry());
            SemanticManager.GetManager().AddDataSource(new AccountBalance());
            SemanticManager.GetManager().AddDataSource(new SalesDash_SAR130003());
            SemanticManager.GetManager().AddDataSource(new FinanceDash_FIN60001());
            SemanticManager.GetManager().AddDataSource(new ServiceDash_SRV140000());

            // The version test runs only when the module is licensed. Both conditions must hold
            // before the three sources are added.
            if(LicenceManager.IsModuleLicenced(LicenceManager.ModuleGUID.Liquidity))
                if (B1Connector.GetB1Connector().Company.Version > 880000) //SAP V9
                {
                    // LiqPlan, CashFlow and CustomerRating are added together or not at all.
                    SemanticManager.GetManager().AddDataSource(new LiqPlan());
                    SemanticManager.GetManager().AddDataSource(new CashFlow());
                    SemanticManager.GetManager().AddDataSource(new CustomerRating());
                }

            // SELECT GRIDS
            SemanticManager.GetManager().AddDataSource(new BPSelectGrid());
            SemanticManager.GetManager().AddDataSource(new DocumentSelectGrid());
        }

        public static void AddOldDatasources()
        {
            // Registers this group with no condition. The caller decides whether this method runs
            // at all.
            SemanticManager.GetManager().AddDataSource(new AccountMovements2());
            SemanticManager.GetManager().AddDataSource(new AccountMovements());
            SemanticManager.GetManager().AddDataSource(new JournalEntry());
            SemanticManager.GetManager().AddDataSource(new BPAccountMovements());
            SemanticManager.GetManager().AddDataSource(new Budget());
            SemanticManager.GetManager().AddDataSource(new Balance());
            SemanticManager.GetManager().AddDataSource(new ProfitAndLoss());
            SemanticManager.GetManager().AddDataSource(new TrialBalance());
            SemanticManager.GetManager().AddDataSource(new ChartOfAccount());
        }
    }
}
