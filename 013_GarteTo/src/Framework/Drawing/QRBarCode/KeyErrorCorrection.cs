/*
 * Pairs a QR version with an error correction level so the pair can act as a key. Equals compares
 * both fields and GetHashCode combines them, so equal keys always get equal hashes.
 */
using System;

namespace GarteTo.Framework.Drawing.QRBarCode
{
	/// <summary>
	/// Key made of a QR code version and an error correction level.
	/// </summary>
	internal class KeyErrorCorrection
	{
		private int version = 1;
		private QRCodeErrorCorrectionLevel level = QRCodeErrorCorrectionLevel.H;
		
		public KeyErrorCorrection(int version, QRCodeErrorCorrectionLevel level)
		{
			this.version = version;
			this.level = level;
		}
		#region Properties

		/// <summary>
		/// Changing Version or Level after a key is stored in a hash-based collection changes its
		/// hash code.
		/// </summary>
		public int Version
		{
			get{return version;}
			set{version = value;}
		}

		public QRCodeErrorCorrectionLevel Level
		{
			get{return level;}
			set{level = value;}
		}
	
		#endregion
		public override string ToString()
		{
			return "Version = " + Version.ToString() +
				" ,Error Correction Level = " + Level.ToString();
		}

		public override bool Equals(object obj)
		{
			KeyErrorCorrection key = obj as KeyErrorCorrection;
			if(key == null)
				return false;
			// Two keys are equal only when both fields match. An object of any other type is never
			// equal.
			return Level == key.Level && Version == key.Version;
		}

		public override int GetHashCode()
		{
			// XOR of the version and the level's integer value. For example, version 5 with level
			// value 1 gives 4, the same as version 4 with value 0; Equals separates such
			// collisions.
			return Version ^ (int)Level;
		}

	}	
}
