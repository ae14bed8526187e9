/*
 * Copies XML install packages from a folder into user tables and later reinstalls the layouts and
 * print definitions they contain. MoveNewPackagesToDB scans the InstallPackages folder and reads
 * each file's Export attributes. It skips files whose B1 version range, country list or database
 * list does not match, or whose version is not newer than the stored one, and hands the rest to
 * SavePackage. SavePackage writes a head row, child rows for matching Layout and Printdef
 * elements, and the whole file as base64 text split over blob rows. InstallPackages asks the
 * database which layouts and print definitions need adding or overwriting, groups them per
 * package, reads each package's XML back through GetPackageData and passes it to LayoutManagement.
 * The U_InstLock column of @TALLANIX_MAIN, handled by InstallLocked, LockInstall and
 * UnlockInstall, keeps two users from installing at once.
 */
namespace rensaFen {
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.Common;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Xml;
	using LayoutHelper;
	using SAPbobsCOM;
	using UserTable = rensaFen.DI.UserTable;
	using TALLANIX;
	using TALLANIX.View;
	using rensaFen.DI;
	using rensaFen.Install;
	using SwissAddonFramework;
	using SwissAddonFramework.Messaging;
	using SwissAddonFramework.UI.Dialogs;
	
	/// <summary>
	/// Static-only class; its only shared state is LawSetCountry, and it talks to the database
	/// through QueryUtils and UserTable.
	/// </summary>
	internal class PackageHandler2 {
		#region Fields (1) 

		/// <summary>
		/// Filled at the start of MoveNewPackagesToDB and read by IsValidObject, so country checks
		/// depend on that method having run first in the process.
		/// </summary>
		private static string LawSetCountry = "";

		#endregion Fields 

		#region Methods (13) 

