/*
 * Represents one business partner as a search result and loads such results from OCRD, its group
 * table OCRG and, for history, the ACRD log table. GenerateField2SearchQuery builds the free-text
 * WHERE body once from the fields configured in [@COR_SEARCH_USERFS] and keeps it in queryWhere.
 * GetObjects(string) splices that text into its SQL, so GenerateField2SearchQuery must run first.
 * Every query method passes its SqlCommand to FillObject, which checks the search permission and
 * maps each row into a new BP by column position. The context menu and its click handlers act on
 * the BP instance the menu was built for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Data.SqlClient;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using SwissAddonFramework.UI.Components;
using MenuItem = System.Windows.Controls.MenuItem;
using SwissAddonFramework.Language;
using GarsaTia.Logic.AutoCompleteObjects;
using GarsaTia.Logic;

namespace GarsaTia.Logic.SearchObjects
{
	/// <summary>
	/// Instances both run the queries and hold the loaded rows; the BPs FillObject creates are new
	/// objects whose queryWhere is never set, so only the instance that ran
	/// GenerateField2SearchQuery can do free-text search.
	/// </summary>
	class BP : SearchObject
	{
		private string queryWhere;

		/// <summary>
		/// Key and CardCode share one value, so setting either changes both.
		/// </summary>
		public override string Key
		{
			get
			{
				return this.CardCode;
			}
			set
			{
				this.CardCode = value;
			}
		}

		/// <summary>
		/// Reads and writes CardName, so the text shown for a result is the partner's name.
		/// </summary>
		public override string Description
		{
			get
			{
				return CardName;
			}
			set 
			{
				CardName = value;
			}
		}

		public override DateTime UpdateDate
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

		public string CardType
		{
			get;
			set;
		}

		/// <summary>
		/// Eg. 100
		/// </summary>
		public int GroupCode
		{
			get;
			set;
		}

		/// <summary>
		/// Eg. Retailer, Universities, Institutions
		/// </summary>
		public string GroupName
		{
			get;
			set;
		}

		/// <summary>
		/// Phone 1
		/// </summary>
		public string Phone
		{
			get;
			set;
		}
		
		/// <summary>
		/// Cell Phone
		/// </summary>
		public string Mobile
		{
			get;
			set;
		}
		
		/// <summary>
		/// EMail
		/// </summary>
		public string EMail
		{
			get;
			set;
		}

		/// <summary>
		/// Loads the single partner behind the chosen auto-complete entry. For a BP entry the card
		/// code is its Key, and for a BPContact entry it is its CardCode. Any other entry type gets
		/// an empty list without running a query.
		/// </summary>
		public override List<SearchObject> GetObjects(AutoCompleteObject auObject)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.CommandText = "SELECT OCRD.CardCode, ISNULL(OCRD.CardName,''), ISNULL(OCRD.CardType,''), ISNULL(OCRD.GroupCode,''), ISNULL(OCRG.GroupName,''), ISNULL(OCRD.Phone1,''), " +
								  "ISNULL(OCRD.Cellular,''), ISNULL(OCRD.E_Mail,''), OCRD.UpdateDate FROM OCRD\r\n" +
								  "                                LEFT OUTER JOIN OCRG ON OCRD.CardType=OCRG.GroupType AND OCRD.GroupCode=OCRG.GroupCode\r\n" +
								  "                                WHERE OCRD.CardCode=@prm\r\n" +
								  "                                ORDER BY OCRD.CardName";

				if (auObject is AutoCompleteObjects.BP)
				{
					cmd.Parameters.AddWithValue("@prm", auObject.Key);
				}
				else if (auObject is AutoCompleteObjects.BPContact)
				{
					cmd.Parameters.AddWithValue("@prm", ((AutoCompleteObjects.BPContact)auObject).CardCode);
				}
				else
				{
					return new List<SearchObject>();
				}
				return FillObject(cmd);
			}
			catch (Exception caught)
			{
				// Any failure, including one inside FillObject, is logged and becomes an empty
				// result.
				Debug.WriteMessage(caught);

				return new List<SearchObject>();
			}
		}

		public override List<SearchObject> GetObjects(string txt)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				// The OTER join is added only when queryWhere names that table. An empty
				// queryWhere is replaced by an OCRD.CardCode IS NULL test so the WHERE clause is
				// never empty. If GenerateField2SearchQuery has not run, queryWhere is null,
				// Contains throws, and the catch returns an empty list.
				cmd.CommandText = "SELECT DISTINCT OCRD.CardCode, ISNULL(OCRD.CardName,'') AS CName, ISNULL(OCRD.CardType,''), ISNULL(OCRD.GroupCode,''), ISNULL(OCRG.GroupName,''), ISNULL(OCRD.Phone1,''), " +
								  "ISNULL(OCRD.Cellular,''), ISNULL(OCRD.E_Mail,''), OCRD.UpdateDate FROM OCRD\r\n                                LEFT OUTER JOIN OCRG ON OCRD.CardType=OCRG.GroupType AND OCRD.GroupCode=OCRG.GroupCode\r\n" +
								  "                                LEFT OUTER JOIN CRD1 ON OCRD.CardCode=CRD1.CardCode " + 
								  (queryWhere.Contains("OTER") ? " LEFT JOIN OTER ON OCRD.Territory = OTER.territryID " : "") + "\r\n" +
								  "                                WHERE " + (queryWhere == "" ? "OCRD.CardCode IS NULL" : queryWhere) + " ORDER BY CName";

				cmd.Parameters.AddWithValue("@prm", txt);

				return FillObject(cmd);
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);

				return new List<SearchObject>();
			}
		}

		/// <summary>
		/// Return the most resent used Business Partners
		/// </summary>
		/// <param name="maxResult">Max number of BPs to return</param>
		/// <returns>List of BP Objects</returns>
		public override List<SearchObject> GetHistory(int maxResult)
		{
			// Picks the newest ACRD log entry per CardCode (its highest LogInstanc), so each
			// partner appears once. It returns the first maxResult of them by UpdateDate, then
			// CardCode, both descending. There is no try/catch here, so a query error reaches the
			// caller.
			SqlCommand cmd = new SqlCommand();

			cmd.CommandText = "SELECT TOP (@prm) T0.CardCode, ISNULL(T0.CardName,'') AS CName, ISNULL(T0.CardType, '') AS CType, ISNULL(T0.GroupCode, '') AS GCode, " +
			                  "ISNULL(T1.GroupName, '') AS GName, ISNULL(T0.Phone1,''), ISNULL(T0.Cellular,''), ISNULL(T0.E_Mail,''),  T0.UpdateDate\r\n                                FROM ACRD T0 " +
			                  "\r\n                                LEFT JOIN OCRG T1 ON T0.GroupCode = T1.GroupCode\r\n                                WHERE T0.LogInstanc = (SELECT MAX(LogInstanc) FROM ACRD T2 WHERE T0.CardCode=T2.CardCode) ORDER BY T0.UpdateDate DESC, T0.CardCode DESC";
			
			cmd.Parameters.AddWithValue("@prm", maxResult);

			return FillObject(cmd);
		}

		/// <summary>
		/// Return BP's since the date timestamp
		/// </summary>
		/// <param name="fromDate">Lower limit for updated BPs</param>
		/// <returns>List of BP Objects</returns>
		public override List<SearchObject> GetHistory(DateTime fromDate)
		{
			// Returns each partner whose UpdateDate is on or after fromDate, newest first; a null
			// UpdateDate never satisfies the comparison.
			SqlCommand cmd = new SqlCommand();

			cmd.CommandText = "SELECT DISTINCT T0.CardCode, ISNULL(T0.CardName,'') AS CName, ISNULL(T0.CardType, '') AS CType, ISNULL(T0.GroupCode, '') AS GCode, ISNULL(T1.GroupName, '') " +
			                  "AS GName, ISNULL(T0.Phone1,''), ISNULL(T0.Cellular,''), ISNULL(T0.E_Mail,''), T0.UpdateDate\r\n                                FROM OCRD T0 " +
			                  "\r\n                                LEFT JOIN OCRG T1 ON T0.GroupCode = T1.GroupCode\r\n                                WHERE T0.UpdateDate>=@prm ORDER BY T0.UpdateDate DESC, T0.CardCode DESC";

			cmd.Parameters.AddWithValue("@prm", fromDate);

			return FillObject(cmd);
		}


		/// <summary>
		/// Generates the SQL Where condition depending on configured user fields
		/// </summary>
		public override void GenerateField2SearchQuery()
		{
			try
			{
				// Only active, undeleted BP rows with both table and field set are read, so each
				// row yields one table.column reference.
				string cmdString = "SELECT U_Table, U_Field \r\n" +
				                   "                                FROM [@COR_SEARCH_USERFS]\r\n                                " +
				                   "WHERE U_Category='BP' AND U_Act='Y' AND U_DeletedF<>'Y' AND U_Table IS NOT NULL AND U_Field IS NOT NULL ORDER BY U_Table";

				// Starting from null lets the trimming step below tell "no rows read" apart from
				// built text.
				queryWhere = null;

				using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmdString))
				{
					while (dr.Read())
					{
						// Spaces, slashes, dashes, dots and "(0)" are removed from stored phone
						// columns before matching, so separators in the stored number don't stop a
						// match against bare digits.
						if (dr.GetString(1) == "Cellular" || dr.GetString(1) == "Phone1" || dr.GetString(1) == "Phone2")
						{
							queryWhere += " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE (" + dr.GetString(0) + "." + dr.GetString(1) + ", ' ', ''),'/',''), '-', ''), '.',''), '(0)', '') LIKE @prm OR "; //PhoneSearch
						}
						else
						{
							queryWhere += dr.GetString(0) + "." + dr.GetString(1) + " LIKE @prm OR ";
						}
					}
				}

				// Cuts the trailing "OR " (three characters). For example, rows OCRD.CardName and
				// OCRD.E_Mail give "OCRD.CardName LIKE @prm OR OCRD.E_Mail LIKE @prm OR ", which
				// is trimmed to end at "@prm ".
				queryWhere = (queryWhere == null ? "" : queryWhere.Remove(queryWhere.Length - 3, 3));
			}
			catch (Exception caught)
			{
				// After a failure the condition is empty, so GetObjects(string) falls back to its
				// IS NULL test.
				queryWhere = "";

				Debug.WriteMessage(caught);
			}
		}

		/// <summary>
		/// Creates a list of BPs based on SQL Objects
		/// </summary>
		/// <param name="cmd">SQL command</param>
		/// <returns>List of BP Business Partners</returns>
		protected List<SearchObject> FillObject(SqlCommand cmd)
		{
			List<SearchObject> objects = new List<SearchObject>();

			// SetSearchAllowed is given this type's code right before SearchAllowed is tested.
			// When search is off or not allowed, the command is never executed and the list stays
			// empty.
			SetSearchAllowed("70");

			if (!SearchActivated || !SearchAllowed)
			{
				return objects;
			}

			using (SqlDataReader dr = B1Connector.GetB1Connector().ExecuteQuery(cmd))
			{
				while (dr.Read())
				{
					// Columns are read by position, so every query feeding this method must select
					// these nine columns in this order. A row that fails to convert, for example
					// when GroupCode can't be read as a 16-bit integer, is logged and skipped
					// while the others still load. A null UpdateDate becomes DateTime.MinValue.
					try
					{
						objects.Add(new BP
									{
										CardCode = dr.GetString(0), 
										CardName = dr.GetString(1), 
										CardType = dr.GetString(2), 
										GroupCode = dr.GetInt16(3), 
										GroupName= dr.GetString(4),
										Phone = dr.GetString(5), 
										Mobile = dr.GetString(6), 
										EMail = dr.GetString(7), 
										UpdateDate = (!dr.IsDBNull(8) ? dr.GetDateTime(8) : default(DateTime))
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
				// Opens form type "2" with the card code as key; a failure is logged and not
				// rethrown.
				Form.OpenFormByKey("2", Key);
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);
			}

		}

		public override List<MenuItem> CreateOwnContextMenu()
		{
			try
			{
				// Items are added in a fixed order: call phone, call mobile, send e-mail, open,
				// then show on map. The call items need RemoteAPI.CallPhoneMenuActivated and a
				// non-empty number, e-mail needs an address, and the map item needs
				// Global.MapIsActive.
				List<MenuItem> ownMenu = new List<MenuItem>();

				if (RemoteAPI.CallPhoneMenuActivated && !String.IsNullOrEmpty(this.Phone))
				{
					MenuItem mi3 = new MenuItem();
					mi3.Header = LanguageManager.T(Global.AddOn, "Call phone");
					mi3.Click += miCall_Click;
					// The number travels in Tag so both call items can share miCall_Click.
					mi3.Tag = Phone;
					ownMenu.Add(mi3);
				}

				if (RemoteAPI.CallPhoneMenuActivated && !String.IsNullOrEmpty(this.Mobile))
				{
					MenuItem mi4 = new MenuItem();
					mi4.Header = LanguageManager.T(Global.AddOn, "Call mobile");
					mi4.Click += miCall_Click;
					mi4.Tag = Mobile;
					ownMenu.Add(mi4);
				}

				if (!String.IsNullOrEmpty(this.EMail))
				{
					MenuItem mi5 = new MenuItem();
					mi5.Header = LanguageManager.T(Global.AddOn, "Send e-mail");
					mi5.Click += miSendEMail_Click;
					ownMenu.Add(mi5);
				}

				MenuItem mi1 = new MenuItem();
				mi1.Header = LanguageManager.T(Global.AddOn, "Open Business Partner");
				mi1.Click += miOpenBP_Click;
				ownMenu.Add(mi1);

				if (Global.MapIsActive)
				{
					MenuItem mi2 = new MenuItem();
					mi2.Header = LanguageManager.T(Global.AddOn, "Show on Map");
					mi2.Click += miShowBPOnMap_Click;

					ownMenu.Add(mi2);
				}

				// RegisterExternalMenuEvents gets the finished list before it is returned, so it
				// sees the items built above.
				RegisterExternalMenuEvents(ownMenu);

				return ownMenu;
			}
			catch (Exception caught)
			{
				Debug.WriteMessage(caught);

				return new List<MenuItem>();
			}
		}


		private void miSendEMail_Click(Object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Starting a mailto: URI hands the address to the system's mail handler; any
				// failure is swallowed without logging.
				System.Diagnostics.Process.Start("mailto:" + this.EMail);
			}
			catch
			{ ; }
		}


		private void miShowBPOnMap_Click(Object sender, System.Windows.RoutedEventArgs e)
		{
			Global.ShowBPOnMap(this.CardCode);
		}

		private void miCall_Click(Object sender, System.Windows.RoutedEventArgs e)
		{
			// Reads the number back from the clicked item's Tag, so one handler serves both the
			// phone and the mobile item.
			RemoteAPI.RaiseCallPhone((string)((MenuItem)sender).Tag);
		}

		private void miOpenBP_Click(Object sender, System.Windows.RoutedEventArgs e)
		{
			ObjectOpenAction();
		}
		#endregion

		/// <summary>
		/// Tells RemoteAPI that this result type belongs to the BP category.
		/// </summary>
		public override RemoteAPI.CATEGORY Category
		{
			get { return RemoteAPI.CATEGORY.BP; }
		}
	}
}
