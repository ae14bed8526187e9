/*
 * Turns a menu rule's property values into a stored record. Subclasses supply the menu's identity,
 * placement and function as abstract read-only properties. DTO copies them into a new
 * JalteTix.Logic.NewMenuDTO, adding FunctionCode and IsActive from Rule and ToString() as
 * Description, then returns the result's DataDTO.
 */
using JalteTix.Logic.FunctionButton;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;
using static SwissAddonFramework.UI.Components.MenuItem;

namespace JalteTix.Rules
{
    /// <summary>
    /// Subclasses must override all seven members below as well as the abstract members of Rule.
    /// </summary>
    internal abstract class MenuRule : Rule
    {
        internal abstract string MenuName { get; }
        internal abstract string MenuUID { get; }
        internal abstract string Parent { get; }
        internal abstract string PicturePath { get; }
        internal abstract MenuType MenuType { get; }
        /// <summary>
        /// Of type FunctionType, the same type FunctionButtonRule uses for its Type member.
        /// </summary>
        internal abstract FunctionType FunctionType { get; }
        /// <summary>
        /// A string here, while FunctionButtonRule subclasses return an int Position.
        /// </summary>
        internal abstract string Position { get; }

        /// <summary>
        /// Evaluated on every read, so each call builds a new object and calls every subclass
        /// getter again.
        /// </summary>
        internal override DTOUserTable DTO
        {
            get
            {
                // The initializer reads each getter once, in the order written. Description comes
                // from ToString() and Function comes from FunctionCode.
                LogicDTO<JalteTix.Data.NewMenuDTO> menu = new JalteTix.Logic.NewMenuDTO()
                {
                    Description = ToString(),
                    Function = FunctionCode,
                    FunctionType = FunctionType,
                    IsActive = IsActive,
                    MenuName = MenuName,
                    MenuType = MenuType,
                    MenuUID = MenuUID,
                    Parent = Parent,
                    PicturePath = PicturePath,
                    Position = Position
                };
                // Only the data part of the logic object is returned; the logic wrapper is not
                // kept.
                return menu.DataDTO;
            }
        }
    }
}
