using System;
using System.Collections.Generic;
using System.Linq;

using SwissAddonFramework.UI.Components;

namespace JalteTix.View
{
    /// <summary>
    /// 표시용 폼 기본 클래스.
    /// 폼의 컨트롤 접근만 제공할뿐 비지니스 로직을 담아서는 안됨.
    /// </summary>
    abstract class FormDataBase
    {
        /// <summary>
        /// A checkbox state is exchanged as "Y" or "N" in GetValue and SetValue.
        /// </summary>
        protected const string YesValue = "Y";
        protected const string NoValue = "N";
        protected Form Form { get; private set; }

        /// <summary>
        /// 아이템 목록 캐쉬
        /// </summary>
        private Dictionary<string, Item> itemCache = new Dictionary<string, Item>();

        /// <summary>
        /// 시스템 데이터 목록 캐쉬
        /// </summary>
        private Dictionary<string, SystemDatasource> systemDatasourceCache = new Dictionary<string, SystemDatasource>();

        /// <summary>
        /// 사용자 데이터 목록 캐쉬
        /// </summary>
        private Dictionary<string, UserDatasource> userDatasourceCache = new Dictionary<string, UserDatasource>();

        /// <summary>
        /// 대상 폼 설정
        /// </summary>
        /// <param name="form">대상 폼</param>
        public FormDataBase(Form form)
        {
            // The item and data source caches below belong to this form only. Entries are never
            // removed, so later lookups return the first object obtained.
            this.Form = form;
        }

        /// <summary>
        /// 폼 아이템, 데이터 리셋
        /// </summary>
        public virtual void ResetFormData()
        {
            // Types not listed below (buttons, option buttons, labels and so on) keep their
            // current state.
            foreach (Item item in Form.Items.Values)
            {
                switch (item.Type)
                {
                    case Item.ItemType.EditText:
                    case Item.ItemType.ExtendedEditText:
                        var textEdit = (TextEdit)item;
                        textEdit.Value = string.Empty;
                        break;

                    case Item.ItemType.ComboBox:
                        var comboBox = (ComboBox)item;
                        // A combo with no valid values is left as is; otherwise the first entry is
                        // selected.
                        if (comboBox.ValidValues != null && comboBox.ValidValues.Values.Count > 0)
                            comboBox.Select(0);
                        else
                            continue;
                        break;

                    case Item.ItemType.CheckBox:
                        var checkBox = (CheckBox)item;
                        checkBox.Checked = false;
                        break;

                    case Item.ItemType.Grid:
                        var grid = ((Grid) item);
                        // A grid without a data table has nothing to clear and is skipped.
                        if (grid.DataTable == null) continue;
                        grid.DataTable.Clear();
                        break;

                    case Item.ItemType.MATRIX:
                        var matrix = ((Matrix) item);
                        matrix.Rows.Clear();
                        break;
                }
            }
        }

        #region from value to control
        /// <summary>
        /// 컨트롤의 값 가져오기
        /// </summary>
        /// <param name="itemUID">아이템 UID</param>
        protected string GetValue(string itemUID)
        {
            string val = string.Empty;

            // Looks the item up on every call instead of going through the item cache.
            var item = Item.GetFromUID(this.Form, itemUID);

            // Types not handled here return an empty string. Text and combo values come back
            // trimmed.
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    val =((TextEdit)item).Value.Trim();
                    break;

                case Item.ItemType.ExtendedEditText:
                    val = ((ExtendedTextEdit)item).Value.Trim();
                    break;

                case Item.ItemType.ComboBox:
                    val = ((ComboBox)item).Value.Trim();
                    break;

                case Item.ItemType.CheckBox:
                    val = ((CheckBox)item).Checked ? YesValue : NoValue; //yes, no
                    break;
            }

            return val;
        }

        /// <summary>
        /// 컨트롤의 값 변경
        /// </summary>
        /// <param name="itemUID">아이템 UID</param>
        /// <param name="value">설정 값</param>
        protected void SetValue(string itemUID, string value)
        {
            var item = Item.GetFromUID(Form, itemUID);

            // Item types not listed are left unchanged without an error.
            switch (item.Type)
            {
                case Item.ItemType.EditText:
                    ((TextEdit)item).Value = value;
                    break;

                case Item.ItemType.ExtendedEditText:
                    ((ExtendedTextEdit)item).Value = value;
                    break;

                case Item.ItemType.ComboBox:
                    ((ComboBox)item).Value = value;
                    break;

                case Item.ItemType.CheckBox:
                    ((CheckBox)item).Checked = value == YesValue;
                    break;
            }
        }
        #endregion

