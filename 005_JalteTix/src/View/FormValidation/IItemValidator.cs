using SAPbouiCOM;
using SwissAddonFramework.UI.Components;

namespace JalteTix.View.FormValidation
{
    /// <summary>
    /// Validates an item
    /// </summary>
    interface IItemValidator
    {
        /// <summary>
        /// Validates an item
        /// </summary>
        /// <param name="form">Form</param>
        /// <returns>Validation result</returns>
        ValidationResult Validate(SwissAddonFramework.UI.Components.Form form);
    }
}
