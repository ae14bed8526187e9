/*
 * Wraps a GenericLoader closed over IPlugin and forwards Run and GetStartedPlugins to it.
 * GetInstance returns the last GenericLoader<IPlugin> constructed, not a PLoader.
 */
using System;
using System.Collections;


namespace SwissAddonFramework.PluginLoader
{
	[Serializable]
	public class PLoader :IPluginLoader
	{

		public static IPluginLoader GetInstance()
		{
			return GenericLoader<IPlugin>.GetInstance();
		}

		GenericLoader<IPlugin> genloader;
		public PLoader()
		{	
			genloader = new GenericLoader<IPlugin>();
		}

		public void Run()
		{
			genloader.Run();
		}
	
		public ArrayList GetStartedPlugins()
		{
			return genloader.GetStartedPlugins();
		}

	}
}
