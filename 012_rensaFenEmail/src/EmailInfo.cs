using System;
using System.Collections.Generic;

namespace rensaFen.Email
{
    /// <summary>
    /// One message to send: sender, receivers (lists separated by ';'), subject, body and the files to attach.
    /// </summary>
    public class EmailInfo
    {
        private List<string> attachments = new List<string>();

        public string Sender { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsHtmlBody { get; set; }

        /// <summary>
        /// "1" high, "3" low, anything else normal.
        /// </summary>
        public string Priority { get; set; }

        public bool NoMailIfNoAttachment { get; set; }

        public List<string> Attachments
        {
            get { return attachments; }
        }

        public void AddAttachment(string fileName)
        {
            attachments.Add(fileName);
        }
    }
}
