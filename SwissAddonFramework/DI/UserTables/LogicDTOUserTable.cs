namespace SwissAddonFramework.DI.UserTables
{
    /// <summary>A logic object stored as a row of the user table of its data DTO T (Code, Name, deleted flag).</summary>
    public abstract class LogicDTOUserTable<T> : LogicDTO<T> where T : DTOUserTable, new()
    {
        public override string Code
        {
            get { return DataDTO.Code; }
            set { DataDTO.Code = value; }
        }

        public string Name
        {
            get { return DataDTO.Name; }
            set { DataDTO.Name = value; }
        }

        public override bool Deleted
        {
            get { return DataDTO.Deleted; }
            set { DataDTO.Deleted = value; }
        }

        /// <summary>Marks the row deleted and saves it.</summary>
        public virtual void Delete()
        {
            Deleted = true;
            Save();
        }
    }
}
