/*
 * Static entry point that goes through every assembly loaded in the current AppDomain and passes
 * each one to InitializeAssembly. The private constructor prevents instances.
 */
using System;
using System.Reflection;

namespace GarteTo.Framework
{ 
	/// <summary>
	/// Initilizes Framework and internal systems.
	/// </summary>

	/// <threadsafety static="true" instance="true"/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Initializator
	{
		private Initializator() { }

		/// <summary>
		/// Uses a snapshot of the loaded assemblies, so assemblies loaded later are not visited.
		/// </summary>
		private static void ForceInitialize()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (Assembly assembly in assemblies)
                InitializeAssembly(assembly);
		}

        public static void InitializeAssembly(Assembly a)
        {
        }
	}
}
