/*
 * Holds process-wide static form type, card code and object id values.
 */
namespace rensaFen
{
    public class LinkFields
    {
        public static string formType = "";
        public static string cardCode = "";
        public static string objectId;
    }
}
