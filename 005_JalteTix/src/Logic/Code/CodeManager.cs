using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using JalteTix.Logic.EasyFunction;

namespace JalteTix.Logic.Code {
    /// <summary>
    /// One manager per script language. It keeps method bodies keyed by "Run_" plus the caller's
    /// key, merges them into the source of a single JalteTix.Helper class and compiles that class
    /// only when it is next needed.
    /// </summary>
    class CodeManager {
        /// <summary>
        /// Filled on first request for each language. GetCSManager and GetVBManager always hand
        /// back the same object afterwards.
        /// </summary>
        private static Dictionary<Language, CodeManager> instances = new Dictionary<Language, CodeManager>();
        /// <summary>
        /// Keys already carry the "Run_" prefix and become method names in the generated class, so
        /// each key must be a valid identifier in the target language.
        /// </summary>
        protected Dictionary<string, string> codepiceses = new Dictionary<string, string>();
        protected string usingscode = "";
        protected string globalcode = "";
        /// <summary>
        /// These usings share one line and only the last ends in a line break. The user's usings
        /// follow right after them.
        /// </summary>
        public const string GlobalCSNamespace = "using System;" +
            "using SwissAddonFramework.UI.Components;" +
            "using SwissAddonFramework.UI.Dialogs;" +
            "using SwissAddonFramework.Messaging;" +
            "using customize = SwissAddonFramework;\r\n";
        public const string GlobalVBNamespace = "Imports System\r\n" +
            "Imports SwissAddonFramework.UI.Components\r\n" +
            "Imports SwissAddonFramework.UI.Dialogs\r\n" +
            "Imports SwissAddonFramework.Messaging\r\n" +
            "Imports customize = SwissAddonFramework\r\n" +
            "Imports Microsoft.VisualBasic\r\n";
        protected ICompiler compiler;
        protected bool debugMode = false;

        protected bool dirty = false;
        protected string sourcecode;
        protected object helperObject = null;

        public static CodeManager GetCSManager() {
            return GetInstance(Language.CS);
        }
        public static CodeManager GetVBManager() {
            return GetInstance(Language.VBNET);
        }
        private static CodeManager GetInstance(Language language) {
            CodeManager cm = null;
            if (instances.ContainsKey(language)) {
                cm = instances[language];
            } else {
                cm = new CodeManager(language);
                instances.Add(language, cm);
            }
            return cm;
        }
        private CodeManager(Language language) {
            switch (language) {
                case Language.CS:
                    compiler = new Compiler(Language.CS);
                    break;
                case Language.VBNET:
                    compiler = new Compiler(Language.VBNET);
                    break;
            }
        }

        /// <summary>
        /// Adding an existing key replaces its body. Any change sets dirty, so the next
        /// HelperObject access recompiles.
        /// </summary>
        public void AddMethod(string key, string code) {
            key = "Run_" + key;
            if (codepiceses.ContainsKey(key)) {
                codepiceses[key] = code;
            } else {
                codepiceses.Add(key, code);
            }
            dirty = true;
        }
        /// <summary>
        /// A key that is not present is ignored by the dictionary, but dirty is still set and a
        /// recompile follows.
        /// </summary>
        public void RemoveMethod(string key) {
            key = "Run_" + key;
            codepiceses.Remove(key);
            dirty = true;
        }
        /// <summary>
        /// Keys are copied first because removing from a dictionary while enumerating it throws.
        /// Dirty is set only when something was actually removed.
        /// </summary>
        public void RemoveAllRowFunctionMethods() {
            foreach (string key in new List<string>(codepiceses.Keys)) {
                if (key.StartsWith("Run_ER_")) {
                    codepiceses.Remove(key);
                    dirty = true;
                }
            }
        }
        public void RemoveAllEasyFunctionMethods() {
            foreach (string key in new List<string>(codepiceses.Keys)) {
                if (key.StartsWith("Run_EF_")) {
                    codepiceses.Remove(key);
                    dirty = true;
                }
            }
        }

