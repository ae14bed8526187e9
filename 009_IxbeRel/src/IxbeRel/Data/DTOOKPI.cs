using System;
using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace IxbeRel.Data
{
    /// <summary>
    /// DTO for user table "COR_OKPI".
    /// </summary>
    [Tablename("COR_OKPI")]
    class DTOOKPI : DTOUserTable
    {
        /// <summary>
        /// Persisted as a float field of size 11 but held as a string, so only numeric text fits.
        /// </summary>
        private string kpiEntry;
        /// <summary>
        /// Doc Entry
        /// </summary>
        [FieldType(FieldTypes.db_Float)]
        [Size(11)]
        [ToPersist]
        public string KPIEntry
        {
            get { return kpiEntry; }
            set { kpiEntry = value; }
        }

        /// <summary>
        /// Linked to the table TALLANIX_Categories, so the value should be a code from that table, at
        /// most 10 characters long.
        /// </summary>
        private string category;
        /// <summary>
        /// Category
        /// </summary>
        [LinkedTable("TALLANIX_Categories")]
        [Size(10)]
        [ToPersist]
        public string Category
        {
            get { return category; }
            set { category = value; }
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
        /// LinkedObj, LinkedField and LinkedFieldValue are each limited to 100 characters.
        /// </summary>
        private string linkedObj;
        /// <summary>
        /// Linked Object
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string LinkedObj
        {
            get { return linkedObj; }
            set { linkedObj = value; }
        }

        private string linkedField;
        /// <summary>
        /// Linked Field
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string LinkedField
        {
            get { return linkedField; }
            set { linkedField = value; }
        }

        private string linkedFieldValue;
        /// <summary>
        /// Linked Field Value
        /// </summary>
        [Size(100)]
        [ToPersist]
        public string LinkedFieldValue
        {
            get { return linkedFieldValue; }
            set { linkedFieldValue = value; }
        }
    }
}
