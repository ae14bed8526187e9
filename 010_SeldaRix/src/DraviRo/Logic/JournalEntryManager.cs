/*
 * Collects imported rows into groups, checks them against line rules, then turns each group into
 * one JournalEntry. It posts those entries either one by one or together as a single
 * JournalVoucher. The expected order is AddRow for every row, then ValidateJERows, then
 * CreateJournalEntries. The grouped data dictionary is the state these methods share. Header
 * values for each entry come from the first row of its group.
 */
using System;
using System.Collections.Generic;

using SwissAddonFramework.Messaging;

namespace DraviRo.Logic
{
    class JournalEntryManager
    {
        #region Private classes

        /// <summary>
        /// One input row as received. Header fields such as RefDate, Ref1 to Ref3, Remark,
        /// AutoStorno and StornoDate are repeated on every row, but only the first row of a group
        /// supplies the entry header.
        /// </summary>
        private class JEData
        {
            public DateTime RefDate;
            public string Account;
            public string CardCode;
            public double Debit;
            public double Credit;
            public double DebitFC;
            public double CreditFC;
            public string FC;
            public string ProfitCode;
            public string Remark;
            public string Ref1;
            public string Ref2;
            public string Ref3;
            public string Project;
            public Dictionary<string, object> UDFs;
            public string OcrCode2;
            public string OcrCode3;
            public string OcrCode4;
            public string OcrCode5;
            public bool AutoStorno;
            public DateTime? StornoDate;
            public int? Branch;
            public int RowIndex;

