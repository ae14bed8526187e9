/*
 * Process-wide static slots for a SAPbouiCOM form and two boolean flags.
 */
namespace rensaFen
{
    public class ModalForms
    {
        public static SAPbouiCOM.Form configForm;
        public static bool bConfigForm;
        public static bool semaphore;
    }
}
