/*
 * Plain holder for fax output settings: page orientation, printer name and an EmailInfo exposed as
 * PrintDefinition, with no checks and with the field defaults false and null.
 */
using System;
using rensaFen.Email;

namespace LayoutHelper
{
    public class FaxDefinition
    {
        private Boolean isLandscape;

        public Boolean IsLandscape
        {
            get { return isLandscape; }
            set { isLandscape = value; }
        }

        private String printerName;

        public String PrinterName
        {
            get { return printerName; }
            set { printerName = value; }
        }

        private EmailInfo pdInfo;

        public EmailInfo PrintDefinition
        {
            get { return pdInfo; }
            set { pdInfo = value; }
        }
    }


    

}
