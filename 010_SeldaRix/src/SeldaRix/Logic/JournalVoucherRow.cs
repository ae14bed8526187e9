/*
 * Holds one journal voucher row, checks it against the company database and works out its amounts.
 * Validate runs a chain of COUNT queries through ExecuteCount, gathers every failure into notes
 * and flips isValid, which raises PropertyChanged so a bound grid can redraw the row. The amount
 * properties derive from JVType, IsForeignCurrency and IsNetAmount: local currency comes from
 * OADM, the exchange rate from ORTT and the VAT rate from VTG1. Results are fetched on each read,
 * except the exchange rate, which is cached in currencyRate.
 */
using SAPbobsCOM;
using System;
using System.Text;
using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using System.ComponentModel;
using System.Data.SqlClient;
using SwissAddonFramework.Utils;

namespace SeldaRix.Logic
{
    class JournalVoucherRow : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, so a row that has never been validated counts as valid.
        /// </summary>
        private bool _isValid = true;
        private string _notes = String.Empty;
        
        #region Events

        /// <summary>
        /// Raised only through OnPropertyChanged, which the isValid setter calls.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Helper

        /// <summary>
        /// Reported by JVType; a row never carries both directions at once.
        /// </summary>
        public enum JVTYPE
        {
            DEBIT, CREDIT
        }

        #endregion

        #region Properties

        public int row { get; set; }

        public DateTime date { get; set; }

        public DateTime dueDate { get; set; }

        public string account { get; set; }
      
        /// <summary>
        /// Only one of amountDebit and amountCredit is expected to be nonzero; Validate rejects a
        /// row where both are zero.
        /// </summary>
        public decimal amountDebit { get; set; }
      
        public decimal amountCredit { get; set; }
      
        public string currency { get; set; }
      
        public string text { get; set; }
      
        /// <summary>
        /// An empty vatCode means the amounts are already net; a filled one means they are gross
        /// and include tax at this group's rate.
        /// </summary>
        public string vatCode { get; set; }
      
        public string profitCenter { get; set; }

        public string dimension2 { get; set; }

        public string dimension3 { get; set; }

        public string dimension4 { get; set; }

        public string dimension5 { get; set; }

        public string project { get; set; }

        /// <summary>
        /// Tab-separated; OpenJournalVoucher uses only the text before the first tab.
        /// </summary>
        public string jvReference { get; set; }

        /// <summary>
        /// Overwritten by Validate with one message per line, or with an empty string when the row
        /// passes.
        /// </summary>
        public string notes { get; set; }

        public string ref1 { get; set; }
      
        public string ref2 { get; set; }
      
        public string ref3 { get; set; }

        public bool isValid
        {
            get
            {
                return _isValid;
            }
          
            set
            {
                _isValid = value;
                OnPropertyChanged("isValid");
            }
        }

        /// <summary>
        /// Runs the OADM query on every read. A null currency compares as unequal, so it counts as
        /// foreign; Validate rejects an empty currency before it reaches this check.
        /// </summary>
        public bool IsForeignCurrency
        {
            get
            {
                return currency != LocalCurrency;
            }
        }

        public bool IsNetAmount
        {
            get { return String.IsNullOrEmpty(vatCode); }
        }

        /// <summary>
        /// Credit wins whenever amountCredit is nonzero, so a row with debit 50 and credit 20 is
        /// treated as CREDIT and its amount is 20.
        /// </summary>
        public JVTYPE JVType
        {
            get { return amountCredit != 0 ? JVTYPE.CREDIT : JVTYPE.DEBIT; }
        }
       
