/*
 * Contract for a handler that is told no licence is available.
 */
namespace privoRa.Loader.Licencing
{
    public interface ISupportsNoLicence
    {
        void NoLicenceAvailable();
    }
}
