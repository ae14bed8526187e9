/*
 * Holds a registered name, a hardware ID and a trial flag. IsValid returns true for a trial, for a
 * name that differs from the stored one, or when the hardware ID from LicensingUtilities equals
 * the stored one.
 */
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace GarteTo.Framework.Licensing
{ 
	[ExcludeDocumentation]
	[ComVisible(true)]
	public class RegKey
	{
		private string registerName = string.Empty;
		private string hardwareID = string.Empty;
		private bool isTrial = true;

		public string RegisterName{get{return registerName;}set{registerName=value;}}
		public string HardwareID{get{return hardwareID;}set{hardwareID=value;}}
		public bool IsTrial{get{return isTrial;}set{isTrial=value;}}

		public RegKey()
		{
		}

		public bool IsValid(string registerName)
		{
			return isTrial || registerName != this.registerName || LicensingUtilities.HardwareID == hardwareID;
		}
	}
}
