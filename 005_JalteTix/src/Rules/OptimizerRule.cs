/*
 * Turns an optimizer rule into a stored utility record. Subclasses supply sixteen abstract
 * read-only values covering the expression, the action, the warning, the target and the trigger.
 * DTO copies them into a new JalteTix.Logic.UtilityDTO together with IsActive, FunctionCode
 * (stored as Expression) and ToString() (stored as RuleName), then returns the result's DataDTO.
 */
using JalteTix.Logic.FieldOptimizer;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using static SwissAddonFramework.UI.Components.ModeComponent;

namespace JalteTix.Rules
{
    /// <summary>
    /// A subclass must override all sixteen members below as well as the abstract members of Rule.
    /// </summary>
    internal abstract class OptimizerRule : Rule
    {
        internal abstract ExpressionType ExpressionType { get; }
        internal abstract JalteTix.Logic.FieldOptimizer.Action Action { get; }
        internal abstract bool DisplayWarning { get; }
        internal abstract string WarningText { get; }
        internal abstract bool WarningBox { get; }
        internal abstract bool WarningStatus { get; }
        /// <summary>
        /// These three Basis values are kept apart from FormType, ItemUID and Column, and DTO
        /// copies each one to its own field.
        /// </summary>
        internal abstract string FormTypeBasis { get; }
        internal abstract string ItemUIDBasis { get; }
        internal abstract string ColumnBasis { get; }
        internal abstract string FormType { get; }
        internal abstract string ItemUID { get; }
        internal abstract string Column { get; }
        /// <summary>
        /// Typed directly as SAPbouiCOM.BoEventTypes, so the stored value is the UI API's own event
        /// enumeration.
        /// </summary>
        internal abstract SAPbouiCOM.BoEventTypes EventType { get; }
        internal abstract bool BeforeEvent { get; }
        /// <summary>
        /// A FormModes value that subclasses may build with a bitwise OR, as O0010 does with Add
        /// and Update.
        /// </summary>
        internal abstract FormModes FormMode { get; }
        internal abstract bool RefreshItem { get; }

        /// <summary>
        /// Evaluated on every read, so each call builds a new record and calls every getter again.
        /// </summary>
        internal override DTOUserTable DTO
        {
            get
            {
                // The initializer reads each getter once, in the order written. FunctionCode is
                // stored as Expression and ToString() as RuleName.
                LogicDTO<JalteTix.Data.UtilityDTO> utility = new JalteTix.Logic.UtilityDTO()
                {
                    Action = Action,
                    BeforeEvent = BeforeEvent,
                    Column = Column,
                    ColumnBasis = ColumnBasis,
                    DisplayWarning = DisplayWarning,
                    EventType = EventType,
                    Expression = FunctionCode,
                    ExpressionType = ExpressionType,
                    FormMode = FormMode,
                    FormType = FormType,
                    FormTypeBasis = FormTypeBasis,
                    IsActive = IsActive,
                    ItemUID = ItemUID,
                    ItemUIDBasis = ItemUIDBasis,
                    RefreshItem = RefreshItem,
                    RuleName = ToString(),
                    WarningBox = WarningBox,
                    WarningStatus = WarningStatus,
                    WarningText = WarningText
                };
                // Only the data part of the logic object is returned; the logic wrapper is not
                // kept.
                return utility.DataDTO;
            }
        }
    }
}
