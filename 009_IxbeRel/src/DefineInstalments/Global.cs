using System.Linq;

namespace DefineInstalments
{
    /// <summary>
    /// Stores constant data that are mainly needed for getting a single form instance and for creating entries in menues.
    /// </summary>
    class Global
    {
        /// <summary>
        /// Stores the type information of a form. They can be taken either from SBO itself (e.g. through the Help->Hidden info
        /// or from queries (on header level e.g. SELECT FormType, TypeEx FROM OINV)
        /// </summary>
        public class FormTypes
        {
            /// <summary>
            /// Form type IDs, kept as strings so they compare directly with a form's type text. A
            /// document's form type differs from its object type: a sales invoice is form 133 but
            /// object 13.
            /// </summary>
            public const string SalesQuotation = "149";
            public const string SalesOrder = "139";
            public const string SalesInvoice = "133";
            public const string DeliveryNote = "140";
            public const string PurchaseOrder = "142";
            public const string PurchaseInvoice = "141";
            public const string GoodsReceiptPO = "143";
            /// <summary>
            /// Purchase quotation is the only document here whose form type and object type have
            /// the same value.
            /// </summary>
            public const string PurchaseQuotation = "540000988";
            public const string DeliveryNotesReturn = "180";
            public const string GoodsReturn = "182";
            public const string InvoiceCreditMemo = "179";
            public const string PurchaseInvoiceCreditMemo = "181";
        }
        /// <summary>
        /// These are legacy types that have nothing to do with the current type identification of forms
        /// </summary>
        public class ObjectTypes
        {
            /// <summary>
            /// Object type codes, the kind of value stored in U_ObjType of the instalment rows and
            /// compared by DeleteInstalments and GetInstalments.
            /// </summary>
            public const string SalesQuotation = "23";
            public const string SalesOrder = "17";
            public const string SalesInvoice = "13";
            public const string DeliveryNote = "15";
            public const string PurchaseOrder = "22";
            public const string PurchaseInvoice = "18";
            public const string GoodsReceiptPO = "20";
            public const string PurchaseQuotation = "540000988";
            public const string DeliveryNotesReturn = "16";
            public const string GoodsReturn = "21";
            public const string InvoiceCreditMemo = "14";
            public const string PurchaseInvoiceCreditMemo = "19";
        }
        public class Tables
        {
            /// <summary>
            /// Header tables carry the O prefix and their line tables the matching "1" suffix, so
            /// OINV pairs with INV1. ODPI and ODPO have no matching form or object type constants
            /// in this class.
            /// </summary>
            public const string OQUT = "OQUT";
            public const string ORDR = "ORDR";
            public const string OINV = "OINV";
            public const string ODLN = "ODLN";
            public const string OPOR = "OPOR";
            public const string OPCH = "OPCH";
            public const string OPDN = "OPDN";
            public const string OPQT = "OPQT";
            public const string ORDN = "ORDN";
            public const string ORPD = "ORPD";
            public const string ORIN = "ORIN";
            public const string ORPC = "ORPC";
            public const string ODPI = "ODPI";
            public const string ODPO = "ODPO";
            public const string QUT1 = "QUT1";
            public const string RDR1 = "RDR1";
            public const string INV1 = "INV1";
            public const string DLN1 = "DLN1";
            public const string POR1 = "POR1";
            public const string PCH1 = "PCH1";
            public const string PDN1 = "PDN1";
            public const string RIN1 = "RIN1";
            public const string RDN1 = "RDN1";
            public const string RPC1 = "RPC1";
            public const string RPD1 = "RPD1";
            public const string PQT1 = "PQT1";
            public const string DPI1 = "DPI1";
            public const string DPO1 = "DPO1";
        }
    }
}
