// Stand-in for the ERP client's UI API (SAPbouiCOM.Framework.Application): the add-on's handle on the client.
namespace SAPbouiCOM.Framework
{
    public class Application
    {
        public static SAPbouiCOM.Application SBO_Application
        {
            get { return SAPbouiCOM.Application.Current; }
        }
    }
}
