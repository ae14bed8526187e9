/*
 * Creates one instance of every class in the executing assembly that implements IUDO, using its
 * parameterless constructor, and returns them as a list.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace JalteTix.Data.UDO
{
	internal class UDOFactory
	{
		public static List<IUDO> CreateAll() {
			List<IUDO> udos = new List<IUDO>();
			
			Assembly assembly = Assembly.GetExecutingAssembly();
			
			foreach (Type t in assembly.GetTypes()) {
				if (typeof(IUDO).IsAssignableFrom(t) && t.IsClass) {				
					udos.Add((IUDO)Activator.CreateInstance(t));
				}
			}
			
			return udos;
		} 

	}
}
