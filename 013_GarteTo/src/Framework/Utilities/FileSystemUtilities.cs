/*
 * Turns arbitrary text into a usable file name. The text is trimmed, each character that
 * Path.GetInvalidFileNameChars reports is replaced with '_', and the result is cut to 50
 * characters; a null argument throws at Trim.
 */
namespace GarteTo.Framework.Utilities
{
	using System;
	using System.IO;
	using System.Text;

	/// <include file='docs.xml' path='docs/assembly[@name="GarteTo.Framework"]/member[@name="T:GarteTo.Framework.Utilities.FileSystemUtilities"]/*' />
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
    public static class FileSystemUtilities
	{
		/// <include file='docs.xml' path='docs/assembly[@name="GarteTo.Framework"]/member[@name="M:GarteTo.Framework.Utilities.FileSystemUtilities.PrepareFileName(System.String)"]/*' />
		public static string PrepareFileName(string fileName)
		{
			StringBuilder newFileName = new StringBuilder(fileName.Trim());
			char[] invalidChars = Path.GetInvalidFileNameChars();
			foreach(char invalidChar in invalidChars)
			{
				newFileName.Replace(invalidChar, '_');
			}
			// The cut comes after replacement and keeps the first 50 characters, so a 60-character
			// name loses its last 10, extension included.
			if (newFileName.Length > 50)
			{
				newFileName.Remove(50, newFileName.Length - 50);
			}
			return newFileName.ToString();
		}
	}
}
