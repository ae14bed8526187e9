/*
 * Collects values per parameter name while row functions walk the rows of a form, and answers
 * aggregate questions about them. One lazily created shared instance holds a map from lower-cased
 * name to the ordered list of values added under it. AddValue fills placeholders in each value
 * from the given row before storing it. The Get methods and Concatenate read a list back as a
 * count, minimum, maximum, sum, first, last or joined text, and Reset empties the map between
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JalteTix.Logic.EasyFunction;
using SAPbouiCOM;


namespace JalteTix.Logic.RowFunction
{
    class RowFunctionData
    {
        /// <summary>
        /// Created on first access to Instance and shared by every caller after that.
        /// </summary>
        private static RowFunctionData instance;
        /// <summary>
        /// Keys are stored lower-cased, so "Qty" and "qty" share one list; values keep their
        /// insertion order, and duplicates are kept.
        /// </summary>
        private Dictionary<String, List<String>> parameters = new Dictionary<String, List<String>>();
        /// <summary>
        /// Row passed to the most recent AddValue call; Reset does not clear it.
        /// </summary>
        private int currentLineNum;

        private RowFunctionData()
        { }

        public static RowFunctionData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RowFunctionData();
                }
                return instance;
            }
        }

        public void Reset()
        {
            // Clears the collected values only; currentLineNum keeps the last row.
            parameters.Clear();
        }

        public void AddValue(CustomizeEvent pVal, int row, String key, String value)
        {
            key = key.ToLower();
            StringBuilder newValue = new StringBuilder(value);
            // Placeholders are filled from the row passed in, not from the event's own row.
            ResolvePlaceHolders(newValue, row, pVal);
            if (!parameters.ContainsKey(key))
            {
                parameters.Add(key, new List<String>());
            }
            parameters[key].Add(newValue.ToString());
            this.currentLineNum = row;
        }

        public String GetCurrentLineNum()
        {
            return this.currentLineNum.ToString();
        }

        public String GetCount(String key)
        {
            key = key.ToLower();
            String result = "0";
            if (parameters.ContainsKey(key))
            {
                result = parameters[key].Count.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Values that do not parse as invariant decimals are skipped: "5", "x" and "-2" give "-2".
        /// A missing key gives an empty string.
        /// </summary>
        public String GetMin(String key)
        {
            key = key.ToLower();
            String result = "";
            if (parameters.ContainsKey(key))
            {
                decimal r = decimal.MaxValue;
                foreach (String val in parameters[key])
                {
                    Decimal v = decimal.Zero;
                    if (TryParseDecimal(val, out v))
                    {
                        r = (v < r ? v : r);
                    }
                }
                result = r.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        public String GetMax(String key)
        {
            key = key.ToLower();
            String result = "";
            if (parameters.ContainsKey(key))
            {
                decimal r = decimal.MinValue;
                foreach (String val in parameters[key])
                {
                    Decimal v = decimal.Zero;
                    if (TryParseDecimal(val, out v))
                    {
                        r = (v > r ? v : r);
                    }
                }
                result = r.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Unparsable values are skipped, so "2", "x" and "3.5" sum to "5.5". A missing key gives
        /// an empty string, whereas GetCount gives "0".
        /// </summary>
        public String GetSum(String key)
        {
            key = key.ToLower();
            String result = String.Empty;
            if (parameters.ContainsKey(key))
            {
                decimal r = decimal.Zero;
                foreach (String val in parameters[key])
                {
                    Decimal v = decimal.Zero;
                    if (TryParseDecimal(val, out v))
                    {
                        r += v;
                    }
                }
                result = r.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        public String GetFirst(String key)
        {
            key = key.ToLower();
            String result = string.Empty;
            if (parameters.ContainsKey(key) && parameters[key].Count > 0)
            {
                result = parameters[key][0];
            }
            return result;
        }

        public String GetLast(String key)
        {
            key = key.ToLower();
            String result = string.Empty;
            if (parameters.ContainsKey(key) && parameters[key].Count > 0)
            {
                result = parameters[key][parameters[key].Count - 1];
            }
            return result;
        }

        /// <summary>
        /// Joins the values in insertion order with no separator; a missing key gives an empty
        /// string.
        /// </summary>
        public String Concatenate(String key)
        {
            key = key.ToLower();
            StringBuilder sb = new StringBuilder();
            if (parameters.ContainsKey(key))
            {
                foreach (String val in parameters[key])
                {
                    sb.Append(val);
                }
            }
            return sb.ToString();
        }

        private void ResolvePlaceHolders(StringBuilder input, int row, CustomizeEvent pVal)
        {
            List<String> placeHolders = PlaceHolderParser.GetPlaceHolders(input.ToString());
            foreach (String placeHolder in placeHolders)
            {
                String val = FormDataHelper.GetFormData(pVal.Form, row, placeHolder);

                // Unlike the query placeholders in RowFunctionAction, ".number]" values are
                // inserted as read, with no parsing and no quote doubling; only an empty value
                // becomes "0".
                if (placeHolder.ToLower().EndsWith(".number]"))
                {
                    if (!string.IsNullOrEmpty(val))
                    {
                        input.Replace(placeHolder, val);
                    }
                    else
                    {
                        input.Replace(placeHolder, "0");
                    }
                }
                else
                {
                    input.Replace(placeHolder, val);
                }
            }
        }

        /// <summary>
        /// Accepts a sign, thousands separators and a dot as the decimal point, whatever the user's
        /// culture.
        /// </summary>
        private Boolean TryParseDecimal(String value, out Decimal result)
        {
            return Decimal.TryParse(value,
                                    NumberStyles.Number,
                                    CultureInfo.InvariantCulture,
                                    out result);
        }
    }
}
