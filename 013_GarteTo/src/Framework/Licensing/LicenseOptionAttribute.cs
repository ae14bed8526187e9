using System;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Licensing
{
	/// <summary>
	/// Names the licence option a component needs (checked with GarteToLicense.CheckOption).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	[ExcludeDocumentation]
	[ComVisible(true)]
	public sealed class LicenseOptionAttribute : Attribute
	{
		private string option;

		public LicenseOptionAttribute(string option)
		{
			this.option = option;
		}

		public string Option
		{
			get { return option; }
		}
	}
}
