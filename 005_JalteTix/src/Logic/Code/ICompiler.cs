using System.CodeDom.Compiler;

namespace JalteTix.Logic.Code
{
    internal interface ICompiler
    {
        /// <summary>
        /// Compile the provided scrip
        /// </summary>
        /// <param name="sourcecode">The script to compile</param>
        /// <returns>returns the Results of the compilatrion containing errors and warnings</returns>
        CompilerResults CompileScript(bool throwCompileException, bool debugMode ,string sourcecode);

        /// <summary>
        /// Reports which source language CompileScript expects, either CS or VBNET.
        /// </summary>
        Language Language { get; }
    }

    public enum Language
    {
        CS = 0,
        VBNET = 1
    }
}
