/*
 * Supplies the opening and closing characters used to quote SQL identifiers: square brackets by
 * default, and double quotes when Global.DbType is HANA.
 */
using System;
using SwissAddonFramework;

namespace rensaFen.DI
{
	public class Environment
	{
		public Environment()
		{
		}
		
		public static string StartBracket
		{
			get
			{
				string startBracket = "[";
				if (Global.DbType == Global.DATABASE.HANA)
				{
					startBracket = "\"";
				}
				return startBracket;

			}
		}

		public static string EndBracket
		{
			get
			{
				string EndBracket = "]";
				if (Global.DbType == Global.DATABASE.HANA)
				{
					EndBracket = "\"";
				}
				return EndBracket;
			} 
		}
	}
}
