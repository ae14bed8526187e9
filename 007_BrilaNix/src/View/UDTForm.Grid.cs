using System;
using System.Collections.Generic;

using SwissAddonFramework.UI.Components;
using SwissAddonFramework.UI.Dialogs;

using BrilaNix.Data;
using BrilaNix.Logic;

namespace BrilaNix.View
{
    /// <summary>
    /// The grid of the UDT form: the handler's table read with its filter (parameters filled in), one column per
    /// configured field with its title, visibility and editability, combo boxes for valid values and "D1" links,
    /// and a choose-from-list with a description column for "C2" links.
    /// </summary>
    public partial class UDTForm
    {
        private void createGrid()
        {
            this._readOnly = UDTUtils.CurrentUserHasReadOnlyPermission(this._form.Type) || !this._configData.Update;

            this._tableMetadata = TableMetadata.GetMetadata(this._configData.TableName);
            if (this._tableMetadata == null)
                throw new UDTHandlerException(String.Format("{0}: {1}", UDTUtils.Translate("ERR_TableNotFound"), this._configData.TableName));

            this._fieldMetadataList = FieldMetadata.GetMetadata(this._configData.Code);
            if (this._fieldMetadataList.Count == 0)
                throw new UDTHandlerException(UDTUtils.Translate("ERR_NoUDFDefined"));

            this._queryGenerator = new QueryGenerator(this._tableMetadata, this._fieldMetadataList, this._configData);

            this._dataTableHandler.DataTable = this._grid.DataTable;
            this._dataTableHandler.FieldMetadataList = this._fieldMetadataList;
            this._dataTableHandler.QueryGenerator = this._queryGenerator;
            this._dataTableHandler.TableName = this._tableMetadata.TableName;
            this._dataTableHandler.ExecuteQuery(LayoutHelper.QueryUtils.FormatQuery(replaceParameters(this._queryGenerator.GetSelectQuery())));

            GridColumn codeColumn = this._grid.Columns["Code"];
            codeColumn.Visible = false;
            codeColumn.Editable = false;

            foreach (FieldMetadata field in this._fieldMetadataList)
            {
                GridColumn column = this._grid.Columns[field.FieldName];
                column.Value = String.IsNullOrEmpty(field.Description) ? field.DescriptionUDF : field.Description;
                column.Visible = field.Visible;
                column.Editable = field.Enabled && !this._readOnly;

                bool linked = !String.IsNullOrEmpty(field.LinkedTable) && !String.IsNullOrEmpty(field.LinkedField);
                string linkedQuery = string.Empty;
                if (linked)
                {
                    linkedQuery = UDTUtils.IsSelectQuery(field.LinkedTable)
                        ? replaceParameters(field.LinkedTable)
                        : String.Format("SELECT [{0}], [{1}] FROM [{2}]", field.LinkedField, String.IsNullOrEmpty(field.LinkedDescription) ? field.LinkedField : field.LinkedDescription, field.LinkedTable);
                }

                if (field.ValidValues != null && field.ValidValues.Count == 2 && field.ValidValues.Exists(v => v.Value == "Y") && field.ValidValues.Exists(v => v.Value == "N"))
                {
                    column.Type = GridColumn.Types.CheckBox;
                    column.AddHandler_ItemPressed(Form.FormModes.All, null, this.chkPressed);
                }
                else if (field.ValidValues != null || (linked && field.ShowAs == "D1"))
                {
                    column.Type = GridColumn.Types.ComboBox;
                    ComboBoxGridColumn comboColumn = (ComboBoxGridColumn)this._grid.Columns[field.FieldName].SpecificGridColumn;
                    comboColumn.DisplayType = ComboBoxGridColumn.DisplayTypes.Description;
                    if (field.ValidValues != null)
                    {
                        foreach (FieldMetadata.ValidValue validValue in field.ValidValues)
                            comboColumn.ValidValues.Add(validValue.Value, validValue.Description);
                    }
                    else
                    {
                        using (System.Data.Common.DbDataReader reader = SwissAddonFramework.B1Connector.GetB1Connector().ExecuteReader(LayoutHelper.QueryUtils.FormatQuery(linkedQuery)))
                        {
                            while (reader.Read())
                                comboColumn.ValidValues.Add(reader[0].ToString(), reader.FieldCount > 1 ? reader[1].ToString() : reader[0].ToString());
                        }
                    }
                    column.AddHandler_ComboSelect(Form.FormModes.All, null, this.comboSelect);
                }
                else if (linked && field.ShowAs == "C2")
                {
                    ChooseFromList cfl = new ChooseFromList(new ChooseFromList.SQLQuery(linkedQuery), field.LinkedField, false, false, false, this._grid, field.FieldName);
                    cfl.Tag = field.FieldName;
                    cfl.Title = String.IsNullOrEmpty(field.LinkedTitle) ? column.Value : field.LinkedTitle;
                    cfl.ChooseFromListEvent += this.cfl_ChooseFromListEvent;

                    string descColUID = field.FieldName + "__";
                    if (this._dataTableHandler.ColumnExists(descColUID))
                    {
                        GridColumn descColumn = this._grid.Columns[descColUID];
                        descColumn.Value = String.IsNullOrEmpty(field.LinkedTitle) ? field.LinkedDescription : field.LinkedTitle;
                        descColumn.Visible = field.Visible;
                        descColumn.Editable = false;
                    }
                }
            }

            this._grid.AutoResizeColumns();
        }
    }
}
