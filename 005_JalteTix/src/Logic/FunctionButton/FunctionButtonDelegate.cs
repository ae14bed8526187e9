using System;
using SwissAddonFramework;

namespace JalteTix.Logic.FunctionButton
{
    /// <summary>
    /// Delegate models all function button functions
    /// </summary>
    /// <param name="pVal">Customize Event object</param>
    internal delegate void FunctionButtonDelegate(CustomizeEvent pVal);
}
