/*
 * Scans a directory for .dll files, loads each by file name into the current application domain,
 * and collects every type whose interface list contains PluginType. Failures are logged through
 * Debug.WLine and skipped, per type or per file, so one bad assembly does not end the scan.
 * Directory-level failures are the exception: they end the scan, and the method returns null.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SwissAddonFramework.Messaging;

namespace SwissAddonFramework.PluginLoader
{
	[Serializable]
	public class Finder<PluginType> where PluginType : IStarterPlugin
	{
		public Finder()
		{
		}

		public ArrayList TryLoadingPlugin(string path)
		{			
			try
			{
				ArrayList return_plugin_list = new ArrayList();
				DirectoryInfo di = new DirectoryInfo(path);
				foreach (FileInfo fi in di.GetFiles("*.dll"))
				{
					Debug.WLine(fi.Name);
					try
					{
						// Replace drops every occurrence of the extension text, so "a.dll" becomes
						// "a". AppDomain.Load takes an assembly name rather than a path, so the
						// file is found through the domain's probing rules, and the scanned
						// directory only decides which names are tried.
						string file = fi.Name.Replace(fi.Extension, "");
						Assembly ass = AppDomain.CurrentDomain.Load(file);
						Type[] types = ass.GetTypes();
						foreach (Type t in types)
						{
							try
							{
								Type[] types2 = t.GetInterfaces();
								foreach (Type t2 in types2)
								{
									// GetInterfaces also lists inherited interfaces, so a type
									// matches when a base type implements PluginType, and abstract
									// types or interfaces can match too. The break keeps a type
									// from being added twice.
									if (t2.Equals(typeof(PluginType)))
									{
										return_plugin_list.Add(t);
										break;
									}
								}
							}
							catch (System.Reflection.TargetInvocationException)
							{
								Debug.WLine("Couldn't get all interfaces from dll: " + fi);
							}
							catch (Exception)
							{
								Debug.WLine("Couldn't get all interfaces from dll: " + fi);
							}
						}
					}
					catch (System.AppDomainUnloadedException)
					{
						Debug.WLine("Domain was not laoded (this shouldn't happen)");
					}
					catch (System.ArgumentNullException)
					{
						Debug.WLine("One of the Arguments was NULL (this shouldn't happen)");
					}
					catch (System.IO.FileLoadException)
					{
						Debug.WLine("File " + fi.FullName + " couldn't be loaded, it might be corrupt, please delete it and try again");
					}
					catch (System.IO.FileNotFoundException)
					{
						Debug.WLine("File " + fi.FullName + " was not found, please try again");
					}
					catch (System.BadImageFormatException)
					{
						Debug.WLine("File " + fi.FullName + " is corrupt, means no apropriate DLL Image-Format");
					}
					catch (System.Reflection.ReflectionTypeLoadException)
					{
						Debug.WLine("File " + fi.FullName + " is corrupt, means no apropriate DLL Image-Format");
					}
					catch (Exception exc)
					{
						Debug.WLine("File " + fi.FullName + " generated an unknown exception: " + exc);
					}
				}
				// An empty list means no .dll files or no matching types.
				return return_plugin_list;
			}
			catch (System.IO.PathTooLongException)
			{
				Debug.WLine("Directory path is too long: " + path);
			}
			catch (System.ArgumentNullException)
			{
				Debug.WLine("Some arguemtens are NULL, error wihle opening the directory " + path);
			}
			catch (System.ArgumentException)
			{
				Debug.WLine("Some arguemtens are not valid wihle opening the directory " + path);
			}
			catch (System.IO.DirectoryNotFoundException)
			{
				Debug.WLine("Directory: " + path + " was not found");
			}
			// Null is returned only for the four directory errors caught above; any other
			// exception propagates to the caller.
			return null;
		}
	}

}
