using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using rensaFen.Email;
using SwissAddonFramework.UI.Components.Windows;

namespace rensaFen.UI.Controls
{
    /// <summary>
    /// Shows a prepared message (receivers, subject, body, attachments) for the user to check and
    /// change; Send writes the fields back into the emailer's EmailInfo and sends it.
    /// </summary>
    public class EMailForm : SAPDotNetForm
    {
        private IEmailer emailer;
        private SAPTextBox txtTo, txtCc, txtBcc, txtSubject, txtBody;
        private ListBox lstAttachments;
        private SAPButton btnSend, btnCancel;

        public EMailForm(IEmailer emailer)
            : base(false, "TALLANIX_EMAIL", SwissAddonFramework.Utils.UniqueStringGenerator.Next())
        {
            this.emailer = emailer;
            Text = "E-Mail";
            Size = new Size(520, 460);
        }

        protected override void InitComponents()
        {
            EmailInfo e = emailer.GetEmailInfo();
            txtTo = AddField("To", e.To, 10);
            txtCc = AddField("Cc", e.Cc, 35);
            txtBcc = AddField("Bcc", e.Bcc, 60);
            txtSubject = AddField("Subject", e.Subject, 85);
            txtBody = AddField("", e.Body, 115);
            txtBody.Multiline = true;
            txtBody.Size = new Size(480, 200);

            lstAttachments = new ListBox();
            lstAttachments.SetBounds(10, 325, 480, 60);
            foreach (string attachment in e.Attachments)
                lstAttachments.Items.Add(Path.GetFileName(attachment));
            Controls.Add(lstAttachments);

            btnSend = new SAPButton();
            btnSend.Text = "Send";
            btnSend.Location = new Point(10, 395);
            btnSend.Click += new EventHandler(btnSend_Click);
            Controls.Add(btnSend);

            btnCancel = new SAPButton();
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(100, 395);
            btnCancel.Click += delegate { Close(); };
            Controls.Add(btnCancel);
        }

        private SAPTextBox AddField(string caption, string value, int top)
        {
            if (caption != "")
            {
                SAPLabel label = new SAPLabel();
                label.Text = caption;
                label.SetBounds(10, top, 70, 20);
                Controls.Add(label);
            }
            SAPTextBox box = new SAPTextBox();
            box.Text = value ?? "";
            if (caption != "")
                box.SetBounds(85, top, 405, 20);
            else
                box.Location = new Point(10, top);
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// The form stays open when sending fails, so the user can correct the fields.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs args)
        {
            EmailInfo e = emailer.GetEmailInfo();
            e.To = txtTo.Text;
            e.Cc = txtCc.Text;
            e.Bcc = txtBcc.Text;
            e.Subject = txtSubject.Text;
            e.Body = txtBody.Text;
            try
            {
                emailer.SendEmail();
                Close();
            }
            catch (Exception ex)
            {
                SwissAddonFramework.Messaging.StatusBar.WriteError("Error Emailing " + ex.Message);
            }
        }
    }
}
