namespace SwissAddonFramework.DI.SystemTables
{
    /// <summary>
    /// User fields on one of the client's own tables (the class's Tablename, e.g. "OACT"): every
    /// [ToPersist] property is the field U_ + property name. DBIdent is the key of the row.
    /// </summary>
    public abstract class DTOSystemTable : IDTO
    {
        public virtual IDAO DAO
        {
            get { return new DAOSystemItem(this); }
        }

        public abstract string DBIdent { get; set; }

        public abstract void Load();

        public abstract void Save();
    }
}
