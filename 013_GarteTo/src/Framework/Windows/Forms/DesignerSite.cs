using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Windows.Forms
{
	/// <summary>
	/// A site that gives a component a name, a container and the services of a provider, so
	/// that editors shown by a property grid find their services.
	/// </summary>
	[ComVisible(true)]
	public class DesignerSite : ISite
	{
		private IContainer container;
		private IComponent component;
		private string name;
		private IServiceProvider provider;

		public DesignerSite(IContainer container, IComponent component, string name, IServiceProvider provider)
		{
			this.container = container;
			this.component = component;
			this.name = name;
			this.provider = provider;
		}

		public IComponent Component { get { return component; } }

		public IContainer Container { get { return container; } }

		public bool DesignMode { get { return false; } }

		public string Name { get { return name; } set { name = value; } }

		public object GetService(Type serviceType)
		{
			return provider == null ? null : provider.GetService(serviceType);
		}
	}
}
