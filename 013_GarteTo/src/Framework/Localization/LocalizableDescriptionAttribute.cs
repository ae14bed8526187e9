/*
 * Description attribute that stores a section and a string name. It looks up its text in the
 * current language each time Description is read, and falls back to the constructor's default
 * text.
 */
using System;
using System.ComponentModel;

namespace GarteTo.Framework.Localization
{
	/// <summary>
	/// Description attribute whose text is taken from the current language.
	/// </summary>
	[ExcludeDocumentation]
	[AttributeUsage(AttributeTargets.Property)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LocalizableDescriptionAttribute: DescriptionAttribute
	{
		private string sectionName;
		private string stringName;

		public LocalizableDescriptionAttribute(string sectionName,string stringName,string defaultValue): base(defaultValue)
		{
			this.sectionName = sectionName;
			this.stringName = stringName;
		}

		public string SectionName
		{
			get {return sectionName;}
		}

		public string StringName
		{
			get {return stringName;}
		}

		/// <summary>
		/// The default text is stored in the base DescriptionValue, so the base class still holds a
		/// usable description.
		/// </summary>
		public string DefaultValue
		{
			get {return DescriptionValue;}
		}

		public override string Description
		{
			get
			{
				// Looked up on every read, so switching the current language changes the
				// description without recreating the attribute.
				return Language.CurrentLanguage.GetString(SectionName,StringName,DefaultValue);
			}
		}
	}
}
