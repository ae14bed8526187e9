using System.Windows.Forms;
using SAPbouiCOM;
using JalteTix.View;
namespace JalteTix.Logic.FunctionButton
{
    /// <summary>
    /// Types for function buttons
    /// </summary>
    internal enum FunctionType
    {
        /// <summary>
        /// Event
        /// </summary>
        EVENT,
        /// <summary>
        /// External programm
        /// </summary>
        SHELL = 10,
        /// <summary>
        /// CS-Code
        /// </summary>
        CSCODE = 20,
        /// <summary>
        /// VB-Code
        /// </summary>
        VBCODE,
        /// <summary>
        /// Easy Function
        /// </summary>
        EASYFUNCTION = 30,
        /// <summary>
        /// Row Function
        /// </summary>
        ROWFUNCTION

    }
}
