/*
 * Exception that keeps the source text that failed to compile together with its CompilerResults,
 * and exposes both plus the results' error collection.
 */
using System;

using System.CodeDom.Compiler;

namespace JalteTix.Logic.Code
{
    class CodeCompilerException : Exception
    {
        protected string source;
        protected CompilerResults compiledResults;

        /// <summary>
        /// Both arguments are stored as given, so a null results object makes Errors throw when
        /// read.
        /// </summary>
        public CodeCompilerException(string source, CompilerResults compiledResults)
        {
            this.source = source;
            this.compiledResults = compiledResults;
        }

        public string SourceCode { get { return source; } }
        public CompilerResults CompilerOutput { get { return compiledResults; } }

        /// <summary>
        /// The errors of the CompilerResults
        /// </summary>
        public CompilerErrorCollection Errors { get { return compiledResults.Errors; } }
    }
}
