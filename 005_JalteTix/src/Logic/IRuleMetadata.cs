/*
 * Read-only description of a rule: its name, type, target form, item, column and SAP event type.
 */
using SAPbouiCOM;

namespace JalteTix.Logic
{
    public interface IRuleMetadata
    {
        string RuleName { get; }

        string RuleType { get; }

        string FormType { get; }

        string ItemUID { get; }
        
        string Column { get; }

        BoEventTypes EventType { get; }
    }
}
