using System;

namespace GarteTo.Framework
{
	/// <summary>
	/// Marks a type or member that the documentation leaves out. It carries no behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class ExcludeDocumentationAttribute : Attribute
	{
	}
}
