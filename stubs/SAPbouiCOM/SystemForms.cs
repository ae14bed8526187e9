// Stand-in for the ERP client's UI API (SAPbouiCOM.Application.OpenForm): opens one of the client's own forms
// (business partner, item, journal entry ...) on a record. The stand-in has none of the client's own forms:
// it prints which form the user would now see.
namespace SAPbouiCOM
{
    /// <summary>The client's forms by object type.</summary>
    public enum BoFormObjectEnum
    {
        fo_UserDefinedObject = -1,
        fo_BusinessPartner = 2,
        fo_Items = 4,
        fo_JournalPosting = 30,
        fo_Contact = 33,
        fo_SalesOpportunity = 97,
        fo_Drafts = 112,
        fo_Employee = 171,
        fo_InstallBase = 176,
        fo_ServiceContract = 190,
        fo_ServiceCall = 191,
        fo_ProductionOrder = 202
    }

    public partial class Application
    {
        /// <summary>ObjectType names the user-defined object for fo_UserDefinedObject.</summary>
        public void OpenForm(BoFormObjectEnum FormType, string ObjectType, string ObjectKey)
        {
            string objectType = FormType == BoFormObjectEnum.fo_UserDefinedObject ? ObjectType : ((int)FormType).ToString();
            StandIn.Print("CLIENT: form of object " + objectType + " opened on key " + ObjectKey);
        }
    }
}
