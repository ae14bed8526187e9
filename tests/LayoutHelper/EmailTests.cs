using System;
using System.IO;
using rensaFen.Email;
using Xunit;

namespace LayoutHelperTests
{
    [Collection("company")]
    public class EmailTests
    {
        private static EmailInfo Message(string attachment)
        {
            EmailInfo e = new EmailInfo();
            e.Sender = "sales@example.com";
            e.To = "anna@example.com;bob@example.com";
            e.Cc = "manager@example.com";
            e.Subject = "Invoice 4711";
            e.Body = "Please find the invoice attached.";
            e.Priority = "1";
            if (attachment != null)
                e.AddAttachment(attachment);
            return e;
        }

        [Fact]
        public void SmtpMailerSendsAtOnceWithAttachmentToEveryReceiver()
        {
            string file = Path.Combine(Path.GetTempPath(), "Invoice_4711.pdf");
            File.WriteAllText(file, "%PDF-1.4 test");
            using (SmtpListener smtp = new SmtpListener())
            {
                SmtpMailer mailer = new SmtpMailer("127.0.0.1", smtp.Port.ToString(), "", "", "0", false);
                mailer.GenEmail(Message(file), 0);

                Assert.Single(smtp.Messages);
                string data = smtp.Messages[0];
                Assert.Contains("Subject: Invoice 4711", data);
                Assert.Contains("Invoice_4711.pdf", data);
                Assert.Contains("X-Priority: 1", data);
                Assert.Equal(3, smtp.Recipients.Count);
                Assert.Contains(smtp.Recipients, r => r.Contains("bob@example.com"));
            }
        }

        [Fact]
        public void SmtpMailerSendsToReceiverListsEndingWithASemicolon()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                EmailInfo e = Message(null);
                e.To = "anna@example.com;bob@example.com;";
                e.Cc = "manager@example.com;";
                e.Bcc = "audit@example.com;;";
                new SmtpMailer("127.0.0.1", smtp.Port.ToString(), "", "", "0", false).GenEmail(e, 0);

                Assert.Single(smtp.Messages);
                Assert.Equal(4, smtp.Recipients.Count);
                Assert.Contains(smtp.Recipients, r => r.Contains("audit@example.com"));
            }
        }

        [Fact]
        public void SmtpMailerRetriesOnceAfterARefusedSend()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                smtp.FailFirst = 1;
                new SmtpMailer("127.0.0.1", smtp.Port.ToString(), "", "", "0", false).GenEmail(Message(null), 0);
                Assert.Equal(1, smtp.Refused);
                Assert.Single(smtp.Messages);
            }
        }

        [Fact]
        public void OutlookMailerShowsTheMessageInsteadOfSending()
        {
            string file = Path.Combine(Path.GetTempPath(), "Offer_12.pdf");
            File.WriteAllText(file, "%PDF-1.4 test");
            OutlookMailer mailer = new OutlookMailer();
            StringWriter output = new StringWriter();
            TextWriter saved = Console.Out;
            Console.SetOut(output);
            try
            {
                mailer.GenEmail(Message(file), 1);
            }
            finally
            {
                Console.SetOut(saved);
            }
            string shown = output.ToString();
            Assert.Contains("outlook mail: to=anna@example.com;bob@example.com cc=manager@example.com", shown);
            Assert.Contains("subject=Invoice 4711 importance=olImportanceHigh", shown);
            Assert.Contains("attachments=[Offer_12.pdf]", shown);
        }
    }
}

namespace LayoutHelperTests
{
    [Collection("company")]
    public class EmailFormTests
    {
        public EmailFormTests(SpineTests.CompanyDatabase db)
        {
            SwissAddonFramework.B1Connector.GetB1Connector();
        }

        [Fact]
        public void SmtpMailerWithPromptSendsWhatTheUserConfirmsInTheMailForm()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                EmailInfo e = new EmailInfo();
                e.Sender = "sales@example.com";
                e.To = "anna@example.com";
                e.Subject = "Offer 12";
                e.Body = "Hello";
                new SmtpMailer("127.0.0.1", smtp.Port.ToString(), "", "", "0", false).GenEmail(e, 1);

                System.Windows.Forms.Form form = null;
                for (int i = 0; i < 100 && form == null; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                        if (f is rensaFen.UI.Controls.EMailForm) form = f;
                }
                Assert.NotNull(form);
                Assert.Empty(smtp.Messages);
                form.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    foreach (System.Windows.Forms.Control c in form.Controls)
                    {
                        if (c is System.Windows.Forms.TextBox && c.Text == "Offer 12") c.Text = "Offer 12 (revised)";
                        if (c is System.Windows.Forms.Button && c.Text == "Send") ((System.Windows.Forms.Button)c).PerformClick();
                    }
                }));
                for (int i = 0; i < 50 && smtp.Messages.Count == 0; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Single(smtp.Messages);
                Assert.Contains("Subject: Offer 12 (revised)", smtp.Messages[0]);
            }
        }
    }
}
