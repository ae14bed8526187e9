/*
 * Holds a journal entry's header and ordered lines in plain .NET properties and turns them into an
 * SAP Business One JournalEntries object through the company connection. GetSAPObject copies the
 * header first, then writes each line in list order, including user-defined fields that must match
 * the field's type. Add builds the object with GetSAPObject, posts it, and on a non-zero return
 * code reads the company's last error and throws with translated message text. Lines must be
 * filled before either method is called.
 */
using System;
using System.Collections.Generic;


using SAPbobsCOM;

namespace DraviRo.Logic
{
    class JournalEntry
    {
        #region Fields

        private DateTime postingDate;
        private string ref1 = string.Empty;
        private string ref2 = string.Empty;
        private string ref3 = string.Empty;
        private string remark;
        private bool autoStorno;
        /// <summary>
        /// Written to the SAP object only when autoStorno is true and a value is present.
        /// </summary>
        private DateTime? storneDate;
        /// <summary>
        /// Line order matters: list index i becomes SAP line i in GetSAPObject.
        /// </summary>
        private List<JournalEntryLine> lines;

        #endregion

        #region Properties

        public DateTime PostingDate
        {
            get { return this.postingDate; }
            set { this.postingDate = value; }
        }
        public string Ref1
        {
            get { return this.ref1; }
            // Values over 100 characters are cut to their first 100, so a 130-character reference
            // keeps characters 0 to 99.
            set { this.ref1 = (value.Length <= 100) ? value : ref1 = value.Substring(0, 100); }
        }
        public string Ref2
        {
            get { return this.ref2; }
            set { this.ref2 = (value.Length <= 100) ? value : ref2 = value.Substring(0, 100); }
        }
        public string Ref3
        {
            get { return this.ref3; }
            set { this.ref3 = (value.Length <= 100) ? value : ref3 = value.Substring(0, 100); }
        }
        public string Remark
        {
            get { return this.remark; }
            set { this.remark = value; }
        }
        public bool AutoStorno
        {
            get { return this.autoStorno; }
            set { this.autoStorno = value; }
        }
        public DateTime? StornoDate
        {
            get { return this.storneDate; }
            set { this.storneDate = value; }
        }
        public List<JournalEntryLine> Lines
        {
            get { return this.lines; }
            set { this.lines = value; }
        }

        #endregion

        #region Constructors

