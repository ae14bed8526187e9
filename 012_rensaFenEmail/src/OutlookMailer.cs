/*
 * Builds an Outlook mail item from an EmailInfo and shows it to the user rather than sending it.
 * GenEmail passes the info to CreateEmailMessage, which attaches to a running Outlook or starts
 * one, fills in sender, format, recipients, subject, importance, body and attachments, optionally
 * picks the sending account, and then displays the item. Two static flags, shared by every
 * instance, decide whether the default signature is captured and whether the account is looked up
 * in the database. SendEmail does nothing, and GetEmailInfo returns the last info passed in. COM
 * references are released before CreateEmailMessage returns.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using rensaFen.Email;
using rensaFen.UI.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;
using System.Threading;
using SwissAddonFramework;
using SwissAddonFramework.Messaging;


namespace rensaFen.Email
{
    public class OutlookMailer
        : IEmailer
    {
        /// <summary>
        /// When true, CreateEmailMessage calls SendUsingAccount, which reads the current user's
        /// configured Outlook account name from the OUSR table.
        /// </summary>
        public static bool CheckOLAccounts = false;
        /// <summary>
        /// When true, the empty item is displayed first so that Outlook inserts the default
        /// signature, which is then read back and appended to the body.
        /// </summary>
        public static bool AddSignature = false;

        /// <summary>
        /// Last EmailInfo passed to GenEmail; returned by GetEmailInfo.
        /// </summary>
        EmailInfo e;

        private void CreateEmailMessage(EmailInfo e)
        {
            this.e = e;
            Application outlookApp = null;
            MailItem mailItem = null;

            try
            {

                try
                {
                    // Attaching to an already running Outlook is tried first; GetActiveObject
                    // throws when none is registered, and the catch then starts a new instance.
                    outlookApp = (Application)Marshal.GetActiveObject("Outlook.Application");
                }
                catch (System.Exception)
                {
                    outlookApp = new ApplicationClass();
                }



                // Create a new mail item.

                mailItem = (MailItem)outlookApp.CreateItem(OlItemType.olMailItem);
                // Stays empty when AddSignature is false or reading the signature fails, so the
                // body is then e.Body unchanged.
                string signature = "";
                if (AddSignature)
                    try
                    {
                        // Reads the body in the same format that e.IsHtmlBody selects below, so
                        // the signature can be appended to the same kind of body.
                        FillSignature(mailItem);
                        if (e.IsHtmlBody)
                            signature = mailItem.HTMLBody;
                        else
                            signature = mailItem.Body;
                    }
                    catch (System.Exception)
                    {
                    }




                // Send on behalf of someone else? This only works if the
                // Display method has already been called, in this case by
                // AddSignature
                try
                {
                    // A failure here is ignored, and the item is still created with Outlook's own
                    // sender.
                    mailItem.SentOnBehalfOfName = e.Sender;
                }
                catch (System.Exception)
                {
                }
                if (e.IsHtmlBody)
                {
                    mailItem.BodyFormat = OlBodyFormat.olFormatHTML;
                }
                else
                {
                    mailItem.BodyFormat = OlBodyFormat.olFormatPlain;
                }
                // set reciepients
                mailItem.To = e.To;
                mailItem.Subject = e.Subject;
                // Priority is a string code: "1" gives high, "3" gives low, and anything else,
                // including null, gives normal.
                switch (e.Priority)
                {
                    case "1":
                        mailItem.Importance = OlImportance.olImportanceHigh;
                        break;
                    case "3":
                        mailItem.Importance = OlImportance.olImportanceLow;
                        break;
                    default:
                        mailItem.Importance = OlImportance.olImportanceNormal;
                        break;
                }
                // Add the body of the email.
                if (e.IsHtmlBody)
                {
                    // Assigning the body replaces whatever Display put there, which is why the
                    // signature was captured earlier and is re-added here.
                    mailItem.HTMLBody = (e.Body + signature);
                }
                else
                    mailItem.Body = e.Body + signature;

                // attachments
                foreach (string attachment in e.Attachments)
                {
                    mailItem.Attachments.Add(attachment, Missing.Value, Missing.Value, Missing.Value);
                }



                mailItem.To = e.To;
                mailItem.CC = e.Cc;
                mailItem.BCC = e.Bcc;

                // The account is chosen while the item is still being filled, before it is shown.
                if (CheckOLAccounts)
                    SendUsingAccount(outlookApp, mailItem);

                // Display(false) shows the item without blocking. The user sends it from that
                // window, so nothing is sent from here.
                mailItem.Display(false);


                int releaseCounter = 0;
                // ReleaseComObject returns the remaining reference count. The loop keeps releasing
                // until the count reaches zero, waits a second between calls, and stops after ten
                // passes.
                while (Marshal.IsComObject(mailItem) && Marshal.ReleaseComObject(mailItem) > 0 && releaseCounter < 10)
                {
                    releaseCounter++;
                    Thread.Sleep(1000);
                }
                Debug.WLine("After Outlook Releasememoryloop");
                mailItem = null;

            }

            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                Debug.WLine("Before Outlook Finalise");
                // The application reference is released whether or not building the item failed.
                if (outlookApp != null && Marshal.IsComObject(outlookApp))
                    Marshal.ReleaseComObject(outlookApp);
                outlookApp = null;
                Debug.WLine("After Outlook Finalise");
            }



        }



        /// <summary>
        /// Displaying the new item is what makes Outlook insert the signature, so the item is shown
        /// before its fields are set.
        /// </summary>
        private void FillSignature(MailItem mail)
        {

            //read the default signature from Outlook
            mail.Display(System.Reflection.Missing.Value);

        }

        private void SendUsingAccount(Application outlook, MailItem mail)
        {

            try
            {
                // Looks up the Outlook account name stored for the current Business One user. An
                // empty or null result keeps Outlook's default account.
                string accName = SwissAddonFramework.Utils.SQL.ExecuteQueryScalar("SELECT ISNULL(U_OLAcct,'') FROM OUSR WHERE USERID = " + SwissAddonFramework.B1Connector.GetB1Connector().UserId.ToString()) as string;
                if (string.IsNullOrEmpty(accName))
                    return;

                Account acc = null;

                Accounts outl_accounts = outlook.Session.Accounts;


                foreach (Account elem in outl_accounts)
                {
                    // "@@default", in any case, matches the first account in the session list.
                    // Otherwise the display name must match exactly.
                    if (elem.DisplayName == accName || accName.ToLower() == "@@default")
                    {
                        acc = elem;
                        break;
                    }
                }

                // When no account matches, a message box tells the user and the item keeps its
                // current account.
                if (acc != null)
                    mail.SendUsingAccount = acc;
                else
                    SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer: User configured OLAccount: " + accName + " not found!", "Ok");
            }
            catch (System.Exception ex)
            {
                // Any failure is shown to the user rather than thrown, so the mail item is still
                // displayed afterwards.
                SwissAddonFramework.UI.Dialogs.MessageBox.Show("zenterel designer: " + ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// prompt is not used here; the Outlook item is always displayed for the user to send.
        /// </summary>
        public void GenEmail(EmailInfo eInf, int prompt)
        {
            CreateEmailMessage(eInf);
        }

        /// <summary>
        /// Left empty because sending happens from the displayed Outlook window.
        /// </summary>
        public void SendEmail()
        {
        }


        public EmailInfo GetEmailInfo()
        {
            return e;
        }
    }
}
