/*
 * Context-menu helpers and a printer tray loader for SAPbouiCOM forms. DelLine and
 * ClickFirstColumn work on the shared fields contextMtx and contextRow, and DelLine also uses
 * LastActivatedForm. FillPaperSource rebuilds one matrix row's paper-source combo box from the
 * printer named in that row. FileDialogForm is a small Windows Forms window with a single button.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;
using rensaFen.DI;


namespace rensaFen
{
	public partial class RensaFen
	{
		private static volatile string layoutToOpen = "";

		#region Find Form in History

		/// <summary>
		/// 100 is only the starting capacity, and the list grows past it when more entries are
		/// added.
		/// </summary>
		private static ArrayList formHistory = new System.Collections.ArrayList(100);
		private static string currentFormUID = null;

		#endregion
		
		private static SAPbouiCOM.Form lastActivatedForm = null;

		#region UI Form Methods

		private void DelLine()
		{
			try
			{
				if(contextMtx != null)
				{
					//get the table
					string table = ((DataBind)(((Column)contextMtx.Columns.Item(0)).DataBind)).TableName;

					Form frm = LastActivatedForm;
					//get the lineid for this row.
					object o = ((DBDataSource)(frm.DataSources.DBDataSources.Item(table))).GetValue("Code", contextRow - 1);
					object o1 = ((DBDataSource)(frm.DataSources.DBDataSources.Item(table))).GetValue("LineId", contextRow - 1);

					// In add mode, or when the row has no LineId yet, only the matrix row is
					// removed. Otherwise the record is removed from the data source, and the form
					// is set to update mode so the removal gets saved.
					if(frm.Mode == BoFormMode.fm_ADD_MODE || o1.ToString() == "")
					{
						contextMtx.DeleteRow(contextRow);
					}
					else if(table != "")
					{
						((DBDataSource)(frm.DataSources.DBDataSources.Item(table))).Clear();
						//clear the current buffer
						contextMtx.FlushToDataSource();
						//remove offending row
						((DBDataSource)(frm.DataSources.DBDataSources.Item(table))).RemoveRecord(contextRow - 1);
						//reload from the db
						contextMtx.Clear();
						// The reload comes after RemoveRecord so that the grid shows the shortened
						// data source.
						contextMtx.LoadFromDataSource();
						//set the mode to update
						frm.Mode = BoFormMode.fm_UPDATE_MODE;
					}


					//click the first column.
					if(contextRow > 1)
					{
						((Cell)(((Column)contextMtx.Columns.Item("LineId")).Cells.Item(contextRow))).Click();
					}
				}
			}
			catch(System.Exception ex)
			{
				// Failures are logged at error level and are not rethrown.
				Debug.WriteMessage(ex.Message, Debug.DebugLevel.ERROR);
			}
		}

		private void ClickFirstColumn()
		{
			try
			{
				// Clicks the row below contextRow in the first column that is editable, visible
				// and has a nonzero width. Any exception is ignored, for example when that row
				// does not exist.
				foreach(Column col1 in contextMtx.Columns)
				{
					if(col1.Editable && col1.Visible && col1.Width > 0)
					{
						col1.Cells.Item(contextRow + 1).Click();
						break;
					}

				}

			}
			catch(System.Exception)
			{}

		}

		private void FillPaperSource(SAPbouiCOM.ItemEvent pVal)
		{

			try
			{
				Form frm = application.Forms.Item(pVal.FormUID);
				Matrix mtx1 = (Matrix)frm.Items.Item("LayPrn").Specific;
				EditText EdtName = (EditText)(mtx1.Columns.Item("tPrinter").Cells.Item(pVal.Row).Specific);
				string Printer = EdtName.Value;
				
				//clear the combox
				application.StatusBar.SetText("Getting Tray Information...", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Success);
				SAPbouiCOM.ComboBox cbTray = (SAPbouiCOM.ComboBox)mtx1.Columns.Item("cPaperSrc").Cells.Item(pVal.Row).Specific;
				string selectedPaper = "";
				// The current selection is saved before the list is emptied, because removing the
				// values drops it.
				if(cbTray.Selected != null)
				{
					selectedPaper = cbTray.Selected.Value;
				}
				if(cbTray.ValidValues.Count > 0)
				{
					
					// Values are copied to a separate list first, so the ValidValues collection is
					// not changed while it is being enumerated.
					ArrayList toRemove = new ArrayList();
					foreach(ValidValue v1 in cbTray.ValidValues)
					{
						toRemove.Add(v1.Value);
					}

					foreach(string v1 in toRemove)
					{
						cbTray.ValidValues.Remove(v1,BoSearchKey.psk_ByValue);
					}
				}


				if(Printer != "")
				{
					cbTray = (SAPbouiCOM.ComboBox)mtx1.Columns.Item("cPaperSrc").Cells.Item(pVal.Row).Specific;
					System.Drawing.Printing.PrintDocument PD = new System.Drawing.Printing.PrintDocument();
					PD.PrinterSettings.PrinterName = Printer;
					
					// If the printer name is not valid, the combo box stays empty.
					if (PD.PrinterSettings.IsValid)
					{
						// Each tray's code is its position in PaperSources, so the first tray is
						// "0" and the second is "1". These follow a blank entry.
						int i = 0;
						cbTray.ValidValues.Add("","");
						foreach(System.Drawing.Printing.PaperSource ps in PD.PrinterSettings.PaperSources)
						{
							string s1 = ps.SourceName;
							// Source names are cut to their first 30 characters.
							if(s1.Length > 30){s1 = s1.Substring(0,30);}
							cbTray.ValidValues.Add(i.ToString(), s1);
							i++;
						}

					}
					//Check to see if papersource stored as temp val still, then select that.
					EditText EdtTray = (EditText)mtx1.Columns.Item("tPaperSrc").Cells.Item(pVal.Row).Specific;
					// The tray is reselected only when the tPaperSrc cell holds a value, and it
					// uses the selection saved before the list was cleared.
					if(EdtTray.Value != "")
					{
						//Ok, the edt we saved had the value of the last printer we
						//used, so reselect that value
						cbTray = (SAPbouiCOM.ComboBox)mtx1.Columns.Item("cPaperSrc").Cells.Item(pVal.Row).Specific;
						cbTray.SelectExclusive(selectedPaper, BoSearchKey.psk_ByValue);
					}

				}


			}
			catch(System.Exception)
			{}
			
		}

		#endregion

	}

	public class FileDialogForm : System.Windows.Forms.Form 
	{

		public FileDialogForm()
		{
			this.Width = 100;
			this.Height = 30;
			System.Windows.Forms.Button b = new System.Windows.Forms.Button();
			b.Text = "OpenFileDialog";
			this.Controls.Add(b);
		}

	}
}
