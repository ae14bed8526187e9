using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text;
using JalteTix.Logic.Code;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using SAPbouiCOM;
using SwissAddonFramework.Messaging;

namespace JalteTix.Logic.Code
{
    class Compiler : ICompiler
    {
        private CodeDomProvider codeProvider;
        public Language Language { get; private set; }

        public Compiler(Language language)
        {
            switch (language)
            {
                case Language.CS:
                    this.codeProvider = new CSharpCodeProvider(new Dictionary<String, String>() { { "CompilerVersion", "v4.0" } });
                    break;
                case Language.VBNET:
                    this.codeProvider = new VBCodeProvider(new Dictionary<String, String>() { { "CompilerVersion", "v4.0" } });
                    break;
            }
            this.Language = language;
        }

        /// <summary>
        /// In every case that doesn't throw, the raw CompilerResults is returned even when
        /// compilation failed, so callers must check Errors.HasErrors themselves.
        /// </summary>
        public CompilerResults CompileScript(Boolean throwCompileException, Boolean debugMode, String sourcecode)
        {
            CompilerResults retVal = null;
            CompilerParameters options = GetCompilerParameters(debugMode);


            retVal = codeProvider.CompileAssemblyFromSource(options, sourcecode);

            if (retVal.Errors.HasErrors)
            {
                if (throwCompileException)
                {
                    //If we get an error, we throw a CompileException with the
                    //CompileEr53rorCollection, so that the exception contains the full
                    //information provided by the compiled, including line numbers, etc.
                    throw new CodeCompilerException(sourcecode, retVal);
                }

                var outputMessage = new StringBuilder();

                //Write the errors out to the Trace log.
                foreach (CompilerError error in retVal.Errors)
                {
                    // Warnings are not logged; only errors are.
                    if (!error.IsWarning)
                    {
                        String message = String.Format("Compiler error: {0}", error.ToString());
                        Debug.WriteMessage(message, Debug.DebugLevel.ERROR);
                    }
                }
            }

            return retVal;
        }

        private CompilerParameters GetCompilerParameters(Boolean debugMode)
        {
            var options = new CompilerParameters();
            options.GenerateExecutable = false;
            // Debug mode writes the assembly to disk, keeps the temporary source files and emits
            // symbols, which a debugger needs to step into the generated code.
            options.GenerateInMemory = !debugMode;
            options.TempFiles.KeepFiles = debugMode;
            options.IncludeDebugInformation = debugMode;

            if (options.ReferencedAssemblies.Count == 0)
            {
                var addedAssemblyNames = new List<string>();

                //Add each currently-loaded, physical assembly to the system
                //CodeGenerationOptions
                foreach (System.Reflection.Assembly CurrentAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        // Assemblies with an empty Location are skipped. The list of full names
                        // stops an assembly that is loaded more than once from being referenced
                        // twice.
                        if (!string.IsNullOrEmpty(CurrentAssembly.Location) && !addedAssemblyNames.Contains(CurrentAssembly.FullName))
                        {
                            addedAssemblyNames.Add(CurrentAssembly.FullName);
                            options.ReferencedAssemblies.Add(CurrentAssembly.Location);
                        }
                    }
                    catch (NotSupportedException)
                    {
                        //Debug exceptions are raised for Dynamic Assemblies: This 
                        //Catch ignores Dynamic Assemblies, and only adds Physical
                        //assemblies to the CodeGenerationOptions.
                    }
                    catch (Exception ex)
                    {
                        // Any other failure for a single assembly is logged and the loop moves on,
                        // so one bad assembly doesn't stop the whole compile.
                        ModuleUtils.Log(ex);
                    }
                }
            }

            return options;
        }


    }
}
