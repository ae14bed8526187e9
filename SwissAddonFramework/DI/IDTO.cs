namespace SwissAddonFramework.DI
{
    /// <summary>A row object of a table; its DAO reads and writes the table.</summary>
    public interface IDTO
    {
        IDAO DAO { get; }
        void Save();
        void Load();
    }
}
