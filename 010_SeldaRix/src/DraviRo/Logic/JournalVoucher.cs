/*
 * Copies a list of journal entries into one journal voucher business object through the DI API and
 * adds it to the company database in a single call. The constructor only stores the list. Add
 * reads each entry's SAP object, writes its header fields and every line into a new entry of the
 * voucher, then calls the voucher's Add once at the end. A failure there becomes an exception
 * carrying the translated message, the DI error code and its description.
 */
using DraviRo.Logic;
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Language;
using System;
namespace DraviRo.Logic {
    class JournalVoucher {
        // field
        private System.Collections.Generic.List<JournalEntry> jeList = null;

        // Constructor
        public JournalVoucher(System.Collections.Generic.List<JournalEntry> jeList) {
            this.jeList = jeList;
        }

        // Methods
        public void Add() {
            SAPbobsCOM.Company company = B1Connector.GetB1Connector().Company;
            SAPbobsCOM.JournalVouchers jv = (SAPbobsCOM.JournalVouchers)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalVouchers);

            // Index of the voucher entry being filled. The voucher starts with one entry already
            // current, so entry 0 is written directly and each later one is appended and selected
            // first; with three entries, Add runs for indexes 1 and 2.
            int storno = 0;
            foreach (JournalEntry je in this.jeList) {
                SAPbobsCOM.JournalEntries journalEntry = je.GetSAPObject();
                if (storno > 0) {
                    jv.JournalEntries.Add();
                    jv.JournalEntries.SetCurrentLine(storno);
                }
                jv.JournalEntries.AutoVAT = journalEntry.AutoVAT;
                jv.JournalEntries.Memo = journalEntry.Memo;
                jv.JournalEntries.ReferenceDate = journalEntry.ReferenceDate;
                jv.JournalEntries.Reference = journalEntry.Reference;
                jv.JournalEntries.Reference2 = journalEntry.Reference2;
                jv.JournalEntries.Reference3 = journalEntry.Reference3;
                jv.JournalEntries.UseAutoStorno = journalEntry.UseAutoStorno;
                jv.JournalEntries.StornoDate = journalEntry.StornoDate;
                for (int i = 0; i < journalEntry.Lines.Count; i++) {
                    journalEntry.Lines.SetCurrentLine(i);
                    if (i > 0) {
                        jv.JournalEntries.Lines.Add();
                        jv.JournalEntries.Lines.SetCurrentLine(i);
                    }
                    // A filled ShortName is copied in place of AccountCode, so AccountCode is only
                    // set for lines with no ShortName.
                    if (string.IsNullOrEmpty(journalEntry.Lines.ShortName))
                        jv.JournalEntries.Lines.AccountCode = journalEntry.Lines.AccountCode;
                    else
                        jv.JournalEntries.Lines.ShortName = journalEntry.Lines.ShortName;

                    jv.JournalEntries.Lines.Debit = journalEntry.Lines.Debit;
                    jv.JournalEntries.Lines.Credit = journalEntry.Lines.Credit;
                    jv.JournalEntries.Lines.FCCurrency = journalEntry.Lines.FCCurrency;
                    jv.JournalEntries.Lines.FCDebit = journalEntry.Lines.FCDebit;
                    jv.JournalEntries.Lines.FCCredit = journalEntry.Lines.FCCredit;
                    jv.JournalEntries.Lines.CostingCode = journalEntry.Lines.CostingCode;
                    jv.JournalEntries.Lines.CostingCode2 = journalEntry.Lines.CostingCode2;
                    jv.JournalEntries.Lines.CostingCode3 = journalEntry.Lines.CostingCode3;
                    jv.JournalEntries.Lines.CostingCode4 = journalEntry.Lines.CostingCode4;
                    jv.JournalEntries.Lines.CostingCode5 = journalEntry.Lines.CostingCode5;
                    // Every line gets the header memo of its entry, not a line memo from the
                    // source.
                    jv.JournalEntries.Lines.LineMemo = journalEntry.Memo;
                    jv.JournalEntries.Lines.ProjectCode = journalEntry.Lines.ProjectCode;

                    // User Fields
                    for (int j = 0; j < journalEntry.Lines.UserFields.Fields.Count; j++) {
                        string fieldName = journalEntry.Lines.UserFields.Fields.Item(j).Name;
                        jv.JournalEntries.Lines.UserFields.Fields.Item(fieldName).Value = journalEntry.Lines.UserFields.Fields.Item(j).Value;
                    }
                }
                storno = storno + 1;
            }

            // Finally add the Journal Voucher
            int iResult = jv.Add();
            // With an empty list the voucher reaches jv.Add with its first entry never filled.
            if (iResult != 0) {
                int ErrCode = 0;
                string ErrMsg = String.Empty;
                company.GetLastError(out ErrCode, out ErrMsg);
                throw new Exception(string.Format("{0}. {1}: {2} {3}: {4}", 
                    LanguageManager.T("DraviRo", "Failed to create Journal Voucher"),
                    LanguageManager.T("DraviRo", "Error Code"),
                    ErrCode.ToString(),
                    LanguageManager.T("DraviRo", "Error Description"),
                    ErrMsg));
            }
            jv = null;
            System.GC.Collect();
        }


    }
}
