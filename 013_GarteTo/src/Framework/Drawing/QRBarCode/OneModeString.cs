/*
 * Pairs a QR code mode with the text it applies to, as a plain mutable holder. The constructor
 * sets both values and the two properties read or replace them without checks, so either one may
 * be changed, or set to null, after creation.
 */
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Drawing.Design;

namespace GarteTo.Framework.Drawing.QRBarCode
{
    internal class OneModeString
    {
        QRCodeMode stringMode;
        string stringValue;

        internal OneModeString(QRCodeMode stringMode, string stringValue)
        {
            this.stringMode = stringMode;
            this.stringValue = stringValue;
        }

        public QRCodeMode StringMode
        {
            get
            {
                return stringMode;
            }
            set
            {
                stringMode = value;
            }
        }

        public string StringValue
        {
            get
            {
                return stringValue;
            }
            set
            {
                stringValue = value;
            }
        }
    }
}
