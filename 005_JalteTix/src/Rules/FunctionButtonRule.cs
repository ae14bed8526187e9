/*
 * Adds the button-specific settings every function button rule must supply and builds the data
 * record from them. The DTO getter creates a new FunctionButtonDTO on each read and returns its
 * DataDTO.
 */
using System;
using SwissAddonFramework.DI.UserTables;
using JalteTix.Logic;

namespace JalteTix.Rules
{
    internal abstract class FunctionButtonRule : Rule
    {
        #region Abstract Properties
        internal abstract String FunctionName { get; }
        internal abstract Logic.FunctionButton.FunctionType Type { get; }
        internal abstract String FormType { get; }
        internal abstract String PicturePath { get; }
        internal abstract Boolean DisplayNoButton { get; }
        internal abstract int Position { get; }
        #endregion

        internal override DTOUserTable DTO
        {
            get
            {
                // Function is filled from FunctionCode, so every DTO read loads and translates the
                // embedded file again. Description comes from Rule.ToString and FunctionName from
                // Name.
                return (new FunctionButtonDTO
                {
                    DisplNoButton = this.DisplayNoButton,
                    FormType = this.FormType,
                    Function = this.FunctionCode,
                    FunctionName = this.Name,
                    Description = this.ToString(),
                    IsActive = this.IsActive,
                    PicturePath = this.PicturePath,
                    Position = this.Position,
                    Type = this.Type
                }).DataDTO;
            }
        }
    }
}
