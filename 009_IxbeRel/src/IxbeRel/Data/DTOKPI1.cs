/*
 * Maps the user table COR_KPI1 to nine string properties: an entry key and a line number, a
 * description, one value slot each for numbers, text and dates, a unit, and a validity range.
 * Every property is a plain accessor over a private field, so the class does no conversion or
 * checking of its own; the attributes only declare field type and size.
 */
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// DTO for user table "COR_KPI1".
    /// </summary>
    [Tablename("COR_KPI1")]
    class DTOKPI1 : DTOUserTable
    {
        /// <summary>
        /// KPIEntry and LineNum are declared as float columns of size 11 but kept as strings, so
        /// numeric keys travel through this class as text.
        /// </summary>
        private string kpiEntry;
        /// <summary>
        /// Doc Entry
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Float)]
        [Size(11)]
        public string KPIEntry
        {
            get { return kpiEntry; }
            set { kpiEntry = value; }
        }

        private string lineNum;
        /// <summary>
        /// Line Number
        /// </summary>
        [FieldType(FieldTypes.db_Float)]
        [Size(11)]
        [ToPersist]
        public string LineNum
        {
            get { return lineNum; }
            set { lineNum = value; }
        }

        private string description;
        /// <summary>
        /// Description
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// ValueNumeric, ValueAlphaNumeric and ValueDate sit side by side; nothing in this class
        /// requires that only one of them is filled.
        /// </summary>
        private string valueNumeric;
        /// <summary>
        /// Value Numeric
        /// </summary>
        [FieldType(FieldTypes.db_Float)]
        [Size(11)]
        [ToPersist]
        public string ValueNumeric
        {
            get { return valueNumeric; }
            set { valueNumeric = value; }
        }

        private string valueAlphaNumeric;
        /// <summary>
        /// Value Alpha Numeric
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string ValueAlphaNumeric
        {
            get { return valueAlphaNumeric; }
            set { valueAlphaNumeric = value; }
        }

        private string valueDate;
        /// <summary>
        /// Value Date
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        public string ValueDate
        {
            get { return valueDate; }
            set { valueDate = value; }
        }

        private string unit;
        /// <summary>
        /// Unit
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// ValidFrom and ValidTo are date columns held as strings; no code here checks that
        /// ValidFrom is not later than ValidTo.
        /// </summary>
        private string validFrom;
        /// <summary>
        /// Valid From
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        public string ValidFrom
        {
            get { return validFrom; }
            set { validFrom = value; }
        }

        private string validTo;
        /// <summary>
        /// Valid To
        /// </summary>
        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        public string ValidTo
        {
            get { return validTo; }
            set { validTo = value; }
        }
    }
}