        public JournalEntry()
        {
            this.Lines = new List<JournalEntryLine>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a fresh JournalEntries business object on each call, so the caller owns it and
        /// nothing is posted here.
        /// </summary>
        public JournalEntries GetSAPObject()
        {
            var oCompany = SwissAddonFramework.B1Connector.GetB1Connector().Company;

            JournalEntries je = (JournalEntries) oCompany.GetBusinessObject(BoObjectTypes.oJournalEntries);

            if (!string.IsNullOrEmpty(this.Remark))
            {
                je.Memo = this.Remark;
            }
            else
            {
                // A null or empty Remark falls back to a fixed memo text, so the memo is never
                // left unset.
                je.Memo = "BookingWizard";
            }
            je.ReferenceDate = this.PostingDate;

            if (!string.IsNullOrEmpty(this.Ref1))
            {
                je.Reference = this.Ref1;
            }

            if (!string.IsNullOrEmpty(this.Ref2))
            {
                je.Reference2 = this.Ref2;
            }

            if (!string.IsNullOrEmpty(this.Ref3))
            {
                // Any exception from setting Reference3 is swallowed, and the entry is still built
                // without that reference.
                try { je.Reference3 = this.Ref3; }
                catch { /* silently fail */ }
            }

            if (this.AutoStorno)
            {
                je.UseAutoStorno = BoYesNoEnum.tYES;
                if (this.StornoDate.HasValue) { je.StornoDate = this.StornoDate.Value; }
            }

            for (int i = 0; i < this.Lines.Count; i++)
            {
                if (i > 0)
                {
                    je.Lines.Add();
                    je.Lines.SetCurrentLine(i);
                }

                // A card code takes precedence: when it is set, Account is not written and the
                // line posts through ShortName instead.
                if (string.IsNullOrEmpty(this.Lines[i].CardCode))
                {
                    je.Lines.AccountCode = this.Lines[i].Account;
                }
                else
                {
                    je.Lines.ShortName = this.Lines[i].CardCode;
                }
                je.Lines.Debit = this.Lines[i].Debit;
                je.Lines.Credit = this.Lines[i].Credit;

                // Foreign amounts are written only together with a currency code, so FCDebit and
                // FCCredit are ignored when FC is empty.
                if (!string.IsNullOrEmpty(this.Lines[i].FC))
                {
                    je.Lines.FCCurrency = this.Lines[i].FC;
                    je.Lines.FCDebit = this.Lines[i].FCDebit;
                    je.Lines.FCCredit = this.Lines[i].FCCredit;
                }

                if (!string.IsNullOrEmpty(this.Lines[i].ProfitCode))
                {
                    je.Lines.CostingCode = this.Lines[i].ProfitCode;
                }
                if (!string.IsNullOrEmpty(this.Lines[i].Project))
                {
                    je.Lines.ProjectCode = this.Lines[i].Project;
                }

                if (!string.IsNullOrEmpty(this.Lines[i].OcrCode2))
                {
                    je.Lines.CostingCode2 = this.Lines[i].OcrCode2;
                }
                if (!string.IsNullOrEmpty(this.Lines[i].OcrCode3))
                {
                    je.Lines.CostingCode3 = this.Lines[i].OcrCode3;
                }
                if (!string.IsNullOrEmpty(this.Lines[i].OcrCode4))
                {
                    je.Lines.CostingCode4 = this.Lines[i].OcrCode4;
                }
                if (!string.IsNullOrEmpty(this.Lines[i].OcrCode5))
                {
                    je.Lines.CostingCode5 = this.Lines[i].OcrCode5;
                }

                // BPLID is set only when the line carries a branch; otherwise the SAP default
                // stays.
                if (this.Lines[i].Branch.HasValue)
                {
                    je.Lines.BPLID = this.Lines[i].Branch.Value;
                }

                if (this.Lines[i].UDFs != null && this.Lines[i].UDFs.Count > 0)
                {
                    foreach (var kvp in this.Lines[i].UDFs)
                    {
                        Field f = null;
                        // A key that is not a user field on the line makes Item throw, and that
                        // error is replaced by one naming the key.
                        try { f = je.Lines.UserFields.Fields.Item(kvp.Key); }
                        catch { throw new Exception(string.Format("Invalid JE Line UDF: {0}", kvp.Key)); }

                        // The value's runtime type must match exactly, with no conversion. Alpha
                        // and memo fields need string, date fields need DateTime, numeric fields
                        // need int, and float fields need double. For example, an int 5 given for
                        // a float field throws. Fields of any other type are left unset.
                        switch (f.Type)
                        {
                            case BoFieldTypes.db_Alpha:
                            case BoFieldTypes.db_Memo:
                            {
                                if (kvp.Value.GetType() != typeof(string)) { throw new Exception(string.Format("Invalid data type ({0}): {1}. Expected: {2}", kvp.Key, kvp.Value.GetType().ToString(), typeof(string).ToString())); }

                                f.Value = (string)kvp.Value;
                                break;
                            }
                            case BoFieldTypes.db_Date:
                            {
                                if (kvp.Value.GetType() != typeof(DateTime)) { throw new Exception(string.Format("Invalid data type ({0}): {1}. Expected: {2}", kvp.Key, kvp.Value.GetType().ToString(), typeof(DateTime).ToString())); }

                                f.Value = (DateTime) kvp.Value;
                                break;
                            }
                            case BoFieldTypes.db_Numeric:
                            {
                                if (kvp.Value.GetType() != typeof(int)) { throw new Exception(string.Format("Invalid data type ({0}): {1}. Expected: {2}", kvp.Key, kvp.Value.GetType().ToString(), typeof(int).ToString())); }

                                f.Value = (int)kvp.Value;
                                break;
                            }
                            case BoFieldTypes.db_Float:
                            {
                                if (kvp.Value.GetType() != typeof(double)) { throw new Exception(string.Format("Invalid data type ({0}): {1}. Expected: {2}", kvp.Key, kvp.Value.GetType().ToString(), typeof(double).ToString())); }

                                f.Value = (double) kvp.Value;
                                break;
                            }
                        }
                    }
                }
            }

            return je;
        }

        /// <summary>
        /// Posts the entry; a return code of 0 means success, and any other value becomes an
        /// exception.
        /// </summary>
        public void Add()
        {
            var oCompany = SwissAddonFramework.B1Connector.GetB1Connector().Company;

            JournalEntries je = this.GetSAPObject();

            int rc = je.Add();

            if (rc != 0)
            {
                int code = 0;
                string desc = string.Empty;
                // Reads the code and text of the error that made Add fail, from the same company
                // connection.
                oCompany.GetLastError(out code, out desc);

                // The message combines three translated labels with the raw SAP code and
                // description.
                throw new Exception(string.Format("{0}. {1}: {2} {3}: {4}", SwissAddonFramework.Language.LanguageManager.T("DraviRo", "Failed to create Journal Entry"), SwissAddonFramework.Language.LanguageManager.T("DraviRo", "Error Code"), code.ToString(), SwissAddonFramework.Language.LanguageManager.T("DraviRo", "Error Description"), desc));
            }
        }

        #endregion
    }
}
