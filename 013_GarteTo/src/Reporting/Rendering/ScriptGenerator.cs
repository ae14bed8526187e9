using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.CodeDom;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using GarteTo.Reporting.Components;
using GarteTo.Reporting.DOM;
using GarteTo.Framework;
using GarteTo.Framework.Localization;
using System.Collections.Generic;
using GarteTo.Framework.Utilities;
using System.Globalization;
using System.Threading;

namespace GarteTo.Reporting.Rendering
{
	/// <summary>
    /// Provides methods for generating script for report document.
    /// </summary>
    public class ScriptGenerator
    {
        /// <summary>
        /// Method is pragmas for right error position in script.
        /// </summary>
        public class ErrorInfo
        {
            private string templateName = string.Empty;
            private string objectName = string.Empty;
            private string propertyName = string.Empty;

            /// <summary>
            /// Set only when template, object and property names were all found.
            /// </summary>
            private bool defineSource;
            private string errorText;
            private int line;
            private int column;

            public bool DefineSource => defineSource;
            public string TemplateName => templateName;
            public string ObjectName => objectName;
            public string PropertyName => propertyName;
            /// <summary>
            /// Example: object "textBox1" and property "Text" give "textBox1.Text"; with nothing
            /// parsed the result is just ".".
            /// </summary>
            public string MemberName => ObjectName + "." + PropertyName;
            public string ErrorText => errorText;
            public int Line => line;
            public int Column => column;

            public ErrorInfo(CompilerError error)
            {
                line = error.Line;
                column = error.Column;
                errorText = error.ErrorText;

                string filename = error.FileName;

                // Any directory part is cut off (Windows or Unix separator). With no separator the
                // index is -1 and the whole name is kept.
                int si1 = filename.LastIndexOfAny(new char[] { '\\', '/' });

                string name = filename.Substring(si1 + 1);

                // No '$' means the error is not in a mapped member, so only line, column and text
                // are kept.
                int i1 = name.IndexOf("$");

                if (i1 < 0)
                    return;
                templateName = name.Substring(0, i1);

                // str2 holds the text after the first '$', e.g. "textBox1$Text".
                string str2 = name.Substring(i1 + 1);

                int i2 = str2.IndexOf("$");
                if (i2 < 0)
                    return;
                objectName = str2.Substring(0, i2);

                // i3 finds the same '$' as i2, so the property name is everything after the second
                // '$' of the full name.
                int i3 = str2.IndexOf("$");
                if (i3 < 0)
                    return;

                propertyName = str2.Substring(i3 + 1);
                
                defineSource = true;
            }

            /// <summary>
            /// Gets line pragma for code statement location.
            /// </summary>
            [ExcludeDocumentation]
            public static CodeLinePragma GetStatementLinePragma(string propertyName)
            {
                return new CodeLinePragma(propertyName, 1);
            }

            /// <summary>
            /// Gets line pragma for report component code statement location.
            /// </summary>
            [ExcludeDocumentation]
            public static CodeLinePragma GetLinePragma(ReportComponent component, string propertyName, string templateName)
            {
                // A '$' in the template name becomes '&' so it cannot be taken as a separator when
                // ErrorInfo splits the name. Example: template "A$B", component "label1" and
                // property "Text" give "A&B$label1$Text".
                return new CodeLinePragma(String.Format("{0}${1}${2}", templateName.Replace("$", "&"), component.Name, propertyName), 1);
            }
        }

        private Document document;
        /// <summary>
        /// Set by CompileScript; CreateScriptInstance reads it.
        /// </summary>
        private Assembly scriptAssembly;
        /// <summary>
        /// Built by GenerateScript; CompileScript and WriteScript read it.
        /// </summary>
        private CodeCompileUnit scriptDOM;
        private string templateName;

        /// <summary>
        /// Added as the base type of the generated Script class. CreateScriptInstance casts the new
        /// instance to ReportScriptBase, so a replacement type must derive from it.
        /// </summary>
        private Type reportScriptBaseType = typeof(ReportScriptBase);

        /// <summary>
        /// Gets or sets report script class base type.
        /// </summary>
        public Type ReportScriptBaseType
        {
            get { return reportScriptBaseType; }
            set { reportScriptBaseType = value; }
        }

        /// <summary>
        /// Static cache of CompilerResults keyed by DocumentGuid. It is shared by all generators in
        /// the process and guarded by locking the table itself.
        /// </summary>
        private static Hashtable scripts = new Hashtable();

