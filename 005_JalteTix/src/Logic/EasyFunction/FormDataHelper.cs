/*
 * Reads and writes values on a form, addressed by a placeholder string. PlaceHolderParser
 * classifies the placeholder as Table or Form. A Table placeholder is served through a system
 * datasource, and a Form placeholder through an item. Either one may live on the form itself or on
 * its UDF form, and the form is always checked first. When a number or currency format is asked
 * for, item reads reshape the text using the currency position read from OADM and cached in
 * AdminInfo. An unknown placeholder, datasource, item or item type throws an
 * EasyFunctionException.
 */
using System;
using System.Linq;
using SwissAddonFramework.UI.Components;
using System.Data.Common;
using SwissAddonFramework.Utils;


namespace JalteTix.Logic.EasyFunction
{
	internal partial class FormDataHelper
	{
		/// <summary>
		/// A lazily built single instance holding the separators and the currency position from the
		/// first OADM row. Once built it is kept and never read again.
		/// </summary>
		private class AdminInfo
		{
			#region data
			private static AdminInfo instance = null;
			#endregion

			#region properties
			public string DecSep { get; set; }
			public string ThousSep { get; set; }
			public bool CurOnRight { get; set; }
			#endregion

			#region constructor
			public static AdminInfo GetInstance()
			{
				if (instance == null)
				{
					instance = new AdminInfo();
				}
				return instance;
			}

			/// <summary>
			/// If OADM returns no row, the properties keep their defaults: null separators and
			/// CurOnRight false. FormatValue then splits at the first space.
			/// </summary>
			private AdminInfo()
			{

				var sql = @"SELECT TOP 1 [DecSep], [ThousSep], [CurOnRight] FROM OADM";

				var commandText = QueryUtils.FormatQuery(sql);

				using (var dataReader = QueryUtils.ExecuteReader(commandText))
				{
					if (dataReader.Read())
					{
						DecSep = dataReader[0].ToString();
						ThousSep = dataReader[1].ToString();
						// Only the exact text "Y" sets CurOnRight; any other value, including "y",
						// leaves it false.
						CurOnRight = (dataReader[2].ToString() == "Y");
					}
				}
			}
			#endregion
		}

		public static string GetFormData(Form form, int row, string placeHolder)
		{
			var result = string.Empty;
			var vValueType = PlaceHolderParser.GetSyntaxType(placeHolder);
			switch (vValueType)
			{
				case PlaceHolderParser.SyntaxType.Table:
					var tableInfo = PlaceHolderParser.GetTableInfo(placeHolder);
					result = GetFormData(form, row, tableInfo.TableName, tableInfo.FieldName);
					break;
				case PlaceHolderParser.SyntaxType.Form:
					var formInfo = PlaceHolderParser.GetFormInfo(placeHolder);
					// A placeholder row of 0 or more overrides the caller's row, and a negative
					// one keeps it. For example, caller row 5 with placeholder row -1 reads row 5.
					if (formInfo.Row >= 0)
					{
						row = formInfo.Row;
					}

					result = GetFormData(form, row, formInfo.FieldIndex, formInfo.Column, formInfo.Format);
					break;
				// Any syntax type other than Table or Form throws, with the placeholder text in
				// the message.
				default:
					throw new EasyFunctionException(
						string.Format("{0}: {1}",
							SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid placeholder"),
							placeHolder));
			}
			return result;
		}

		public static void SetFormData(Form form, int row, string placeHolder, object value)
		{
			var vValueType = PlaceHolderParser.GetSyntaxType(placeHolder);
			switch (vValueType)
			{
				case PlaceHolderParser.SyntaxType.Table:
					var tableInfo = PlaceHolderParser.GetTableInfo(placeHolder);
					// The value is turned into text with ToString in the current culture, so a
					// null value throws here. The Form path converts with the invariant culture
					// instead, and turns null into an empty string.
					SetDatasource(form, row, tableInfo.TableName, tableInfo.FieldName, value.ToString());
					break;
				case PlaceHolderParser.SyntaxType.Form:
					var formInfo = PlaceHolderParser.GetFormInfo(placeHolder);
					if (formInfo.Row >= 0)
					{
						row = formInfo.Row;
					}

					SetFormData(form, row, formInfo.FieldIndex, formInfo.Column, value);
					break;
				default:
					throw new EasyFunctionException(
						string.Format("{0}: {1}",
							SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid placeholder"),
							placeHolder));
			}
		}

		private static string GetFormData(Form form, int row, string tableName, string fieldName)
		{
			// Table reads always use offset 0 of the datasource, and the row argument plays no
			// part. The value read is trimmed.
			form = GetDatasourceForm(form, tableName);
			if (form == null)
			{
				throw new EasyFunctionException(
					string.Format("{0}: {1}",
						SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid datasource"),
						tableName));
			}

			var systemDatasource = form.SystemDataSources[tableName];
			var result = systemDatasource.GetValue(fieldName, 0).Trim();
			return result;
		}