        #region from value to datasource
        /// <summary>
        /// 사용자 데이터 소스 값 가져오기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected string GetUserDatasourceValue(string uid)
        {
            return GetUserDatasource(uid).Value.Trim();
        }

        /// <summary>
        /// 사용자 데이터 값 변경
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        /// <param name="value">설정 값</param>
        protected void SetUserDatasourceValue(string uid, string value)
        {
            GetUserDatasource(uid).Value = value;
        }

        /// <summary>
        /// 시스템 데이터 소스 값 가져오기 
        /// </summary>
        /// <param name="tableName">SAP 원본 테이블 명</param>
        /// <param name="field">운영 필드 명</param>
        /// <param name="row">레코드 인덱스 값</param>
        protected string GetSystemDatasourceValue(string tableName, string field, int row)
        {
            return GetSystemDatasource(tableName).GetValue(field, row).Trim();
        }

        /// <summary>
        /// 시스템 데이터 소스 값 가져오기 
        /// </summary>
        /// <param name="tableName">SAP 원본 테이블 명</param>
        /// <param name="field">운영 필드 명</param>
        protected string GetSystemDatasourceValue(string tableName, string field)
        {
            // Row 0 is the first record of the source.
            return GetSystemDatasourceValue(tableName, field, 0);
        }

        /// <summary>
        /// 시스템 데이터 값 변경
        /// </summary>
        /// <param name="tableName">SAP 원본 테이블 명</param>
        /// <param name="field">운영 필드 명</param>
        /// <param name="row">레코드 인덱스</param>
        /// <param name="value">설정 값</param>
        protected void SetSystemDatasourceValue(string tableName, string field, int row, string value)
        {
            GetSystemDatasource(tableName).SetValue(field, row, value);
        }

        /// <summary>
        /// 시스템 데이터 값 변경
        /// </summary>
        /// <param name="tableName">SAP 원본 테이블 명</param>
        /// <param name="field">운영 필드 명</param>
        /// <param name="value">설정 값</param>
        protected void SetSystemDatasourceValue(string tableName, string field, string value)
        {
            SetSystemDatasourceValue(tableName, field, 0, value);
        }
        #endregion

        /// <summary>
        /// 체크박스 선택 여부
        /// </summary>
        /// <param name="itemUID">아이템 UID</param>
        protected bool IsChecked(string itemUID)
        {
            return CheckBox.GetFromUID(this.Form, itemUID).Checked;
        }