        /// <summary>
        /// The source text is always rebuilt, but it is compiled only when compile is true. A
        /// compile failure is logged and rethrown, and helperObject then keeps its previous
        /// instance.
        /// </summary>
        protected void MergeCode(bool compile) {
            MergeCode(ExcludeCodePart.NO, "");
            if (!compile) { return; }
            try {
                CompilerResults cr = compiler.CompileScript(true, debugMode, sourcecode);
                helperObject = cr.CompiledAssembly.CreateInstance("JalteTix.Helper");
            } catch (Exception ex) {
                ModuleUtils.Log(ex);
                throw ex;
            }
        }
        /// <summary>
        /// For a language not listed here, sourcecode is left as it was.
        /// </summary>
        private void MergeCode(ExcludeCodePart part, string name) {
            switch (compiler.Language) {
                case Language.CS:
                    MergeCSCode(part, name);
                    break;
                case Language.VBNET:
                    MergeVBCode(part, name);
                    break;
            }
        }
        /// <summary>
        /// Builds the layout: global usings, user usings, namespace JalteTix, class Helper,
        /// globals, one method per body, then the EasyFunction helpers. The excluded part is
        /// swapped for the marker %%%toReplace%%% so the result shows where that part would sit.
        /// </summary>
        private void MergeCSCode(ExcludeCodePart part, string name) {
            if (part != ExcludeCodePart.USINGS) {
                sourcecode = usingscode + "\r\n\r\n";
            } else {
                sourcecode = "%%%toReplace%%%\r\n";
            }
            // Usings must come before the namespace declaration in C#, so the fixed ones are put
            // in front.
            sourcecode = GlobalCSNamespace + sourcecode;
            sourcecode += "namespace JalteTix\r\n" +
                "{\r\n" +
                "public class Helper\r\n" +
                "{\r\n" +
                "\r\n" +
                "// Globals ----------\r\n" +
                "%%%toReplaceInternal%%%\r\n" +
                "\r\n" +
                "// EasyFunctions\r\n" +
                "%%%toReplaceEasyFunctions%%%\r\n" +
                "\r\n" +
                "}\r\n" +
                "}";
            string code;
            if (part != ExcludeCodePart.GLOBAL) {
                code = globalcode + "\r\n";
            } else {
                code = "%%%toReplace%%%\r\n";
            }
            string theValue;
            foreach (KeyValuePair<string, string> kvp in codepiceses) {
                // __pVal is not declared in this template. The globals or the EasyFunction helper
                // code must declare it, or the C# build fails.
                theValue = "__pVal = pVal;\r" + kvp.Value;
                if (part == ExcludeCodePart.METHOD && kvp.Key == name) {
                    theValue = "%%%toReplace%%%";
                }
                // Contains matches "FB_" or "NM_" anywhere in the key, and those keys get void
                // methods. Every other body must return a bool on all paths.
                if (kvp.Key.Contains("FB_") || kvp.Key.Contains("NM_")) {
                    code += "// Function: " + kvp.Key + " ----------\r\n" +
                        "public void " + kvp.Key + "(JalteTix.Logic.CustomizeEvent pVal) {\r\n" +
                        theValue + "\r\n}\r\n";
                } else {
                    code += "// Function: " + kvp.Key + " ----------\r\n" +
                        "public bool " + kvp.Key + "(JalteTix.Logic.CustomizeEvent pVal) {\r\n" +
                        theValue + "\r\n}\r\n";
                }
            }
            // Only the C# template has the EasyFunctions placeholder, so VB scripts never receive
            // these helpers.
            sourcecode = sourcecode.Replace("%%%toReplaceInternal%%%", code);
            sourcecode = sourcecode.Replace("%%%toReplaceEasyFunctions%%%", 
                CustomizeCodeGenerator.GetHelperFunctionCode(CustomizeCodeGenerator.Language.CSharp));
        }
        protected void MergeVBCode(ExcludeCodePart part, string name) {
            if (part != ExcludeCodePart.USINGS) {
                sourcecode = usingscode + "\r\n\r\n";
            } else {
                sourcecode = "%%%toReplace%%%\r\n";
            }
            sourcecode = GlobalVBNamespace + sourcecode;
            sourcecode += "Namespace JalteTix\r\n" +
                "Class Helper\r\n" +
                "\r\n" +
                "' Globals ----------\r\n" +
                "%%%toReplaceInternal%%%\r\n" +
                "\r\n" +
                "End Class\r\n" +
                "End Namespace";
            string code;
            if (part != ExcludeCodePart.GLOBAL) {
                code = globalcode + "\r\n";
            } else {
                code = "%%%toReplace%%%\r\n";
            }
            string theValue;
            foreach (KeyValuePair<string, string> kvp in codepiceses) {
                // Unlike the C# path, VB bodies get no __pVal assignment.
                theValue = kvp.Value;
                if (part == ExcludeCodePart.METHOD && kvp.Key == name) {
                    theValue = "%%%toReplace%%%";
                }
                if (kvp.Key.Contains("FB_") || kvp.Key.Contains("NM_")) {
                    code += "' Function: " + kvp.Key + " ----------\r\n" +
                        "Public Sub " + kvp.Key + "(pVal As JalteTix.Logic.CustomizeEvent)\r\n" +
                        theValue + "\r\nEnd Sub\r\n";
                } else {
                    code += "' Function: " + kvp.Key + " ----------\r\n" +
                        "Public Function " + kvp.Key + "(pVal As JalteTix.Logic.CustomizeEvent) As Boolean\r\n" +
                        theValue + "\r\nEnd Function\r\n";
                }
            }
            sourcecode = sourcecode.Replace("%%%toReplaceInternal%%%", code);
        }

