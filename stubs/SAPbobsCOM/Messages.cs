// Stand-in for the ERP client's DI API (SAPbobsCOM.Messages): a message the client sends to its recipients by
// e-mail or fax. The client's mail/fax server is not here: Add prints, one line per recipient, what the client
// would send ("MAIL: ..." / "FAX: ...") with the subject and the attachments.
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public enum BoMsgPriorities
    {
        pr_Low = 0,
        pr_Normal = 1,
        pr_High = 2
    }

    public enum BoMsgRcpTypes
    {
        rt_InternalUser = 12,
        rt_RandomUser = 0,
        rt_ContactPerson = 11
    }

    public class Messages
    {
        private readonly Company company;

        internal Messages(Company company)
        {
            this.company = company;
            Recipients = new Recipients();
            Attachments = new Attachments2();
        }

        public string Subject { get; set; }
        public string MessageText { get; set; }
        public BoMsgPriorities Priority { get; set; }
        public Recipients Recipients { get; private set; }
        public Attachments2 Attachments { get; private set; }

        public int Add()
        {
            if (Recipients.Lines.Count == 0)
            {
                company.SetError(-5002, "The message has no recipients");
                return -5002;
            }
            List<string> files = new List<string>();
            foreach (Attachments2_Lines a in Attachments.Lines)
            {
                if (!System.IO.File.Exists(a.FileName))
                {
                    company.SetError(-5002, "Attachment not found: " + a.FileName);
                    return -5002;
                }
                files.Add(a.FileName);
            }
            foreach (Recipients r in Recipients.Lines)
            {
                if (r.sendEmail == BoYesNoEnum.tYES)
                    Console.WriteLine("MAIL: to " + r.emailAddress + " subject \"" + Subject + "\" priority " + Priority + " attachments: " + string.Join(", ", files));
                if (r.sendFax == BoYesNoEnum.tYES)
                    Console.WriteLine("FAX: to " + r.faxNumber + " subject \"" + Subject + "\" attachments: " + string.Join(", ", files));
            }
            return 0;
        }
    }

    /// <summary>The message's recipient lines; the object shows the current line (SetCurrentLine).</summary>
    public class Recipients
    {
        internal List<Recipients> Lines;
        private Recipients current;

        internal Recipients()
        {
            Lines = new List<Recipients>();
        }

        private Recipients(bool line)
        {
        }

        private Recipients Current
        {
            get
            {
                if (current == null)
                {
                    current = new Recipients(true);
                    Lines.Add(current);
                }
                return current;
            }
        }

        public void Add()
        {
            current = new Recipients(true);
            Lines.Add(current);
        }

        public void SetCurrentLine(int LineNum)
        {
            while (Lines.Count <= LineNum)
                Lines.Add(new Recipients(true));
            current = Lines[LineNum];
        }

        public string UserCode { get { return Current.userCode; } set { Current.userCode = value; } }
        public BoMsgRcpTypes UserType { get { return Current.userType; } set { Current.userType = value; } }
        public string NameTo { get { return Current.nameTo; } set { Current.nameTo = value; } }
        public BoYesNoEnum SendEmail { get { return Current.sendEmail; } set { Current.sendEmail = value; } }
        public string EmailAddress { get { return Current.emailAddress; } set { Current.emailAddress = value; } }
        public BoYesNoEnum SendFax { get { return Current.sendFax; } set { Current.sendFax = value; } }
        public string FaxNumber { get { return Current.faxNumber; } set { Current.faxNumber = value; } }

        internal string userCode, nameTo, emailAddress, faxNumber;
        internal BoMsgRcpTypes userType;
        internal BoYesNoEnum sendEmail, sendFax;
    }

    /// <summary>The message's attachment lines.</summary>
    public class Attachments2
    {
        internal List<Attachments2_Lines> Lines = new List<Attachments2_Lines>();

        public Attachments2_Lines Add()
        {
            Attachments2_Lines l = new Attachments2_Lines();
            Lines.Add(l);
            return l;
        }

        public Attachments2_Lines Item(object Index)
        {
            return Lines[Convert.ToInt32(Index)];
        }
    }

    public class Attachments2_Lines
    {
        public string FileName { get; set; }
    }
}
