/*
 * Sends an EmailInfo over SMTP with System.Net.Mail, either at once or after showing an EMailForm
 * on a background STA thread. The constructor takes its settings as strings: the port is parsed
 * when it is not empty, and a notify code is mapped to delivery notification flags. GenEmail
 * stores the info in the field e, which SendEmail and GetEmailInfo both read, so SendEmail relies
 * on GenEmail having run first. In direct mode a failed send is logged and tried once more, and a
 * second failure is only logged.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using rensaFen.Email;
using rensaFen.UI.Controls;
using System.Threading;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;

namespace rensaFen.Email
{
    public class SmtpMailer
        : IEmailer
    {
        /// <summary>
        /// Set by GenEmail; SendEmail builds the message from it, and GetEmailInfo returns it.
        /// </summary>
        EmailInfo e;
        private string smtpserver = "";
        public string SMTPServer { get { return smtpserver; } set { smtpserver = value; } }

        private int smtpport = 25;
        public int SMTPport { get { return smtpport; } set { smtpport = value; } }

        private string username = "";
        public string Username { get { return username; } set { username = value; } }

        private string passwd = "";
        public string Password { get { return passwd; } set { passwd = value; } }


        /// <summary>
        /// Defaults to Never, and the constructor changes it only for the notify codes "1" to "4".
        /// </summary>
        private DeliveryNotificationOptions deliveryNotify = DeliveryNotificationOptions.Never;


        private bool enableSSL;


        public bool UseSSL { get { return enableSSL; } set { enableSSL = value; } }

        public SmtpMailer(string server, string port, string user, string pass, string notify, bool useSSL)
        {

            SMTPServer = server;
            // An empty port keeps 25; non-numeric text makes Int32.Parse throw out of the
            // constructor.
            if (port != "")
                SMTPport = Int32.Parse(port);

            Username = user;
            Password = pass;
            UseSSL = useSSL;

            // Codes: "0" is never, "1" is delay, "2" is failure, "3" combines delay and failure,
            // and "4" is success. Any other code leaves Never.
            switch (notify)
            {
                case "0":
                    deliveryNotify = System.Net.Mail.DeliveryNotificationOptions.Never;
                    break;
                case "1":
                    deliveryNotify = System.Net.Mail.DeliveryNotificationOptions.Delay;
                    break;
                case "2":
                    deliveryNotify = System.Net.Mail.DeliveryNotificationOptions.OnFailure;
                    break;
                case "3":
                    deliveryNotify = System.Net.Mail.DeliveryNotificationOptions.Delay | System.Net.Mail.DeliveryNotificationOptions.OnFailure;
                    break;
                case "4":
                    deliveryNotify = System.Net.Mail.DeliveryNotificationOptions.OnSuccess;
                    break;
            }
        }

        /// <summary>
        /// Runs on the thread started by GenEmail and loads an EMailForm built over this mailer.
        /// Errors go to the status bar and to a message box instead of being thrown.
        /// </summary>
        private void Start()
        {
            try
            {
                // Serialises form creation when several prompt threads run for the same mailer.
                lock (this)
                {
                    EMailForm email = new EMailForm((IEmailer)this);
                    email.LoadToSap();
                }
            }
            catch (Exception e3)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError("Error Emailing " + e3.Message);
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Error emailing. " + e3.Message, 1, "OK", "", "");
            }

        }

        public void GenEmail(EmailInfo eInf, int prompt)
        {
            // Without a server nothing is stored or sent; the user is told and the method returns.
            if (SMTPServer == "")
            {
                SwissAddonFramework.B1Connector.GetB1Connector().Application.MessageBox("Please specify a SMTP Server", 1, "OK", "", "");
                return;
            }
            e = eInf;
            // A prompt of 1 shows the form on a separate thread; any other value sends at once.
            if (prompt == 1)
            {
                Thread t = new Thread(new ThreadStart(this.Start));
                // The form thread is single-threaded apartment, as UI and COM objects need, and
                // being a background thread it does not keep the process alive.
                t.ApartmentState = ApartmentState.STA;
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                try
                {
                    SendEmail();
                }
                catch (Exception e)
                {

                    // The first failure's message, plus any inner message, is logged and the send
                    // is retried once. A second failure is only logged, so this branch never
                    // throws.
                    try
                    {
                        string emsg = e.Message;
                        if (e.InnerException != null)
                            emsg += Environment.NewLine + e.InnerException.Message;
                        emsg += Environment.NewLine + "-> resend...";
                        SwissAddonFramework.Messaging.StatusBar.WriteError("Error in Smtp Mail " + emsg);
                        Debug.WriteMessage("zenterel designer : Error in Smtp Mail " + emsg, Debug.DebugLevel.Exception);
                        SendEmail();
                    }
                    catch (Exception ex)
                    {
                        string emsg = ex.Message;
                        if (ex.InnerException != null)
                            emsg += Environment.NewLine + ex.InnerException.Message;
                        SwissAddonFramework.Messaging.StatusBar.WriteError("Error in Smtp Mail " + emsg);
                        Debug.WriteMessage("zenterel designer : Error in Smtp Mail " + emsg, Debug.DebugLevel.Exception);
                    }

                }
            }
        }


        public void SendEmail()
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    // The sender string serves as both the address and the display name.
                    MailAddress from = new MailAddress(e.Sender, e.Sender);
                    mail.From = from;

                    //support list of mail receivers
                    if (!String.IsNullOrEmpty(e.To))
                    {
                        // Recipient fields are semicolon-separated lists, and empty entries are
                        // dropped, so "a@x;;b@x;" yields two addresses.
                        string[] _to = e.To.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string add in _to)
                        {
                            mail.To.Add(add);
                        }
                    }

                    //support list of cc receivers
                    if (!String.IsNullOrEmpty(e.Cc))
                    {
                        string[] _cc = e.Cc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string add in _cc)
                        {
                            mail.CC.Add(add);
                        }
                    }

                    //support list of bcc receivers
                    if (!String.IsNullOrEmpty(e.Bcc))
                    {
                        string[] _bcc = e.Bcc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string add in _bcc)
                        {
                            mail.Bcc.Add(add);
                        }
                    }

                    // Each entry is a file path opened by Attachment. Disposing the message at the
                    // end of the using block also disposes these attachments.
                    foreach (string attachment in e.Attachments)
                    {
                        mail.Attachments.Add(new Attachment(attachment));

                    }

                    mail.Subject = e.Subject;
                    mail.Body = e.Body;
                    mail.IsBodyHtml = e.IsHtmlBody;
                    mail.DeliveryNotificationOptions = deliveryNotify;


                    // Uses the same codes as the Outlook mailer: "1" is high, "3" is low, and
                    // anything else is normal.
                    switch (e.Priority)
                    {
                        case "1":
                            mail.Priority = MailPriority.High;
                            break;
                        case "3":
                            mail.Priority = MailPriority.Low;
                            break;
                        default:
                            mail.Priority = MailPriority.Normal;
                            break;
                    }

                    SmtpClient client = new SmtpClient(SMTPServer, smtpport);

                    // With a user name, those credentials are sent; otherwise no credentials are
                    // sent at all, because default Windows credentials are switched off.
                    if (username != "")
                        client.Credentials = new NetworkCredential(username, passwd);
                    else
                        client.UseDefaultCredentials = false;


                    if (enableSSL)
                    {
                        client.EnableSsl = true;
                    }

                    // Send blocks until the server accepts the message or an error is thrown.
                    client.Send(mail);


                }

            }
            catch (Exception ex)
            {


                // Any failure, such as a malformed address or a missing attachment file, is
                // rethrown as a plain Exception naming the recipient and subject and followed by
                // the original message.
                string msg = "Email to recipient " + e.To + " with Subject " + e.Subject;
                throw new Exception(msg + "\n" + ex.Message);

            }
        }

        /// <summary>
        /// Returns the info stored by the last GenEmail call that had a server set, or null before
        /// any such call.
        /// </summary>
        public EmailInfo GetEmailInfo()
        {
            return e;

        }
    }

}
