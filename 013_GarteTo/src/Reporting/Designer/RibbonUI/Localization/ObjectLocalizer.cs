using System.Collections.Generic;
using System.Reflection;
using GarteTo.Framework.Localization;

namespace GarteTo.Reporting.Designer.RibbonUI.Localization
{
	/// <summary>
	/// Keeps which text property of which ribbon object shows which localized string, and sets
	/// them all in the current language on Localize. Strings missing from the language keep their
	/// default text.
	/// </summary>
	public class ObjectLocalizer
	{
		private readonly List<KeyValuePair<object, PropertyLocalizationBind>> binds = new List<KeyValuePair<object, PropertyLocalizationBind>>();
		private string defaultSectionName = string.Empty;

		/// <summary>
		/// The section of the binds added without one.
		/// </summary>
		public string DefaultSectionName
		{
			get { return defaultSectionName; }
			set { defaultSectionName = value; }
		}

		public void Add(object target, string keyName, string propertyName, string defaultValue)
		{
			Add(target, defaultSectionName, keyName, propertyName, defaultValue, false);
		}

		/// <summary>
		/// A composite bind takes its key under the default section: section.key.
		/// </summary>
		public void Add(object target, string sectionName, string keyName, string propertyName, string defaultValue, bool isComposite)
		{
			PropertyLocalizationBind bind = isComposite
				? new PropertyLocalizationBind(defaultSectionName, sectionName + "." + keyName, propertyName, defaultValue, true)
				: new PropertyLocalizationBind(sectionName, keyName, propertyName, defaultValue, false);
			binds.Add(new KeyValuePair<object, PropertyLocalizationBind>(target, bind));
		}

		public void Localize()
		{
			foreach (KeyValuePair<object, PropertyLocalizationBind> pair in binds)
				Apply(pair.Key, pair.Value);
		}

		private static void Apply(object target, PropertyLocalizationBind bind)
		{
			PropertyInfo property = target.GetType().GetProperty(bind.PropertyName);
			if (property != null && property.CanWrite && property.PropertyType == typeof(string))
				property.SetValue(target, Language.CurrentLanguage.GetString(bind.SectionName, bind.KeyName, bind.DefaultValue), null);
		}
	}
}
