/*
 * What an object kept by the TelleVan caches is told: OnReleaseToCache when it is parked in a cache,
 * OnRestoreFromCache when it is taken out again for reuse.
 */
namespace TelleVan
{
    public interface ICachable
    {
        void OnReleaseToCache();
        void OnRestoreFromCache();
    }
}