        /// <summary>
        /// Assemblies already referenced in the current compile, keyed by simple assembly name;
        /// cleared at the start of each CompileScript.
        /// </summary>
        private Hashtable asms = new Hashtable();

        /// <summary>
        /// Initialize new instance of ScriptGenerator class.
        /// </summary>
        /// <param name="document">Report document.</param>
        public ScriptGenerator(Document document): 
            this(document, "")
        {
        }
        /// <summary>
        /// Initialize new instance of ScriptGenerator class.
        /// </summary>
        /// <param name="document">Report document.</param>
        /// <param name="templateName">Report template name.</param>
        public ScriptGenerator(Document document, string templateName)
        {
            this.document = document;
            this.templateName = templateName;
        }

        /// <summary>
        /// Gets line pragma for report component.
        /// </summary>
        [ExcludeDocumentation]
        public CodeLinePragma GetLinePragma(ReportComponent component, string propertyName)
        {
            return ScriptGenerator.ErrorInfo.GetLinePragma(component, propertyName, templateName);
        }

        /// <summary>
        /// Gets script assembly.
        /// </summary>
        public Assembly ScriptAssembly
        {
            get { return this.scriptAssembly; }
        }
        /// <summary>
        /// Gets script compile unit - code DOM.
        /// </summary>
        public CodeCompileUnit ScriptDOM
        {
            get { return this.scriptDOM; }
        }

        private void CollectControlsIn(ReportControl c, Hashtable t)
        {
            // Depth-first walk that adds each named control under its name. The first control
            // found with a name wins, and later duplicates and unnamed controls are left out.
            // Children of unnamed containers are still visited.
            if (c.Name != string.Empty && !t.Contains(c.Name))
                t.Add(c.Name, c);
            if (c is IContainerControl)
                foreach (ReportControl cc in (c as IContainerControl).Controls)
                    CollectControlsIn(cc, t);
        }

        private Hashtable CollectControls()
        {
            Hashtable t = new Hashtable();
            // Pages are walked in the document's order, which decides which control keeps a
            // duplicated name.
            foreach (Page page in document.Pages)
                CollectControlsIn(page, t);
            return t;
        }

        private ScriptInfoCollection CollectScripts(Hashtable controls)
        {
            ScriptInfoCollection scripts = new ScriptInfoCollection();
            // Each collected control adds its own script entries first; the document adds its
            // entries last.
            foreach (ReportControl c in controls.Values)
                c.GetScripts(scripts);
            document.GetScripts(scripts);
            return scripts;
        }

