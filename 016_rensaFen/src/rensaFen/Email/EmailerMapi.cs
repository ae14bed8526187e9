using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace rensaFen.Email
{
    /// <summary>
    /// Hands the message to the desktop's mail program through Simple MAPI (MAPISendMail). Prompt 2
    /// sends without showing it; any other value opens the mail program's compose window.
    /// </summary>
    public class EmailerMapi : IEmailer
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        private const int MAPI_TO = 1;
        private const int MAPI_CC = 2;
        private const int MAPI_BCC = 3;

        private EmailInfo e;
        private int prompt;

        public static IEmailer GetEmailer()
        {
            return new EmailerMapi();
        }

        public void GenEmail(EmailInfo eInf, int prompt)
        {
            e = eInf;
            this.prompt = prompt;
            SendEmail();
        }

        public EmailInfo GetEmailInfo()
        {
            return e;
        }

        public void SendEmail()
        {
            List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();
            AddRecipients(recipients, e.To, MAPI_TO);
            AddRecipients(recipients, e.Cc, MAPI_CC);
            AddRecipients(recipients, e.Bcc, MAPI_BCC);

            MapiMessage message = new MapiMessage();
            message.subject = e.Subject;
            message.noteText = e.Body;
            List<IntPtr> allocated = new List<IntPtr>();
            try
            {
                message.recipCount = recipients.Count;
                message.recips = ToArray(recipients, allocated);
                List<MapiFileDesc> files = new List<MapiFileDesc>();
                foreach (string file in e.Attachments)
                {
                    MapiFileDesc fd = new MapiFileDesc();
                    fd.position = -1;
                    fd.path = file;
                    fd.name = Path.GetFileName(file);
                    files.Add(fd);
                }
                message.fileCount = files.Count;
                message.files = ToArray(files, allocated);

                int flags = prompt == 2 ? 0 : MAPI_DIALOG | MAPI_LOGON_UI;
                int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, flags, 0);
                // 1 = MAPI_USER_ABORT: the user closed the compose window.
                if (result != 0 && result != 1)
                    throw new Exception("MAPI error " + result);
            }
            finally
            {
                foreach (IntPtr p in allocated)
                    Marshal.FreeHGlobal(p);
            }
        }

        private static void AddRecipients(List<MapiRecipDesc> recipients, string addresses, int recipClass)
        {
            if (string.IsNullOrEmpty(addresses))
                return;
            foreach (string address in addresses.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (address.Trim() == "")
                    continue;
                MapiRecipDesc r = new MapiRecipDesc();
                r.recipClass = recipClass;
                r.name = address.Trim();
                r.address = "SMTP:" + address.Trim();
                recipients.Add(r);
            }
        }

        private static IntPtr ToArray<T>(List<T> items, List<IntPtr> allocated)
        {
            if (items.Count == 0)
                return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            allocated.Add(block);
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], new IntPtr(block.ToInt64() + i * size), false);
            return block;
        }
    }
}
