/*
 * Finds, filters and starts plugins of type PluginType. GetTypes builds a Finder inside a separate
 * AppDomain from PluginLoader.dll, collects candidate types from the current working directory,
 * then unloads that domain. Run then works in passes: it instantiates each non-abstract type and
 * keeps plugins that always run, or that are active and, if they need one, licensed. It then calls
 * PreInstall, Install and Run on the kept plugins in that order. A failing plugin gets a message
 * box and is skipped. Each constructor stores itself statically, so GetInstance returns the last
 * loader created.
 */
using System;
using SwissAddonFramework.LoadMessager;
using System.Collections;
using System.Windows.Forms;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.License;
using SwissAddonFramework.StartControl;
using System.Threading;
using StatusBar = SwissAddonFramework.Messaging.StatusBar;

namespace SwissAddonFramework.PluginLoader
{
	public class GenericLoader<PluginType> : IPluginLoader where PluginType : IStarterPlugin
	{
		/// <summary>
		/// One field per closed generic type; null until a loader for that PluginType is
		/// constructed.
		/// </summary>
		static IPluginLoader current;
		public static IPluginLoader GetInstance()
		{
			return current;
		}

		ArrayList plugins = new ArrayList();

		public GenericLoader()
		{
			current = this;
		}

		ArrayList GetTypes()
		{
			MessagerOne.Message = "Searching zenterel for plugins";
			ArrayList al = null;
			try
			{
				AppDomain newDomain = AppDomain.CreateDomain("PluginLoader");
				// Built from PluginType's short Name, so the type must live in the
				// SwissAddonFramework.PluginLoader namespace, e.g. IPlugin gives
				// "SwissAddonFramework.PluginLoader.Finder`1[SwissAddonFramework.PluginLoader.IPlugin]".
				string ty = "SwissAddonFramework.PluginLoader.Finder`1[SwissAddonFramework.PluginLoader." + typeof(PluginType).Name + "]";
				Finder<PluginType> finder = (Finder<PluginType>)newDomain.CreateInstanceFromAndUnwrap(Global.BaseDirectory + @"\PluginLoader.dll", ty);

				// The result is null if Finder hit a directory error.
				al = finder.TryLoadingPlugin(Environment.CurrentDirectory);

				AppDomain.Unload(newDomain);
			}
			catch (ArgumentNullException e)
			{
				MessagerOne.ToBackground();
				MessageBox.Show("Error: While loading\n\n " + e + "\n\n not laoded");
				MessagerOne.ToForeground();
				// After the dialog the exception propagates to Run's outer handler, which
				// terminates the process.
				throw e;
			}
			catch (AppDomainUnloadedException e)
			{
				MessagerOne.ToBackground();
				MessageBox.Show("Error: While loading\n\n " + e + "\n\n not laoded");
				MessagerOne.ToForeground();
				throw e;
			}

			return al;
		}

		public void Run()
		{
			StartControler.CreateDatabase();
			License.License.InitLiceneing();

			try
			{

				// A null list throws on enumeration and ends in the outer handler, which exits the
				// process.
				ArrayList al = GetTypes();
				foreach (Type t in al)
				{
					try
					{
						if (t.IsAbstract) continue;
						object o = Activator.CreateInstance(t);
						PluginType plugin = (PluginType)o;
						// IAlwaysRun plugins bypass both the activation check and the license
						// check.
						if (plugin is IAlwaysRun)
							plugins.Add(plugin);
						else
							if (StartControler.IsActive(plugin.PluginName(), plugin.Version()))
						{
							if (plugin is INeedsLicense)
							{
								if (StartControler.IsCurrentUserLicensed(plugin.PluginName()))
								{
									INeedsLicense il = (INeedsLicense)plugin;
									il.LicenseInformation = License.License.GetLicence(plugin.PluginName());
									plugins.Add(plugin);
								}
								else
								{
									StatusBar.WriteWarning("You do not have a valid licence for " + plugin.PluginName() + " pealse get (a new) one from garvonia");
									Debug.WLine("You do not have a valid licence for " + plugin.PluginName() + " pealse get one from garvonia");
									// The startup thread blocks five seconds for each unlicensed
									// plugin.
									Thread.Sleep(5000);
								}
							}
							else
							{
								plugins.Add(plugin);
							}
						}


					}
					catch (Exception ex)
					{
						MessagerOne.ToBackground();
						MessageBox.Show("Error: While instantiating " + t + ":\n\n" + ex + "\n Plugin " + t + " not laoded");
						MessagerOne.ToForeground();
					}
				}
				ArrayList al2 = new ArrayList();
				foreach (PluginType o in plugins)
				{
					try
					{
						MessagerOne.Message = "Preparing installation of coreAddOn: " + o.PluginName() + " (" + o.Version() + ")";
						// A positive result drops the plugin from the remaining passes; zero or
						// negative keeps it.
						if (o.PreInstall() > 0)
						{
							MessagerOne.Message = "SAP-Datbase has changed coreAddOn " + o.PluginName() + " (" + o.Version() + ") wont be loaded.\n Please restart SAP in order to use swissPlug " + o.PluginName();
							Thread.Sleep(500);
						}
						else
						{
							al2.Add(o);
						}
					}
					catch (Exception ex)
					{
						MessagerOne.ToBackground();
						MessageBox.Show("Error while preparing install " + o.PluginName() + " (" + o.Version() + ") :\n\n" + ex + "\n\n swissPlug " + o.PluginName() + " not laoded");
						MessagerOne.ToForeground();

					}
				}
				// Only plugins whose PreInstall returned zero or less survive; those that threw
				// are dropped too. An Install failure does not remove a plugin, so Run is still
				// called on it.
				plugins = al2;
				foreach (PluginType o in plugins)
				{
					try
					{
						MessagerOne.Message = "Installing coreAddOn: " + o.PluginName() + " (" + o.Version() + ")";
						o.Install();
					}
					catch (Exception ex)
					{
						MessagerOne.ToBackground();
						MessageBox.Show("Error while installing  " + o.PluginName() + " (" + o.Version() + ") :\n\n" + ex + "\n\n swissPlug " + o.PluginName() + " not laoded");
						MessagerOne.ToForeground();

					}
				}
				foreach (PluginType o in plugins)
				{
					try
					{
						MessagerOne.Message = "Loading module: " + o.PluginName() + " (" + o.Version() + ")";
						o.Run();
					}
					catch (Exception ex)
					{
						MessagerOne.ToBackground();
						MessageBox.Show("Error while loading " + o.PluginName() + " (" + o.Version() + "):\n\n" + ex + " swissPlug " + o.PluginName() + " Not laoded");
						MessagerOne.ToForeground();
					}
				}


			}
			catch (Exception e)
			{
				MessagerOne.ToBackground();
				MessageBox.Show("Unknown error:\n\n" + e + "\n\n zenterel will terminate!");
				// Exit code 1; GC.Collect below is then never reached.
				Environment.Exit(1);
			}
			GC.Collect();
		}

		/// <summary>
		/// Returns the live list: empty before Run, and afterwards only plugins that passed
		/// PreInstall.
		/// </summary>
		public ArrayList GetStartedPlugins()
		{
			return plugins;
		}
	}
}
