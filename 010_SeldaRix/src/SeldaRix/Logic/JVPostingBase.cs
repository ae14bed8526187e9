/*
 * Builds and posts SAP Business One journal vouchers from lists of JournalVoucherRow. Subclasses
 * hand the base a row list in the constructor and later call the protected Post with all rows or a
 * subset. Post fills one voucher: the header dates come from the first row, and each row becomes
 * one line. Each line gets an account or short name, dimensions, memo, amounts and tax group. Once
 * the voucher is added, the new object key is written back into each posted row's jvReference.
 */
using SAPbobsCOM;
using SwissAddonFramework;
using SwissAddonFramework.Utils;
using System.Collections.Generic;

namespace SeldaRix.Logic
{
    abstract class JVPostingBase
    {
        #region Properties

        /// <summary>
        /// Text copied to the voucher header's Reference; the getter never returns null and returns
        /// at most the first 100 characters, so a 130-character value is posted as its first 100.
        /// </summary>
        public string Reference
        {
            get
            {
                if (string.IsNullOrEmpty(reference)) return string.Empty;
                else if (reference.Length > 100) return reference.Substring(0, 100);
                else return reference;
            }
            set
            {
                reference = value;
            }
        }

        /// <summary>
        /// Rows given to the constructor; subclasses decide whether they go to Post all at once or
        /// in groups.
        /// </summary>
        protected List<JournalVoucherRow> JVRows { get; set; }

        #endregion



        #region Fields

        string reference = string.Empty;

        #endregion

        public JVPostingBase(List<JournalVoucherRow> jvRows)
        {
            JVRows = jvRows;
        }

