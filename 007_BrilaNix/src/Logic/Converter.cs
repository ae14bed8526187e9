/*
 * Converts numbers between the company's decimal separator, read once from OADM and cached, and
 * invariant form. ParseVal and ParseValAsString share one cleanup step: they keep only digits and
 * the separator, turn the separator into '.', and pick the sign from where a '-' appears.
 * ParseValAsB1String goes the other way for output.
 */
namespace BrilaNix.Logic {
	using LayoutHelper;
	using System;
	using System.Globalization;
	using SwissAddonFramework.Utils;

	internal class Converter {
		/// <summary>
		/// Cached after the first GetDecSep call, for the life of the process.
		/// </summary>
		private static string decSep;

		public static string GetDecSep() {
			if (decSep == null) {
				string query = QueryUtils.FormatQuery(@"SELECT TOP 1 [DecSep] FROM [OADM]");
				decSep = SQL.ExecuteScalar(query).ToString().Trim();
			}

			return decSep;
		}

		/// <summary>
		/// With separator ",", "-1.234,5" keeps "1234.5" and returns -1234.5, since the '-'
		/// precedes the last comma. Input with no digits leaves an empty string, on which
		/// Decimal.Parse throws a FormatException.
		/// </summary>
		public static decimal ParseVal(string val) {

			string decSep = GetDecSep();

			string valS = "";
			int minus = val.IndexOf("-");
			int inverter = 1;

			int lastDecSeparator = val.LastIndexOf(decSep);

			// When a separator is present, the value is negative only if a '-' comes before the
			// last separator. When there is none, any '-' makes it negative.
			if (lastDecSeparator != -1) {
				if (minus != -1) {
					if (minus < lastDecSeparator) {
						inverter = -1;
					}
				}
			}

			if (lastDecSeparator == -1 && minus > -1) {
				inverter = -1;
			}

			string validValues = "0123456789" + decSep;

			for (int i = 0; i < val.Length; i++) {
				string currentChar = val[i].ToString();
				if (validValues.Contains(currentChar)) {
					if (currentChar != decSep) {
						valS += currentChar;
					}
					else {
						valS += ".";
					}
				}
			}

			return Decimal.Parse(valS, NumberFormatInfo.InvariantInfo) * (decimal)inverter;
		}

		/// <summary>
		/// Applies ParseVal's sign and filtering rules but returns the invariant text, prefixed
		/// with '-' when negative, without parsing it, so digit-free input does not throw.
		/// </summary>
		public static string ParseValAsString(string val) {

			string decSep = GetDecSep();

			string valS = "";
			int minus = val.IndexOf("-");
			int inverter = 1;

			int lastDecSeparator = val.LastIndexOf(decSep);

			if (lastDecSeparator != -1) {
				if (minus != -1) {
					if (minus < lastDecSeparator) {
						inverter = -1;
					}
				}
			}

			if (lastDecSeparator == -1 && minus > -1) {
				inverter = -1;
			}

			string validValues = "0123456789" + decSep;

			for (int i = 0; i < val.Length; i++) {
				string currentChar = val[i].ToString();
				if (validValues.Contains(currentChar)) {
					if (currentChar != decSep) {
						valS += currentChar;
					}
					else {
						valS += ".";
					}
				}
			}

			if (inverter != 1) {
				valS = "-" + valS;
			}

			return valS;
		}

		/// <summary>
		/// Formats with invariant rules, then swaps '.' for the company separator; for example,
		/// 1234.5 with "0.00" and separator "," gives "1234,50".
		/// </summary>
		public static string ParseValAsB1String(decimal val, string format) {
			string decSep = GetDecSep();
			string result = val.ToString(format, NumberFormatInfo.InvariantInfo);
			return result.Replace(".", decSep);
		}
	}
}
