using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Localization
{
	/// <summary>
	/// Gives the text of a string in a language.
	/// </summary>
	[ComVisible(true)]
	public interface ILanguage
	{
		string GetString(string sectionName, string stringName, string defaultValue, params object[] args);
	}

	/// <summary>
	/// An object that re-reads its texts when the language changes.
	/// </summary>
	[ComVisible(true)]
	public interface ILocalize
	{
		void Localize();
	}

	/// <summary>
	/// A language: its strings come from a localization file; a string the file lacks (and every
	/// string of the default language, which has no file) is the default text. Arguments are put
	/// into the text with string.Format.
	/// </summary>
	[ComVisible(true)]
	public class Language : ILanguage
	{
		private static Language defaultLanguage = new Language(null);
		private static Language currentLanguage = defaultLanguage;
		private static bool localizeProperties;

		private LocalizationFile file;

		public Language(LocalizationFile file)
		{
			this.file = file;
		}

		/// <summary>
		/// Reads the language from a localization file.
		/// </summary>
		public static Language Load(string path)
		{
			LocalizationFile file = new LocalizationFile();
			file.Read(path);
			return new Language(file);
		}

		public LocalizationFile File
		{
			get { return file; }
		}

		public string GetString(string sectionName, string stringName, string defaultValue, params object[] args)
		{
			string text = file != null ? file.GetString(sectionName, stringName, defaultValue) : defaultValue;
			if(args != null && args.Length > 0 && text != null)
				return string.Format(CultureInfo.CurrentCulture, text, args);
			return text;
		}

		public static Language DefaultLanguage
		{
			get { return defaultLanguage; }
		}

		/// <summary>
		/// The language of every text of the engine. Setting it raises CurrentLangugeChanged.
		/// </summary>
		public static Language CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				currentLanguage = value ?? defaultLanguage;
				if(CurrentLangugeChanged != null)
					CurrentLangugeChanged(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Whether property grids show localized property names.
		/// </summary>
		public static bool LocalizeProperties
		{
			get { return localizeProperties; }
			set
			{
				localizeProperties = value;
				if(LocalizePropertiesChanged != null)
					LocalizePropertiesChanged(null, EventArgs.Empty);
			}
		}

		public static event EventHandler CurrentLangugeChanged;

		public static event EventHandler LocalizePropertiesChanged;
	}

	/// <summary>
	/// Binds a property of a component to a string of the localization: section, string name,
	/// property name and the default text.
	/// </summary>
	[ComVisible(true)]
	public class LocalizationBind
	{
		private string sectionName;
		private string stringName;
		private string properyName;
		private string defaultValue;

		public LocalizationBind(string sectionName, string stringName, string properyName, string defaultValue)
		{
			this.sectionName = sectionName;
			this.stringName = stringName;
			this.properyName = properyName;
			this.defaultValue = defaultValue;
		}

		public string SectionName { get { return sectionName; } }

		public string StringName { get { return stringName; } }

		public string ProperyName { get { return properyName; } }

		public string DefaultValue { get { return defaultValue; } }
	}

	/// <summary>
	/// The bindings of one component, owned by a LocalizationProvider.
	/// </summary>
	[ComVisible(true)]
	public class LocalizationBindCollection : System.Collections.CollectionBase
	{
		private LocalizationProvider provider;

		public LocalizationBindCollection(LocalizationProvider provider)
		{
			this.provider = provider;
		}

		public LocalizationBindCollection(LocalizationProvider provider, System.Collections.IList binds) : this(provider)
		{
			if(binds != null)
				foreach(LocalizationBind bind in binds)
					Add(bind);
		}

		public LocalizationBindCollection(LocalizationProvider provider, LocalizationBind[] binds) : this(provider)
		{
			if(binds != null)
				foreach(LocalizationBind bind in binds)
					Add(bind);
		}

		public LocalizationProvider Provider { get { return provider; } }

		public LocalizationBind this[int index] { get { return (LocalizationBind)List[index]; } }

		public int Add(LocalizationBind bind)
		{
			return List.Add(bind);
		}

		public void Remove(LocalizationBind bind)
		{
			List.Remove(bind);
		}

		public LocalizationBind GetBindByPropertyName(string propertyName)
		{
			foreach(LocalizationBind bind in List)
				if(bind.ProperyName == propertyName)
					return bind;
			return null;
		}
	}

	/// <summary>
	/// A localization file: sections of named strings, stored as XML
	/// (&lt;Localization&gt;&lt;Section Name=".."&gt;&lt;String Name=".."&gt;text&lt;/String&gt;...).
	/// </summary>
	[ComVisible(true)]
	public class LocalizationFile
	{
		private System.Collections.Generic.SortedDictionary<string, System.Collections.Generic.SortedDictionary<string, string>> sections =
			new System.Collections.Generic.SortedDictionary<string, System.Collections.Generic.SortedDictionary<string, string>>();

		public void Read(string path)
		{
			sections.Clear();
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.Load(path);
			foreach(System.Xml.XmlElement section in document.DocumentElement.SelectNodes("Section"))
				foreach(System.Xml.XmlElement str in section.SelectNodes("String"))
					SetString(section.GetAttribute("Name"), str.GetAttribute("Name"), str.InnerText);
		}

		public void Write(string path)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			System.Xml.XmlElement root = document.CreateElement("Localization");
			document.AppendChild(root);
			foreach(var section in sections)
			{
				System.Xml.XmlElement sectionElement = document.CreateElement("Section");
				sectionElement.SetAttribute("Name", section.Key);
				root.AppendChild(sectionElement);
				foreach(var str in section.Value)
				{
					System.Xml.XmlElement strElement = document.CreateElement("String");
					strElement.SetAttribute("Name", str.Key);
					strElement.InnerText = str.Value;
					sectionElement.AppendChild(strElement);
				}
			}
			document.Save(path);
		}

		public StringCollection GetSectionIdentifiers()
		{
			StringCollection result = new StringCollection();
			foreach(string name in sections.Keys)
				result.Add(name);
			return result;
		}

		public StringCollection GetStringIdentifiers(string sectionName)
		{
			StringCollection result = new StringCollection();
			System.Collections.Generic.SortedDictionary<string, string> section;
			if(sectionName != null && sections.TryGetValue(sectionName, out section))
				foreach(string name in section.Keys)
					result.Add(name);
			return result;
		}

		public string GetString(string sectionName, string stringName, string defaultValue)
		{
			System.Collections.Generic.SortedDictionary<string, string> section;
			string value;
			if(sectionName != null && stringName != null && sections.TryGetValue(sectionName, out section) && section.TryGetValue(stringName, out value))
				return value;
			return defaultValue;
		}

		public void SetString(string sectionName, string stringName, string value)
		{
			System.Collections.Generic.SortedDictionary<string, string> section;
			if(!sections.TryGetValue(sectionName, out section))
			{
				section = new System.Collections.Generic.SortedDictionary<string, string>();
				sections[sectionName] = section;
			}
			section[stringName] = value;
		}

		public void RemoveString(string sectionName, string stringName)
		{
			System.Collections.Generic.SortedDictionary<string, string> section;
			if(sections.TryGetValue(sectionName, out section))
				section.Remove(stringName);
		}
	}
}
