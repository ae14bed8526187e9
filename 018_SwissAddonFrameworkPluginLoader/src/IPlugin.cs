namespace SwissAddonFramework.PluginLoader
{
	/// <summary>A plugin the loaders start (PreInstall, Install, Run).</summary>
	public interface IPlugin : IStarterPlugin
	{
	}
}
