namespace SwissAddonFramework.UI.EventHandling.Global
{
    /// <summary>
    /// The client's event types by name (the values are the client's).
    /// </summary>
    public static class Event
    {
        public enum EventTypes
        {
            ET_ALL_EVENTS = SAPbouiCOM.BoEventTypes.et_All_Events,
            ET_ITEM_PRESSED = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED,
            ET_KEY_DOWN = SAPbouiCOM.BoEventTypes.et_KEY_DOWN,
            ET_GOT_FOCUS = SAPbouiCOM.BoEventTypes.et_GOT_FOCUS,
            ET_LOST_FOCUS = SAPbouiCOM.BoEventTypes.et_LOST_FOCUS,
            ET_COMBO_SELECT = SAPbouiCOM.BoEventTypes.et_COMBO_SELECT,
            ET_CLICK = SAPbouiCOM.BoEventTypes.et_CLICK,
            ET_DOUBLE_CLICK = SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK,
            ET_MATRIX_LINK_PRESSED = SAPbouiCOM.BoEventTypes.et_MATRIX_LINK_PRESSED,
            ET_MATRIX_COLLAPSE_PRESSED = SAPbouiCOM.BoEventTypes.et_MATRIX_COLLAPSE_PRESSED,
            ET_VALIDATE = SAPbouiCOM.BoEventTypes.et_VALIDATE,
            ET_MATRIX_LOAD = SAPbouiCOM.BoEventTypes.et_MATRIX_LOAD,
            ET_DATASOURCE_LOAD = SAPbouiCOM.BoEventTypes.et_DATASOURCE_LOAD,
            ET_FORM_LOAD = SAPbouiCOM.BoEventTypes.et_FORM_LOAD,
            ET_FORM_UNLOAD = SAPbouiCOM.BoEventTypes.et_FORM_UNLOAD,
            ET_FORM_ACTIVATE = SAPbouiCOM.BoEventTypes.et_FORM_ACTIVATE,
            ET_FORM_DEACTIVATE = SAPbouiCOM.BoEventTypes.et_FORM_DEACTIVATE,
            ET_FORM_CLOSE = SAPbouiCOM.BoEventTypes.et_FORM_CLOSE,
            ET_FORM_RESIZE = SAPbouiCOM.BoEventTypes.et_FORM_RESIZE,
            ET_FORM_KEY_DOWN = SAPbouiCOM.BoEventTypes.et_FORM_KEY_DOWN,
            ET_FORM_MENU_HILIGHT = SAPbouiCOM.BoEventTypes.et_FORM_MENU_HILIGHT,
            ET_PRINT = SAPbouiCOM.BoEventTypes.et_PRINT,
            ET_PRINT_DATA = SAPbouiCOM.BoEventTypes.et_PRINT_DATA,
            ET_EDIT_REPORT = SAPbouiCOM.BoEventTypes.et_EDIT_REPORT,
            ET_CHOOSE_FROM_LIST = SAPbouiCOM.BoEventTypes.et_CHOOSE_FROM_LIST,
            ET_RIGHT_CLICK = SAPbouiCOM.BoEventTypes.et_RIGHT_CLICK,
            ET_MENU_CLICK = SAPbouiCOM.BoEventTypes.et_MENU_CLICK,
            ET_FORM_DATA_ADD = SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD,
            ET_FORM_DATA_UPDATE = SAPbouiCOM.BoEventTypes.et_FORM_DATA_UPDATE,
            ET_FORM_DATA_DELETE = SAPbouiCOM.BoEventTypes.et_FORM_DATA_DELETE,
            ET_FORM_DATA_LOAD = SAPbouiCOM.BoEventTypes.et_FORM_DATA_LOAD,
            ET_PICKER_CLICKED = SAPbouiCOM.BoEventTypes.et_PICKER_CLICKED,
            ET_GRID_SORT = SAPbouiCOM.BoEventTypes.et_GRID_SORT,
            ET_DRAG = SAPbouiCOM.BoEventTypes.et_Drag,
            ET_FORM_DRAW = SAPbouiCOM.BoEventTypes.et_FORM_DRAW,
            ET_UDO_FORM_BUILD = SAPbouiCOM.BoEventTypes.et_UDO_FORM_BUILD,
            ET_UDO_FORM_OPEN = SAPbouiCOM.BoEventTypes.et_UDO_FORM_OPEN,
            ET_FORM_VISIBLE = SAPbouiCOM.BoEventTypes.et_FORM_VISIBLE,
            ET_QUERY_MANAGER_OPERATION = SAPbouiCOM.BoEventTypes.et_QUERY_MANAGER_OPERATION,
            ET_B1I_FUNCTION = SAPbouiCOM.BoEventTypes.et_B1I_FUNCTION,
            ET_FORMAT_SEARCH_COMPLETED = SAPbouiCOM.BoEventTypes.et_FORMAT_SEARCH_COMPLETED,
            ET_PRINT_LAYOUT_KEY = SAPbouiCOM.BoEventTypes.et_PRINT_LAYOUT_KEY,
            ET_FORM_DATA_LOAD_COMPLETED = SAPbouiCOM.BoEventTypes.et_FORM_DATA_LOAD_COMPLETED
        }
    }
}
