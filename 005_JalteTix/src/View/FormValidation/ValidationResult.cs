/*
 * Carries a validator's outcome, where success simply means no error message has been set.
 */
using System;

namespace JalteTix.View.FormValidation
{
    class ValidationResult
    {
        public bool Success
        {
            get
            {
                return String.IsNullOrEmpty(ErrorMessage);
            }
        }

        public string ErrorMessage { get; set; }
    }
}
