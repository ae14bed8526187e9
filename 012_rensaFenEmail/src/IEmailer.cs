using System;

namespace rensaFen.Email
{
    /// <summary>
    /// A way to send an EmailInfo (Outlook, SMTP, ...). GenEmail takes the message and the prompt mode,
    /// SendEmail sends the message held, GetEmailInfo returns it.
    /// </summary>
    public interface IEmailer
    {
        void GenEmail(EmailInfo eInf, int prompt);

        void SendEmail();

        EmailInfo GetEmailInfo();
    }
}
