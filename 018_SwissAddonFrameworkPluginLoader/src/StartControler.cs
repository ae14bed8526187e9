using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using SwissAddonFramework.DI;
using SwissAddonFramework.PluginLoader;

namespace SwissAddonFramework.StartControl
{
	/// <summary>
	/// Whether a plugin may start: its activation and its user's licence, kept in the loader's
	/// module and licence tables (COR_COR_MODULES, COR_COR_MODULESUSER, COR_COR_LICENCE).
	/// </summary>
	public class StartControler
	{
		private static Type LoaderType(string name)
		{
			return Type.GetType(name + ", Loader", true);
		}

		public static void CreateDatabase()
		{
			foreach (string dto in new string[] { "privoRa.Loader.Data.ModuleDTO", "privoRa.Loader.Data.ModuleUserDTO", "privoRa.Loader.Data.LicenceDTO" })
			{
				((IDTO)Activator.CreateInstance(LoaderType(dto))).DAO.CreateTable();
			}
		}

		/// <summary>The loader's rule (ModuleConfiguration.IsActive) for the plugin's module row.</summary>
		public static bool IsActive(string pluginName, string version)
		{
			object module = Activator.CreateInstance(LoaderType("privoRa.Loader.Module.ModuleConverter"), new PluginRow(pluginName, version).GetTransparentProxy());
			object configuration = Activator.CreateInstance(LoaderType("privoRa.Loader.Module.ModuleConfiguration"));
			MethodInfo isActive = configuration.GetType().GetMethod("IsActive", new Type[] { LoaderType("privoRa.Loader.Module.IModule") });
			return (bool)isActive.Invoke(configuration, new object[] { module });
		}

		/// <summary>True when a licence for the plugin is installed and assigned to the current user.</summary>
		public static bool IsCurrentUserLicensed(string pluginName)
		{
			if (License.License.GetLicence(pluginName) == null)
			{
				return false;
			}
			IDTO row = (IDTO)Activator.CreateInstance(LoaderType("privoRa.Loader.Data.LicenceDTO"));
			row.GetType().GetProperty("ModuleGuid").SetValue(row, pluginName, null);
			row.GetType().GetProperty("UserId").SetValue(row, B1Connector.GetB1Connector().UserId.ToString(), null);
			foreach (IDTO found in row.DAO.Search("ModuleGuid", "UserId"))
			{
				if ((string)found.GetType().GetProperty("IsLUsed").GetValue(found, null) == "Y")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Name and version of a plugin, as the module tables know it (a proxy, so the plugin scan
		/// finds no plugin class here).
		/// </summary>
		private class PluginRow : RealProxy
		{
			private readonly string name;
			private readonly string version;

			public PluginRow(string name, string version) : base(typeof(IPlugin))
			{
				this.name = name;
				this.version = version;
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				if (call.MethodName != "PluginName" && call.MethodName != "Version")
				{
					return new ReturnMessage(new NotSupportedException(call.MethodName), call);
				}
				return new ReturnMessage(call.MethodName == "PluginName" ? name : version, null, 0, call.LogicalCallContext, call);
			}
		}
	}
}