		private static void SetDatasource(Form form, int row, string tableName, string fieldName, string value)
		{
			form = GetDatasourceForm(form, tableName);
			if (form == null)
			{
				throw new EasyFunctionException(
					string.Format("{0}: {1}",
						SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid datasource"),
						tableName));
			}

			var systemDatasource = form.SystemDataSources[tableName];
			// Writes at offset 0, the same offset the table read uses.
			systemDatasource.SetValue(fieldName, 0, value);
		}

		private static string GetFormData(Form form, int row, string fieldIndex, string fieldColumn, string fieldFormat)
		{
			// The item is looked for on the form first and then on its UDF form.
			form = GetItemForm(form, fieldIndex);
			if (form == null)
			{
				throw new EasyFunctionException(
					string.Format("{0}: {1}",
						SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid item"),
						fieldIndex));
			}

			var result = string.Empty;

			var item = form.Items[fieldIndex];
			switch (item.Type)
			{
				case Item.ItemType.EditText:
					result = FormatValue(((TextEdit)item).Value, fieldFormat);
					break;
				case Item.ItemType.ComboBox:
					result = FormatValue(((ComboBox)item).Value, fieldFormat);
					break;
				case Item.ItemType.ExtendedEditText:
					result = FormatValue(((ExtendedTextEdit)item).Value, fieldFormat);
					break;
				case Item.ItemType.Grid:
					var grid = (Grid)item;
					// With no row given, the grid reads the first selected row in row order, or
					// row 0 when no row is selected.
					if (row < 0)
					{
						if (grid.SelectedRows.Count > 0)
						{
							row = grid.SelectedRows.RowIndex(0, Grid.SelectedGridRows.OrderTypes.RowOrder);
						}
						else
						{
							row = 0;
						}
					}

					result = FormatValue(grid.GetValue(fieldColumn, row), fieldFormat);
					break;
				case Item.ItemType.MATRIX:
					var matrix = (Matrix)item;
					if (row < 0)
					{
						// Both the selected row and an explicit row are lowered by one before
						// reading, so an explicit row 3 reads index 2.
						row = matrix.SelectedRows.GetNextSelected(0, Matrix.SelectedMatrixRows.OrderTypes.RowOrder);
						if (row < 0)
						{
							// With nothing selected, the fallback index is 0, or -1 when the
							// matrix has no rows; neither fallback is lowered.
							if (matrix.Rows.Count > 0)
							{
								row = 0;
							}
							else
							{
								row = -1;
							}
						}
						else
						{
							row--;
						}
					}
					else
					{
						row--;
					}

					result = FormatValue(matrix.GetValue(fieldColumn, row), fieldFormat);
					break;
				case Item.ItemType.CheckBox:
					// A check box returns its ValOn or ValOff text, and FormatValue is skipped.
					result = ((CheckBox)item).Checked ? ((CheckBox)item).ValOn : ((CheckBox)item).ValOff;
					break;
				default:
					throw new EasyFunctionException(
						string.Format("{0}: {1}",
							SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Item type not supported"),
							item.Type.ToString()));
			}
			return result;
		}

		/// <summary>
		/// Writes the value into the item as GetFormData reads it: a grid cell at the row, a matrix
		/// cell at the row minus one, a check box is checked when the value is its ValOn.
		/// </summary>
		private static void SetFormData(Form form, int row, string fieldIndex, string fieldColumn, object value)
		{
			form = GetItemForm(form, fieldIndex);
			if (form == null)
			{
				throw new EasyFunctionException(
					string.Format("{0}: {1}",
						SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Invalid item"),
						fieldIndex));
			}

			// The invariant culture keeps the decimal point fixed, so 12.5m becomes "12.5" in any
			// locale; a null value becomes an empty string.
			var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			var item = form.Items[fieldIndex];
			switch (item.Type)
			{
				case Item.ItemType.EditText:
				case Item.ItemType.ExtendedEditText:
					item.Value = text;
					break;
				// A combo box is set by selecting the entry that matches the text, not by writing
				// its Value.
				case Item.ItemType.ComboBox:
					((ComboBox)item).Select(text);
					break;
				case Item.ItemType.Grid:
					var grid = (Grid)item;
					if (row < 0)
					{
						// Uses the same row rule as the grid read: the first selected row, or 0
						// when none is selected.
						row = grid.SelectedRows.Count > 0 ? grid.SelectedRows.RowIndex(0, Grid.SelectedGridRows.OrderTypes.RowOrder) : 0;
					}

					grid.SetValue(fieldColumn, row, text);
					break;
				case Item.ItemType.MATRIX:
					var matrix = (Matrix)item;
					// An explicit row is lowered by one. Without a row, the first selected row is
					// used unchanged, and any negative result writes to index 0.
					row = row < 0 ? matrix.SelectedRows.GetNextSelected(0, Matrix.SelectedMatrixRows.OrderTypes.RowOrder) : row - 1;
					matrix.SetValue(fieldColumn, row < 0 ? 0 : row, text);
					break;
				// The comparison is exact and case-sensitive, so any other text, ValOff included,
				// unchecks the box.
				case Item.ItemType.CheckBox:
					((CheckBox)item).Checked = text == ((CheckBox)item).ValOn;
					break;
				default:
					throw new EasyFunctionException(
						string.Format("{0}: {1}",
							SwissAddonFramework.Language.LanguageManager.TranslateKey("EVVILIX", "Item type not supported"),
							item.Type.ToString()));
			}
		}

