// Stand-in for the ERP client's UI API (SAPbouiCOM): the creation package handed to Forms.AddEx.
namespace SAPbouiCOM
{
    public class FormCreationParams
    {
        public string UniqueID { get; set; }
        public string FormType { get; set; }
        public BoFormBorderStyle BorderStyle { get; set; }
        public string XmlData { get; set; }

        /// <summary>The user-defined object of the form (its code), or empty.</summary>
        public string ObjectType { get; set; }
    }
}
