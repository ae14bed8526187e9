/*
 * Shows the rows of a caller-supplied SQL query in a grid on a SAP Business One form built from an
 * XML definition. The form has one button that toggles selection of all rows and one that closes
 * the form. The constructor loads and translates the XML and gives the form a fresh UID and the
 * caller's form type. It then restores the size and position stored for that form type and user,
 * wires the event handlers, runs the query and lays out the controls. Closing through the form's
 * close event writes the current geometry back to @COR_COR_FS, either updating the user's row or
 * inserting one with the next numeric code.
 */
using System;
using TALLANIX;
using LayoutHelper;
using SAPbobsCOM;
using SwissAddonFramework.UI.Components;
using static SwissAddonFramework.UI.Components.Menu;
using SwissAddonFramework.UI.EventHandling.ItemEvents;
using SwissAddonFramework;
namespace TALLANIX.View
{
	/// <summary>
	/// Each constructor call builds and shows one selection form; the grid and button fields are
	/// set there and read by the event handlers.
	/// </summary>
	public class SelectGrid
	{
		// The manager form instance
		private SwissAddonFramework.UI.Components.Form frmManager;

		private static int instance = 0;

		private int heightdiff = 0;
		private int widthdiff = 0;

		private Grid grdSelect;
		private Button swap;
		private Button close;

		/// <summary>
		/// Any failure while loading or creating the form is reported on the status bar and the
		/// constructor returns early, leaving the grid and buttons unset and the form not shown.
		/// </summary>
		public SelectGrid(SelectGridParam selParam)
		{
			#region Load Form from XML
			System.Xml.XmlDocument doc;
			try
			{
				doc = new System.Xml.XmlDocument();
				doc.Load(rensaFen.Globals.InstallFolder + @"XML\TALLANIX_SELECTGRID.XML");
				SwissAddonFramework.Language.LanguageManager.TranslateXml("TALLANIX", doc);
				
				// A new 12-character UID is written into the XML on each call, so each opened form
				// gets its own UID.
				string uid = SwissAddonFramework.Utils.UniqueStringGenerator.Next(12);

				((System.Xml.XmlAttribute)doc.SelectSingleNode("/Application/forms/action/form/@uid")).Value = uid;
				
				// Form types longer than 20 characters are cut to their first 20. This happens
				// before the form is created, so the stored-size lookup and the later save both
				// use the cut value.
				if (selParam.formType.Length > 20)
				{
					selParam.formType = selParam.formType.Substring(0, 20);
				}

				
				((System.Xml.XmlAttribute)doc.SelectSingleNode("/Application/forms/action/form/@FormType")).Value = selParam.formType;

		
				// The XML is scaled and the form is created from the scaled XML; the stored or
				// configured size and position applied right after override the scaled size.
				System.Xml.XmlNode oE = SwissAddonFramework.Utils.UIScaling.ResizeForm(doc);
				frmManager = SwissAddonFramework.UI.Components.Form.GetFormFromXML(oE.OuterXml);
				SetFormSizeAndPosition(frmManager);

				heightdiff = frmManager.Height - frmManager.ClientHeight;
				widthdiff = frmManager.Width - frmManager.ClientWidth;

				frmManager.AutoManaged = false;

				// An empty description falls back to the form type, which is already truncated at
				// this point.
				if (selParam.description == "") selParam.description = selParam.formType;
				frmManager.Value = LayoutHelper.LD.ReplaceTextParam(selParam.description);
				frmManager.DefButton = "bSwap";
				frmManager.Update();
			}
			catch (Exception exc)
			{

				((SAPbouiCOM.Application)B1Connector.GetB1Connector().Application)
					.SetStatusBarMessage("Fehler beim Öffnen des Forms! " + exc.Message,
						 SAPbouiCOM.BoMessageTime.bmt_Short, true);
				return;
			}
			#endregion

			grdSelect = (Grid)frmManager.Items["grdSelect"];

			grdSelect.SelectionMode = Grid.SelectionModes.Rows;

			// double click on selection pos opens the default pos
			grdSelect.AddHandler_DoubleClick(ModeComponent.FormModes.All, grdDoubleClick);

			swap = Button.GetFromUID(frmManager, "bSwap");
			close = Button.GetFromUID(frmManager, "bClose");

			swap.AddHandler_Click(ModeComponent.FormModes.All, SwapClicked);
			close.AddHandler_Click(ModeComponent.FormModes.All, CloseClick);
			frmManager.AddHandler_Close(ModeComponent.FormModes.All, CloseForm);

            // The query is formatted before it is logged and executed, so the log shows exactly
            // the text the grid runs.
            selParam.sql = QueryUtils.FormatQuery(selParam.sql);

			if (rensaFen.Config.LogQuery)
			{
				rensaFen.Globals.queryLogWriter.WriteLine("/* SelectGrid Query */");
				rensaFen.Globals.queryLogWriter.WriteLine(selParam.sql);
				rensaFen.Globals.queryLogWriter.Flush();
			}

			grdSelect.ExecuteQuery(selParam.sql);
			SAPbouiCOM.Form sapForm;
			// The raw SAP UI grid is fetched by the form's unique ID because the column title sort
			// flag is set on that object, not on the framework wrapper.
			sapForm = ((SAPbouiCOM.Application)B1Connector.GetB1Connector().Application).Forms.Item(frmManager.UniqueID);

			SAPbouiCOM.Grid oGrid;
			oGrid = (SAPbouiCOM.Grid)sapForm.Items.Item(grdSelect.UniqueID).Specific;


			foreach (GridColumn gc in grdSelect.Columns.Values)
			{
				gc.AffectsFormMode = false;

                // Title sorting is only turned on when the company's version number is 880000 or
                // higher; the SortGrid88 object is created for its constructor's effect and not
                // kept.
                if (B1Connector.GetB1Connector().Company.Version >= 880000)
                    new SortGrid88(oGrid, gc.UniqueID);

				// Columns whose Value contains "_ldi" stay in the query result but are hidden.
				if (gc.Value.Contains("_ldi"))
				{
					gc.Visible = false;
				}
			}

			// With selectGridAutoSelect set, every row starts selected, so the first swap click
			// clears them.
			if (rensaFen.Config.selectGridAutoSelect)
			{
				SelectAllRows();
			}

			// Controls are placed from the form's outer size. For a 600-wide, 400-high form the
			// grid becomes 585 by 315, bSwap sits at top 325 and bClose 4 above it at 321.
			grdSelect.Width = frmManager.Width - 15;
			grdSelect.Height = frmManager.Height - 85;

			swap.Top = frmManager.Height - 75;
			close.Top = swap.Top - 4;

			((SAPbouiCOM.Form)sapForm).Settings.Enabled = true;
			((SAPbouiCOM.Form)sapForm).Settings.MatrixUID = grdSelect.UniqueID;

			// The form is made visible only after data, columns and layout are done.
			frmManager.Visible = true;
		}

