// Stand-in for the ERP client's DI API (SAPbobsCOM.JournalEntries / JournalEntries_Lines / JournalVouchers):
// a journal entry is added to OJDT/JDT1, a journal voucher (a batch of entries not yet posted) to OBTD and
// its entries to OBTF/BTF1. Amounts must balance per entry, accounts must exist and be postable (OACT) or
// be a business partner code (ShortName). A line with no account and no amount (the one the callers open
// with Lines.Add() after the last) is not written.
using System;
using System.Collections.Generic;
using Npgsql;

namespace SAPbobsCOM
{
    public class JournalEntries
    {
        private readonly Company company;
        private readonly JournalVouchers voucher;
        internal readonly JournalEntries_Lines lines;

        internal JournalEntries(Company company, JournalVouchers voucher)
        {
            this.company = company;
            this.voucher = voucher;
            lines = new JournalEntries_Lines(company);
            AutoVAT = BoYesNoEnum.tNO;
            UseAutoStorno = BoYesNoEnum.tNO;
        }

        public string Memo { get; set; }
        public DateTime ReferenceDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Reference { get; set; }
        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
        public BoYesNoEnum AutoVAT { get; set; }
        public BoYesNoEnum UseAutoStorno { get; set; }
        public DateTime StornoDate { get; set; }
        public JournalEntries_Lines Lines { get { return voucher == null ? lines : voucher.Current.lines; } }

