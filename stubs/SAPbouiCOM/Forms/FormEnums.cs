// Stand-in for the ERP client's UI API (SAPbouiCOM): the enums of its forms, items and data sources.
// Only the values the suite calls; numbers follow the client's type library where the code relies on them.
namespace SAPbouiCOM
{
    public enum BoFormItemTypes
    {
        it_BUTTON = 4,
        it_STATIC = 8,
        it_EDIT = 16,
        it_FOLDER = 99,
        it_RECTANGLE = 100,
        it_ACTIVE_X = 102,
        it_PANE_COMBO_BOX = 104,
        it_COMBO_BOX = 113,
        it_LINKED_BUTTON = 116,
        it_PICTURE = 117,
        it_EXTEDIT = 118,
        it_CHECK_BOX = 121,
        it_OPTION_BUTTON = 122,
        it_MATRIX = 127,
        it_GRID = 128
    }

    public enum BoButtonTypes
    {
        bt_Caption = 0,
        bt_Image = 1
    }

    public enum BoFormStateEnum
    {
        fs_Restore = 0,
        fs_Minimized = 1,
        fs_Maximized = 2
    }

    public enum BoFormBorderStyle
    {
        fbs_Fixed = 0,
        fbs_Sizable = 1,
        fbs_FixedNoTitle = 2,
        fbs_Floating = 3,
        fbs_None = 4
    }

    public enum BoDataType
    {
        dt_LONG_NUMBER = 0,
        dt_SHORT_NUMBER = 1,
        dt_QUANTITY = 2,
        dt_PRICE = 3,
        dt_RATE = 4,
        dt_MEASURE = 5,
        dt_SUM = 6,
        dt_PERCENT = 7,
        dt_LONG_TEXT = 8,
        dt_SHORT_TEXT = 9,
        dt_DATE = 10
    }

    public enum BoGridColumnType
    {
        gct_EditText = 0,
        gct_ComboBox = 1,
        gct_CheckBox = 2,
        gct_Picture = 3
    }

    public enum BoMatrixSelect
    {
        ms_None = 0,
        ms_Single = 1,
        ms_Auto = 2,
        ms_NotSupported = 3
    }

    public enum BoOrderType
    {
        ot_SelectionOrder = 0,
        ot_RowOrder = 1
    }

    public enum BoTextStyle
    {
        ts_PLAIN = 0,
        ts_BOLD = 1,
        ts_ITALIC = 2,
        ts_UNDERLINE = 4
    }

    public enum BoSearchKey
    {
        psk_Index = 0,
        psk_ByValue = 1,
        psk_ByDescription = 2
    }
}
