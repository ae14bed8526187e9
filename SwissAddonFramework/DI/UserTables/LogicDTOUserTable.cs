namespace SwissAddonFramework.DI.UserTables
{
    /// <summary>A logic object stored as a row of the user table of its data DTO T (Code, Name, deleted flag).</summary>
    public abstract class LogicDTOUserTable<T> : LogicDTO<T> where T : DTOUserTable, new()
    {
        public override string Code
        {
            get { return DataObject.Code; }
            set { DataObject.Code = value; }
        }

        public string Name
        {
            get { return DataObject.Name; }
            set { DataObject.Name = value; }
        }

        public override bool Deleted
        {
            get { return DataObject.Deleted; }
            set { DataObject.Deleted = value; }
        }

        /// <summary>Marks the row deleted and saves it.</summary>
        public virtual void Delete()
        {
            Deleted = true;
            Save();
        }
    }
}
