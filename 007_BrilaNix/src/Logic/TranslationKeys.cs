/*
 * String constants naming the text entries looked up through UDTUtils.Translate, grouped by prefix
 * into button captions, labels, messages and errors. Callers pass a constant rather than literal
 * text; for example, RightClickHandler shows Translate(ERR_NoSelectedRow) in the status bar when a
 * matrix parameter has no selected row.
 */
namespace BrilaNix.Logic {
    /// <summary>
    /// Keys passed to UDTUtils.Translate under the RENROLOR_UDTHANDLER resource. Each value equals
    /// its name, so renaming a value requires the same key in Translations.xml.
    /// </summary>
    class TranslationKeys {

        /// <summary>
        /// Used as button captions; RightClickHandler passes Translate(OK) as the button text of
        /// its missing-parameter message box.
        /// </summary>
        public const string OK = "OK";
        public const string Cancel = "Cancel";

        /// <summary>
        /// LBL_ keys hold label and caption text shown on forms and menus.
        /// </summary>
        public const string LBL_UDTHandlerConfigMenu = "LBL_UDTHandlerConfigMenu";
        public const string LBL_UserTables = "LBL_UserTables";
        public const string LBL_Description = "LBL_Description";
        public const string LBL_Value = "LBL_Value";
        public const string LBL_InsertParameter = "LBL_InsertParameter";
        public const string LBL_Next = "LBL_Next";

        /// <summary>
        /// MSG_ keys are informational or confirmation texts, such as asking before a definition is
        /// removed.
        /// </summary>
        public const string MSG_ConfirmDefinitionRemoval = "MSG_ConfirmDefinitionRemoval";
        public const string MSG_FoundMatch = "MSG_FoundMatch";
        public const string MSG_NoMatchesFound = "MSG_NoMatchesFound";

        public const string ERR_FailedToLoadConfigForm = "ERR_FailedToLoadConfigForm";
        public const string ERR_SaveChangesFirst = "ERR_SaveChangesFirst";
        /// <summary>
        /// Shown in the status bar by each catch block of RightClickHandler after the exception is
        /// logged, so the user sees a generic message while the details go to the log.
        /// </summary>
        public const string ERR_UnexpectedError = "ERR_UnexpectedError";
        public const string ERR_SpecifyMenuId = "ERR_SpecifyMenuId";
        public const string ERR_TableNotFound = "ERR_TableNotFound";
        public const string ERR_ErrorAddingRow = "ERR_ErrorAddingRow";
        public const string ERR_ErrorDeletingRow = "ERR_ErrorDeletingRow";
        public const string ERR_ErrorDuplicatingRow = "ERR_ErrorDuplicatingRow";
        public const string ERR_ErrorSavingTable = "ERR_ErrorSavingTable";
        public const string ERR_InvalidFormMode = "ERR_InvalidFormMode";
        /// <summary>
        /// Shown when a configured parameter reads from a matrix but no row was selected at the
        /// right click, which stops the handler from opening.
        /// </summary>
        public const string ERR_NoSelectedRow = "ERR_NoSelectedRow";
        public const string ERR_FormAlreadyOpen = "ERR_FormAlreadyOpen";
        public const string ERR_InvalidTable = "ERR_InvalidTable";
        public const string ERR_InvalidColumn = "ERR_InvalidColumn";
        public const string ERR_LinkedFieldAlpha = "ERR_LinkedFieldAlpha";
        public const string ERR_MissingValues = "ERR_MissingValues";
        public const string ERR_MissingUDTDescription = "ERR_MissingUDTDescription";
        public const string ERR_CodeUdfExists = "ERR_CodeUdfExists";
        public const string ERR_NameIdValidationError = "ERR_NameIdValidationError";
        public const string ERR_NameIdMustBeUnique = "ERR_NameIdMustBeUnique";
        public const string ERR_ActionNotAllowed = "ERR_ActionNotAllowed";
        public const string ERR_ErrorCreatingUDTForm = "ERR_ErrorCreatingUDTForm";
        public const string ERR_NoUDFDefined = "ERR_NoUDFDefined";
        public const string ERR_ExecutingQuery = "ERR_ExecutingQuery";
        public const string ERR_SeeLogForDetails = "ERR_SeeLogForDetails";
        public const string ERR_FillingComboBox = "ERR_FillingComboBox";
        public const string ERR_SaveConfigFirst = "ERR_SaveConfigFirst";
        public const string ERR_LinkedValueDescMandatory = "ERR_LinkedValueDescMandatory";
        
    }
}