            public JEData()
            {
                this.Account = string.Empty;
                this.CardCode = string.Empty;
                this.Debit = 0.0f;
                this.Credit = 0.0f;
                this.DebitFC = 0.0f;
                this.CreditFC = 0.0f;
                this.FC = string.Empty;
                this.ProfitCode = string.Empty;
                this.Remark = string.Empty;
                this.Ref1 = string.Empty;
                this.Ref2 = string.Empty;
                this.Ref3 = string.Empty;
                this.Project = string.Empty;
                this.UDFs = null;
                this.OcrCode2 = string.Empty;
                this.OcrCode3 = string.Empty;
                this.OcrCode4 = string.Empty;
                this.OcrCode5 = string.Empty;
                this.AutoStorno = false;
                this.StornoDate = null;
                this.Branch = null;
                this.RowIndex = 0;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Maps each group key to its rows in the order they were added. Each key becomes one
        /// journal entry, and each list holds at least one row, because AddRow creates a list only
        /// when adding to it.
        /// </summary>
        Dictionary<string, List<JEData>> data = new Dictionary<string, List<JEData>>();

        #endregion

        /// <summary>
        /// Stores one row under its group key, creating the group on first use. Rows are not
        /// checked here.
        /// </summary>
        public void AddRow(
            int rowIndex,
            string group,
            DateTime refdate,
            string account,
            string cardcode,
            double debit,
            double credit,
            double debitFC,
            double creditFC,
            string fc,
            string profitCode,
            string remark,
            string ref1,
            string ref2,
            string ref3,
            string project,
            Dictionary<string, object> udfs,
            string ocrCode2,
            string ocrCode3,
            string ocrCode4,
            string ocrCode5,
            string autoStorno,
            DateTime? stornoDate,
            int? branch)
        {
            JEData je = new JEData();

            je.RowIndex = rowIndex;
            je.Account = account;
            je.CardCode = cardcode;
            je.RefDate = refdate;
            je.Debit = debit;
            je.Credit = credit;
            je.DebitFC = debitFC;
            je.CreditFC = creditFC;
            je.FC = fc;
            je.ProfitCode = profitCode;
            je.Remark = remark;
            je.Ref1 = ref1;
            je.Ref2 = ref2;
            je.Ref3 = ref3;
            je.Project = project;
            je.UDFs = udfs;
            je.OcrCode2 = ocrCode2;
            je.OcrCode3 = ocrCode3;
            je.OcrCode4 = ocrCode4;
            je.OcrCode5 = ocrCode5;
            // Only the exact string "Y" enables auto storno; "y", "Yes" or null all give false.
            je.AutoStorno = (autoStorno == "Y");
            je.StornoDate = stornoDate;
            je.Branch = branch;

            if (!data.ContainsKey(group))
            {
                data.Add(group, new List<JEData>());
            }

            data[group].Add(je);
        }

        /// <summary>
        /// Checks every row of every group against all rules and keeps going after a failure, so
        /// each problem is reported to the status bar and the debug log. Returns false if any rule
        /// failed.
        /// </summary>
        public bool ValidateJERows()
        {
            bool valid = true;

            foreach (string group in data.Keys)
            {
                List<JEData> jes = data[group];

                foreach (JEData je in jes)
                {
                    // A row may name a card code or an account, not both; for example, CardCode
                    // "C1" with Account "1000" fails.
                    if (!string.IsNullOrEmpty(je.CardCode) && (!string.IsNullOrEmpty(je.Account)))
                    {
                        StatusBar.WriteError(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : When CardCode is specified, Account should be empty");
                        Debug.WriteMessage(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : When CardCode is specified, Account should be empty");
                        valid = false;
                    }

                    // Null or empty remarks pass; a remark of 51 characters fails.
                    if (!string.IsNullOrEmpty(je.Remark) && je.Remark.Length > 50)
                    {
                        StatusBar.WriteError(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Remarks cannot be longer than 50 characters");
                        Debug.WriteMessage(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Remarks cannot be longer than 50 characters");
                        valid = false;
                    }

                    // Any non-zero foreign amount needs a currency code; DebitFC 10 with an empty
                    // FC fails.
                    if ((je.DebitFC != 0.0 || je.CreditFC != 0.0) && string.IsNullOrEmpty(je.FC))
                    {
                        StatusBar.WriteError(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Foreign Currency is required when a debit FC or credit FC amount is specified");
                        Debug.WriteMessage(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Foreign Currency is required when a debit FC or credit FC amount is specified");
                        valid = false;
                    }

                    // The debit side counts local and foreign debit, and the credit side counts
                    // both credits. Debit 100 with CreditFC 5 fails, while Debit 100 with DebitFC
                    // 90 passes.
                    if ((je.DebitFC != 0.0 || je.Debit != 0.0) && (je.CreditFC != 0.0 || je.Credit != 0.0))
                    {
                        StatusBar.WriteError(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Please specify either only debit or only credit amounts");
                        Debug.WriteMessage(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Please specify either only debit or only credit amounts");
                        valid = false;
                    }

                    // A storno date without the auto storno flag is rejected, because JournalEntry
                    // writes the date only when the flag is set.
                    if (je.StornoDate.HasValue && !je.AutoStorno)
                    {
                        StatusBar.WriteError(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : When a Storno date is specified the AutoStorno flag should be set to 'Y'");
                        Debug.WriteMessage(
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : When a Storno date is specified the AutoStorno flag should be set to 'Y'");
                        valid = false;
                    }

                    // The first access runs the OADM query; later rows reuse the cached values.
                    CompanyInfo ci = CompanyInfo.Instance;
                    if (je.Branch.HasValue && !ci.MultiBranch)
                    {
                        string msg =
                            "Validation error on line " +
                            (je.RowIndex + 1).ToString() +
                            " : Branch can only be imported if Multi Branch is enabled.";
                        StatusBar.WriteError(
                            msg);
                        Debug.WriteMessage(
                            msg);
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Builds one JournalEntry per group and posts them. Returns 1 when a voucher is created,
        /// otherwise the number of entries posted.
        /// </summary>
        public int CreateJournalEntries(bool createVoucher)
        {
            List<JournalEntry> jes = new List<JournalEntry>();

            foreach (string group in data.Keys)
            {
                List<JEData> jeLines = data[group];

                JournalEntry je = new JournalEntry();
                // jeLines[0] always exists because every stored group holds at least one row;
                // header values on later rows are ignored.
                je.PostingDate = jeLines[0].RefDate;
                je.Ref1 = jeLines[0].Ref1;
                je.Ref2 = jeLines[0].Ref2;
                je.Ref3 = jeLines[0].Ref3;
                je.Remark = jeLines[0].Remark;
                je.AutoStorno = jeLines[0].AutoStorno;
                je.StornoDate = jeLines[0].StornoDate;

                foreach (JEData jeLine in jeLines)
                {
                    JournalEntryLine jeLine1 = new JournalEntryLine();
                    jeLine1.Account = jeLine.Account;
                    jeLine1.CardCode = jeLine.CardCode;
                    jeLine1.Debit = jeLine.Debit;
                    jeLine1.Credit = jeLine.Credit;
                    jeLine1.FCDebit = jeLine.DebitFC;
                    jeLine1.FCCredit = jeLine.CreditFC;
                    jeLine1.FC = jeLine.FC;
                    jeLine1.ProfitCode = jeLine.ProfitCode;
                    jeLine1.Remark = jeLine.Remark;
                    jeLine1.Project = jeLine.Project;
                    // The same dictionary instance is passed to the line, not a copy.
                    jeLine1.UDFs = jeLine.UDFs;
                    jeLine1.OcrCode2 = jeLine.OcrCode2;
                    jeLine1.OcrCode3 = jeLine.OcrCode3;
                    jeLine1.OcrCode4 = jeLine.OcrCode4;
                    jeLine1.OcrCode5 = jeLine.OcrCode5;
                    jeLine1.Branch = jeLine.Branch;

                    je.Lines.Add(jeLine1);
                }

                jes.Add(je);
            }

            // With a voucher, all entries go into one JournalVoucher and the count is fixed at 1.
            // Without one, each entry is posted in turn. If one Add throws, the entries before it
            // are already posted and the exception propagates.
            if (createVoucher)
            {
                JournalVoucher voucher = new JournalVoucher(jes);
                voucher.Add();

                return 1;
            }
            else
            {
                foreach (JournalEntry je in jes)
                {
                    je.Add();
                }

                return jes.Count;
            }
        }

    }
}
