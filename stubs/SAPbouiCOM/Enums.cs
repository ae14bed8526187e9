// Stand-in for the ERP client's UI API (SAPbouiCOM): the enumerations the add-on code uses.
namespace SAPbouiCOM
{
    public enum BoEventTypes
    {
        et_All_Events = 0,
        et_ITEM_PRESSED = 1,
        et_KEY_DOWN = 2,
        et_GOT_FOCUS = 3,
        et_LOST_FOCUS = 4,
        et_COMBO_SELECT = 5,
        et_CLICK = 6,
        et_DOUBLE_CLICK = 7,
        et_MATRIX_LINK_PRESSED = 8,
        et_MATRIX_COLLAPSE_PRESSED = 9,
        et_VALIDATE = 10,
        et_MATRIX_LOAD = 11,
        et_DATASOURCE_LOAD = 12,
        et_FORM_LOAD = 16,
        et_FORM_UNLOAD = 17,
        et_FORM_ACTIVATE = 18,
        et_FORM_DEACTIVATE = 19,
        et_FORM_CLOSE = 20,
        et_FORM_RESIZE = 21,
        et_FORM_KEY_DOWN = 22,
        et_FORM_MENU_HILIGHT = 23,
        et_PRINT = 24,
        et_PRINT_DATA = 25,
        et_EDIT_REPORT = 26,
        et_CHOOSE_FROM_LIST = 27,
        et_RIGHT_CLICK = 28,
        et_MENU_CLICK = 32,
        et_FORM_DATA_ADD = 33,
        et_FORM_DATA_UPDATE = 34,
        et_FORM_DATA_DELETE = 35,
        et_FORM_DATA_LOAD = 36,
        et_PICKER_CLICKED = 37,
        et_GRID_SORT = 38,
        et_Drag = 39,
        et_FORM_DRAW = 40,
        et_UDO_FORM_BUILD = 41,
        et_UDO_FORM_OPEN = 42,
        et_FORM_VISIBLE = 45,
        et_QUERY_MANAGER_OPERATION = 50,
        et_B1I_FUNCTION = 46,
        et_FORMAT_SEARCH_COMPLETED = 47,
        et_PRINT_LAYOUT_KEY = 48,
        et_FORM_DATA_LOAD_COMPLETED = 49
    }

    public enum BoAppEventTypes
    {
        aet_ShutDown = 1,
        aet_CompanyChanged = 2,
        aet_LanguageChanged = 3,
        aet_ServerTerminition = 4,
        aet_FontChanged = 5
    }

    public enum BoMenuType
    {
        mt_STRING = 1,
        mt_POPUP = 2,
        mt_SEPERATOR = 3
    }

    public enum BoStatusBarMessageType
    {
        smt_None = 0,
        smt_Warning = 1,
        smt_Error = 2,
        smt_Success = 3
    }

    public enum BoMessageTime
    {
        bmt_Short = 0,
        bmt_Medium = 1,
        bmt_Long = 2
    }

    public enum BoFormMode
    {
        fm_FIND_MODE = 0,
        fm_OK_MODE = 1,
        fm_UPDATE_MODE = 2,
        fm_ADD_MODE = 3,
        fm_VIEW_MODE = 4,
        fm_PRINT_MODE = 5,
        fm_EDIT_MODE = 6
    }

    public enum BoLanguages
    {
        ln_Hebrew = 1,
        ln_Spanish_Ar = 2,
        ln_English = 3,
        ln_Polish = 5,
        ln_English_Sg = 6,
        ln_Spanish_Pa = 7,
        ln_English_Gb = 8,
        ln_German = 9,
        ln_Serbian = 10,
        ln_Danish = 11,
        ln_Norwegian = 12,
        ln_Italian = 13,
        ln_Hungarian = 14,
        ln_Chinese = 15,
        ln_Dutch = 16,
        ln_Finnish = 17,
        ln_Greek = 18,
        ln_Portuguese = 19,
        ln_Swedish = 20,
        ln_English_Cy = 21,
        ln_French = 22,
        ln_Spanish = 23,
        ln_Russian = 24,
        ln_Spanish_La = 25,
        ln_Czech_Cz = 26,
        ln_Slovak_Sk = 27,
        ln_Korean_Kr = 28,
        ln_Portuguese_Br = 29,
        ln_Japanese_Jp = 30,
        ln_Turkish_Tr = 35,
        ln_TrdtnlChinese_Hk = 39
    }

    public enum BoCreatableObjectType
    {
        cot_FormCreationParams = 6
    }

    /// <summary>The object a link opens (value = the object type).</summary>
    public enum BoLinkedObject
    {
        lf_GLAccounts = 1,
        lf_BusinessPartner = 2,
        lf_Items = 4,
        lf_Invoice = 13,
        lf_Order = 17,
        lf_PurchaseInvoice = 18,
        lf_JournalVoucher = 28,
        lf_JournalPosting = 30
    }
}