        /// <summary>
        /// key is given without the "Run_" prefix, so Execute("EF_X", ...) calls Run_EF_X. Reading
        /// HelperObject may trigger a recompile first. paramList must match the single
        /// CustomizeEvent parameter.
        /// </summary>
        public object Execute(string key, params object[] paramList) {
            return HelperObject.GetType().InvokeMember("Run_" + key,
                (BindingFlags.InvokeMethod), null, HelperObject, paramList);
        }
        public enum ExcludeCodePart { NO, USINGS, GLOBAL, METHOD }
        /// <summary>
        /// For METHOD, name is compared with the stored keys, so it must include the "Run_" prefix.
        /// The source is rebuilt but never compiled here.
        /// </summary>
        public string GetPartialSourcecode(ExcludeCodePart part, string name) {
            switch (part) {
                case ExcludeCodePart.USINGS:
                    MergeCode(ExcludeCodePart.USINGS, name);
                    break;
                case ExcludeCodePart.GLOBAL:
                    MergeCode(ExcludeCodePart.GLOBAL, name);
                    break;
                case ExcludeCodePart.METHOD:
                    MergeCode(ExcludeCodePart.METHOD, name);
                    break;
                default:
                    MergeCode(ExcludeCodePart.NO, "");
                    break;
            }
            return sourcecode;
        }
        
        /// <summary>
        /// The value is passed to the compiler, so changing it forces a recompile.
        /// </summary>
        public bool DebugMode {
            get { return debugMode; }
            set { debugMode = value; dirty = true; }
        }
        public string Usingscode {
            get { return usingscode; }
            set { usingscode = value; dirty = true; }
        }
        public string Globalcode {
            get { return globalcode; }
            set { globalcode = value; dirty = true; }
        }
        /// <summary>
        /// Rebuilds the text only. It neither compiles nor clears dirty.
        /// </summary>
        public string Sourcecode {
            get {
                MergeCode(false);
                return sourcecode;
            }
        }
        /// <summary>
        /// Compiles lazily. If compilation throws, dirty stays set and the next access tries again.
        /// </summary>
        public object HelperObject {
            get {
                if (helperObject == null || dirty) {
                    MergeCode(true);
                    dirty = false;
                }
                return helperObject;
            }
        }
    }
}