        /// <summary>
        /// Posts jvList as one voucher and throws on failure, in which case no jvReference is set;
        /// an empty list still calls Add on a voucher with no filled lines.
        /// </summary>
        protected void Post(List<JournalVoucherRow> jvList)
        {
            Company company = B1Connector.GetB1Connector().Company;
            JournalVouchers jv = (JournalVouchers)company.GetBusinessObject(BoObjectTypes.oJournalVouchers);
            // Automatic VAT is switched on for every localization except "BR".
            if (Utils.Localization != "BR")
            {
                jv.JournalEntries.AutoVAT = BoYesNoEnum.tYES;
            }
            jv.JournalEntries.Reference = Reference;

            int x = 0;
            foreach (JournalVoucherRow journalVoucherRow in jvList)
            {

                JournalVoucherRow jvr = journalVoucherRow;

                // Only the first row supplies the header ReferenceDate and DueDate, so the later
                // rows' dates affect only their own lines.
                if (x == 0)
                {
                    jv.JournalEntries.ReferenceDate = jvr.date;
                    jv.JournalEntries.DueDate = jvr.dueDate;
                }
                // Selects line x to fill; the Lines.Add call at the end of each pass appends the
                // line the next row will use.
                jv.JournalEntries.Lines.SetCurrentLine(x);
                // Counts chart-of-accounts entries with this code, to tell whether the row's
                // account is a G/L account.
                string sqlQuery = "SELECT COUNT([AcctCode]) FROM OACT WITH(NOLOCK) WHERE [AcctCode] = '{0}'";
                string hanaQuery = Hana.ConvertSqlQuery2HanaQuery(sqlQuery);

                // Single quotes are doubled to keep the value inside the SQL literal, so O'Neil
                // becomes O''Neil; a null account is searched as an empty string.
                string sql = string.Format(hanaQuery, (jvr.account ?? string.Empty).Replace("'", "''"));

                if ((int)B1Connector.GetB1Connector().ExecuteScalar(sql) > 0)
                {
                    // A matching OACT code goes to AccountCode; any other value is passed as
                    // ShortName instead.
                    jv.JournalEntries.Lines.AccountCode = jvr.account;
                }
                else
                {
                    jv.JournalEntries.Lines.ShortName = jvr.account;
                }
                // Only per-row posting stamps each line with its own date, since a per-header
                // voucher already holds a single date for all its lines.
                if (this is JVPostingPerRow) jv.JournalEntries.Lines.ReferenceDate1 = jvr.date;
                jv.JournalEntries.Lines.CostingCode = jvr.profitCenter;
                jv.JournalEntries.Lines.CostingCode2 = jvr.dimension2;
                jv.JournalEntries.Lines.CostingCode3 = jvr.dimension3;
                jv.JournalEntries.Lines.CostingCode4 = jvr.dimension4;
                jv.JournalEntries.Lines.CostingCode5 = jvr.dimension5;
                jv.JournalEntries.Lines.ProjectCode = jvr.project;
                // LineMemo is limited to the first 50 characters of the row text.
                if (jvr.text.Length > 50) jv.JournalEntries.Lines.LineMemo = jvr.text.Substring(0, 50);
                else jv.JournalEntries.Lines.LineMemo = jvr.text;

                // Foreign-currency rows post NetValueFC in the row's currency as FCDebit or
                // FCCredit; the tax group is set only when the amount is not marked as net.
                if (jvr.IsForeignCurrency)
                {
                    if (jvr.JVType == JournalVoucherRow.JVTYPE.DEBIT)
                    {
                        if (!jvr.IsNetAmount)
                        {
                            jv.JournalEntries.Lines.FCCurrency = jvr.currency;
                            jv.JournalEntries.Lines.FCDebit = System.Convert.ToDouble(jvr.NetValueFC);
                            jv.JournalEntries.Lines.TaxGroup = jvr.vatCode;
                        }
                        else
                        {
                            jv.JournalEntries.Lines.FCCurrency = jvr.currency;
                            jv.JournalEntries.Lines.FCDebit = System.Convert.ToDouble(jvr.NetValueFC);
                        }
                    }
                    else
                    {
                        if (!jvr.IsNetAmount)
                        {
                            jv.JournalEntries.Lines.FCCurrency = jvr.currency;
                            jv.JournalEntries.Lines.FCCredit = System.Convert.ToDouble(jvr.NetValueFC);
                            jv.JournalEntries.Lines.TaxGroup = jvr.vatCode;
                        }
                        else
                        {
                            jv.JournalEntries.Lines.FCCurrency = jvr.currency;
                            jv.JournalEntries.Lines.FCCredit = System.Convert.ToDouble(jvr.NetValueFC);
                        }

                    }
                }
                else
                {
                    // Local-currency rows post amountDebit or amountCredit; with a VAT code, the
                    // same amount is also set as GrossValue together with the tax group.
                    if (jvr.JVType == JournalVoucherRow.JVTYPE.DEBIT)
                    {
                        if (!string.IsNullOrEmpty(jvr.vatCode))
                        {
                            jv.JournalEntries.Lines.Debit = System.Convert.ToDouble(jvr.amountDebit);
                            jv.JournalEntries.Lines.TaxGroup = jvr.vatCode;
                            jv.JournalEntries.Lines.GrossValue = System.Convert.ToDouble(jvr.amountDebit);
                        }
                        else
                        {
                            jv.JournalEntries.Lines.Debit = System.Convert.ToDouble(jvr.amountDebit);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(jvr.vatCode))
                        {
                            jv.JournalEntries.Lines.Credit = System.Convert.ToDouble(jvr.amountCredit);
                            jv.JournalEntries.Lines.TaxGroup = jvr.vatCode;
                            jv.JournalEntries.Lines.GrossValue = System.Convert.ToDouble(jvr.amountCredit);
                        }
                        else
                        {
                            jv.JournalEntries.Lines.Credit = System.Convert.ToDouble(jvr.amountCredit);
                        }
                    }
                }
                jv.JournalEntries.Lines.Reference1 = jvr.ref1;
                jv.JournalEntries.Lines.Reference2 = jvr.ref2;
                jv.JournalEntries.Lines.AdditionalReference = jvr.ref3;
                jv.JournalEntries.Lines.Add();
                x++;
            }
            // A non-zero result means the add failed; the exception text is "code - description"
            // from the company's last error.
            var b = jv.Add();
            if (b != 0)
            {
                var e = company.GetLastErrorDescription();
                throw new System.Exception($"{b.ToString()} - {e}");
            }

            // The key of the voucher just added is copied to jvReference on each row of the posted
            // list.
            var retval = company.GetNewObjectKey();
            foreach (JournalVoucherRow row in jvList)
            {
                JournalVoucherRow jvr = row;
                jvr.jvReference = retval;
            }
        }
    }
}