        /// <summary>
        /// Constructing one marks a single grid column's title as sortable.
        /// </summary>
        private class SortGrid88
        {
            public SortGrid88(SAPbouiCOM.Grid oGrid, string gridColUID)
            {
                ((SAPbouiCOM.IColumnTitle)((SAPbouiCOM.GridColumn)oGrid.Columns.Item(gridColUID)).TitleObject).Sortable = true;
            }
        }

		/// <summary>
		/// Double-clicking the row header column activates menu 519 and cancels SAP's own
		/// double-click action; double-clicks on other columns keep the default behaviour.
		/// </summary>
		private void grdDoubleClick(DoubleClick e)
		{
			if (e.ColUID == "RowsHeader")
			{
				MainMenu.Activate("519");
				e.ExecuteSAPAction = false;
			}
		}

		/// <summary>
		/// Saves this user's geometry for the form type before closing, so the next SelectGrid of
		/// the same type reopens with it.
		/// </summary>
		private void CloseForm(FormClose e)
		{
			SaveFormSizeAndPosition(e.Form);
			e.Form.Close();
		}

		private void CloseClick(Click e)
		{
			e.Form.Close();
		}

		/// <summary>
		/// If any row is selected, all rows are cleared; otherwise all rows are selected. The grid
		/// is looked up again from the event's form before use.
		/// </summary>
		private void SwapClicked(Click e)
		{
			grdSelect = (Grid)e.Form.Items["grdSelect"];

			if (grdSelect.SelectedRows.Count > 0)
			{
				UnSelectAllRows();
			}
			else
			{
				SelectAllRows();
			}
		}

		/// <summary>
		/// Adds each row index from 0 to Rows.Count - 1 to the selection; an empty grid leaves it
		/// unchanged.
		/// </summary>
		private void SelectAllRows()
		{

			for (int i = 0; i < grdSelect.Rows.Count; i++)
			{
				grdSelect.SelectedRows.Add(i);
			}
		}

		private void UnSelectAllRows()
		{

			for (int i = 0; i < grdSelect.Rows.Count; i++)
			{
				grdSelect.SelectedRows.Remove(i);
			}
		}