        /// <summary>
        /// 옵션 버튼 그룹 선택항목 찾기
        /// </summary>
        /// <param name="buttons">버튼 목록</param>
        protected string GetOptionButtonValue(OptionButton[] buttons)
        {
            string value = string.Empty;

            // Returns the ValOn of the first selected button. Returns an empty string if none is
            // selected or the array is empty.
            foreach (var button in buttons)
            {
                if (button.Selected)
                {
                    value = button.ValOn;
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// 시스템 데이터 소스 개체 얻기
        /// </summary>
        /// <param name="tableName">테이블 명</param>
        protected SystemDatasource GetSystemDatasource(string tableName)
        {
            SystemDatasource ds = null;

            // Checking first avoids the duplicate-key exception that Add throws on a second lookup
            // of the same name.
            if (systemDatasourceCache.ContainsKey(tableName))
            {
                ds = systemDatasourceCache[tableName];
            }
            else
            {
                ds = SystemDatasource.GetFromUID(this.Form, tableName);

                systemDatasourceCache.Add(tableName, ds);
            }

            return ds;
        }

        /// <summary>
        /// 사용자 데이터 소스 개체 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected UserDatasource GetUserDatasource(string uid)
        {
            UserDatasource ds = null;

            if (userDatasourceCache.ContainsKey(uid))
            {
                ds = userDatasourceCache[uid];
            }
            else
            {
                ds = UserDatasource.GetFromUID(Form, uid);

                userDatasourceCache.Add(uid, ds);
            }

            return ds;
        }

        /// <summary>
        /// 폼의 모든 사용자 데이터 소스 얻기
        /// </summary>
        protected List<UserDatasource> GetUserDatasources()
        {
            List<UserDatasource> list = new List<UserDatasource>();

            // Goes through the cache, so every source returned is also cached for later calls.
            foreach (string uid in Form.UserDataSources.Keys)
            {
                UserDatasource ds = GetUserDatasource(uid);

                list.Add(ds);
            }

            return list;
        }

        /// <summary>
        /// 아이템 개체 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected Item GetItem(string uid)
        {
            Item item = null;

            if (itemCache.ContainsKey(uid))
            {
                item = itemCache[uid];
            }
            else
            {
                item = Item.GetFromUID(Form, uid);
                itemCache.Add(uid, item);
            }

            return item;
        }

        /// <summary>
        /// 텍스트 편집 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected TextEdit GetTextEdit(string uid)
        {
            return (TextEdit)this.GetItem(uid);
        }

        /// <summary>
        /// 텍스트펍 편집 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected ExtendedTextEdit GetExtendedTextEdit(string uid)
        {
            return (ExtendedTextEdit)this.GetItem(uid);
        }

        /// <summary>
        /// 콤보박스 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected ComboBox GetComboBox(string uid)
        {
            return (ComboBox)this.GetItem(uid);
        }

        /// <summary>
        /// 체크박스 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected CheckBox GetCheckBox(string uid)
        {
            return (CheckBox)GetItem(uid);
        }

        /// <summary>
        /// 옵션버튼 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected OptionButton GetOptionButton(string uid)
        {
            return (OptionButton)GetItem(uid);
        }

        /// <summary>
        /// 그리드 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected Grid GetGrid(string uid)
        {
            return (Grid)GetItem(uid);
        }

        /// <summary>
        /// 매트릭스 item 얻기
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected Matrix GetMatrix(string uid)
        {
            return (Matrix)GetItem(uid);
        }

        /// <summary>
        /// 매트릭스 행 추가
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        protected void AddMatrixRow(string uid)
        {
            var matrix = GetMatrix(uid);

            var tableName = matrix.Columns[0].DataBind.TableName;

            // Writes pending screen edits into the data source first; otherwise the reload below
            // would overwrite them with stale values.
            matrix.FlushToDataSource();

            // Must be computed before InsertRecord changes Size. A source with one record and an
            // empty matrix holds only the blank placeholder record, so inserting would leave two
            // records where the user expects one.
            bool isZeroRow = Form.SystemDataSources[tableName].Size == 1 && matrix.Rows.Count == 0;

            // Inserts at the position after the rows currently shown, so the new record always
            // lands at the end.
            Form.SystemDataSources[tableName].InsertRecord(matrix.Rows.Count);
            
            matrix.LoadFromDataSource();

            if (isZeroRow)
            {
                // Removes the extra row from the placeholder case. For example, Size 1 with 0 rows
                // becomes Size 2, the reload shows 2 rows, and deleting row 2 (rows here are
                // 1-based) leaves one.
                matrix.Rows.Delete(matrix.Rows.Count);
            }
        }

        /// <summary>
        /// 매트릭스 행 삭제
        /// </summary>
        /// <param name="uid">아이템 UID</param>
        /// <param name="row">행번호</param>
        protected void DeleteMatrixRow(string uid, int row)
        {
            var matrix = GetMatrix(uid);

            string tableName = matrix.Columns[0].DataBind.TableName;

            Form.SystemDataSources[tableName].GetValue("Code", row);
            string lineId = Form.SystemDataSources[tableName].GetValue("LineId", row);

            // In add mode, or for a row with no LineId, nothing is stored yet, so only the screen
            // row is removed. row is a 0-based index, the matrix counts its rows from 1.
            if (Form.Mode == ModeComponent.FormModes.Add || string.IsNullOrEmpty(lineId))
            {
                matrix.Rows.Delete(row + 1);
            }
            else if (!string.IsNullOrEmpty(tableName))
            {
                // Clears the source so the flush rebuilds it from exactly the rows the matrix
                // shows, keeping the record index aligned with the screen row.
                Form.SystemDataSources[tableName].Clear();
                matrix.FlushToDataSource();
                Form.SystemDataSources[tableName].RemoveRecord(row);
                // Empties the matrix before reloading so only the records left after the removal
                // are shown.
                matrix.Rows.Clear();
                matrix.LoadFromDataSource();

                // Switches to update mode so the removal is treated as a change to save.
                Form.Mode = SwissAddonFramework.UI.Components.ModeComponent.FormModes.Update;
            }
        }   
    }
}
