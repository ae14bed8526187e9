/*
 * Lexer whose scheme follows a chosen Languages value: setting Language loads an XML scheme string
 * from this class's resources, while assigning Scheme directly switches Language back to Custom. A
 * counter lets the Scheme setter tell a reload apart from an outside assignment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using global::QWhale.Syntax;


namespace GarteTo.Reporting.QWhale.Syntax.Schemes
{
	/// <summary>
	/// Lexer that loads its scheme for a predefined language.
	/// </summary>
	[ToolboxItem(false)]
	public class LanguageParser : Lexer
	{
		#region constructors

		public LanguageParser()
		{
			language = Languages.Custom;
		}

		#endregion

		private Languages language;

		[Description("Specifies language to analize.")]
		[DefaultValue(Languages.Custom)]
		public Languages Language
		{
			get { return language; }
			set
			{
				if (language != value)
				{
					language = value;
					UpdateScheme();
				}
			}
		}

		private int schemeUpdateCount;
		private void UpdateScheme()
		{
			// While the counter is nonzero, any Scheme assignment made during the reload leaves
			// language alone; finally restores the counter even if loading throws.
			schemeUpdateCount++;
			try
			{
				ResourceManager resourceManager = new ResourceManager(typeof(LanguageParser));
				// Example: Languages.Custom gives the key "language Custom"; a missing or
				// non-string resource clears the scheme instead.
				string scemeName = String.Format("language {0}", language);
				object res = resourceManager.GetObject(scemeName);
				if (res != null && res is String)
					XmlScheme = (string)res;
				else Scheme.ClearScheme();
			}
			finally
			{
				schemeUpdateCount--;
			}
		}

		public bool ShouldSerializeXmlScheme()
		{
			// XmlScheme is serialized only for Custom; predefined languages reload it from
			// resources.
			return language == Languages.Custom;
		}

		public override string XmlScheme
		{
			get
			{
				return base.XmlScheme;
			}
			set
			{
				base.XmlScheme = value;
			}
		}

		public override ILexScheme Scheme
		{
			get
			{
				return base.Scheme;
			}
			set
			{
				base.Scheme = value;
				if (schemeUpdateCount == 0)
					language = Languages.Custom;
			}
		}
	}
}
