/*
 * Builds a single registry of rule objects grouped by localisation and hands out lists of them per
 * localisation. The first GetInstance call runs the private constructor, which calls
 * InitializeRules. That method creates one instance of each optimizer, menu and function button
 * rule and passes each to RegisterRule, which files it under every localisation the rule lists. No
 * shown code changes the dictionary after that, and GetRules only reads it, joining the Default
 * list with the requested localisation's list.
 */
using JalteTix.Logic;
using JalteTix.Logic.FieldOptimizer;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalteTix.Rules
{
    internal class RuleManager
    {
        /// <summary>
        /// Holds the one instance, created on the first GetInstance call and returned by every
        /// later call.
        /// </summary>
        private static RuleManager ruleManager;

        /// <summary>
        /// Maps each localisation to its rules in registration order. The first RegisterRule call
        /// creates it, not a field initializer.
        /// </summary>
        private Dictionary<Rule.RuleLocalisation, List<Rule>> rules;

        /// <summary>
        /// Every caller gets the same object, so the rule instances and the lists inside the
        /// dictionary are shared by all of them.
        /// </summary>
        internal static RuleManager GetInstance()
        {
            if (ruleManager == null)
            {
                ruleManager = new RuleManager();
            }
            return ruleManager;
        }

        private RuleManager()
        {
            InitializeRules();
        }

        /// <summary>
        /// Builds a fresh list on each call, so a caller may change it without touching the
        /// registry, though the Rule objects in it are shared. Default rules come first, then the
        /// requested localisation's rules, each in registration order. For example,
        /// GetRules(Brazil) puts O0016, O0020 and O0023 ahead of O0017, O0018 and the other Brazil
        /// rules.
        /// </summary>
        internal List<Rule> GetRules(Rule.RuleLocalisation localisation)
        {
            List<Rule> selectedRules = new List<Rule>();

            // Guarded with ContainsKey so that a registry without Default rules adds nothing here
            // instead of throwing.
            if (rules.ContainsKey(Rule.RuleLocalisation.Default))
            {
                selectedRules.AddRange(rules[Rule.RuleLocalisation.Default]);
            }
            // Skipping Default here stops the Default rules from being added a second time when
            // Default itself is requested. A localisation with no rules adds nothing, leaving only
            // the Default rules.
            if (localisation != Rule.RuleLocalisation.Default && rules.ContainsKey(localisation))
            {
                selectedRules.AddRange(rules[localisation]);
            }
            return selectedRules;
        }

        /// <summary>
        /// The order of the calls below sets the order of each localisation list and so the order
        /// GetRules returns.
        /// </summary>
        private void InitializeRules()
        {
            //Templates
            RegisterRule(new Optimizer.O0000_Template_CS());
            RegisterRule(new Optimizer.O0000_Template_VB());

            RegisterRule(new Optimizer.O0001_GEN_Wallpaper());
            RegisterRule(new Optimizer.O0002_DOC_ShowBPInfo());
            RegisterRule(new Optimizer.O0003_SRV_ShowBPInfo());
            RegisterRule(new Optimizer.O0004_BUP_DoNotAllowStar());
            RegisterRule(new Optimizer.O0005_ITM_DoNotAllowStarOnItem());
            RegisterRule(new Optimizer.O0006_ITM_DoNotAllowStarOnItemGroup());
            RegisterRule(new Optimizer.O0007_ITM_DoNotAllowStarOnWarehouseCode());
            RegisterRule(new Optimizer.O0008_ITM_DoNotAllowStarOnWarehouseName());
            RegisterRule(new Optimizer.O0009_BUP_ValidateEmail());
            RegisterRule(new Optimizer.O0010_BUP_ValidateWebsite());
            RegisterRule(new Optimizer.O0011_BUP_IncreaseCardCode());
            RegisterRule(new Optimizer.O0012_BUP_PreventAddingSameBP());
            RegisterRule(new Optimizer.O0013_BUP_ColorField());
            RegisterRule(new Optimizer.O0014_GEN_SizeOfQueryManagerWindow());
            RegisterRule(new Optimizer.O0015_LD_CreateActivityOnBatchPrinting());
            RegisterRule(new Optimizer.O0016_LD_CheckListData());
            RegisterRule(new Optimizer.O0017_BUP_ValidateZipCodeFormat_Brazil());
            RegisterRule(new Optimizer.O0018_BUP_LookupAddressFromZipCode_Brazil());
            RegisterRule(new Optimizer.O0019_BUP_ValidateState_Brazil());
            RegisterRule(new Optimizer.O0020_LD_AddAdditionalAttachments());
            RegisterRule(new Optimizer.O0021_BUP_ValidateTaxId_Brazil());
            RegisterRule(new Optimizer.O0022_ITM_ValidateNCM_Brazil());
            RegisterRule(new Optimizer.O0023_DOC_PrintTimestamp());
            RegisterRule(new Optimizer.O0024_DOC_Incoterms_CFL_Brazil());
            RegisterRule(new Optimizer.O0025_BUP_ValidateCounty_Brazil());

            RegisterRule(new Menu.M0000_Template_CS());
            RegisterRule(new Menu.M0000_Template_VB());
            RegisterRule(new Menu.M00001_GEN_OpenRemoteSupport());


            RegisterRule(new FunctionButton.F0000_Template_CS());
            RegisterRule(new FunctionButton.F0000_Template_VB());
            RegisterRule(new FunctionButton.F0001_FIN_ExchangeRate());
            RegisterRule(new FunctionButton.F0002_BUP_OpenSalesQuotation());
            RegisterRule(new FunctionButton.F0003_BUP_OpenSalesOrder());
            RegisterRule(new FunctionButton.F0004_BUP_OpenDelivery());
            RegisterRule(new FunctionButton.F0005_BUP_OpenInvoice());
            RegisterRule(new FunctionButton.F0006_BUP_OpenServiceCall());
            RegisterRule(new FunctionButton.F0007_BUP_OpenEmail());
            RegisterRule(new FunctionButton.F0008_BUP_ShowOnGoogleMaps());
            RegisterRule(new FunctionButton.F0009_BUP_ShowRouteOnGoogleMaps());
            RegisterRule(new FunctionButton.F0010_BUP_CopyAddress());
            RegisterRule(new FunctionButton.F0011_BUP_FillAddressByZipCode());
            RegisterRule(new FunctionButton.F0012_BUP_CopyBPDataToClipboard());
        }

        /// <summary>
        /// The same object goes into every list its Localisations names, so a rule listing both
        /// Default and Brazil would appear twice in GetRules(Brazil).
        /// </summary>
        private void RegisterRule(Rule rule)
        {
            // The first call creates the dictionary, so it exists before GetRules reads it.
            if (rules == null)
            {
                rules = new Dictionary<Rule.RuleLocalisation, List<Rule>>();
            }

            foreach (Rule.RuleLocalisation localisation in rule.Localisations)
            {
                // A localisation seen for the first time gets an empty list before the rule is
                // added to it.
                if (!rules.ContainsKey(localisation))
                {
                    rules.Add(localisation, new List<Rule>());
                }
                rules[localisation].Add(rule);
            }
        }
    }
}