		/// <summary>
		/// Returns true once SavePackage has returned for at least one file. It returns false when
		/// the UDOs are missing, another user holds the install lock, or the package folder does
		/// not exist.
		/// </summary>
		public static bool MoveNewPackagesToDB() {
			if (!rensaFen.Install.MainClass.AllUDOInstalled()) {
				return false;
			}
			// Only the first CINF row is read; if there is none, LawSetCountry keeps its earlier
			// value.
			string query = "SELECT [LawsSet] FROM [CINF]";
			using (DbDataReader dataReader = QueryUtils.ExecuteQueries(query)) {
				if (dataReader.Read()) {
					LawSetCountry = dataReader["LawsSet"].ToString();
				}
			}

			// check if another swissUpdater is installing
			if (!InstallLocked()) {
				return false;
			}

			// Packages are plain .xml files in a fixed folder below Global.BaseDirectory.
			string dirCont = Global.BaseDirectory + @"\TALLANIX\InstallPackages\";
			if (!Directory.Exists(dirCont)) {
				return false;
			}

			DirectoryInfo directory = new DirectoryInfo(dirCont);
			bool installedNew = false;
			// Each file is handled on its own: an error in one is logged and shown, and the loop
			// goes on with the next file.
			foreach (FileInfo file in directory.GetFiles("*.xml")) {
				// Declared outside the try so the outer catch message can name the package.
				string pkgId = "";
				try {
					string pkgVers = "";
					string validCountries = "";
					string validDatabases = "";
					// With no MinB1Version or MaxB1Version attribute, the range 0 to 99999999 lets
					// every B1 version pass.
					int minB1Version = 0;
					int maxB1Version = 99999999;

					bool exists = false;

					// The file is streamed. Only Export, Layout and Printdef elements are
					// inspected, and the whole file is read even after Export has been handled.
					using (XmlReader reader = new XmlTextReader(file.FullName)) {

						while (reader.Read()) {
							if (reader.NodeType == XmlNodeType.Element) {
								// PkgId, PkgVersion, ValidDatabases and ValidCountries are
								// required, while the B1 version bounds are optional. A
								// non-numeric bound makes int.Parse throw into the outer catch.
								if (reader.Name == "Export") {
									if (!reader.MoveToAttribute("PkgId")) {
										throw new Exception("PkgId not found...");
									}
									pkgId = reader.Value;

									// An empty PkgId falls back to the lower-cased file name, e.g.
									// "Invoices.xml" gives "invoices".
									if (string.IsNullOrEmpty(pkgId)) {
										pkgId = Path.GetFileNameWithoutExtension(file.FullName).ToLower();
									}

									if (!reader.MoveToAttribute("PkgVersion")) {
										throw new Exception("" + pkgId + " PkgVersion not found...");
									}
									pkgVers = reader.Value;
									if (reader.MoveToAttribute("MinB1Version")) {
										minB1Version = int.Parse(reader.Value);
									}
									if (reader.MoveToAttribute("MaxB1Version")) {
										maxB1Version = int.Parse(reader.Value);
									}

									if (!reader.MoveToAttribute("ValidDatabases")) {
										throw new Exception("" + pkgId + " ValidDatabases not found...");
									}
									validDatabases = reader.Value;

									if (!reader.MoveToAttribute("ValidCountries")) {
										throw new Exception("" + pkgId + " ValidCountries not found...");
									}
									validCountries = reader.Value;


									// Here exists acts as a skip flag: break leaves the read loop,
									// and the check after the using block skips the file.
									if (!IsValidPackageVersion(minB1Version,maxB1Version)) {
										exists = true;
										break;
									}

									if (!IsValidObject(validCountries, validDatabases)) {
										exists = true;
										break;
									}

									decimal versionNumber;
									// Parsed with the invariant culture so "1.5" means one and a
									// half on any locale; the number is then written back
									// invariantly into the SQL.
									if (!decimal.TryParse(pkgVers, NumberStyles.Float, CultureInfo.InvariantCulture, out versionNumber)) {
										throw new Exception("" + pkgId + " PkgVersion invalid...");
									}
									// A stored package with the same id and an equal or higher
									// version means this file is not newer. E.g. stored 2.0 and
									// file 1.5 return a row, so the file is skipped; stored 1.0
									// returns none, so it is saved.
									query = "SELECT [U_PkgVers] FROM [@TALLANIX_PKGHEAD] WHERE [U_PkgId] = '" + EscapeSql(pkgId) + "' AND [U_PkgVers] >= " + versionNumber.ToString(CultureInfo.InvariantCulture);
									using (DbDataReader verDataReader = QueryUtils.ExecuteQueries(query)) {
										exists = verDataReader.HasRows;
										if (exists) {
											break;
										}
									}

								}
								// Layout and Printdef elements are only checked for their required
								// attributes here; SavePackage reads their values later.
								if (reader.Name == "Layout") {
									if (!reader.MoveToAttribute("U_Version")) {
										throw new Exception("" + pkgId + " Layout U_Version not found...");
									}
									if (!reader.MoveToAttribute("U_IsTemplate")) {
										throw new Exception("" + pkgId + " Layout U_IsTemplate not found...");
									}
								}
								if (reader.Name == "Printdef") {
									if (!reader.MoveToAttribute("U_NameId")) {
										throw new Exception("" + pkgId + " Printdef U_NameId not found...");
									}
									if (!reader.MoveToAttribute("U_Status")) {
										throw new Exception("" + pkgId + " Layout U_Status not found...");
									}
								}

							}
						}
					}

					// Skipped files still pass through the finally below, so UnlockInstall also
					// runs for them.
					if (exists) {
						continue;
					}

					try {
						// The lock is written before every package saved in this call.
						LockInstall();
						StatusBar.WriteWarning("zenterel designer : Saving Package " + pkgId + " to DB...", StatusBar.MessageTime.Medium);
						// The raw file text is stored, not the parsed values.
						SavePackage(pkgId, pkgVers, validCountries, File.ReadAllText(file.FullName));
						installedNew = true;
					}
					catch (Exception e) {
						// This inner catch covers saving; the outer catch covers reading and
						// validating the XML.
						string msg = "zenterel designer save package : " + e.Message;
						Debug.WriteMessage(msg, Debug.DebugLevel.WARNING);
						MessageBox.Show(msg, "Ok");
					}
				}
				catch (Exception e) {
					string msg = "zenterel designer package installer " + pkgId + " :" + e.Message;
					Debug.WriteMessage(msg, Debug.DebugLevel.WARNING);
					MessageBox.Show(msg, "Ok");
				}
				finally {
					// Runs for every file, including skipped ones, so the lock column is cleared
					// after each file.
					UnlockInstall();
				}
			}

			return installedNew;
		}

		private static void LockInstall() {
			string att = EscapeSql(((ICompany)B1Connector.GetB1Connector().Company).UserName);
			string query = "UPDATE [@TALLANIX_MAIN] SET [U_InstLock] = '" + att + "'";
			QueryUtils.ExecuteNonQuery(query);
		}

		private static void UnlockInstall() {
			string query = "UPDATE [@TALLANIX_MAIN] SET [U_InstLock] = NULL";
			QueryUtils.ExecuteNonQuery(query);
		}

