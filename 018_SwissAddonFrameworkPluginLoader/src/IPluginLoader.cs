/*
 * Contract for a loader that starts plugins and reports which ones it started.
 */
using SwissAddonFramework.Messaging;
using System.Collections;

namespace SwissAddonFramework.PluginLoader
{
	public interface IPluginLoader
	{
		void Run();
		ArrayList GetStartedPlugins();
	}
}
