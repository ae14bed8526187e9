using SAPbouiCOM.Framework;
using SAPbouiCOM;
using Application = SAPbouiCOM.Framework.Application;
using SwissAddonFramework;
using JalteTix.Logic;

namespace JalteTix.View
{
    /// <summary>
    /// Interface for forms of the customizations utility
    /// </summary>
    interface ICustomizeForm
    {
        /// <summary>
        /// Left position of the form
        /// </summary>
        int Left { get; }

        /// <summary>
        /// Width of the form
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height of the form
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Top position of the form
        /// </summary>
        int Top { get; }

        /// <summary>
        /// Reload Permissions
        /// </summary>
        /// <param name="dtoCode">DTOCode</param>
        /// <param name="value">new permission value</param>
        void PermissionUpdate(string dtoCode, string value);
    }
}
