/*
 * Static forwarding helpers: each passes a T, constrained to ICachable, straight to that object's
 * own cache callback, so a caller can trigger the callback through the type. A null argument
 * throws on the call.
 */
using UnityEngine;


namespace TelleVan
{
    /// <summary>
    /// Utility class to simplify the code you write in ICachables by centralizing the arguably-redundant invocations these require.
    /// </summary>
    public class CachableTraits<T> where T : ICachable
    {
        /// <summary>
        /// Call this to emit the identically-named callback.
        /// </summary>
        public static void OnReleaseToCache( T o )
        {
            o.OnReleaseToCache();
        }

        /// <summary>
        /// Call this to emit the identically-named callback.
        /// </summary>
        public static void OnRestoreFromCache( T o )
        {
            o.OnRestoreFromCache();
        }
    }
}
