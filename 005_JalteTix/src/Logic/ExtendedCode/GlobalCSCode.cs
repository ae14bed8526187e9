/*
 * Wraps caller-supplied C# member declarations in a fixed namespace and class and compiles them.
 * The compiler is created on first use and kept for later calls. The resulting assembly is stored
 * in shared static state, and success or failure is reported as a bool.
 */
using JalteTix.Logic.Code;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using System;
using System.CodeDom.Compiler;
using System.Reflection;

namespace JalteTix.Logic.ExtendedCode
{
    class GlobalCSCode
    {
        private static ICompiler compiler = null;
        private static Assembly assembly = null;

        public static bool CompileScript(bool debugMode, string Source)
        {
            // Source is pasted as the body of class JalteTix.Helper.Global, so it may hold only
            // member declarations and no using directives.
            string prefix = @"
                        namespace JalteTix.Helper
                        {
                            public class Global
                            {
                                %%%toReplace%%%
                            }
                        }";

            prefix = prefix.Replace("%%%toReplace%%%", Source);

            if (compiler == null)
                compiler = new Compiler(Language.CS);

            try
            {
                CompilerResults results = compiler.CompileScript(true, debugMode, prefix);
                // The stored assembly is replaced only when compilation does not throw; on failure
                // the exception is logged and the previous assembly stays in place.
                assembly = results.CompiledAssembly;
                return true;
            }
            catch (Exception e)
            {
                ModuleUtils.Log(e);
                return false;
            }
        }
    }
}
