/*
 * Acts as a Windows Forms extender provider that adds a Localization property to components. When
 * asked, or when the current language changes, it sets their properties to strings taken from a
 * language. Bindings are kept per component in a hashtable, either created lazily by
 * GetLocalization or stored by SetLocalization, and Localize walks that table, assigning each
 * bound property through its property descriptor. Both constructors subscribe to the static
 * Language events, and Dispose unsubscribes them. Design-time members use Key to find a
 * localization file path in the registry and load that file, so its section and string identifiers
 * can be listed.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarteTo.Framework.Localization.Design;
using GarteTo.Framework.Utilities;
using System.ComponentModel.Design.Serialization;

namespace GarteTo.Framework.Localization
{
    /// <summary>
    /// The LocalizationProvider class localizes strings of the different objects.
    /// </summary>
	[ProvideProperty("Localization", typeof(object))]
    [ToolboxItem(false)]
    [Designer(typeof(GarteTo.Framework.Localization.Design.LocalizationProviderDesigner), typeof(IDesigner))]
    [ExcludeDocumentation]
    [ComVisible(true)]
	public class LocalizationProvider : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider
	{
		#region fields
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Maps each extended component to its LocalizationBindCollection, using the component
        /// objects themselves as keys.
        /// </summary>
        private Hashtable localizations = new Hashtable();
        string key = String.Empty;
        private LocalizationFile localizationFile;
		#endregion
		#region constructors

		/// <summary>
		/// Initializes a new instance of the LocalizationProvider
		/// class.
		/// </summary>
		public LocalizationProvider(System.ComponentModel.IContainer container)
		{
			// Adding the provider to the container first lets the container dispose it, which is
			// what detaches the static event handlers below.
			container.Add(this);
			InitializeComponent();
            // The static Language events hold a reference to this provider until Dispose removes
            // the handlers. An undisposed provider therefore stays alive and keeps re-localizing
            // its components.
            Language.CurrentLangugeChanged+=new EventHandler(Language_CurrentLangugeChanged);
            Language.LocalizePropertiesChanged+=new EventHandler(Language_LocalizePropertiesChanged);
		}
        /// <summary>
        /// Initializes a new instance of the LocalizationProvider
        /// class.
        /// </summary>
        public LocalizationProvider()
        {
            InitializeComponent();
            Language.CurrentLangugeChanged += new EventHandler(Language_CurrentLangugeChanged);
            Language.LocalizePropertiesChanged += new EventHandler(Language_LocalizePropertiesChanged);
        }
		#endregion
		#region public methods

        /// <summary>
		/// Sets the collection of localization bindings. This method is used by reporting designer for serialization purposes.
		/// </summary>
		[EditorAttribute(typeof(GarteTo.Framework.Localization.Design.LocalizationBindingCollectionEditor),
		typeof(UITypeEditor))]
		[DefaultValueAttribute(null)]
		[CategoryAttribute("Appearance")]
		public void SetLocalization(object component, object collection)
		{
			// Called by the designer's serializer; the given value replaces any earlier one stored
			// for that component.
			localizations[component] = collection;
		}
		/// <summary>
		/// Returns the assigned collection of localization bindings.
		/// </summary>
		[DefaultValueAttribute(null)]
		[EditorAttribute(typeof(GarteTo.Framework.Localization.Design.LocalizationBindingCollectionEditor),
		typeof(UITypeEditor))]
        [CategoryAttribute("Appearance")]
		public object GetLocalization(object component)
		{
			LocalizationBindCollection collection =
				(LocalizationBindCollection)localizations[component];
			// Lazily creates and stores an empty collection on the first request. As a result,
			// every component the designer asks about ends up in the table and is visited by
			// Localize, even if it has no bindings.
			if (collection == null)
			{
				collection = new LocalizationBindCollection(this);
				localizations[component] = collection;
			}
			return collection;
		}

		/// <summary>
		/// Determines whether the component can be extended by the elements of the specified type.
		/// </summary>
		public bool CanExtend(object extendee)
		{
			// Only Component instances are extended, which matches Localize reading the table's
			// keys as Component.
			return extendee is Component;
		}
		#endregion
		#region protected methods

		/// <summary>
		/// Disposes the unmanaged resources of the component.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // A fresh delegate removes the earlier subscription because delegates compare
                // equal by target and method.
                Language.CurrentLangugeChanged -= new EventHandler(Language_CurrentLangugeChanged);
                Language.LocalizePropertiesChanged-=new EventHandler(Language_LocalizePropertiesChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region private methods

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#region ReportingDesigner support
		internal LocalizationFile LocalizationFile
		{
			get
			{
				return localizationFile;
			}
		}
		[Editor(typeof(GarteTo.Framework.Localization.Design.LocalizationKeyEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DesignOnly(true)]
		[DefaultValue("")]
		[Category("Design")]
		public string Key
		{
			get { return key; }
			set
			{
				// Outside design mode the assignment is silently ignored. In design mode the old
				// file is dropped first, so a key whose registry path is empty leaves no file
				// loaded, rather than the previous one.
				if (DesignMode)
				{
                	key = value;
                    localizationFile = null;
                    if ( Path.Length > 0 )
                        localizationFile = GetLocalizationFile(Path);
				}
			}
		}
        [DesignOnly(true)]
        [Category("Design")]
        [ReadOnly(true)]
        public string Path
        {
            get
            {
                if (!DesignMode)
                    throw new InvalidOperationException("Property is design-time only");
                // Looks up a registry value named after the key under Localization; for example,
                // key Reports reads Localization\Reports.
                return (string)RegistryAccessor.GetValue(@"Localization\" + Key);
            }
        }
        #region LocalizationFile methods
        internal StringCollection GetSectionIdentifiers()
        {
            if ( !DesignMode )
                throw new InvalidOperationException("Method can be used only in design time");
            // Returns null, not an empty collection, when no localization file has been loaded for
            // the current key.
            if (localizationFile != null)
                return localizationFile.GetSectionIdentifiers();
            return null;
        }
        internal StringCollection GetStringIdentifiers(string sectionName)
        {
            if (!DesignMode)
                throw new InvalidOperationException("Method can be used only in design time");
            if (localizationFile != null)
                return localizationFile.GetStringIdentifiers(sectionName);
            return null;
        }
        private LocalizationFile GetLocalizationFile(string path)
        {
            LocalizationFile localizationFile = new LocalizationFile();
            // Reads the file eagerly, so any error raised while reading it surfaces from the Key
            // setter.
            localizationFile.Read(path);
            return localizationFile;
        }
        #endregion
		#endregion
		#region localization methods
        /// <summary>
        /// Localize all objects using current language.
        /// </summary>
        public void Localize()
        {
            Localize(Language.CurrentLanguage);
        }
        /// <summary>
        /// Localize all objects using specified language.
        /// </summary>
        /// <param name="language">ILanguage object.</param>
        public void Localize(ILanguage language)
        {
            if (language == null)
                throw new ArgumentNullException("language");
            foreach (Component component in localizations.Keys)
            {
                // Any exception for one component, such as a bound property name that the
                // component does not have, abandons that component's remaining bindings and moves
                // on to the next component.
                try
                {
                    LocalizationBindCollection localizationBindCollection =
                        localizations[component] as LocalizationBindCollection;
                    // Passing true skips any custom type descriptor, so properties are looked up
                    // from the component's own metadata.
                    PropertyDescriptorCollection propertyDescriptorCollection =
                        TypeDescriptor.GetProperties(component, true);
                    foreach (LocalizationBind localizationBind in localizationBindCollection)
                    {
                        // Sets each bound property by name to the language's string. For example,
                        // a bind with property Text, section Main and string Title puts
                        // GetString("Main", "Title", default) into the component's Text.
                        propertyDescriptorCollection[localizationBind.ProperyName].SetValue(component,
                            language.GetString(localizationBind.SectionName,localizationBind.StringName,
                            localizationBind.DefaultValue));
                    }
                }
                catch
                {
                }
            }
        }
        public event EventHandler LocalizePropertiesChanged;
        public event EventHandler CurrentLangugeChanged;
        /// <summary>
        /// Raises the LocalizePropertiesChanged event.
        /// </summary>
        /// <param name="e">An EventArgs object that contains the event data.</param>
        protected virtual void OnLocalizePropertiesChanged(EventArgs e)
        {
            if (LocalizePropertiesChanged != null)
                LocalizePropertiesChanged(this,e);
        }
        protected virtual void OnCurrentLangugeChanged(EventArgs e)
        {
            if (CurrentLangugeChanged != null)
                CurrentLangugeChanged(this, e);
        }
        /// <summary>
        /// Only forwards the static event with this provider as sender; nothing is re-localized
        /// here.
        /// </summary>
        private void Language_LocalizePropertiesChanged(object sender, EventArgs e)
        {
            OnLocalizePropertiesChanged(e);
        }
        private void Language_CurrentLangugeChanged(object sender, EventArgs e)
        {
            // Re-localizes before raising this provider's own event, so its handlers already see
            // the new strings.
            Localize(Language.CurrentLanguage);
            OnCurrentLangugeChanged(e);
        }
		#endregion
	}
}
