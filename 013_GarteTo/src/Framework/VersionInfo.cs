using System;

namespace GarteTo.Framework
{
	/// <exclude/>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VersionInfo
	{
		/// <summary>
		/// All members are const, so their values are compiled into every assembly that reads them.
		/// A change takes effect in those assemblies only after they are recompiled.
		/// </summary>
		public VersionInfo()
		{
		}

		/// <summary>
		/// Version of this module
		/// </summary>
		public const string Version = @"4.0.3.8";

		/// <summary>
		/// Date of this module
		/// </summary>
		public const string Date = @"2010-12-06";
 
		/// <summary>
		/// The public key
		/// </summary>
		public const string PublicKey = @"00240000048000009400000006020000002400005253413100040000010001004f130d3769b5888cd3cb764a776cad64822bdda81c2cea41d73d66c9001e8682db3c545d11009efe3b96afc939bea0ea9ec6e8d15426e5edc1d70a322431abbfba6bc431e44e35bde8f0adf1695c0b9b4fc3c895ae83b6a4a6fa20a032bdf8254cd9216ebabd39a9d26a8312e6ea22d8e24e0bde26d91c55061e0386d62b1fc2";

		/// <summary>
		/// The public key source.
		/// </summary>
		public const string PublicKeySource = @"0024000004800000940000000602000000240000525341310004000001000100e93e63f6105d3d034c2c923b01513de22525cb166b53202ae071cc099b5a566817bc8d67627c831be5cc39c7ed2a4d00dc0313025282c55806aae0eef705686cd02e60a60e5a768414cb2a1a0f33a1a4bc84e077100bc4bbafd63e45849aca337b2162215f8f19d361dcf9e22228fe84627b8298f02e26983002eb5f583acdca";

	}//class VersionInfo
}
