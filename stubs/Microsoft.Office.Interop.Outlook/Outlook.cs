// Stand-in for Microsoft.Office.Interop.Outlook: the Outlook automation objects the callers use
// (012 OutlookMailer). Outlook is not on this machine: the application makes mail items in memory,
// has no mail accounts (no profile), and Display shows the message by printing one line to standard
// output with what the mail window would hold.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlBodyFormat
    {
        olFormatUnspecified = 0,
        olFormatPlain = 1,
        olFormatHTML = 2,
        olFormatRichText = 3
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public interface Application
    {
        NameSpace Session { get; }

        object CreateItem(OlItemType ItemType);
    }

    public class ApplicationClass : Application
    {
        private readonly NameSpace session = new NameSpace();

        public NameSpace Session
        {
            get { return session; }
        }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType != OlItemType.olMailItem)
                throw new ArgumentException("Only mail items can be created.", "ItemType");
            return new MailItem();
        }
    }

    public class NameSpace
    {
        private readonly Accounts accounts = new Accounts();

        public Accounts Accounts
        {
            get { return accounts; }
        }
    }

    public class Account
    {
        public string DisplayName { get; set; }
    }

    public class Accounts : IEnumerable
    {
        private readonly List<Account> items = new List<Account>();

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Attachments
    {
        private readonly List<string> files = new List<string>();

        public int Count
        {
            get { return files.Count; }
        }

        public object Add(object Source, object Type, object Position, object DisplayName)
        {
            string file = Source as string;
            if (file == null || !System.IO.File.Exists(file))
                throw new System.IO.FileNotFoundException("Cannot add the attachment; file not found.", file);
            files.Add(file);
            return file;
        }

        public override string ToString()
        {
            return string.Join(", ", files.ConvertAll(System.IO.Path.GetFileName).ToArray());
        }
    }

    public class MailItem
    {
        private readonly Attachments attachments = new Attachments();

        private string body = "";

        private string htmlBody = "";

        public string To { get; set; }

        public string CC { get; set; }

        public string BCC { get; set; }

        public string Subject { get; set; }

        public string SentOnBehalfOfName { get; set; }

        public OlBodyFormat BodyFormat { get; set; }

        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;

        public Account SendUsingAccount { get; set; }

        public Attachments Attachments
        {
            get { return attachments; }
        }

        public string Body
        {
            get { return body; }
            set { body = value ?? ""; }
        }

        public string HTMLBody
        {
            get { return htmlBody; }
            set { htmlBody = value ?? ""; }
        }

        public void Display(object Modal)
        {
            string text = BodyFormat == OlBodyFormat.olFormatHTML ? htmlBody : body;
            Console.WriteLine("outlook mail: to=" + To + " cc=" + CC + " bcc=" + BCC + " from=" + SentOnBehalfOfName
                + " account=" + (SendUsingAccount == null ? "" : SendUsingAccount.DisplayName)
                + " subject=" + Subject + " importance=" + Importance + " format=" + BodyFormat
                + " attachments=[" + attachments + "] body=" + text.Replace("\r", "").Replace("\n", "\\n"));
        }
    }
}
