/*
 * Declares the single Create operation that schema setup types expose.
 */
namespace JalteTix.Data.Schema
{
    internal interface ISchema
    {
        void Create();
    }
}
