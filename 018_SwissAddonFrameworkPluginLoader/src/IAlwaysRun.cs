namespace SwissAddonFramework.PluginLoader
{
	/// <summary>A plugin that runs without the activation and licence checks.</summary>
	public interface IAlwaysRun
	{
	}
}
