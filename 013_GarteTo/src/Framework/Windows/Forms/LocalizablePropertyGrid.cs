/*
 * Property grid that swaps its default tab for a localizable one and follows the global language
 * settings. Its context menu resets a property, toggles the description pane and toggles
 * property-name localization. Changes to the current language or to the localization flag arrive
 * through static events on Language, and both end in re-selecting the same objects so the grid
 * rebuilds its rows with the new names. An optional service provider is asked for services before
 * the grid's own and also gives the control a designer site.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#pragma warning disable 1591

namespace GarteTo.Framework.Windows.Forms
{

	[ExcludeDocumentation]
	[ToolboxItem(false)]
	[ComVisible(true)]
	public class LocalizablePropertyGrid : System.Windows.Forms.PropertyGrid, GarteTo.Framework.Localization.ILocalize
	{
		/// <summary>
		/// Set through Provider; GetService asks it first.
		/// </summary>
		private IServiceProvider provider;

		private GarteTo.Framework.Localization.LocalizationProvider cl;

		private ContextMenu propertyMenu;

		private MenuItem resetMenuItem;

		private MenuItem sep1MenuItem;

		private MenuItem descriptionMenuItem;

		private MenuItem sep2MenuItem;

		private MenuItem localizeMenuItem;

		private IContainer components;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IServiceProvider Provider
		{
			get
			{
				return this.provider;
			}
			// Each assignment builds a new DesignerSite from the parent (as a container, or null
			// if the parent is not one), this control, its name and the provider, replacing the
			// previous site.
			set
			{
				this.provider = value;
				this.Site = new DesignerSite(this.Parent as IContainer, this, this.Name, this.provider);
			}
		}

		/// <summary>
		/// The default tab is removed by its current type before the localizable tab is added, so
		/// the localizable tab takes its place. The context menu and its items are built and wired
		/// here.
		/// </summary>
		public LocalizablePropertyGrid()
		{
			this.components = new Container();
			this.PropertyTabs.RemoveTabType(this.SelectedTab.GetType());
			this.PropertyTabs.AddTabType(typeof(GarteTo.Framework.Windows.Forms.Design.LocalizablePropertyTab), System.ComponentModel.PropertyTabScope.Static);
			this.cl = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.propertyMenu = new ContextMenu();
			this.resetMenuItem = new MenuItem();
			this.sep1MenuItem = new MenuItem();
			this.descriptionMenuItem = new MenuItem();
			this.sep2MenuItem = new MenuItem();
			this.localizeMenuItem = new MenuItem();
			this.ContextMenu = this.propertyMenu;
			this.propertyMenu.MenuItems.AddRange(new MenuItem[] { this.resetMenuItem, this.sep1MenuItem, this.descriptionMenuItem, this.sep2MenuItem, this.localizeMenuItem });
			this.propertyMenu.Popup += new EventHandler(this.propertyMenu_Popup);
			this.resetMenuItem.Index = 0;
			this.resetMenuItem.Text = "&Reset";
			this.resetMenuItem.Click += new EventHandler(this.resetMenuItem_Click);
			this.sep1MenuItem.Index = 1;
			this.sep1MenuItem.Text = "-";
			this.descriptionMenuItem.Checked = true;
			this.descriptionMenuItem.Index = 2;
			this.descriptionMenuItem.Text = "&Description";
			this.descriptionMenuItem.Click += new EventHandler(this.descriptionMenuItem_Click);
			this.sep2MenuItem.Index = 3;
			this.sep2MenuItem.Text = "-";
			this.localizeMenuItem.Index = 4;
			this.localizeMenuItem.Text = "&Localization";
			this.localizeMenuItem.Click += new EventHandler(this.localizeMenuItem_Click);
			// Runs after the items exist, replacing the built-in texts with those of the current
			// language.
			this.Localize();
			// These static events hold a reference to this grid until Dispose removes the
			// handlers.
			GarteTo.Framework.Localization.Language.CurrentLangugeChanged += new EventHandler(this.Language_CurrentLangugeChanged);
			GarteTo.Framework.Localization.Language.LocalizePropertiesChanged += new EventHandler(this.Language_LocalizePropertiesChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				// Without this removal the static events would keep a disposed grid reachable and
				// would keep calling it on language changes.
				GarteTo.Framework.Localization.Language.LocalizePropertiesChanged -= new EventHandler(this.Language_LocalizePropertiesChanged);
				GarteTo.Framework.Localization.Language.CurrentLangugeChanged -= new EventHandler(this.Language_CurrentLangugeChanged);
			}
			base.Dispose(disposing);
		}
        
        /// <summary>
        /// The external provider is asked first; the grid's own services are used when the provider
        /// is unset or returns null.
        /// </summary>
        protected override object GetService(Type service)
        {
            object service1 = null;
            if (this.Provider != null)
            {
                service1 = this.Provider.GetService(service);
            }
            if (service1 == null)
            {
                service1 = base.GetService(service);
            }
            return service1;
        }

		/// <summary>
		/// Runs each time the menu opens and syncs it with the grid state. Reset is disabled for
		/// any selection count other than one, and for a nested property the parent value, not the
		/// selected object, is asked whether it can reset.
		/// </summary>
		private void propertyMenu_Popup(object sender, System.EventArgs e)
		{
			bool enabled = true;
			if (this.SelectedObjects != null && this.SelectedObjects.Length != 1)
			{
				enabled = false;
			}
			else if (this.SelectedObject != null && this.SelectedGridItem != null && this.SelectedGridItem.PropertyDescriptor != null)
			{
				if (this.SelectedGridItem.Parent.Value == null)
				{
					if (!this.SelectedGridItem.PropertyDescriptor.CanResetValue(this.SelectedObject))
					{
						enabled = false;
					}
				}
				else
				{
					if (!this.SelectedGridItem.PropertyDescriptor.CanResetValue(this.SelectedGridItem.Parent.Value))
					{
						enabled = false;
					}
				}
			}
			this.resetMenuItem.Enabled = enabled;
			this.localizeMenuItem.Checked = GarteTo.Framework.Localization.Language.LocalizeProperties;
			// The localization item and its separator show only while a non-default language is
			// active.
			this.localizeMenuItem.Visible = !GarteTo.Framework.Localization.Language.CurrentLanguage.Equals(GarteTo.Framework.Localization.Language.DefaultLanguage);
			this.sep2MenuItem.Visible = this.localizeMenuItem.Visible;
			this.descriptionMenuItem.Checked = this.HelpVisible;
		}

		private void resetMenuItem_Click(object sender, System.EventArgs e)
		{
			this.ResetSelectedProperty();
		}

		private void descriptionMenuItem_Click(object sender, System.EventArgs e)
		{
			// Checked was synced to HelpVisible when the menu opened, so negating it toggles the
			// description pane.
			this.HelpVisible = !this.descriptionMenuItem.Checked;
		}

		/// <summary>
		/// Flips the global flag, then re-selects and redraws so property names switch at once.
		/// </summary>
		private void localizeMenuItem_Click(object sender, System.EventArgs e)
		{
			GarteTo.Framework.Localization.Language.LocalizeProperties = !GarteTo.Framework.Localization.Language.LocalizeProperties;
			this.UpdatePropertiesName();
			this.Refresh();
		}

		public void Localize()
		{
			this.resetMenuItem.Text = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Framework.Windows.Forms.PropertyGrid", "ResetMenuItem", "&Reset");
			this.descriptionMenuItem.Text = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Framework.Windows.Forms.PropertyGrid", "DescriptionMenuItem", "&Description");
			this.localizeMenuItem.Text = GarteTo.Framework.Localization.Language.CurrentLanguage.GetString("Framework.Windows.Forms.PropertyGrid", "LocalizeMenuItem", "&Localize");
		}

		/// <summary>
		/// Clearing the selection before restoring the same array makes the grid drop its rows and
		/// rebuild them, rereading the property names.
		/// </summary>
		private void UpdatePropertiesName()
		{
			object[] selectedObjects = this.SelectedObjects;
			this.SelectedObjects = null;
			this.SelectedObjects = selectedObjects;
		}

		/// <summary>
		/// A new language needs both new menu texts and new property names.
		/// </summary>
		private void Language_CurrentLangugeChanged(object sender, System.EventArgs e)
		{
			this.Localize();
			this.UpdatePropertiesName();
		}

		private void Language_LocalizePropertiesChanged(object sender, System.EventArgs e)
		{
			this.UpdatePropertiesName();
		}
	}
}

#pragma warning restore 1591