		#region Save/Set Form Size And Position
		private void SaveFormSizeAndPosition(SwissAddonFramework.UI.Components.Form _form)
		{
			try
			{

				int iUserId = (int)SwissAddonFramework.B1Connector.GetB1Connector().UserId;
				int iTop, iLeft, iWidth, iHeight;
				string sFormType;

				iTop = _form.Top;
				iLeft = _form.Left;
				iWidth = _form.Width;
				iHeight = _form.Height;
				sFormType = _form.Type;
				bool recordExist = true;
				// A failing lookup counts the same as a missing row, so the save falls through to
				// an insert.
				try
				{
                    string querySelect = QueryUtils.FormatQuery("SELECT [Code] FROM [@COR_COR_FS] WHERE [U_FormType] = '" + EscapeQuote(sFormType) + "' AND [U_UserId]=" + iUserId);
					string codeVal = Convert.ToString(SwissAddonFramework.Utils.SQL.ExecuteScalar(querySelect));
					if (string.IsNullOrEmpty(codeVal))
					{
						recordExist = false;
					}
				}
				catch (Exception)
				{
					recordExist = false;
				}
				if (recordExist==true)
				{
					string sqlQuery = QueryUtils.FormatQuery("UPDATE [@COR_COR_FS] SET [U_Left]=" + iLeft + ", [U_Top]=" + iTop + ", [U_Width]=" + iWidth +
																				 ", [U_Height]=" + iHeight + " WHERE [U_FormType] = '" + EscapeQuote(sFormType) + "' AND [U_UserId]=" + iUserId);
					LayoutHelper.LD.QueryData(sqlQuery, true);
				}
				else
				{
					// The new code is the largest existing code plus one, padded to eight digits
					// and also used as Name. With max 00000041 the new row gets 00000042; with an
					// empty table ISNULL yields 0 and the first row gets 00000001.
					string sqlSelect = QueryUtils.FormatQuery("SELECT ISNULL(MAX([Code]),0) FROM [@COR_COR_FS]");
					int max = Convert.ToInt32(SwissAddonFramework.Utils.SQL.ExecuteScalar(sqlSelect));
					string sNewPadded, query;
					sNewPadded = (++max).ToString("00000000");

					query = QueryUtils.FormatQuery(@"INSERT INTO [@COR_COR_FS] ([Code],[Name],[U_Left],[U_Top],[U_Height], [U_Width],[U_FormType], [U_UserId])
                        VALUES ('" + sNewPadded + "','" + sNewPadded + "'," + iLeft + "," + iTop + "," + iHeight + "," + iWidth + ",'" + EscapeQuote(sFormType) + "'," + iUserId + ")");
					LayoutHelper.LD.QueryData(query, true);
				}
			}
			catch (Exception exc)
			{
                SwissAddonFramework.UI.Dialogs.MessageBox.Show(exc.ToString(), "Ok");
			}
		}

		/// <summary>
		/// Applies the stored geometry for this form type and user if a row exists, otherwise the
		/// selectGrid position and size from Config. It runs inside the constructor's try block, so
		/// an exception here, such as int.Parse rejecting a stored value, ends construction with a
		/// status bar message.
		/// </summary>
		private void SetFormSizeAndPosition(SwissAddonFramework.UI.Components.Form _form)
		{
            string sqls = "SELECT [U_Left], [U_Top], [U_Width], [U_Height] FROM [@COR_COR_FS] WHERE [U_FormType] = '"
                                  + EscapeQuote(_form.Type) + "' AND [U_UserId]=" + SwissAddonFramework.B1Connector.GetB1Connector().UserId;

			System.Data.Common.DbDataReader oR = QueryUtils.ExecuteQueries(sqls, true);

			using (oR)
			{
                if (oR.Read())
                {
                    _form.Left = int.Parse(oR["U_Left"].ToString());
                    _form.Top = int.Parse(oR["U_Top"].ToString());
                    _form.Width = int.Parse(oR["U_Width"].ToString());
                    _form.Height = int.Parse(oR["U_Height"].ToString());
                }
                else
                {
                    _form.Left = rensaFen.Config.selectGridX;
                    _form.Top = rensaFen.Config.selectGridY;
                    _form.Width = rensaFen.Config.selectGridWidth;
                    _form.Height = rensaFen.Config.selectGridHeight;
                }
			}
            
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal, for example it's
		/// becomes it''s; null is returned as null.
		/// </summary>
		private static string EscapeQuote(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		#endregion


	}
}