        /// <summary>Posts the entry (oJournalEntries); in a voucher, opens the voucher's next entry.</summary>
        public int Add()
        {
            if (voucher != null)
            {
                voucher.AddEntry();
                return 0;
            }
            try
            {
                int transId = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"TransId\"), 0) + 1 FROM \"OJDT\""));
                Write("OJDT", "JDT1", new object[0], transId);
                company.NewObjectKey = transId.ToString();
                return 0;
            }
            catch (Exception ex)
            {
                company.SetError(-5002, ex.Message);
                return -5002;
            }
        }

        /// <summary>In a voucher: selects entry i.</summary>
        public void SetCurrentLine(int LineNum)
        {
            voucher.SetCurrent(LineNum);
        }

        internal void Write(string head, string lineTable, object[] keyValues, int transId)
        {
            List<JournalEntries_Lines.Line> used = lines.Used();
            if (used.Count == 0)
            {
                throw new Exception("No lines to post");
            }
            decimal debit = 0, credit = 0;
            foreach (JournalEntries_Lines.Line l in used)
            {
                string account = string.IsNullOrEmpty(l.AccountCode) ? l.ShortName : l.AccountCode;
                if (string.IsNullOrEmpty(account))
                {
                    throw new Exception("Line " + l.Index + ": no account");
                }
                if (!string.IsNullOrEmpty(l.AccountCode) && company.ExecuteScalar("SELECT 1 FROM \"OACT\" WHERE \"AcctCode\" = @p0 AND \"Postable\" = 'Y'", l.AccountCode) == null)
                {
                    throw new Exception("Invalid account " + l.AccountCode + " (line " + l.Index + ")");
                }
                debit += (decimal)l.Debit + (decimal)l.GrossDebit;
                credit += (decimal)l.Credit + (decimal)l.GrossCredit;
            }
            if (debit != credit && used.TrueForAll(l => string.IsNullOrEmpty(l.FCCurrency)))
            {
                throw new Exception("Unbalanced transaction: debit " + debit + ", credit " + credit);
            }
            string batch = keyValues.Length > 0 ? "\"BatchNum\", " : "";
            string batchValue = keyValues.Length > 0 ? keyValues[0] + ", " : "";
            DateTime refDate = ReferenceDate == DateTime.MinValue ? DateTime.Today : ReferenceDate;
            object due = DueDate == DateTime.MinValue ? refDate : DueDate;
            object storno = StornoDate == DateTime.MinValue ? (object)null : StornoDate;
            company.ExecuteNonQuery("INSERT INTO \"" + head + "\" (" + batch + "\"TransId\", \"RefDate\", \"DueDate\", \"Memo\", \"Ref1\", \"Ref2\", \"Ref3\", \"AutoVAT\", \"AutoStorno\", \"StornoDate\") VALUES (" + batchValue + "@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                transId, refDate, due, Memo, Reference, Reference2, Reference3, AutoVAT == BoYesNoEnum.tYES ? "Y" : "N", UseAutoStorno == BoYesNoEnum.tYES ? "Y" : "N", storno);
            int lineId = 0;
            foreach (JournalEntries_Lines.Line l in used)
            {
                List<string> cols = new List<string> { "TransId", "Line_ID", "Account", "ShortName", "Debit", "Credit", "FCCurrency", "FCDebit", "FCCredit", "LineMemo", "RefDate", "ProfitCode", "OcrCode2", "OcrCode3", "OcrCode4", "OcrCode5", "Project", "VatGroup", "Ref1", "Ref2", "Ref3Line" };
                List<object> values = new List<object> { transId, lineId++, string.IsNullOrEmpty(l.AccountCode) ? l.ShortName : l.AccountCode, string.IsNullOrEmpty(l.ShortName) ? l.AccountCode : l.ShortName,
                    l.Debit + l.GrossDebit, l.Credit + l.GrossCredit, l.FCCurrency, l.FCDebit, l.FCCredit, l.LineMemo, l.ReferenceDate1 == DateTime.MinValue ? refDate : l.ReferenceDate1,
                    l.CostingCode, l.CostingCode2, l.CostingCode3, l.CostingCode4, l.CostingCode5, l.ProjectCode, l.TaxGroup, l.Reference1, l.Reference2, l.AdditionalReference };
                foreach (Field f in l.UserFields.Fields.All)
                {
                    if (f.Changed)
                    {
                        cols.Add(f.Name);
                        values.Add(f.Value);
                    }
                }
                string names = string.Join(", ", cols.ConvertAll(c => "\"" + c + "\""));
                string parms = string.Join(", ", cols.ConvertAll(c => "@p" + cols.IndexOf(c)));
                company.ExecuteNonQuery("INSERT INTO \"" + lineTable + "\" (" + batch + names + ") VALUES (" + batchValue + parms + ")", values.ToArray());
            }
        }
    }

    public class JournalEntries_Lines
    {
        internal class Line
        {
            internal int Index;
            internal string AccountCode, ShortName, FCCurrency, LineMemo, CostingCode, CostingCode2, CostingCode3, CostingCode4, CostingCode5, ProjectCode, TaxGroup, Reference1, Reference2, AdditionalReference;
            internal double Debit, Credit, FCDebit, FCCredit, GrossDebit, GrossCredit;
            internal int BPLID;
            internal DateTime ReferenceDate1;
            internal UserFields UserFields;
        }

        private readonly Company company;
        private readonly List<Line> all = new List<Line>();
        private Line current;

        internal JournalEntries_Lines(Company company)
        {
            this.company = company;
            Add();
            current = all[0];
        }

        internal List<Line> Used()
        {
            return all.FindAll(l => !(string.IsNullOrEmpty(l.AccountCode) && string.IsNullOrEmpty(l.ShortName) && l.Debit == 0 && l.Credit == 0 && l.FCDebit == 0 && l.FCCredit == 0));
        }

        public int Count { get { return all.Count; } }

        /// <summary>Opens a new line and makes it the current one.</summary>
        public void Add()
        {
            current = new Line { Index = all.Count, UserFields = new UserFields(company, "JDT1") };
            all.Add(current);
        }

        public void SetCurrentLine(int LineNum)
        {
            current = all[LineNum];
        }

        public string AccountCode { get { return current.AccountCode; } set { current.AccountCode = value; } }
        public string ShortName { get { return current.ShortName; } set { current.ShortName = value; } }
        public double Debit { get { return current.Debit; } set { current.Debit = value; } }
        public double Credit { get { return current.Credit; } set { current.Credit = value; } }
        public string FCCurrency { get { return current.FCCurrency; } set { current.FCCurrency = value; } }
        public double FCDebit { get { return current.FCDebit; } set { current.FCDebit = value; } }
        public double FCCredit { get { return current.FCCredit; } set { current.FCCredit = value; } }
        public string LineMemo { get { return current.LineMemo; } set { current.LineMemo = value; } }
        public DateTime ReferenceDate1 { get { return current.ReferenceDate1; } set { current.ReferenceDate1 = value; } }
        public string CostingCode { get { return current.CostingCode; } set { current.CostingCode = value; } }
        public string CostingCode2 { get { return current.CostingCode2; } set { current.CostingCode2 = value; } }
        public string CostingCode3 { get { return current.CostingCode3; } set { current.CostingCode3 = value; } }
        public string CostingCode4 { get { return current.CostingCode4; } set { current.CostingCode4 = value; } }
        public string CostingCode5 { get { return current.CostingCode5; } set { current.CostingCode5 = value; } }
        public string ProjectCode { get { return current.ProjectCode; } set { current.ProjectCode = value; } }
        public string TaxGroup { get { return current.TaxGroup; } set { current.TaxGroup = value; } }
        public string Reference1 { get { return current.Reference1; } set { current.Reference1 = value; } }
        public string Reference2 { get { return current.Reference2; } set { current.Reference2 = value; } }
        public string AdditionalReference { get { return current.AdditionalReference; } set { current.AdditionalReference = value; } }
        public int BPLID { get { return current.BPLID; } set { current.BPLID = value; } }
        public UserFields UserFields { get { return current.UserFields; } }

        /// <summary>The amount including VAT: the line's debit or credit holds it (its side is the side of Debit/Credit set).</summary>
        public double GrossValue
        {
            get { return current.Debit + current.Credit; }
            set { }
        }
    }

    public class JournalVouchers
    {
        private readonly Company company;
        private readonly List<JournalEntries> entries = new List<JournalEntries>();
        private readonly JournalEntries journalEntries;
        private JournalEntries current;

        internal JournalVouchers(Company company)
        {
            this.company = company;
            journalEntries = new JournalEntries(company, this);
            AddEntry();
        }

        /// <summary>The voucher's entries: the current one's header and Lines; Add() opens the next, SetCurrentLine(i) selects one.</summary>
        public JournalEntries JournalEntries { get { return journalEntries; } }

        internal JournalEntries Current { get { return current; } }
        internal int Count { get { return entries.Count; } }

        internal void AddEntry()
        {
            current = new JournalEntries(company, null);
            entries.Add(current);
            Sync();
        }

        internal void SetCurrent(int i)
        {
            Store();
            current = entries[i];
            Sync();
        }

        // The header values live on journalEntries (the object the caller sets); they belong to the current entry.
        private void Store()
        {
            current.Memo = journalEntries.Memo; current.ReferenceDate = journalEntries.ReferenceDate; current.DueDate = journalEntries.DueDate;
            current.Reference = journalEntries.Reference; current.Reference2 = journalEntries.Reference2; current.Reference3 = journalEntries.Reference3;
            current.AutoVAT = journalEntries.AutoVAT; current.UseAutoStorno = journalEntries.UseAutoStorno; current.StornoDate = journalEntries.StornoDate;
        }

        private void Sync()
        {
            journalEntries.Memo = current.Memo; journalEntries.ReferenceDate = current.ReferenceDate; journalEntries.DueDate = current.DueDate;
            journalEntries.Reference = current.Reference; journalEntries.Reference2 = current.Reference2; journalEntries.Reference3 = current.Reference3;
            journalEntries.AutoVAT = current.AutoVAT; journalEntries.UseAutoStorno = current.UseAutoStorno; journalEntries.StornoDate = current.StornoDate;
        }

        /// <summary>Adds the voucher (a new batch) with its entries; the new object key is the batch number.</summary>
        public int Add()
        {
            Store();
            List<JournalEntries> used = entries.FindAll(e => e.lines.Used().Count > 0);
            NpgsqlTransaction tx = company.InTransaction ? null : company.Connection.BeginTransaction();
            try
            {
                int batch = Convert.ToInt32(company.ExecuteScalar("SELECT COALESCE(MAX(\"BatchNum\"), 0) + 1 FROM \"OBTD\""));
                company.ExecuteNonQuery("INSERT INTO \"OBTD\" (\"BatchNum\", \"Status\", \"NumOfTrans\", \"DateID\", \"UserSign\") VALUES (@p0, 'O', @p1, @p2, @p3)", batch, used.Count, DateTime.Today, company.UserSignature);
                int transId = 1;
                foreach (JournalEntries e in used)
                {
                    e.Write("OBTF", "BTF1", new object[] { batch }, transId++);
                }
                if (tx != null) tx.Commit();
                company.NewObjectKey = batch.ToString();
                return 0;
            }
            catch (Exception ex)
            {
                if (tx != null) tx.Rollback();
                company.SetError(-5002, ex.Message);
                return -5002;
            }
        }
    }
}