        /// <summary>
        /// Throws for local-currency rows. For a gross row the tax is removed from the foreign
        /// amount: 107.7 at a rate of 7.7 gives 107.7 / 1.077 = 100.
        /// </summary>
        public decimal NetValueFC
        {
            get
            {
                if (!IsForeignCurrency)
                    throw new Exception("is not a FC");

                if (IsNetAmount)
                {
                    decimal amount = JVType == JVTYPE.CREDIT ? amountCredit : amountDebit;
                    return amount;
                }
                else
                {
                    decimal gross = GrossValueFC;
                    decimal taxRate = GetTaxRate(vatCode, date);
                    decimal net = gross / (1 + (taxRate / 100));
                    return net;
                }
            }
        }

        private string LocalCurrency
        {
            get
            {
                string q = "SELECT MainCurncy FROM OADM WITH(NOLOCK)";
                string res = (string)B1Connector.GetB1Connector().ExecuteScalar(q);
                return res;
            }
        }

        /// <summary>
        /// Cache for CurrencyRate; null or zero means it has not been loaded yet.
        /// </summary>
        private decimal? currencyRate;

        private decimal CurrencyRate
        {
            get
            {
                try
                {
                    // A stored zero is treated like no value, so a zero rate is queried again on
                    // the next read. Once a nonzero rate is stored it is reused on later reads.
                    if (!currencyRate.HasValue || (currencyRate.HasValue && currencyRate == 0))
                    {
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = Hana.ConvertSqlQuery2HanaQuery("SELECT [Rate] FROM ORTT WITH(NOLOCK) WHERE [Currency] = @currency AND [RateDate] = @date ");
                        cmd.Parameters.AddWithValue("@currency", this.currency);
                        cmd.Parameters.AddWithValue("@date", this.date);
                        // The cast expects the scalar to be a decimal. Any failure here, including
                        // a missing rate, is caught below and rethrown with a translated message
                        // and the original as inner exception.
                        currencyRate = (decimal)B1Connector.GetB1Connector().ExecuteScalar(cmd);
                    }

                    return currencyRate.Value;
                }
                catch (Exception ex) { throw new Exception(Utils.Translate("An error occurred retrieving the exchange rate."), ex); }
            }
        }

        /// <summary>
        /// Divides the foreign amount by the cached rate, so 200 at a rate of 2 gives 100 in local
        /// currency; local rows pass through unchanged.
        /// </summary>
        private decimal GrossValueLC
        {
            get
            {
                decimal amount = JVType == JVTYPE.CREDIT ? amountCredit : amountDebit;

                if (IsForeignCurrency)
                {
                    return amount / CurrencyRate;
                }
                else
                {
                    return amount;
                }
            }
        }

        /// <summary>
        /// Same net-from-gross step as NetValueFC, applied to the local-currency amount.
        /// </summary>
        private decimal NetValueLC
        {
            get
            {
                if (IsNetAmount)
                {
                    return GrossValueLC;
                }
                else
                {
                    decimal gross = GrossValueLC;
                    decimal taxRate = GetTaxRate(vatCode, date);
                    decimal net = gross / (1 + (taxRate / 100));
                    return net;
                }
            }
        }

        /// <summary>
        /// Throws for local rows and for net rows, so it is only reached from NetValueFC when the
        /// row is both foreign and gross.
        /// </summary>
        private decimal GrossValueFC
        {
            get
            {
                decimal amount = JVType == JVTYPE.CREDIT ? amountCredit : amountDebit;

                if (!IsForeignCurrency)
                    throw new Exception("is not a FC");


                if (IsNetAmount)
                    throw new Exception("the amount is net");

                return amount;
            }
        }

        #endregion

        #region Validate