		/// <summary>
		/// Returns null when neither the form nor its UDF form has the item; when both have it, the
		/// form wins.
		/// </summary>
		private static Form GetItemForm(Form form, string itemUID)
		{
			var result = (Form)null;
			if (ItemExists(form, itemUID))
			{
				result = form;
			}
			else if (UDFFormExists(form) && ItemExists(form.UDFForm, itemUID))
			{
				result = form.UDFForm;
			}
			return result;
		}

		/// <summary>
		/// Matches UniqueID exactly, first among the form's datasources and then among the UDF
		/// form's. Returns null when neither has a match.
		/// </summary>
		private static Form GetDatasourceForm(Form form, string uniqueId)
		{
			var result = (Form)null;
			foreach (var systemDatasource in form.SystemDataSources.Values)
			{
				if (systemDatasource.UniqueID == uniqueId)
				{
					result = form;
					break;
				}
			}

			if (result == null && UDFFormExists(form))
			{
				foreach (var systemDatasource in form.UDFForm.SystemDataSources.Values)
				{
					if (systemDatasource.UniqueID == uniqueId)
					{
						result = form.UDFForm;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A null UDFForm counts as no UDF form, and so does any exception thrown while reading it.
		/// </summary>
		private static bool UDFFormExists(Form form)
		{
			var result = true;
			try
			{
				if (form.UDFForm == null)
				{
					result = false;
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Existence is tested by calling GetFromUID; any exception it throws counts as a missing
		/// item.
		/// </summary>
		private static bool ItemExists(Form form, string itemUID)
		{
			var result = true;
			try
			{
				Item.GetFromUID(form, itemUID);
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A null fieldFormat throws at ToLower. Any format other than number or currency (the case
		/// does not matter) returns the value unchanged and untrimmed.
		/// </summary>
		private static string FormatValue(string value, string fieldFormat)
		{
			var result = string.Empty;

			//A quantity or currency value always has one or more spaces separating it from the unit, like "12.30 USD" or "12,30 €" and never like "12.30USD" or "12,30€". 
			//If the unit is to the right of the number (formatting option Currency on the right of amount is checked), the unit is the substring after the last space, 
			//if it is to the left of the number (formatting option Currency on the left of amount is checked), the unit is the substring before the first space.
			if (fieldFormat.ToLower() == "number" || fieldFormat.ToLower() == "currency")
			{
				// The first number or currency read runs the OADM query; later reads use the
				// cached values.
				var adminInfo = AdminInfo.GetInstance();

				var trimmedValue = value.Trim();
				var splitIndex = adminInfo.CurOnRight ? trimmedValue.LastIndexOf(' ') : trimmedValue.IndexOf(' ');
				// The value is split at the last space (CurOnRight) or the first space. With CurOnRight
				// and "12.30 USD", "number" gives the normalised "12.30" and "currency" gives "USD".
				// Spaces inside the number are removed. Values with no space are returned whole.
				if (splitIndex > 0)
				{
					// With the currency on the left, "USD 1 234.50" splits at index 3 into "USD"
					// and "1 234.50". "number" then gives the normalised "1234.50", and "currency"
					// gives "USD".
					var splittedValue = new[] { trimmedValue.Substring(0, splitIndex).Trim(), trimmedValue.Substring(splitIndex + 1).Trim() };
					if (fieldFormat.ToLower() == "number")
					{
						result = Misc.NormalizeDecimalString((adminInfo.CurOnRight ? splittedValue[0] : splittedValue[1]).Replace(" ", ""));
					}
					else if (fieldFormat.ToLower() == "currency")
					{
						result = adminInfo.CurOnRight ? splittedValue[1] : splittedValue[0];
					}
				}
				else
				{
					// Returns the original value, not trimmedValue, so surrounding spaces are
					// kept.
					result = value;
				}
			}
			else
			{
				result = value;
			}
			return result;
		}
	}
}
