/*
 * Represents one draft document as a search result and loads drafts from ODRF, joining OHEM for
 * the owner's user id and, when needed, DRF1 lines and OCPR contacts. GenerateField2SearchQuery
 * reads the configured DRF fields once and splits them into a header condition (queryWhere) and a
 * line condition (queryWhereInLine). GetObjects(string) combines the two with OR inside one
 * parenthesised group, so both must be built before it runs. IncludeClosed and OnlyMyDocuments add
 * status and owner filters to the GetObjects queries. All queries end in FillObject, which checks
 * the search permission and turns each row into a new Draft keyed by DocEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using SwissAddonFramework.Language;
using GarsaTia.Logic.AutoCompleteObjects;
using System.Windows.Controls;


namespace GarsaTia.Logic.SearchObjects
{
	class Draft : SearchObject
	{
		private string queryWhere;
		/// <summary>
		/// Same form as queryWhere but over DRF1 line columns; used only when IncludeDocumentLines
		/// is set.
		/// </summary>
		private string queryWhereInLine;

		#region "Parameters"
		/// <summary>
		/// Holds DocEntry as text, set by FillObject and passed to the draft form by
		/// ObjectOpenAction.
		/// </summary>
		public override string Key
		{
			get;
			set;
		}

		public override string Description
		{
			get
			{
				// Built from the loaded fields on every read. For example, a total of 150.5 in EUR
				// gives "- <short date>, 150.5 EUR, <CardName>, <JrnlMemo>". The setter ignores
				// any assigned value.
				return "- " + DocDate.ToShortDateString() + ", " + DocTotal + " " + DocCur + ", " + CardName + ", " + JrnlMemo;
			}
			set
			{ ; }
		}

		public int DocEntry
		{
			get;
			set;
		}

		public int DocNum
		{
			get;
			set;
		}

		public DateTime DocDate
		{
			get;
			set;
		}

		public Double DocTotal
		{
			get;
			set;
		}

		public string DocCur
		{
			get;
			set;
		}

		public string CardCode
		{
			get;
			set;
		}

		public string CardName
		{
			get;
			set;
		}

		public string JrnlMemo
		{
			get;
			set;
		}

		public string Comments
		{
			get;
			set;
		}

		public override DateTime UpdateDate
		{
			get;
			set;
		}
		#endregion

		public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				// Each branch builds only the WHERE part and binds @prm; the shared SELECT is put
				// in front afterwards. Every branch drops cancelled drafts, and drops closed ones
				// unless IncludeClosed is set. With OnlyMyDocuments set, it also requires the
				// owner's user id to equal the logged-in user's, which is written into the SQL as
				// a number.
				string wherePart = "";

				if (auObject is AutoCompleteObjects.BP)  // Filter drafts per BP
				{
					wherePart = "WHERE T0.CardCode = @prm AND T0.CANCELED='N'" + (IncludeClosed ? "" : " AND T0.DocStatus!='C'") + (OnlyMyDocuments ? " AND T2.userId =" + B1Connector.GetB1Connector().UserId.ToString() : "");
					cmd.Parameters.AddWithValue("@prm", auObject.Key);
				}
				else if (auObject is AutoCompleteObjects.BPContact)  // Filter drafts per BPContact
				{
					wherePart = "WHERE T0.CntctCode = @prm AND T0.CANCELED='N'" + (IncludeClosed ? "" : " AND T0.DocStatus!='C'") + (OnlyMyDocuments ? " AND T2.userId =" + B1Connector.GetB1Connector().UserId.ToString() : "");
					cmd.Parameters.AddWithValue("@prm", auObject.Key);
				}
				else if (auObject is ItemMasterData)  //  Filter drafts per ItemMasterData
				{
					// The DRF1 join opens this wherePart because it has to sit between the FROM
					// clause and WHERE.
					wherePart = " LEFT JOIN DRF1 T1 ON T0.DocEntry = T1.DocEntry \r\n                                    WHERE T1.ItemCode = @prm AND T0.CANCELED='N'" + (IncludeClosed ? "" : " AND T0.DocStatus!='C'") +
					            (OnlyMyDocuments ? " AND T2.userId =" + B1Connector.GetB1Connector().UserId.ToString() : "");
					cmd.Parameters.AddWithValue("@prm", auObject.Key);
				}
				else if (auObject is AutoCompleteObjects.Employee)  // Filter drafts per Employee
				{
					var myUserId = B1Connector.GetB1Connector().UserId;
					AutoCompleteObjects.Employee emp = (AutoCompleteObjects.Employee)auObject;
					// The employee's UserId, not its Key, is bound to @prm. With OnlyMyDocuments
					// also set, both conditions test T2.userId, so rows remain only when that
					// employee is the logged-in user.
					wherePart = "WHERE T2.userId = @prm AND T0.CANCELED='N'" + (IncludeClosed ? "" : " AND T0.DocStatus!='C'") +
					            (OnlyMyDocuments ? " AND T2.userId =" + myUserId : "");
					cmd.Parameters.AddWithValue("@prm", emp.UserId);
				}
				else if (auObject is B1User)  // Filter drafts per User
				{
					var myUserId = B1Connector.GetB1Connector().UserId;
					wherePart = "WHERE T2.userId = @prm AND T0.CANCELED='N'" + (IncludeClosed ? "" : " AND T0.DocStatus!='C'") +
					            (OnlyMyDocuments ? " AND T2.userId =" + myUserId : "");
					cmd.Parameters.AddWithValue("@prm", auObject.Key);
				}
				else
				{
					return new List<SearchObject>();
				}

				// DocTotal takes the foreign-currency total and uses the local total only when
				// DocTotalFC is 0. The column order here is the one FillObject reads by position.
				cmd.CommandText = "SELECT T0.DocEntry, T0.DocNum, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, T0.DocStatus, T0.ObjType, T0.CardCode, T0.CardName, T0.OwnerCode, T2.userId, T0.UpdateDate, T0.DocDate, " +
				                  "ISNULL((CASE T0.DocTotalFC WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, T0.DocCur\r\n" +
				                  "                                    FROM ODRF T0 \r\n                                    LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID " +
				                  wherePart + "\r\n                                    ORDER BY T0.DocEntry DESC";

				return FillObject(cmd);
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);
				return new List<SearchObject>();
			}
		}

		/// <summary>
		/// Free-text search over the configured fields. If GenerateField2SearchQuery has not run,
		/// queryWhere is null, Contains throws, and the catch returns an empty list.
		/// </summary>
		public override List<SearchObject> GetObjects(string txt)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();

				// The group holds "queryWhere OR queryWhereInLine" only when both are non-empty
				// and lines are included; otherwise it holds whichever part applies. The DRF1 join
				// is added only when lines are included, and the OCPR join only when the header
				// condition names OCPR.
				cmd.CommandText = "SELECT DISTINCT ODRF.DocEntry, ODRF.DocNum, ISNULL(ODRF.Comments,'') AS Comments, ODRF.JrnlMemo, ODRF.DocStatus, ODRF.ObjType, ISNULL(ODRF.CardCode,'') AS CardCode, ODRF.CardName, ISNULL(ODRF.OwnerCode,-1) AS OwnerCode, " +
				                  "ISNULL(OHEM.userId,-1) AS userId, ODRF.UpdateDate, ODRF.DocDate, ISNULL((CASE ODRF.DocTotalFC WHEN 0 THEN ODRF.DocTotal ELSE ODRF.DocTotalFC END),0) AS DocTotal, ODRF.DocCur\r\n" +
				                  "                                    FROM ODRF " +
				                  (IncludeDocumentLines ? " LEFT JOIN DRF1 ON ODRF.DocEntry = DRF1.DocEntry" : "") +
				                  (queryWhere.Contains("OCPR") ? " LEFT JOIN OCPR ON ODRF.CntctCode = OCPR.CntctCode " : "") +
				                  " LEFT JOIN OHEM ON ODRF.OwnerCode = OHEM.empID" +
				                  "\r\n                                        WHERE ( " + queryWhere +
				                  (queryWhere != "" && IncludeDocumentLines && queryWhereInLine != "" ? " OR " : "") +
				                  (IncludeDocumentLines ? queryWhereInLine : "") + " ) " +
				                  (IncludeClosed ? "" : " AND ODRF.DocStatus!='C'") + (OnlyMyDocuments ? " AND OHEM.userID = " + B1Connector.GetB1Connector().UserId.ToString() : "") +
				                  " ORDER BY DocEntry DESC";

				// With both parts empty the text reads "WHERE (  )", and replacing it with a
				// DocEntry IS NULL test keeps the statement valid SQL.
				if (cmd.CommandText.Contains("(  )")) //Can happen when doctype has no queryfields to search
				{
					cmd.CommandText = cmd.CommandText.Replace("(  )", " ODRF.DocEntry IS NULL ");
				}

				// After % wildcards are removed, input that parses in the B1 culture's short or
				// long date pattern is bound as an eight-digit yyyyMMdd string. That form matches
				// the style-112 date conditions. Any other input is bound unchanged for LIKE. One
				// @prm serves every condition, so a parsed date is also LIKE-compared with the
				// text columns.
				System.Globalization.CultureInfo culture = B1Connector.GetB1Connector().DefaultSAPB1CultureInfo;
				DateTime enteredDate;
				if (DateTime.TryParseExact(txt.Replace("%", ""),
				                           new string[] {Global.ShortDatePattern, Global.LongDatePattern},
				                           culture.DateTimeFormat,
				                           System.Globalization.DateTimeStyles.AssumeLocal, out enteredDate))
				{
					cmd.Parameters.AddWithValue("@prm", enteredDate.ToString("yyyyMMdd"));
				}
				else
				{
					cmd.Parameters.AddWithValue("@prm", txt);
				}

				return FillObject(cmd);
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);
				return new List<SearchObject>();
			}
		}

		public override List<SearchObject> GetHistory(int maxResult)
		{
			// Returns up to maxResult drafts owned by the logged-in user, most recently updated
			// first; drafts whose owner has no OHEM user id can't match @prm2.
			SqlCommand cmd = new SqlCommand();

			cmd.CommandText = "SELECT DISTINCT TOP (@prm1) T0.DocEntry, T0.DocNum, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, T0.DocStatus, T0.ObjType, T0.CardCode, T0.CardName, T0.OwnerCode, " +
			                  "T2.userId, T0.UpdateDate, T0.DocDate, ISNULL((CASE T0.DocTotalFC WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, T0.DocCur\r\n                                FROM ODRF T0\r\n                                " +
			                  "LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID\r\n                                WHERE T2.userId = @prm2\r\n                                ORDER BY UpdateDate DESC, T0.DocEntry DESC";

			cmd.Parameters.AddWithValue("@prm1", maxResult);
			cmd.Parameters.AddWithValue("@prm2", B1Connector.GetB1Connector().UserId);

			return FillObject(cmd);
		}

		public override List<SearchObject> GetHistory(DateTime fromDate)
		{
			// Filters only by UpdateDate, so drafts of every owner updated on or after fromDate
			// are returned, newest first.
			SqlCommand cmd = new SqlCommand();

			cmd.CommandText = "SELECT T0.DocEntry, T0.DocNum, ISNULL(T0.Comments,'') AS Comments, T0.JrnlMemo, T0.DocStatus, T0.ObjType, T0.CardCode, T0.CardName, T0.OwnerCode, T2.userId, T0.UpdateDate, T0.DocDate, " +
			                  "ISNULL((CASE T0.DocTotalFC WHEN 0 THEN T0.DocTotal ELSE T0.DocTotalFC END),0) AS DocTotal, T0.DocCur\r\n                                FROM ODRF T0\r\n                                " +
			                  "LEFT JOIN OHEM T2 ON T0.OwnerCode = T2.empID\r\n                                WHERE T0.UpdateDate>= @prm1 \r\n                                -- AND T2.userId = @prm2" +
			                  "\r\n                                ORDER BY T0.UpdateDate DESC, T0.DocEntry DESC";

			cmd.Parameters.AddWithValue("@prm1", fromDate);

			return FillObject(cmd);
		}

		public override void GenerateField2SearchQuery()
		{
			try
			{
				// Reads only active, undeleted DRF entries whose table and field are both set.
				string cmdString = "SELECT U_Table, U_Field \r\n" +
				                   "                            FROM [@COR_SEARCH_USERFS]\r\n                            " +
				                   "WHERE U_Category='DRF' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

				// Both conditions restart from null so the trimming step can tell "nothing added"
				// apart from built text.
				queryWhere = null;
				queryWhereInLine = null;

				using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmdString))
				{
					while (dr.Read())
					{
						// Rows are routed by table: ODRF and OCPR columns go to the header
						// condition, DRF1 columns go to the line condition, and other tables are
						// skipped.
						switch (dr.GetString(0))
						{
							case "ODRF":
								if (dr.GetString(1) == "DocDate" || dr.GetString(1) == "DocDueDate")
								{
									// DocDate and DocDueDate are converted to yyyymmdd text with
									// style 112 and must equal @prm exactly, which matches what
									// GetObjects(string) binds for a typed date.
									queryWhere += " CONVERT(nvarchar(8), " + dr.GetString(0) + "." + dr.GetString(1) + ", 112) = @prm OR "; //DateSearch
								}
								else
								{
									queryWhere += dr.GetString(0) + "." + dr.GetString(1) + " LIKE @prm OR ";
								}
								break;
							case "DRF1":
								queryWhereInLine += dr.GetString(0) + "." + dr.GetString(1) + " LIKE @prm OR ";
								break;
							case "OCPR":
								queryWhere += dr.GetString(0) + "." + dr.GetString(1) + " LIKE @prm OR ";
								break;
							default:
								break; //Unknown parts are not handled
						}
					}
				}

				// Each non-empty condition loses its trailing "OR "; for example, "DRF1.ItemCode
				// LIKE @prm OR " becomes "DRF1.ItemCode LIKE @prm ".
				queryWhere = (queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3));
				queryWhereInLine = (queryWhereInLine == null ? "" : queryWhereInLine.Remove(queryWhereInLine.Length - 3, 3));
			}
			catch (Exception caught)
			{
				// After a failure both conditions are empty, so free-text search falls back to the
				// DocEntry IS NULL test.
				queryWhere = "";
				queryWhereInLine = "";

				Debug.WriteMessage(caught);
			}
		}

		/// <summary>
		/// Creates a list of drafts based on the SQL command
		/// </summary>
		/// <param name="cmd">SQL command</param>
		/// <returns>List of drafts</returns>
		protected virtual List<SearchObject> FillObject(SqlCommand cmd)
		{
			List<SearchObject> objects = new List<SearchObject>();

			// SetSearchAllowed is given this type's code right before SearchAllowed is tested.
			// When search is off or not allowed, the command never executes.
			SetSearchAllowed("254");

			if (!SearchActivated || !SearchAllowed)
			{
				return objects;
			}

			using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmd))
			{
				while (dr.Read())
				{
					// Columns are read by position from the shared SELECT layout: 0 DocEntry (also
					// the Key), 1 DocNum, 2 Comments, 3 JrnlMemo, 6 CardCode, 7 CardName, 10
					// UpdateDate, 11 DocDate, 12 DocTotal, 13 DocCur. Null dates become
					// DateTime.MinValue. A row with another column that fails to convert, such as
					// a null DocCur, is logged and skipped.
					try
					{
						objects.Add(new Draft
						            {
							            Key = dr.GetInt32(0).ToString(),
							            DocEntry = dr.GetInt32(0),
							            DocNum = dr.GetInt32(1),
							            Comments = dr[2].ToString(),
							            JrnlMemo = dr[3].ToString(),
							            DocDate = (!dr.IsDBNull(11) ? dr.GetDateTime(11) : default(DateTime)),
							            DocTotal = (double) dr.GetDecimal(12),
							            DocCur = dr.GetString(13),
							            CardCode = dr[6].ToString(),
							            CardName = dr[7].ToString(),
							            UpdateDate = (!dr.IsDBNull(10) ? dr.GetDateTime(10) : default(DateTime))
						            });
					}
					catch (Exception caught)
					{
						Debug.WriteMessage(caught);
					}
				}
			}

			return objects;
		}



		#region "Events"

		public override void ObjectOpenAction()
		{
			try
			{
				// Opens form type "112" with the DocEntry key; errors are logged only.
				Form.OpenFormByKey("112", Key);
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);
			}
		}

		public override List<System.Windows.Controls.MenuItem> CreateOwnContextMenu()
		{
			try
			{
				// The only own item opens the draft.
				List<MenuItem> ownMenu = new List<MenuItem>();

				System.Windows.Controls.MenuItem mi1 = new System.Windows.Controls.MenuItem();
				mi1.Header = LanguageManager.T(Global.AddOn, "Open Draft");
				mi1.Click += new System.Windows.RoutedEventHandler(miOpenDraft_Click);
				ownMenu.Add(mi1);

				//Register the menu events callbacks for the external menu items
				RegisterExternalMenuEvents(ownMenu);

				return ownMenu;
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);

				return new List<MenuItem>();
			}
		}

		private void miOpenDraft_Click(Object sender, System.Windows.RoutedEventArgs e)
		{
			ObjectOpenAction();
		}

		#endregion
		/// <summary>
		/// Tells RemoteAPI that this result type belongs to the Draft category.
		/// </summary>
		public override RemoteAPI.CATEGORY Category
		{
			get { return RemoteAPI.CATEGORY.Draft; }
		}
	}
}