        /// <summary>
        /// Returns true only when no message was collected. Every check runs, apart from the
        /// chained ones, so a single call reports all problems at once. It needs a live database
        /// connection, because most checks query it.
        /// </summary>
        public bool Validate()
        {
            StringBuilder sb = new StringBuilder();

            // DateTime.MinValue is the default of an unset date; the exchange-rate check below is
            // skipped in that case.
            if (this.date == DateTime.MinValue) sb.AppendLine(Utils.Translate("Invalid date"));

            
            // Account Validation
            if (String.IsNullOrEmpty(account)) sb.AppendLine(Utils.Translate("Empty debit or credit account"));
            else if (!IsValidAccount()) sb.AppendLine(String.Format("{0}: {1}", Utils.Translate("Invalid account/BP code"), this.account));
            else if (!IsAccountPostable()) sb.AppendLine(String.Format("{0} [OACT.Postable]: {1}", Utils.Translate("Account is not postable"), this.account));
            else if (!IsAccountActive()) sb.AppendLine(string.Format("{0}: {1}", Utils.Translate("Account/BP Code is not active"), this.account));

            // amounts
            if (amountDebit == 0 && amountCredit == 0) sb.AppendLine(Utils.Translate("Both debit amount and credit amount are zero"));

            // Currency Validation
            if (String.IsNullOrEmpty(currency)) sb.AppendLine(Utils.Translate("Currency not specified"));
            else if (!IsValidCurrency()) sb.AppendLine(String.Format("{0} [OCRN.CurrCode]: {1}", Utils.Translate("Currency code not defined in the system"), this.currency));
            else if (date != DateTime.MinValue && IsForeignCurrency)
            {
                // Only checked for foreign currencies with a set date, because the rate is looked
                // up by currency and posting day.
                if (!IsExchangeRateDefined()) sb.AppendLine(String.Format("{0}: {1}", Utils.Translate("Exchange rate is not defined for currency"), this.currency));
            }

            // VatCode Validation
            if (!String.IsNullOrEmpty(vatCode))
            {
                if (!IsValidVatCode()) sb.AppendLine(String.Format("{0} [OVTG.Code]: {1}", Utils.Translate("VatCode is not defined in the system"), this.vatCode));
            }

            // Profit Center Validation
            if (!String.IsNullOrEmpty(profitCenter))
            {
                if (!IsValidProfitCenter()) sb.AppendLine(String.Format("{0} [OOCR.OcrCode]: {1}", Utils.Translate("Profit center is not defined in the system"), this.profitCenter));
            }

            // Dimension2 Validation
            if (!String.IsNullOrEmpty(dimension2))
            {
                if (!IsValidDimension2()) sb.AppendLine(String.Format("{0} [OOCR.PrcCode]: {1}", Utils.Translate("Dimension2 is not defined in the system"), this.dimension2));
            }

            // Dimension3 Validation
            if (!String.IsNullOrEmpty(dimension3))
            {
                if (!IsValidDimension3()) sb.AppendLine(String.Format("{0} [OOCR.PrcCode]: {1}", Utils.Translate("Dimension3 is not defined in the system"), this.dimension3));
            }

            // Dimension4 Validation
            if (!String.IsNullOrEmpty(dimension4))
            {
                if (!IsValidDimension4()) sb.AppendLine(String.Format("{0} [OOCR.PrcCode]: {1}", Utils.Translate("Dimension4 is not defined in the system"), this.dimension4));
            }
            
            // Dimension5 Validation
            if (!String.IsNullOrEmpty(dimension5))
            {
                if (!IsValidDimension5()) sb.AppendLine(String.Format("{0} [OOCR.PrcCode]: {1}", Utils.Translate("Dimension5 is not defined in the system"), this.dimension5));
            }


            // Project code
            if (!String.IsNullOrEmpty(project))
            {
                if (!IsValidProjectCode()) sb.AppendLine(String.Format("{0} [OPRJ.PrjCode]: {1}", Utils.Translate("Project Code is not defined in the system"), this.project));
            }
            
            // Lenght Validation
            if (!String.IsNullOrEmpty(text) && text.Length > 50) sb.AppendLine("Text is too long (max 50 characters)");
            // Like the text limit above, these length messages are not passed through
            // Utils.Translate.
            if (!String.IsNullOrEmpty(ref1) && ref1.Length > 100) sb.AppendLine("Ref1 is too long (max 100 characters)");
            if (!String.IsNullOrEmpty(ref2) && ref2.Length > 100) sb.AppendLine("Ref2 is too long (max 100 characters)");
            if (!String.IsNullOrEmpty(ref3) && ref3.Length > 27) sb.AppendLine("Ref3 is too long (max 27 characters)");

            // Written before isValid changes, so a handler reacting to the isValid event already
            // sees the new messages.
            this.notes = sb.ToString();

            if (notes.Length > 0)
            {
                // Any message marks the row invalid; a clean run marks it valid again.
                this.isValid = false; // trigger datagrid redraw
            }
            else if (!this.isValid)
            {
                // Only set when it was false, so a row that stays valid raises no event.
                this.isValid = true; // trigger datagrid redraw
            }

            // Same result as testing notes, since notes was just set from this builder.
            return sb.Length == 0;
        }

