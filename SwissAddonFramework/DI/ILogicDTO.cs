namespace SwissAddonFramework.DI
{
    /// <summary>A logic object stored through a data DTO (see LogicDTO).</summary>
    public interface ILogicDTO
    {
        string Code { get; set; }
        bool Deleted { get; set; }
        void Save();
        void Load();
    }
}
