/*
 * Builds a syntax parser for a document's embedded script, for use by the script editor.
 * CreateParser picks a C# or VB parser from ScriptLanguage and the parser type, then turns on
 * completion, error, quick-info and auto-complete options. It registers namespaces from
 * ImportsString plus a few defaults, and assemblies gathered by AddReference into the asms table.
 * It also registers every named control on the document's pages and loads code snippets supplied
 * by the designer. The asms table is cleared at the start of each CreateParser call.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.CodeDom.Compiler;
using System.Reflection;
using System.ComponentModel.Design;
using System.Threading;
using GarteTo.Framework.Utilities;
using GarteTo.Reporting.QWhale.Syntax;
using GarteTo.Reporting.QWhale.Syntax.Parsers;
using global::QWhale.Syntax;
using global::QWhale.Syntax.Parsers;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Designer;
using GarteTo.Reporting.Rendering;

namespace GarteTo.Reporting.DOM.Design
{
	/// <summary>
	/// Provides methods for the syntax parsing of an embedded script for a given document.
	/// </summary>
	public class ScriptParser
	{
		#region Variables
		
		private Document document;
        /// <summary>
        /// Maps an assembly's simple name to the single Assembly chosen for it. AddReference fills
        /// it, and CreateParser registers its values with the parser.
        /// </summary>
        private Hashtable asms = new Hashtable();
		private ScriptParserType scriptParserType;
		
		#endregion

		#region Constructors
		
		/// <summary>
		/// Creates an instance of the GarteTo.Reporting.DOM.Design.ScriptParser class.
		/// </summary>
		/// <param name="document">The document that contains the script to parse.</param>
		/// <param name="scriptParserType">The options for the script parser.</param>
		public ScriptParser( Document document, ScriptParserType scriptParserType )
		{
			this.document = document;
			this.scriptParserType = scriptParserType;
		}
		
		#endregion

		#region Methods

		private void AddReference( CompilerParameters prms, Assembly asm )
		{
      AssemblyName name = asm.GetName();
      string position = name.Version.ToString();
         

      if ( position != "0.0.0.0" ) { 
      position = asm.Location;
      if ( position.Length != 0 ) { 
      	if ( asms[name.Name] == null ) {
          
      		prms.ReferencedAssemblies.Add(position);         
      		asms[name.Name] = asm;         
      	} else {
          Assembly curr = (Assembly)asms[name.Name];
      		CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
          if ( name.CultureInfo.Equals(uiCulture) &&
          	!curr.GetName().CultureInfo.Equals(uiCulture)) { 
              // The old path is removed before the new one is added, so the references hold one
              // path per simple name, matching asms.
              prms.ReferencedAssemblies.Remove(curr.Location);

          prms.ReferencedAssemblies.Add(position);
              asms[name.Name] = asm;
            
          }

        }
      }     
    }
		}
		
		/// <summary>
		/// Returns an instance of the provider that matches the value of the Document.ScriptLanguage property.
		/// </summary>
		private CodeDomProvider GetProvider( Document document )
		{
			return ScriptGenerator.GetProvider(document);
		}

		/// <summary>
		/// Returns an instance of the provider that matches the value of the name parameter.
		/// </summary>
		private CodeDomProvider GetProvider( string name )
		{
			// Returns null for an empty name, for a type that cannot be found, or for a type that
			// does not derive from CodeDomProvider. The found type needs a public parameterless
			// constructor for Activator.
			if ( name.Length > 0 )
			{
				Type codeProviderType = TypeUtilities.FindType(name);
				if ( codeProviderType != null && codeProviderType.IsSubclassOf(typeof(CodeDomProvider)) )
				{
					return (CodeDomProvider)Activator.CreateInstance(codeProviderType);
				}
			}
			return null;
		}


        #region Collect Report Controls
        /// <summary>
        /// Keys controls by Name across all pages, depth first. Unnamed controls are skipped, and
        /// when two controls share a name the first one reached wins.
        /// </summary>
        private Hashtable CollectControls(Document document)
        {
            Hashtable list = new Hashtable();

            foreach (DOM.Page p in document.Pages)
                CollectControlsIn(p, list);

            return list;
        }

        private void CollectControlsIn(ReportControl c, Hashtable t)
        {
            if (c.Name != string.Empty && !t.Contains(c.Name))
                t.Add(c.Name, c);

            // Containers are walked recursively, so controls nested at any depth are included.
            if (c is IContainerControl)
            {
                IContainerControl scc = c as IContainerControl;
                foreach (ReportControl rc in scc.Controls)
                    CollectControlsIn(rc, t);
            }
        }
        #endregion

		/// <summary>
		/// Creates a parser (GarteTo.Reporting.QWhale.Syntax.Parser) depending on the Document.ScriptLanguage property of the document.
		/// </summary>
		public Parser CreateParser()
		{
            // Stays null for any script language other than C# or VB, in which case the method
            // returns null before setting options.
            NetSyntaxParser csParser = null;

            // create CS parser
            if (document.ScriptLanguage == ScriptLanguage.CSharp)
            {
                // ClassBody gets the class-body parser and MethodBody the method-body parser. Any
                // other type gets the method-body parser with its extra flag set to true.
                if (scriptParserType == ScriptParserType.ClassBody) 
					csParser = new CsClassBodyParser();
                else if (scriptParserType == ScriptParserType.MethodBody) 
					csParser = new CsMethodBodyParser(document);
				else
					csParser = new CsMethodBodyParser(document, true);
            }            
            // create VB parser
            else if (document.ScriptLanguage == ScriptLanguage.VisualBasicNET)
            {
                // Every type other than ClassBody gets the method-body parser for VB.
                if (scriptParserType == ScriptParserType.ClassBody)
                    csParser = new VbClassBodyParser();

                else
                    csParser = new VbMethodBodyParser(document, null);
            }
            else
                return null;


			#region Parser Options
			
			csParser.Options |= SyntaxOptions.CodeCompletion;
			csParser.Options |= SyntaxOptions.SyntaxErrors;
			csParser.Options |= SyntaxOptions.QuickInfoTips;
			csParser.Options |= SyntaxOptions.AutoComplete;
			
			#endregion

			
			#region Parser namespaces


			StringCollection nsCollection = new StringCollection();
			// Splits ImportsString on commas after turning "\r\n" and "\n\r" line breaks into
			// commas. Entries are trimmed only when registered, and an empty ImportsString yields
			// one empty entry.
			nsCollection.AddRange(document.ImportsString.Replace("\n\r", ",").Replace("\r\n", ",").Split(','));
			
			// add defaultly imported namespaces for compatibility
			if ( !nsCollection.Contains("System") )
				nsCollection.Add("System");
				
			// The defaults are added only when not already listed, so an explicit import is not
			// registered twice.
			if ( !nsCollection.Contains("GarteTo.Reporting.DOM") )
				nsCollection.Add("GarteTo.Reporting.DOM");
				
			if ( !nsCollection.Contains("GarteTo.Framework.Drawing") )
				nsCollection.Add("GarteTo.Framework.Drawing");
			
				
			if ( document.ScriptLanguage == ScriptLanguage.VisualBasicNET && !nsCollection.Contains("Microsoft.VisualBasic") )
				nsCollection.Add("Microsoft.VisualBasic");
				
			#endregion


            #region Parser assemblies

            // Clearing keeps one call's assembly choices from carrying over into the next.
            asms.Clear();
            CodeDomProvider provider = GetProvider(document);
            // Assemblies are gathered only when a CodeDom provider exists for the language;
            // otherwise asms stays empty and no assembly is registered.
            if (provider != null)
            {
                // Here prms only collects paths during AddReference; CreateParser does not pass it
                // on anywhere.
                CompilerParameters prms = new CompilerParameters();
                prms.GenerateInMemory = true;
                // The core assemblies are added first, so they hold their names against same-named
                // assemblies found later, apart from the UI-culture rule.
                AddReference(prms, typeof(int).Assembly);
                AddReference(prms, typeof(System.ComponentModel.Component).Assembly);
                AddReference(prms, typeof(System.Data.DataSet).Assembly);
                AddReference(prms, typeof(GarteTo.Framework.Atom).Assembly);
                AddReference(prms, typeof(ReportControl).Assembly);
                AddReference(prms, typeof(System.Drawing.Pen).Assembly);
                AddReference(prms, typeof(System.Windows.Forms.Control).Assembly);

                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly asm in assemblies)
                {

                    // Any exception from a single assembly is swallowed, so one unreadable
                    // assembly does not stop the rest from being registered.
                    try
                    {
                        AddReference(prms, asm);

                    }
                    catch { }
                }
            }



            foreach (string ns in nsCollection)
                csParser.RegisterNamespace(ns.Trim());

            
            // Hashtable enumeration order is unspecified, so assemblies are registered in no
            // particular order.
            foreach (Assembly asm in asms.Values) {
              csParser.RegisterAssembly(asm);
            }
            #endregion



            #region Parser objects

            // Each named control is registered under its Name, so scripts can refer to controls
            // directly.
            Hashtable controls = CollectControls(document);
            foreach (ReportControl c in controls.Values)
                csParser.RegisterObject(c.Name, c);

            #endregion




            #region Code completion

            // The designer may supply a snippet stream for the language; it is closed after
            // loading, and a null stream skips this step.
            Stream d_ = ReportDesigner.OnRequestCodeSnippets(document.ScriptLanguage);

            if (d_ != null)
            {
                ((ICodeCompletionProvider)csParser.CodeSnippets).LoadStream(d_);
                d_.Close();
            }
            #endregion

            return csParser;
        }

		#endregion

	}
}