        #endregion

        #region Methods

        public void OpenJournalVoucher()
        {
            // Rows without a reference do nothing.
            if (String.IsNullOrEmpty(this.jvReference))
                return;

            string[] splitted = this.jvReference.Split('\t');
            string docNum = splitted[0];

            // Opens the form registered under key "28" with the first tab-separated segment as its
            // key.
            Form.OpenFormByKey("28", docNum);
        }

        #endregion

        #region Private

        #region Validation Support

        /// <summary>
        /// A code is accepted when it is either a G/L account in OACT or a business partner in
        /// OCRD.
        /// </summary>
        private bool IsValidAccount()
        {
            string q = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT([AcctCode]) FROM OACT WITH(NOLOCK) WHERE [AcctCode] = @code");

            string qBP = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT([CardCode]) FROM OCRD WITH(NOLOCK) WHERE [CardCode] = @code");
            

            bool isValid = ExecuteCount(q, "@code", account) > 0 || ExecuteCount(qBP, "@code", account) > 0;
            return isValid;
        }

        /// <summary>
        /// Business partner codes always pass; only G/L accounts must have Postable set to 'Y', and
        /// a null Postable counts as not postable.
        /// </summary>
        private bool IsAccountPostable()
        {
            string q = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT([AcctCode]) FROM OACT WITH(NOLOCK) WHERE [AcctCode] = @code AND ISNULL([Postable],'') = 'Y'");

            string qBP = Hana.ConvertSqlQuery2HanaQuery("SELECT COUNT([CardCode]) FROM OCRD WITH(NOLOCK) WHERE [CardCode] = @code");

            bool isValid = ExecuteCount(q, "@code", account) > 0 || ExecuteCount(qBP, "@code", this.account) > 0;
            return isValid;
        }

        /// <summary>
        /// SQL binds AND tighter than OR, so this accepts ValidFor = 'Y', or ValidFor = 'N'
        /// together with FrozenFor = 'N'. Either the account table or the partner table may match.
        /// </summary>
        private bool IsAccountActive()
        {
            string accq = @"
                SELECT COUNT(AcctCode) 
                FROM OACT WITH(NOLOCK) 
                WHERE AcctCode = @code
                AND (ValidFor = 'Y' or ValidFor = 'N' and FrozenFor ='N')";
            string bpq = @"
                SELECT COUNT(CardCode) 
                FROM OCRD WITH(NOLOCK) 
                WHERE CardCode = @code
                AND (ValidFor = 'Y' or ValidFor = 'N' and FrozenFor ='N')";
            bool isValid = ExecuteCount(accq, "@code", account) > 0 || ExecuteCount(bpq, "@code", account) > 0;
            return isValid;
        }

        private bool IsExchangeRateDefined()
        {
            // The date is written into the SQL text as yyyyMMdd, while the currency goes in as a
            // parameter. Unlike the account queries, this text is not passed through
            // Hana.ConvertSqlQuery2HanaQuery.
            string q = String.Format("SELECT COUNT(Rate) FROM ORTT WITH(NOLOCK) WHERE RateDate = '{0}' AND Currency = @currency", this.date.ToString("yyyyMMdd"));
            bool isValid = ExecuteCount(q, "@currency", this.currency) > 0;
            return isValid;
        }

