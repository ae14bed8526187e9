/*
 * Serializable exception carrying the CompilerResults given to its constructor; the parameterless
 * constructor leaves CompilerResults null.
 */
using System;
using System.CodeDom.Compiler;


namespace GarteTo.Reporting.Rendering
{
	[Serializable()]
    public class ScriptException : Exception
    {
		public ScriptException()
		{
		}

		public ScriptException(CompilerResults compilerResults)
		{
			this.compilerResults = compilerResults;
		}

        private CompilerResults compilerResults;
		public CompilerResults CompilerResults
		{
			get { return compilerResults; }
		}
    }
}