        /// <summary>
        /// Generate script code dom.
        /// </summary>
        public void GenerateScript()
        {
            Hashtable controls = CollectControls();
            ScriptInfoCollection scripts = CollectScripts(controls);

            scriptDOM = new CodeCompileUnit();
            // The namespace and the class name "Script" must match the full name that
            // CreateScriptInstance looks up.
            CodeNamespace nSpace = new CodeNamespace("GarteTo.Reporting.ReportScript");
            // Records language and compiler version as a comment in the generated source, e.g.
            // "ScriptLanguage:'CSharp v3.5'".
            CodeComment comment = new CodeComment(String.Format("ScriptLanguage:'{0} v{1}'",
                    document.ScriptLanguage, document.CompilerVersion));
            nSpace.Comments.Add(new CodeCommentStatement(comment));
            
            scriptDOM.Namespaces.Add(nSpace);

            StringCollection importsCollection = new StringCollection();
            // Line breaks in either order, as well as commas, split the imports. Example:
            // "System.Data\r\nSystem.Xml, System.Text" gives "System.Data", "System.Xml" and "
            // System.Text", which are trimmed below.
            importsCollection.AddRange(document.ImportsString.Replace("\n\r", ",").Replace("\r\n", ",").Split(new char[] { ',' }));
            // These namespaces are added unless already listed; Microsoft.VisualBasic is added
            // only for VB scripts.
            if (!importsCollection.Contains("System"))
                importsCollection.Add("System");
            if (!importsCollection.Contains("GarteTo.Reporting.DOM"))
                importsCollection.Add("GarteTo.Reporting.DOM");
            if (!importsCollection.Contains("GarteTo.Framework.Drawing"))
                importsCollection.Add("GarteTo.Framework.Drawing");
            if ((document.ScriptLanguage == ScriptLanguage.VisualBasicNET) && (!importsCollection.Contains("Microsoft.VisualBasic")))
                importsCollection.Add("Microsoft.VisualBasic");

            for (int i = 0; i < importsCollection.Count; i++)
                importsCollection[i] = importsCollection[i].Trim();

            foreach (String namespaceImport in importsCollection)
            {
                // Empty entries, e.g. from an empty ImportsString or a trailing comma, produce no
                // import.
                if (namespaceImport != String.Empty)
                {
                    CodeNamespaceImport decales = new CodeNamespaceImport(namespaceImport);
                    // Errors in an import point back to the document's Imports property.
                    decales.LinePragma = GetLinePragma(document, "Imports");
                    nSpace.Imports.Add(decales);
                }
            }


            CodeTypeDeclaration script = new CodeTypeDeclaration("Script");
            script.IsClass = true;
            script.BaseTypes.Add(ReportScriptBaseType);
            nSpace.Types.Add(script);

            // add fields
            foreach (ReportControl c in controls.Values)
            {
                // One private field per named control, typed with the control's runtime type and
                // named after the control. Control names therefore have to be valid identifiers in
                // the script language.
                CodeMemberField f = new CodeMemberField(c.GetType(), c.Name);
                f.Attributes = MemberAttributes.Private;
                script.Members.Add(f);
            }

            // add cosntructor
            CodeConstructor ctor = new CodeConstructor();
            // The parameter list (Document, ObjectPointerCollection, RenderEngine) must stay in
            // step with the constructor lookup in CreateScriptInstance. All three arguments pass
            // straight to the base constructor.
            ctor.Attributes = MemberAttributes.Public;
            CodeParameterDeclarationExpression prm = new CodeParameterDeclarationExpression(typeof(Document), "document");
            ctor.Parameters.Add(prm);
            prm = new CodeParameterDeclarationExpression(typeof(ObjectPointerCollection), "dataObjects");
            ctor.Parameters.Add(prm);
            prm = new CodeParameterDeclarationExpression(typeof(RenderEngine), "engine");
            ctor.Parameters.Add(prm);

            ctor.BaseConstructorArgs.AddRange(new CodeExpression[] { 
                    new CodeArgumentReferenceExpression("document"), 
                    new CodeArgumentReferenceExpression("dataObjects"),
                    new CodeArgumentReferenceExpression("engine")});

            foreach (ReportControl c in controls.Values)
            {
                // Emits, in C#, a line like this.textBox1 =
                // ((ControlType)(document.ControlByName("textBox1"))); for each collected control.
                CodeAssignStatement stmt = new CodeAssignStatement();
                stmt.Left = new CodeFieldReferenceExpression(
                        new CodeThisReferenceExpression(),
                        c.Name);
                stmt.Right = new CodeCastExpression(
                        c.GetType(),
                        new CodeMethodInvokeExpression(
                            new CodeArgumentReferenceExpression("document"),
                            "ControlByName",
                            new CodePrimitiveExpression(c.Name)));
                ctor.Statements.Add(stmt);
            }

            // Every script entry gets an event subscription. The handler name is Control.Name +
            // "_" + EventName, e.g. "textBox1_Click", the same name the handler loop below gives
            // the method.
            foreach (ScriptInfo s in scripts)
            {
                CodeAttachEventStatement stmt = new CodeAttachEventStatement();
                // Document events are reached through the base class Document property, because
                // the document is not among the collected controls and so has no field.
                if (s.Control == document)
                    stmt.Event = new CodeEventReferenceExpression(
                            new CodePropertyReferenceExpression(
                            new CodeCastExpression(typeof(ReportScriptBase), 
                                new CodeThisReferenceExpression()),
                            "Document"), 
                            s.EventName);
                else
                    stmt.Event = new CodeEventReferenceExpression(
                            new CodeFieldReferenceExpression(
                            new CodeThisReferenceExpression(),
                            s.Control.Name),
                            s.EventName);
                stmt.Listener = new CodeDelegateCreateExpression(
                        new CodeTypeReference(s.EventDelegateType),
                        new CodeThisReferenceExpression(),
                        s.Control.Name + "_" + s.EventName);
                ctor.Statements.Add(stmt);
            }

            script.Members.Add(ctor);

            // CommonScript is emitted verbatim as members of the Script class after the
            // constructor, where the fields and methods it declares are visible to the handlers.
            if (document.CommonScript != string.Empty)
            {
                CodeSnippetTypeMember fields = 
                    new CodeSnippetTypeMember(document.CommonScript);
                fields.LinePragma = GetLinePragma(document, "CommonScript");
                script.Members.Add(fields);
            }

            // add event handlers
            foreach (ScriptInfo s in scripts)
            {
                // Each handler takes (object sender, EventArgType e). Its body runs the bindings
                // first, then the entry's CodeDom statements, then the user's script text.
                CodeMemberMethod m = new CodeMemberMethod();
                m.Attributes = MemberAttributes.Private;
                m.Name = s.Control.Name + "_" + s.EventName;
                CodeParameterDeclarationExpression prms = new CodeParameterDeclarationExpression(typeof(Object), "sender");
                m.Parameters.Add(prms);
                prms = new CodeParameterDeclarationExpression(s.EventArgType, "e");
                m.Parameters.Add(prms);

                // add bindings
                if (s.Bindings != null)
                {
                    foreach (ReportDataBinding binding in s.Bindings)
                    {
                        CodeAssignStatement stmt = new CodeAssignStatement();
                        stmt.Left = new CodePropertyReferenceExpression(
                                new CodeFieldReferenceExpression(
                                new CodeThisReferenceExpression(),
                                s.Control.Name),
                                binding.PropertyName);
                        // The property is looked up on the control's runtime type; its type
                        // decides whether the expression is converted.
                        PropertyInfo pi = s.Control.GetType().GetProperty(binding.PropertyName);
                        // Example: binding Text of type string with expression "Fields.Name" gives
                        // this.textBox1.Text = ((string)(TypeUtilities.CastType(Fields.Name,
                        // typeof(string)))). For an object-typed property, the trimmed expression
                        // is assigned as is.
                        if (pi.PropertyType != typeof(object))
                        {
                            CodeMethodInvokeExpression cmie = new CodeMethodInvokeExpression(
                                new CodeTypeReferenceExpression(typeof(TypeUtilities)),
                                "CastType",
                                new CodeSnippetExpression(binding.Expression),
                                new CodeTypeOfExpression(pi.PropertyType));
                            stmt.Right = new CodeCastExpression(pi.PropertyType, cmie);
                        }
                        else
                        {
                            stmt.Right = new CodeSnippetExpression(binding.Expression.Trim());
                        }
                        m.Statements.Add(stmt);
                        stmt.LinePragma = GetLinePragma(s.Control, String.Format("DataBindings['{0}'].Expression", binding.PropertyName));
                    }
                }

                // add statements
                if (s.Statements != null)
                {
                    foreach (CodeStatement statement in s.Statements)
                    {
                        if (statement.LinePragma != null)
                        {
                            if (statement.LinePragma.FileName.StartsWith("@"))
                            {
                                statement.LinePragma = new CodeLinePragma(
                                    statement.LinePragma.FileName.Substring(1),
                                    1);
                            }
                            else
                            {
                                statement.LinePragma = GetLinePragma(s.Control, statement.LinePragma.FileName);
                            }
                        }
                        m.Statements.Add(statement);
                    }
                }

                // add script
                CodeSnippetStatement snippet = new CodeSnippetStatement(s.ScriptText);
                // The user's event script goes last and is emitted verbatim. Its errors map to the
                // control's EventName + "Script" property, e.g. "ClickScript".
                snippet.LinePragma = GetLinePragma(s.Control, s.EventName + "Script");
                m.Statements.Add(snippet);
                script.Members.Add(m);
            }

        }

