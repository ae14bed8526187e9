/*
 * Contract for a UDO that can be created and checked for existence.
 */
namespace JalteTix.Data.UDO
{
    internal interface IUDO
    {
        void Create();
        bool Exists();
    }
}
