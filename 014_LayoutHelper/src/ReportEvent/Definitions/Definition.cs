using System;
using System.Collections.Generic;

namespace LayoutHelper.ReportEvent.Definitions
{
    /// <summary>
    /// A print definition as it runs: its texts (already filled in for the job) and its layouts.
    /// </summary>
    public class Definition : IPrintDef
    {
        private string id;
        private string name;
        private string expPath;
        private string subject;
        private string emailText;
        private string langCode;
        private string toAdr;
        private string code;
        internal List<ILayoutDef> layoutDefs = new List<ILayoutDef>();
        internal bool wasCanceled;

        public Definition(string id, string name, string expPath, string subject, string emailText, string langCode, string toAdr, string code)
        {
            this.id = id;
            this.name = name;
            this.expPath = expPath;
            this.subject = subject;
            this.emailText = emailText;
            this.langCode = langCode;
            this.toAdr = toAdr;
            this.code = code;
        }

        /// <summary>
        /// The layouts of this definition that have run so far.
        /// </summary>
        public ILayoutDef[] LayoutDefList
        {
            get { return layoutDefs.ToArray(); }
        }

        /// <summary>
        /// True once one of its layouts called CancelPrintDef.
        /// </summary>
        public bool WasCanceled
        {
            get { return wasCanceled; }
        }

        public string ToAdr { get { return toAdr; } }
        public string LangCode { get { return langCode; } }
        public string EmailText { get { return emailText; } }
        public string Subject { get { return subject; } }
        public string Id { get { return id; } }
        public string ExpPath { get { return expPath; } }
        public string Name { get { return name; } }
        public string Code { get { return code; } }
    }
}
