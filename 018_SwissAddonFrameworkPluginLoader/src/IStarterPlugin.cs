/*
 * Members GenericLoader calls on every plugin: name and version for messages, then PreInstall,
 * Install and Run.
 */
using System;

namespace SwissAddonFramework.PluginLoader
{
	public interface IStarterPlugin
	{
		string Version();
		string PluginName();
		void Terminate();
		int PreInstall();
		void Install();
		void Run();
		void ApplicaitonChanged();
		void LanguageChanged();
	}
}