        private string GetProperty(CodeStatement cs)
        {
            StringBuilder sb = new StringBuilder();
            if (cs is CodeAssignStatement)
            {
                CodeDomProvider provider = GetProvider();
                provider.GenerateCodeFromExpression(
                    (cs as CodeAssignStatement).Left,
                    new StringWriter(sb),
                    new CodeGeneratorOptions()
                );
            }
            else
            {
                sb.Append(cs.GetType().Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null when CustomLanguageProvider is empty, names no type TypeUtilities can find,
        /// or names a type not derived from CodeDomProvider. Callers treat null as no compiler.
        /// </summary>
        private static CodeDomProvider GetCustomProvider(Document document, Dictionary<string, string> providerOptions)
        {
            CodeDomProvider provider = null;
            string providerClassName = document.CustomLanguageProvider;
            if (providerClassName.Length > 0)
            {
                Type customProviderType = TypeUtilities.FindType(providerClassName);
                if (customProviderType != null && customProviderType.IsSubclassOf(typeof(CodeDomProvider)))
                {
                    provider = CreateProvider(customProviderType, providerOptions);
                }
            }
            return provider;
        }

        /// <summary>
        /// With options, the type needs a constructor taking the options dictionary; otherwise it
        /// needs a parameterless one. Activator.CreateInstance throws MissingMethodException when
        /// the needed constructor is absent.
        /// </summary>
        private static CodeDomProvider CreateProvider(Type t, Dictionary<string, string> providerOptions)
        {
            CodeDomProvider provider = null;
            if (providerOptions.Count > 0)
                provider = (CodeDomProvider)Activator.CreateInstance(t, new object[] { providerOptions });
            else
                provider = (CodeDomProvider)Activator.CreateInstance(t);

            return provider;
            
        }

        /// <summary>
        /// Creates new instance of System.CodeDom.Compiler.CodeDomProvider object.
        /// </summary>
        private CodeDomProvider GetProvider()
        {
            return GetProvider(document);
        }

        /// <summary>
        /// Each call builds a new provider instance.
        /// </summary>
        internal static CodeDomProvider GetProvider(Document document)
        {
            Dictionary<string, string> providerOptions = new Dictionary<string, string>();
            // A non-blank CompilerVersion becomes the option "CompilerVersion" with a "v" prefix,
            // e.g. "3.5" gives "v3.5". A blank or whitespace version adds no options.
            if (!String.IsNullOrEmpty(document.CompilerVersion) && document.CompilerVersion.Trim().Length > 0)
                providerOptions.Add("CompilerVersion", "v" + document.CompilerVersion);

            switch (document.ScriptLanguage)
            {
                case ScriptLanguage.CSharp:
                    if (providerOptions.Count > 0)
                        return CreateProvider(typeof(Microsoft.CSharp.CSharpCodeProvider), providerOptions);
                    else
                        return new Microsoft.CSharp.CSharpCodeProvider();


                case ScriptLanguage.VisualBasicNET:
                    if (providerOptions.Count > 0)
                        return CreateProvider(typeof(Microsoft.VisualBasic.VBCodeProvider), providerOptions);
                    else
                        return new Microsoft.VisualBasic.VBCodeProvider();

                case ScriptLanguage.Custom:
                    return GetCustomProvider(document, providerOptions);

                // Unknown languages give null, just like a missing custom provider.
                default:
                    return null;
            }
        }

        private void AddReference(CompilerParameters prms, Assembly asm)
        {
            // References each assembly once per simple name, by its file location.
            AssemblyName an = asm.GetName();
            string version = an.Version.ToString();
            if (version != "0.0.0.0")
            {
                string location = asm.Location;
                // An empty Location, as for assemblies loaded from bytes, cannot be passed to the
                // compiler, so the assembly is skipped.
                if (location.Length == 0)
                    return;
                if (asms[an.Name] == null)
                {
                    prms.ReferencedAssemblies.Add(location);
                    asms[an.Name] = asm;
                }
                else
                {
                    Assembly asmContained = (Assembly)asms[an.Name];
                    // prefer the assembly matching the current UI culture;
                    // only affects when application culture 
                    // is not invariant
                    CultureInfo applicationCluture = Thread.CurrentThread.CurrentUICulture;
                    // Example: with UI culture de-DE, a same-named assembly of culture de-DE
                    // replaces an earlier one of another culture. An earlier one that already
                    // matches the UI culture is kept.
                    if (an.CultureInfo.Equals(applicationCluture)
                            && !asmContained.GetName().CultureInfo.Equals(applicationCluture))
                    {
                        prms.ReferencedAssemblies.Remove(asmContained.Location);
                        prms.ReferencedAssemblies.Add(location);
                        asms[an.Name] = asm;
                    }
                }
            }
        }

        /// <summary>
        /// Compile the script. Throws an exception if compile was failed.
        /// </summary>
        public void CompileScript()
        {
            // The per-name reference table starts empty for each compile.
            asms.Clear();
            CodeDomProvider cdp = GetProvider();

            // With a null provider, CanNotFindCompilerFor names the custom provider class whatever
            // the script language.
            if (cdp != null)
            {
                CompilerResults res;

                // The static cache is checked first. A document already compiled in this process
                // reuses its results, even when this generator's scriptDOM differs.
                lock (scripts)
                {
                    res = scripts[document.DocumentGuid] as CompilerResults;
                }

				if (res == null)
				{
					CompilerParameters prms = new CompilerParameters();
					prms.GenerateInMemory = true;

                    // The core, component, data, framework, reporting, drawing and Windows Forms
                    // assemblies are referenced first, then every assembly loaded in the
                    // AppDomain.
                    AddReference(prms, typeof(int).Assembly);
                    AddReference(prms, typeof(System.ComponentModel.Component).Assembly);
                    AddReference(prms, typeof(System.Data.DataSet).Assembly);
                    AddReference(prms, typeof(GarteTo.Framework.Atom).Assembly);
                    AddReference(prms, typeof(GarteTo.Reporting.DOM.ReportControl).Assembly);
                    AddReference(prms, typeof(System.Drawing.Pen).Assembly);
                    AddReference(prms, typeof(System.Windows.Forms.Control).Assembly);
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        // An exception while reading one loaded assembly only skips that assembly.
                        try { AddReference(prms, asm); }
                        catch { }
                    }

                    StringBuilder sb = new StringBuilder();
                    using (StringWriter writer = new StringWriter(sb))
                    {
                        WriteScript(writer);
                    }
                    // The second check inside the lock keeps any result another thread stored
                    // since the first check, so each DocumentGuid is compiled once. Compilation
                    // runs while the lock is held.
                    lock (scripts)
                    {
                        if (scripts[document.DocumentGuid] == null)
                        {
                            scripts[document.DocumentGuid] = cdp.CompileAssemblyFromDom(prms, this.scriptDOM);
                        }

                        res = scripts[document.DocumentGuid] as CompilerResults;
                    }
                }

                // CompilerResults.Errors also holds warnings; only errors stop the render.
                if ((res != null) && res.Errors.HasErrors)
                    throw new ScriptException(res);
                // The assembly is taken from the results, which may be cached and shared with
                // other generators for the same document.
                this.scriptAssembly = res.CompiledAssembly;
            }
            else
                throw ReportingExceptionBuilder.CanNotFindCompilerFor(document.CustomLanguageProvider);
        }

        /// <summary>
        /// Write script to TextWriter.
        /// </summary>
        /// <param name="writer">The TextWriter object.</param>
        public void WriteScript(TextWriter writer)
        {
            // Writes nothing when no provider exists for the language; scriptDOM must already be
            // built by GenerateScript.
            CodeDomProvider prv = GetProvider();
            if (prv != null)
            {
                CodeGeneratorOptions opts = new CodeGeneratorOptions();
                // An empty indent string makes the generated lines unindented.
                opts.IndentString = "";
                prv.GenerateCodeFromCompileUnit(this.scriptDOM, writer, opts);
            }
        }
        /// <summary>
        /// Creates script instance - operate by object instance for script methods.
        /// </summary>
        ///<param name="dataObjects">Pointer on data objects.</param>
        /// <param name="engine">Render engine.</param>
        public ReportScriptBase CreateScriptInstance(ObjectPointerCollection dataObjects, RenderEngine engine)
        {
            // Requires CompileScript to have run. The type name and constructor signature must
            // match what GenerateScript emits, and each call makes a new Script instance bound to
            // this generator's document.
            Type type = scriptAssembly.GetType("GarteTo.Reporting.ReportScript.Script");
            ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(Document), typeof(ObjectPointerCollection), typeof(RenderEngine) });
            return (ReportScriptBase)ci.Invoke(new object[] { document, dataObjects, engine });
        }

        /// <summary>
        /// Gets one expression for proper report operation.
        /// </summary>
        /// <param name="bandName">Detail band name.</param>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Expression for compile engine calculation.</returns>
        public string GenerateAccessFieldExpression(string bandName, string fieldName)
        {
            // Renders this.band["field"] in the provider's language; e.g. band "Detail1" and field
            // "Name" give this.Detail1["Name"] in C#. Without a provider, it returns localized
            // error text instead of code, with "Script language not found" as the default.
            CodeDomProvider prv = GetProvider();
            if (prv != null)
            {
                CodeGeneratorOptions opts = new CodeGeneratorOptions();
                CodeIndexerExpression codeExpr = new CodeIndexerExpression(
                    new CodeFieldReferenceExpression(
                    new CodeThisReferenceExpression(), bandName),
                    new CodeExpression[] { new CodePrimitiveExpression(fieldName) });
                using (StringWriter writer = new StringWriter())
                {
                    prv.GenerateCodeFromExpression(codeExpr, writer, opts);
                    return writer.ToString();
                }
            }
            else
                return Language.CurrentLanguage.GetString("Reporting.Rendering", "CantFindScriptLanguage", "Script language not found");
        }
    }
}