        private bool IsValidCurrency()
        {
            string q = "SELECT COUNT(CurrCode) FROM OCRN WITH(NOLOCK) WHERE CurrCode = @currency";
            bool isValid = ExecuteCount(q, "@currency", this.currency) > 0;
            return isValid;
        }

        private bool IsValidVatCode()
        {
            string q = "SELECT COUNT(Code) FROM OVTG WITH(NOLOCK) WHERE Code = @code";
            bool isValid = ExecuteCount(q, "@code", this.vatCode) > 0;
            return isValid;
        }

        private bool IsValidProfitCenter()
        {
            string q = "SELECT COUNT(OcrCode) FROM OOCR WITH(NOLOCK) WHERE OcrCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.profitCenter) > 0;
            return isValid;
        }

        private bool IsValidDimension2()
        {
            // Dimensions 2 to 5 also require Active = 'Y', which the profit-center check does not.
            string q = "SELECT COUNT(OcrCode) FROM OOCR WITH(NOLOCK) WHERE DimCode = 2 AND Active = 'Y' AND OcrCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.dimension2) > 0;
            return isValid;
        }

        private bool IsValidDimension3()
        {
            string q = "SELECT COUNT(OcrCode) FROM OOCR WITH(NOLOCK) WHERE DimCode = 3 AND Active = 'Y' AND OcrCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.dimension3) > 0;
            return isValid;
        }

        private bool IsValidDimension4()
        {
            string q = "SELECT COUNT(OcrCode) FROM OOCR WITH(NOLOCK) WHERE DimCode = 4 AND Active = 'Y' AND OcrCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.dimension4) > 0;
            return isValid;
        }

        private bool IsValidDimension5()
        {
            string q = "SELECT COUNT(OcrCode) FROM OOCR WITH(NOLOCK) WHERE DimCode = 5 AND Active = 'Y' AND OcrCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.dimension5) > 0;
            return isValid;
        }

        private bool IsValidProjectCode()
        {
            string q = "SELECT COUNT(PrjCode) FROM OPRJ WHERE PrjCode = @code";
            bool isValid = ExecuteCount(q, "@code", this.project) > 0;
            return isValid;
        }

        /// <summary>
        /// Shared by every validation query. A null value is sent as DBNull, so that row simply
        /// matches nothing. The scalar is cast to int, which fits the COUNT result.
        /// </summary>
        private static int ExecuteCount(string query, string parameterName, string value)
        {
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue(parameterName, (object)value ?? DBNull.Value);
                return (int)B1Connector.GetB1Connector().ExecuteScalar(cmd);
            }
        }

        /// <summary>
        /// Picks the rate of the latest VTG1 entry that takes effect on or before the posting date.
        /// With entries 40 and 10 days before and 5 days after the posting date, the diffs are -40,
        /// -10 and +5. The +5 is filtered out, and -10 sorts first under DESC, so its rate is
        /// returned.
        /// </summary>
        private decimal GetTaxRate(string taxGroup, DateTime postingDate)
        {
            decimal res = 0.0M;

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.CommandText = @"SELECT TOP 1 Rate, DATEDIFF(dd,@prm, EffecDate) AS [Date_Diff]  
                                FROM VTG1 WITH(NOLOCK)
                                WHERE Code = @prm2 AND DATEDIFF(dd,@prm, EffecDate) <=0
                                ORDER BY Date_Diff DESC";
                cmd.Parameters.AddWithValue("@prm", postingDate);
                cmd.Parameters.AddWithValue("@prm2", taxGroup);
                // Only the first column, Rate, is read; Date_Diff exists just for the filter and
                // the ordering.
                res = Convert.ToDecimal(B1Connector.GetB1Connector().ExecuteScalar(cmd));
            }

            return res;
        }
        #endregion

        private void OnPropertyChanged(string name)
        {
            // The null check skips the call when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

    }
}
