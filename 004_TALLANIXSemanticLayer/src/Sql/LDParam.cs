using System;

namespace TALLANIX.SemanticLayer.Sql
{
    /// <summary>
    /// A layout parameter ([%Key] in a query) as defined in @TALLANIX_PARAM: where its value is read
    /// on the form (ItemId/MatrixId), its type, and the description, value and input flag a layout gives it.
    /// </summary>
    public class LDParam
    {
        public string Id;
        public string Key;
        public string Type;
        public string ItemId;
        public string MatrixId;
        public string VisOrder;
        public string Desc;
        public string Val;
        public string Input;
    }
}
