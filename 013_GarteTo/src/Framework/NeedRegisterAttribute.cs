/*
 * Empty marker attribute that can be placed only on classes and carries no data.
 */
using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework
{
	[AttributeUsage(AttributeTargets.Class)]
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class NeedRegisterAttribute : Attribute{}
}
