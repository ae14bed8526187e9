using System;

namespace SwissAddonFramework.DI.UserTables
{
    /// <summary>
    /// A row of a user table ("@" + the class's Tablename): Code, Name, the deleted flag
    /// (U_DeletedF) and every [ToPersist] property as the field U_ + property name.
    /// </summary>
    public abstract class DTOUserTable : IDTO
    {
        public enum FieldTypes
        {
            db_Alpha,
            db_Memo,
            db_Numeric,
            db_Float,
            db_Date
        }

        public enum SubTypes
        {
            st_None,
            st_Address,
            st_Phone,
            st_Time,
            st_Rate,
            st_Sum,
            st_Price,
            st_Quantity,
            st_Percentage,
            st_Measurement,
            st_Link,
            st_Image
        }

        protected string code;
        protected string name;
        protected bool deleted;

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Stored as U_DeletedF 'Y' / 'N'.</summary>
        public bool Deleted
        {
            get { return deleted; }
            set { deleted = value; }
        }

        public virtual IDAO DAO
        {
            get { return new DAOUserTable(this); }
        }

        /// <summary>The table's name in the database ("@" + Tablename).</summary>
        public virtual string DBIdent
        {
            get { return "@" + DAOUserTable.TableNameOf(GetType()); }
            set { throw new NotSupportedException("The table of a DTO is set by its Tablename attribute"); }
        }

        public virtual void Save()
        {
            new DAOUserTable(this).Save();
        }

        /// <summary>Reads the row with this Code.</summary>
        public virtual void Load()
        {
            new DAOUserTable(this).Load();
        }
    }
}
