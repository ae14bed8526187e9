using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Utilities {
	/// <summary>
	/// Помечает конструктор как конструктор, используемый в designmode.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor)]
    [
    ExcludeDocumentation
    ]
    [ComVisible(true)]
    public sealed class DesignConstructorAttribute : Attribute
	{
		///<summary>
		/// Конструктор.
		///</summary>
		public DesignConstructorAttribute()
		{
		}
	}
}
