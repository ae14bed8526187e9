using System;
using SAPbobsCOM;
using SwissAddonFramework;
using rensaFen.UI.Controls;

namespace rensaFen.Email
{
    /// <summary>
    /// Sends through the client's own mail (DI API message with e-mail recipients and the
    /// attachments). Prompt 1 opens the e-mail form first; any other value sends at once.
    /// </summary>
    public class SAPMailer : IEmailer
    {
        protected EmailInfo e;

        public void GenEmail(EmailInfo eInf, int prompt)
        {
            e = eInf;
            if (prompt == 1)
            {
                EMailForm email = new EMailForm((IEmailer)this);
                email.LoadToSap();
            }
            else
            {
                SendEmail();
            }
        }

        public EmailInfo GetEmailInfo()
        {
            return e;
        }

        public void SendEmail()
        {
            Company company = B1Connector.GetB1Connector().Company;
            Messages message = (Messages)company.GetBusinessObject(BoObjectTypes.oMessages);
            message.Subject = e.Subject;
            message.MessageText = e.Body;
            message.Priority = e.Priority == "1" ? BoMsgPriorities.pr_High : (e.Priority == "3" ? BoMsgPriorities.pr_Low : BoMsgPriorities.pr_Normal);

            int line = 0;
            foreach (string address in (e.To + ";" + e.Cc + ";" + e.Bcc).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (address.Trim() == "")
                    continue;
                if (line > 0)
                    message.Recipients.Add();
                message.Recipients.SetCurrentLine(line++);
                AddRecipient(message.Recipients, address.Trim());
            }
            for (int i = 0; i < e.Attachments.Count; i++)
            {
                message.Attachments.Add();
                message.Attachments.Item(i).FileName = e.Attachments[i];
            }
            if (message.Add() != 0)
                throw new Exception(company.GetLastErrorDescription());
        }

        protected virtual void AddRecipient(Recipients recipient, string address)
        {
            recipient.UserCode = B1Connector.GetB1Connector().Company.UserName;
            recipient.UserType = BoMsgRcpTypes.rt_RandomUser;
            recipient.NameTo = address;
            recipient.SendEmail = BoYesNoEnum.tYES;
            recipient.EmailAddress = address;
        }
    }

    /// <summary>
    /// Faxes through the client (DI API message whose recipients are fax numbers, taken from the
    /// To/Cc fields).
    /// </summary>
    public class SAPFaxer : SAPMailer
    {
        protected override void AddRecipient(Recipients recipient, string address)
        {
            recipient.UserCode = B1Connector.GetB1Connector().Company.UserName;
            recipient.UserType = BoMsgRcpTypes.rt_RandomUser;
            recipient.NameTo = address;
            recipient.SendFax = BoYesNoEnum.tYES;
            recipient.FaxNumber = address;
        }
    }
}
