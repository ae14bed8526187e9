/*
 * Describes two added fields, COR_Country and COR_ValidF, on the system table OBOX through
 * attributes giving description, size and field type, and hands data access to a DAOSystemItem
 * built around this instance.
 */
using System;
using SwissAddonFramework.DI.SystemTables;
using SwissAddonFramework.DI;
using FieldTypes = SwissAddonFramework.DI.UserTables.DTOUserTable.FieldTypes;

namespace IxbeRel.Data
{
    /// <summary>
    /// DTO for the System Table "OBOX".
    /// </summary>
    [Tablename("OBOX")]
    class DTOSystemTaxExtension : DTOSystemTable
    {
        /// <summary>
        /// Country
        /// </summary>
        [Description("Country")]
        [ToPersist]
        [Size(2)]
        [FieldType(FieldTypes.db_Alpha)]
        public string COR_Country
        {
            // Reads give an empty string and writes are discarded, so the property holds no value
            // and only its attributes carry information; COR_ValidF below behaves the same way.
            get { return ""; }
            set {  }
        }

        /// <summary>
        /// Valid From
        /// </summary>
        [Description("ValidFrom")]
        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        public string COR_ValidF
        {
            get { return ""; }
            set {  }
        }

        public override IDAO DAO
        {
            // A new DAOSystemItem wrapping this instance is created on each read, so two reads of
            // DAO yield distinct objects.
            get { return new DAOSystemItem(this); }
        }

        public override string DBIdent
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override void Load()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Save()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
