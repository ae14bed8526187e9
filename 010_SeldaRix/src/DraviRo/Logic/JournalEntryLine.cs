/*
 * Plain data holder for one journal entry line, filled by JournalEntryManager and read by
 * JournalEntry.GetSAPObject when it builds the SAP lines. Nothing here validates values; the
 * manager's validation and GetSAPObject's checks apply the rules.
 */
using System.Collections.Generic;


namespace DraviRo.Logic
{
    class JournalEntryLine
    {
        #region Fields

        private string account;
        /// <summary>
        /// When non-empty, GetSAPObject posts the line to this business partner and does not write
        /// Account.
        /// </summary>
        private string cardcode;
        /// <summary>
        /// Local-currency amount; the manager's validation rejects a line whose debit side and
        /// credit side are both non-zero.
        /// </summary>
        private double debit;
        private double credit;
        private double fcdebit;
        private double fccredit;
        /// <summary>
        /// Currency code; FCDebit and FCCredit reach SAP only when this is non-empty.
        /// </summary>
        private string fc;
        private string profitCode;
        private string remark;
        private string ref1;
        private string ref2;
        private string ref3;
        private string project;
        /// <summary>
        /// User-defined field values keyed by field name. Each value's runtime type must be exactly
        /// string, DateTime, int or double, matching the SAP field type, or GetSAPObject throws.
        /// Null or empty means no user fields are set.
        /// </summary>
        private Dictionary<string,object> udfs;
        private string ocrCode2;
        private string ocrCode3;
        private string ocrCode4;
        private string ocrCode5;
        /// <summary>
        /// Null means no branch is sent; a value is copied to BPLID.
        /// </summary>
        private int? branch;
        #endregion

        #region Properties

        public string Account
        {
            get { return this.account; }
            set { this.account = value; }
        }
        public string CardCode
        {
            get { return this.cardcode; }
            set { this.cardcode = value; }
        }
        public double Debit
        {
            get { return this.debit; }
            set { this.debit = value; }
        }
        public double Credit
        {
            get { return this.credit; }
            set { this.credit = value; }
        }
        public double FCDebit
        {
            get { return this.fcdebit; }
            set { this.fcdebit = value; }
        }
        public double FCCredit
        {
            get { return this.fccredit; }
            set { this.fccredit = value; }
        }
        public string FC
        {
            get { return this.fc; }
            set { this.fc = value; }
        }
        public string ProfitCode
        {
            get { return this.profitCode; }
            set { this.profitCode = value; }
        }
        public string Remark
        {
            get { return this.remark; }
            set { this.remark = value; }
        }
        public string Ref1
        {
            get { return this.ref1; }
            set { this.ref1 = value; }
        }
        public string Ref2
        {
            get { return this.ref2; }
            set { this.ref2 = value; }
        }
        public string Ref3
        {
            get { return this.ref3; }
            set { this.ref3 = value; }
        }
        public string Project
        {
            get { return this.project; }
            set { this.project = value; }
        }
        public Dictionary<string,object> UDFs
        {
            get { return this.udfs; }
            set { this.udfs = value; }
        }
        public string OcrCode2
        {
            get { return this.ocrCode2; }
            set { this.ocrCode2 = value; }
        }
        public string OcrCode3
        {
            get { return this.ocrCode3; }
            set { this.ocrCode3 = value; }
        }
        public string OcrCode4
        {
            get { return this.ocrCode4; }
            set { this.ocrCode4 = value; }
        }
        public string OcrCode5
        {
            get { return this.ocrCode5; }
            set { this.ocrCode5 = value; }
        }
        public int? Branch
        {
            get { return this.branch; }
            set { this.branch = value; }
        }

        #endregion
    }
}