		/// <summary>
		/// Returns true when installing may go on. A NULL or empty lock returns true without
		/// change. A lock holding the current user's name, or any lock when the user is "manager",
		/// is cleared first. A lock held by any other name shows a message and returns false.
		/// </summary>
		private static bool InstallLocked() {
			string EQ = "";
			string query = "SELECT [U_InstLock] FROM [@TALLANIX_MAIN]";
			using (DbDataReader dataReader = QueryUtils.ExecuteQueries(query)) {
				if (dataReader.Read()) {
					// A NULL column comes back as DBNull, whose ToString gives an empty string.
					EQ = dataReader["U_InstLock"].ToString();
				}
			}

			string User = ((ICompany)B1Connector.GetB1Connector().Company).UserName;

			if (EQ == User || User == "manager") {
				UnlockInstall();
			} else if (!string.IsNullOrEmpty(EQ)) {
				MessageBox.Show("Other User is installing...Please Wait.", "Ok");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stores one package under a new head Code. Any failure removes everything stored for
		/// pkgId and is shown to the user rather than rethrown, so callers cannot tell success from
		/// failure.
		/// </summary>
		public static void SavePackage(string pkgId, string pkgVers, string validCountries, string content) {
			string parentCode = "0";
			// The next Code is the largest numeric Code plus one, e.g. codes 1, 2 and 7 give 8,
			// and an empty table gives 1. It is computed before the old copy is removed, so the
			// new Code is higher than the removed one.
			string query = "SELECT (ISNULL(MAX(CAST([Code] AS NUMERIC)),0) + 1) As [Val] FROM [@TALLANIX_PKGHEAD]";
			using (DbDataReader dataReader = QueryUtils.ExecuteQueries(query)) {
				if (dataReader.Read()) {
					parentCode = dataReader["Val"].ToString();
				}
			}
			try {
				// Drops any earlier copy of this package id so only the new version stays.
				RemovePackageFromDB(pkgId);
				UserTable table = new UserTable("TALLANIX_PKGHEAD");
				table.addDataDML("Code", "'" + parentCode + "'");
				table.addDataDML("Name", "'" + parentCode + "'");
				table.addDataDML("U_PkgId", "'" + EscapeSql(pkgId) + "'");
				table.addDataDML("U_PkgVers", "'" + EscapeSql(pkgVers) + "'");
				table.addDataDML("U_ValidCty", "'" + EscapeSql(validCountries) + "'");
				table.addRowDML();
				// Reads the head row back and throws if it is missing, which sends control to the
				// cleanup in the catch.
				query = "SELECT [Code] FROM [@TALLANIX_PKGHEAD] WHERE [Code] = '" + parentCode + "'";
				using (DbDataReader layoutReader = QueryUtils.ExecuteQueries(query)) {
					if (!layoutReader.HasRows) {
						throw new Exception("zenterel designer : Error filling PKGHEAD ...");
					}
				}

				// Child rows share the head's Code and are numbered by LineId from 0.
				table = new UserTable("TALLANIX_PKGLAYOUT");
				int lineid = 0;
				using (XmlReader reader = new XmlTextReader(new StringReader(content))) {

					while (reader.Read()) {
						if (reader.NodeType == XmlNodeType.Element && reader.Name == "Layout") {
							// Without a U_DBType attribute an element counts for MSSQL only. With
							// it, a case-insensitive substring test decides, e.g. "MSSQL;HANA"
							// enables both.
							bool hana = false;
							bool mssql = true;
							if (reader.MoveToAttribute("U_DBType")) {
								string dbs = reader.Value.ToLower();
								hana = dbs.Contains("hana");
								mssql = dbs.Contains("mssql");
							}

							if ((mssql && Global.DbType == Global.DATABASE.MSSQL) || (hana && Global.DbType == Global.DATABASE.HANA)) {
								table.addDataDML("Code", "'" + parentCode + "'");
								table.addDataDML("LineId", lineid.ToString());
								lineid++;
								reader.MoveToAttribute("Code");
								table.addDataDML("U_LayoutId", "'" + EscapeSql(reader.Value) + "'");
								reader.MoveToAttribute("U_Version");
								table.addDataDML("U_Version", "'" + EscapeSql(reader.Value) + "'");
								reader.MoveToAttribute("U_IsTemplate");
								table.addDataDML("U_IsTemplate", "'" + EscapeSql(reader.Value) + "'");
								// Like the head row, each child row is read back by Code, and an
								// error is thrown if none is found.
								table.addChildRowDML("TALLANIX_PKGHEAD");
								query = "SELECT [Code] FROM [@TALLANIX_PKGLAYOUT] WHERE [Code] = '" + parentCode + "'";
								using (DbDataReader layoutReader = QueryUtils.ExecuteQueries(query)) {
									if (!layoutReader.HasRows) {
										throw new Exception("zenterel designer : Error filling PKGLAYOUT ...");
									}
								}
							}
						}
					}
				}
				// Same pass as for layouts, over Printdef elements, storing Code in U_Code and
				// U_NameId.
				table = new UserTable("TALLANIX_PKGPRNDEF");
				lineid = 0;
				using (XmlReader reader = new XmlTextReader(new StringReader(content))) {

					while (reader.Read()) {
						if (reader.NodeType == XmlNodeType.Element && reader.Name == "Printdef") {
							bool hana = false;
							bool mssql = true;
							if (reader.MoveToAttribute("U_DBType")) {
								string dbs = reader.Value.ToLower();
								hana = dbs.Contains("hana");
								mssql = dbs.Contains("mssql");
							}

							if ((mssql && Global.DbType == Global.DATABASE.MSSQL) || (hana && Global.DbType == Global.DATABASE.HANA)) {
								table.addDataDML("Code", "'" + parentCode + "'");
								table.addDataDML("LineId", lineid.ToString());
								lineid++;
								reader.MoveToAttribute("Code");
								table.addDataDML("U_Code", "'" + EscapeSql(reader.Value) + "'");
								reader.MoveToAttribute("U_NameId");
								table.addDataDML("U_NameId", "'" + EscapeSql(reader.Value) + "'");
								table.addChildRowDML("TALLANIX_PKGHEAD");
								query = "SELECT [Code] FROM [@TALLANIX_PKGPRNDEF] WHERE [Code] = '" + parentCode + "'";
								using (DbDataReader layoutReader = QueryUtils.ExecuteQueries(query)) {
									if (!layoutReader.HasRows) {
										throw new Exception("zenterel designer : Error filling PKGPRNDEF ...");
									}
								}
							}
						}
					}
				}

				// Base64 output uses only letters, digits, '+', '/' and '=', so the chunks can go
				// into the SQL literals below without quoting.
				content = base64Encode(content);

				// Each column takes up to 20000 characters and each blob row has 40 columns. E.g.
				// 50000 characters give chunks of 20000, 20000 and 10000 in U_LdData00 to
				// U_LdData02 of one row.
				int maxLen = 20000;
				query = "";

				// write the blob field
				ArrayList lines = new ArrayList(40);
				lineid = 0;
				table = new UserTable("TALLANIX_PKGBLOB");
				while (content.Length > 0) {
					int end = content.Length > maxLen ? maxLen : content.Length;
					string code = content.Substring(0, end);
					lines.Add(code);

					content = content.Remove(0, end);
					// LineId counts chunks, not rows, so a row's LineId is the chunk count when it
					// was written. E.g. 45 chunks give rows with LineId 40 and 45, which still
					// sort in order for GetPackageData.
					lineid++;
					// A row is written when 40 chunks are collected or the text is used up.
					if (lines.Count == 40 || content.Length <= 0) {
						string columns = "";
						string qParams = "";
						// The extra column list holds only [Object] with the value
						// 'TALLANIX_PKGHEAD'; the trailing ", " is cut off both strings.
						columns += "[Object], ";
						qParams += "'TALLANIX_PKGHEAD', ";
						columns = columns.Substring(0, columns.Length - 2);
						qParams = qParams.Substring(0, qParams.Length - 2);
						// The INSERT carries the first chunk, and the remaining chunks of the row
						// are set by one UPDATE each.
						query = "INSERT INTO [@TALLANIX_PKGBLOB] ([Code],[LineId],[U_LdData00], " + columns + ") VALUES ('" + parentCode + "'," + lineid + ",'" + lines[0] + "'," + qParams + ")";
						QueryUtils.ExecuteNonQuery(query);
						for (int i = 1; i < lines.Count; i++) {
							// The column name comes from the index in two digits, e.g. i = 5 gives
							// U_LdData05.
							query = "UPDATE [@TALLANIX_PKGBLOB] SET [U_LdData" + i.ToString("00") + "] = '" + lines[i] + "'  WHERE [Code] = '" + parentCode + "' AND [LineId] = " + lineid;
							QueryUtils.ExecuteNonQuery(query);
						}
						lines = new ArrayList(40);
					}
				}
			}
			catch (Exception e) {
				// Removes any rows already written for this package id before the error is logged
				// and shown.
				RemovePackageFromDB(pkgId);
				string msg = "zenterel designer reading package " + pkgId + " :" + e.Message;
				Debug.WriteMessage(msg, Debug.DebugLevel.WARNING);
				MessageBox.Show(msg, "Ok");
			}

		}

		/// <summary>
		/// Uses the Code of the first head row found for pkgId. All head rows with that id are
		/// deleted, but layout, print definition and blob rows only for that one Code. An unknown
		/// id does nothing.
		/// </summary>
		private static void RemovePackageFromDB(string pkgId) {
			string parentCode = "";
			string query = "SELECT [Code] FROM [@TALLANIX_PKGHEAD] WHERE [U_PkgId] = '" + EscapeSql(pkgId) + "'";
			using (DbDataReader dataReader = QueryUtils.ExecuteQueries(query)) {
				if (dataReader.Read()) {
					parentCode = dataReader["Code"].ToString();
				}
			}
			if (string.IsNullOrEmpty(parentCode)) {
				return;
			}
			query = "DELETE FROM [@TALLANIX_PKGHEAD] WHERE [U_PkgId] = '" + EscapeSql(pkgId) + "'";
			QueryUtils.ExecuteNonQuery(query);
			query = "DELETE FROM [@TALLANIX_PKGLAYOUT] WHERE [Code] = '" + EscapeSql(parentCode) + "'";
			QueryUtils.ExecuteNonQuery(query);
			query = "DELETE FROM [@TALLANIX_PKGPRNDEF] WHERE [Code] = '" + EscapeSql(parentCode) + "'";
			QueryUtils.ExecuteNonQuery(query);
			query = "DELETE FROM [@TALLANIX_PKGBLOB] WHERE [Code] = '" + EscapeSql(parentCode) + "'";
			QueryUtils.ExecuteNonQuery(query);
		}

		/// <summary>
		/// Doubles single quotes for SQL string literals, e.g. it's becomes it''s; null stays null.
		/// </summary>
		private static string EscapeSql(string value) {
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Encodes the text as UTF-8 bytes and then base64, e.g. "abc" becomes "YWJj". On an
		/// exception it shows a message box and returns an empty string.
		/// </summary>
		public static string base64Encode(string data) {
			try {
				byte[] encDataByte = new byte[data.Length];
				encDataByte = Encoding.UTF8.GetBytes(data);
				string encodedData = Convert.ToBase64String(encDataByte);
				return encodedData;
			}
			catch (Exception e) {
				System.Windows.Forms.MessageBox.Show("Error in base64Encode" + e.Message);
				return "";
			}
		}

		/// <summary>
		/// Reverses base64Encode. Input that is not valid base64 is returned unchanged instead of
		/// throwing.
		/// </summary>
		public static string base64Decode(string data) {
			try {
				UTF8Encoding encoder = new UTF8Encoding();
				Decoder utf8Decode = encoder.GetDecoder();
				byte[] todecode_byte = Convert.FromBase64String(data);
				int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
				char[] decoded_char = new char[charCount];
				utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
				string result = new String(decoded_char);
				return result;
			}
			catch (Exception) {
				return data;
			}
		}

		/// <summary>
		/// Rebuilds the stored text by joining all 40 columns of every blob row for the code in
		/// LineId order, then decoding it. Database errors are rethrown as LayoutException with the
		/// same message.
		/// </summary>
		public static string GetPackageData(string code) {
			string eq = "";
			// Columns 01 to 39 go through ISNULL because a row's later columns stay NULL when it
			// holds fewer than 40 chunks; U_LdData00 is always written by the INSERT.
			string query = @"SELECT [U_LdData00],ISNULL([U_LdData01],'') " +
						   @", ISNULL([U_LdData02],'') " +
						   @", ISNULL([U_LdData03],'') " +
						   @", ISNULL([U_LdData04],'') " +
						   @", ISNULL([U_LdData05],'') " +
						   @", ISNULL([U_LdData06],'') " +
						   @", ISNULL([U_LdData07],'') " +
						   @", ISNULL([U_LdData08],'') " +
						   @", ISNULL([U_LdData09],'') " +
						   @", ISNULL([U_LdData10],'') " +
						   @", ISNULL([U_LdData11],'') " +
						   @", ISNULL([U_LdData12],'') " +
						   @", ISNULL([U_LdData13],'') " +
						   @", ISNULL([U_LdData14],'') " +
						   @", ISNULL([U_LdData15],'') " +
						   @", ISNULL([U_LdData16],'') " +
						   @", ISNULL([U_LdData17],'') " +
						   @", ISNULL([U_LdData18],'') " +
						   @", ISNULL([U_LdData19],'')" +
						   @", ISNULL([U_LdData20],'')" +
						   @", ISNULL([U_LdData21],'')" +
						   @", ISNULL([U_LdData22],'')" +
						   @", ISNULL([U_LdData23],'')" +
						   @", ISNULL([U_LdData24],'')" +
						   @", ISNULL([U_LdData25],'')" +
						   @", ISNULL([U_LdData26],'')" +
						   @", ISNULL([U_LdData27],'')" +
						   @", ISNULL([U_LdData28],'')" +
						   @", ISNULL([U_LdData29],'')" +
						   @", ISNULL([U_LdData30],'')" +
						   @", ISNULL([U_LdData31],'')" +
						   @", ISNULL([U_LdData32],'')" +
						   @", ISNULL([U_LdData33],'')" +
						   @", ISNULL([U_LdData34],'')" +
						   @", ISNULL([U_LdData35],'')" +
						   @", ISNULL([U_LdData36],'')" +
						   @", ISNULL([U_LdData37],'')" +
						   @", ISNULL([U_LdData38],'')" +
						   @", ISNULL([U_LdData39],'') " +
						   @" FROM [@TALLANIX_PKGBLOB] WHERE [Code]='" + EscapeSql(code) + "' ORDER BY [LineId]";
			try {
				using (DbDataReader dbReader = QueryUtils.ExecuteQueries(query)) {
					while (dbReader.Read()) {
						eq += dbReader.GetValue(0).ToString();
						eq += dbReader.GetValue(1).ToString();
						eq += dbReader.GetValue(2).ToString();
						eq += dbReader.GetValue(3).ToString();
						eq += dbReader.GetValue(4).ToString();
						eq += dbReader.GetValue(5).ToString();
						eq += dbReader.GetValue(6).ToString();
						eq += dbReader.GetValue(7).ToString();
						eq += dbReader.GetValue(8).ToString();
						eq += dbReader.GetValue(9).ToString();
						eq += dbReader.GetValue(10).ToString();
						eq += dbReader.GetValue(11).ToString();
						eq += dbReader.GetValue(12).ToString();
						eq += dbReader.GetValue(13).ToString();
						eq += dbReader.GetValue(14).ToString();
						eq += dbReader.GetValue(15).ToString();
						eq += dbReader.GetValue(16).ToString();
						eq += dbReader.GetValue(17).ToString();
						eq += dbReader.GetValue(18).ToString();
						eq += dbReader.GetValue(19).ToString();
						eq += dbReader.GetValue(20).ToString();
						eq += dbReader.GetValue(21).ToString();
						eq += dbReader.GetValue(22).ToString();
						eq += dbReader.GetValue(23).ToString();
						eq += dbReader.GetValue(24).ToString();
						eq += dbReader.GetValue(25).ToString();
						eq += dbReader.GetValue(26).ToString();
						eq += dbReader.GetValue(27).ToString();
						eq += dbReader.GetValue(28).ToString();
						eq += dbReader.GetValue(29).ToString();
						eq += dbReader.GetValue(30).ToString();
						eq += dbReader.GetValue(31).ToString();
						eq += dbReader.GetValue(32).ToString();
						eq += dbReader.GetValue(33).ToString();
						eq += dbReader.GetValue(34).ToString();
						eq += dbReader.GetValue(35).ToString();
						eq += dbReader.GetValue(36).ToString();
						eq += dbReader.GetValue(37).ToString();
						eq += dbReader.GetValue(38).ToString();
						eq += dbReader.GetValue(39).ToString();
					}
					dbReader.Close();
				}
			}
			catch (Exception e) {
				throw new LayoutException(e.Message);
			}
			return base64Decode(eq);
		}

		/// <summary>
		/// Reinstalls from packages already stored in the database. Every error is logged and shown
		/// instead of thrown.
		/// </summary>
		public static void InstallPackages() {
			if (!rensaFen.Install.MainClass.AllUDOInstalled()) {
				return;
			}
			// Records whether this call took the lock, so the finally clears only a lock it set.
			bool locked = false;
			try {
				// Layouts and print definitions are keyed by id, and the first row wins. Because
				// the queries sort U_ValidCty descending, non-empty country lists come before
				// empty ones.
				Hashtable layouts = new Hashtable();
				Hashtable printdefs = new Hashtable();
				Hashtable packages = new Hashtable();
				// Keeps packages in the order first seen, since the Hashtable has no order.
				ArrayList packNames = new ArrayList();

				string message = "";
				string query = "";
				// Reinstall is 'A' when no layout with that code exists. It is 'O' when the
				// package version is higher and the package marks it as a template, or when the
				// installed layout has status 9, and 'N' otherwise. E.g. package 2.0 with template
				// Y against installed 1.5 gives 'O'.
				if (Global.DbType != Global.DATABASE.HANA) {
					query = @"/* Get all the Layouts to reinstall */
                            SELECT T1.Code,T3.U_PkgId,T3.U_PkgVers,T3.U_ValidCty, T1.U_LayoutId, T2.Name
		                    ,CASE WHEN T2.Code IS NULL THEN 'A' 
                    			ELSE 
                    		CASE WHEN CAST(ISNULL(T1.U_Version,'0') AS DECIMAL(19,6)) > CAST(ISNULL(T2.U_Version,'0') AS DECIMAL(19,6)) AND ISNULL(T1.U_IsTemplate,'N') = 'Y' THEN 'O'
                    			ELSE
                            CASE WHEN T2.U_Status = '9' THEN 'O' ELSE 'N' END END END AS Reinstall 
                    		, CASE WHEN ISNULL(T1.U_IsTemplate,'N') <> ISNULL(T2.U_IsTemplate,'N') THEN 'Y' ELSE 'N' END AS IsTemplateChanged
                    INTO #Layouts0 FROM [@TALLANIX_PKGLAYOUT] T1 
                    INNER JOIN [@TALLANIX_PKGHEAD] T3 ON T1.Code = T3.Code
                    LEFT OUTER JOIN [@TALLANIX_LAYOUT] T2 ON T1.U_LayoutId = T2.Code
                    SELECT * FROM #Layouts0 WHERE Reinstall <> 'N' ORDER BY CAST(U_ValidCty AS NVARCHAR(4000)) DESC";
				} else {
					// HANA builds the same result in a local temporary table that the batch then
					// selects from and drops.
					query = @" /* Get all the Layouts to reinstall */
 CREATE LOCAL TEMPORARY  table ""#Layouts0"" as
                            (SELECT T1.""Code"",T3.""U_PkgId"",T3.""U_PkgVers"",T3.""U_ValidCty"", T1.""U_LayoutId"", T2.""Name""
		                    ,CASE WHEN T2.""Code"" IS NULL THEN 'A' 
                    			ELSE 
                    		CASE WHEN CAST(IFNULL(T1.""U_Version"",'0') AS DECIMAL(19,6)) > CAST(IFNULL(T2.""U_Version"",'0') AS DECIMAL(19,6)) AND IFNULL(T1.""U_IsTemplate"",'N') = 'Y' THEN 'O'
                    			ELSE
                            CASE WHEN T2.""U_Status"" = '9' THEN 'O' ELSE 'N' END END END AS ""Reinstall"" 
                    		, CASE WHEN IFNULL(T1.""U_IsTemplate"",'N') <> IFNULL(T2.""U_IsTemplate"",'N') THEN 'Y' ELSE 'N' END AS ""IsTemplateChanged""
                     FROM ""@TALLANIX_PKGLAYOUT"" T1 
                    INNER JOIN ""@TALLANIX_PKGHEAD"" T3 ON T1.""Code"" = T3.""Code""
                    LEFT OUTER JOIN ""@TALLANIX_LAYOUT"" T2 ON T1.""U_LayoutId"" = T2.""Code"")
                    /**/;
                    SELECT * FROM ""#Layouts0"" WHERE ""Reinstall"" <> 'N' ORDER BY CAST(""U_ValidCty"" AS NVARCHAR(4000)) DESC
                    /**/;
                    DROP TABLE ""#Layouts0""";
				}
				using (DbDataReader dataReader = QueryUtils.ExecuteQueries(query, false)) {
					while (dataReader.Read()) {
						string layoutId = dataReader["U_LayoutId"].ToString();
						if (!layouts.Contains(layoutId)) {
							layouts.Add(layoutId, "");
							string option = "Overwrite";
							// Only 'A' and 'O' rows come back; 'A' means the layout is added,
							// anything else that it is overwritten.
							if (dataReader["Reinstall"].ToString() == "A") {
								option = "Add new";
							}
							string pkgId = dataReader["U_PkgId"].ToString();
							if (!packages.Contains(pkgId)) {
								packages.Add(pkgId, new PackageInfo());
								packNames.Add(pkgId);
							}
							PackageInfo packInfo = (PackageInfo)(packages[pkgId]);
							// Id, head Code and version are set again by every row of the package,
							// so the last row read decides them.
							packInfo.PackageId = pkgId;
							string pkgCode = dataReader["Code"].ToString();
							packInfo.PackageCode = pkgCode;
							string pkgVers = dataReader["U_PkgVers"].ToString();
							packInfo.PackageVersion = pkgVers;
							packInfo.Layouts.Add(layoutId, option);
							// Overwritten layouts whose template flag changes are collected for
							// one notice to the user.
							if (dataReader["IsTemplateChanged"].ToString() == "Y" && option == "Overwrite") {
								message += "Layout Code : " + dataReader["U_LayoutId"].ToString() + " Name " + dataReader["Name"].ToString() + System.Environment.NewLine;
							}
						}
					}
				}

				if (message != "") {
					string msg = "zenterel designer : Future Reinstalls or updates to the following zenterel System Templates will be done automatically!\nHint: Before changing System Templates be sure to duplicate them!\nAffected Layouts:\n" + message;
					Debug.WriteMessage(msg, Debug.DebugLevel.INFO);
					MessageBox.Show(msg, "Ok");					
				}

				
				// Print definitions whose order rows point at a layout code no longer in
				// @TALLANIX_LAYOUT get status 9 here. This must run before the print definition
				// query below, which treats status 9 as 'O' and overwrites them.
				query = @"UPDATE [@TALLANIX_PRNDEF] SET [U_Status] = 9 WHERE [Code] IN(
                        SELECT T1.[Code] FROM [@TALLANIX_PRNDEFORD] T1 LEFT OUTER JOIN [@TALLANIX_LAYOUT] T2 ON T1.[U_LayoutId] = T2.[Code] WHERE T1.[U_LayoutId] IS NOT NULL AND T2.[Code] IS NULL AND ISNULL([U_NameId],'')<>'' GROUP By T1.[Code])";
				QueryUtils.ExecuteNonQuery(query);

				query = "";
				if (Global.DbType != Global.DATABASE.HANA) {
					// Print definitions are matched on U_NameId. Unlike layouts there is no
					// version check: only a missing one ('A') or status 9 ('O') leads to a
					// reinstall.
					query = @"/* Get all the printdefs to reinstall */
                    SELECT T1.Code,T3.U_PkgId,T3.U_PkgVers,T3.U_ValidCty,T1.U_NameId, T1.U_Code
		                    ,CASE WHEN T2.U_NameId IS NULL THEN 'A' 
			                    ELSE 
                            CASE WHEN T2.U_Status = '9' THEN 'O' ELSE 'N'  END END AS Reinstall 
                    INTO #Printdefs0 FROM [@TALLANIX_PKGPRNDEF] T1 
                    INNER JOIN [@TALLANIX_PKGHEAD] T3 ON T1.Code = T3.Code
                    LEFT OUTER JOIN [@TALLANIX_PRNDEF] T2 ON T1.U_NameId = T2.U_NameId
                    SELECT * FROM #Printdefs0 WHERE Reinstall <> 'N' ORDER BY CAST(U_ValidCty AS NVARCHAR(4000)) DESC
                    ";
				}
				else {
					query = @"/* Get all the printdefs to reinstall */
                CREATE LOCAL TEMPORARY  table ""#Printdefs0"" AS
                    (
                    SELECT T1.""Code"",T3.""U_PkgId"",T3.""U_PkgVers"",T3.""U_ValidCty"",T1.""U_NameId"", T1.""U_Code""
		                    ,CASE WHEN T2.""U_NameId"" IS NULL THEN 'A' 
			                    ELSE 
                            CASE WHEN T2.""U_Status"" = '9' THEN 'O' ELSE 'N'  END END AS ""Reinstall"" 
                    FROM ""@TALLANIX_PKGPRNDEF"" T1 
                    INNER JOIN ""@TALLANIX_PKGHEAD"" T3 ON T1.""Code"" = T3.""Code""
                    LEFT OUTER JOIN ""@TALLANIX_PRNDEF"" T2 ON T1.""U_NameId"" = T2.""U_NameId"")
                    /**/;
                    SELECT * FROM ""#Printdefs0"" WHERE ""Reinstall"" <> 'N' ORDER BY CAST(""U_ValidCty"" AS NVARCHAR(4000)) DESC
                    /**/;
                    DROP TABLE ""#Printdefs0""";
				}
				using (DbDataReader dataReader2 = QueryUtils.ExecuteQueries(query, false)) {
					while (dataReader2.Read()) {
						// Print definitions are stored in the package under U_Code, while
						// duplicates are checked by U_NameId.
						string pkgCode = dataReader2["U_Code"].ToString();

						string printdefId = dataReader2["U_NameId"].ToString();

						if (!printdefs.Contains(printdefId)) {
							printdefs.Add(printdefId, "");
							string option = "Overwrite";
							if (dataReader2["Reinstall"].ToString() == "A") {
								option = "Add new";
							}
							string pkgId = dataReader2["U_PkgId"].ToString();
							if (!packages.Contains(pkgId)) {
								packages.Add(pkgId, new PackageInfo());
								packNames.Add(pkgId);
							}
							PackageInfo packInfo = (PackageInfo)(packages[pkgId]);
							packInfo.PackageId = pkgId;
							string pkgCodeHead = dataReader2["Code"].ToString();
							packInfo.PackageCode = pkgCodeHead;
							string pkgVers = dataReader2["U_PkgVers"].ToString();
							packInfo.PackageVersion = pkgVers;
							packInfo.Printdefs.Add(pkgCode, option);
						}
					}
				}

				bool installedNew = false;
				// Packages with nothing to install are skipped. Until one package has installed,
				// each attempt checks and takes the lock; if another user holds it, the method
				// returns.
				foreach (string pName in packNames) {
					try {
						PackageInfo pInfo = (PackageInfo)(packages[pName]);

						if (pInfo.Layouts.Count <= 0 && pInfo.Printdefs.Count <= 0) {
							continue;
						}
						if (!installedNew) {
							// check if another swissUpdater is installing
							if (!InstallLocked()) {
								return;
							}
							LockInstall();
							locked = true;
						}
						StatusBar.WriteWarning("zenterel designer: Load Package " + pInfo.PackageId, StatusBar.MessageTime.Medium);
						// The package's XML is rebuilt from its blob rows using the head Code.
						pInfo.XmlContent = PackageHandler2.GetPackageData(pInfo.PackageCode);
						new LayoutManagement(pInfo);
						installedNew = true;
					}
					catch (System.Exception e) {
						string msg = "zenterel designer error installing package : " + pName + " Message : " + e.Message;
						Debug.WriteMessage(msg, Debug.DebugLevel.WARNING);
						MessageBox.Show(msg, "Ok");
					}
				}
			}
			catch (System.Exception e) {
				string msg = "zenterel designer error in package reinstall : " + e.Message;
				Debug.WriteMessage(msg, Debug.DebugLevel.WARNING);
				MessageBox.Show(msg, "Ok");
			}
			finally {
				if (locked) {
					UnlockInstall();
				}
			}
		}

		/// <summary>
		/// An empty list means no restriction. Countries are matched case-insensitively as a
		/// substring, e.g. "CH;DE" passes for law set "de". Databases need the current database
		/// name followed by ";", e.g. "DB1;DB2" becomes "DB1;DB2;", which passes for "db2".
		/// </summary>
		private static bool IsValidObject(string validCountries, string validDatabases) {
			bool valid = true;
			if (!string.IsNullOrEmpty(validCountries) && !validCountries.ToLower().Contains(LawSetCountry.ToLower())) {
				valid = false;
			}

			if (valid && !string.IsNullOrEmpty(validDatabases)) {
				if (!validDatabases.EndsWith(";")) {
					validDatabases += ";";
				}
				string curDB = ((ICompany)B1Connector.GetB1Connector().Company).CompanyDB;
				if (!validDatabases.ToLower().Contains(curDB.ToLower() + ";")) {
					valid = false;
				}
			}
			return valid;
		}

		/// <summary>
		/// Both bounds are inclusive, e.g. min 100 and max 200 pass version 150 and 200 but not
		/// 250.
		/// </summary>
		public static bool IsValidPackageVersion(int minB1Version, int maxB1Version) {
			int curVers = ((ICompany)B1Connector.GetB1Connector().Company).Version;
			if (curVers >= minB1Version) {
				return curVers <= maxB1Version;
			}

			return false;
		}

		#endregion Methods 
	}
}
