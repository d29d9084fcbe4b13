/*
 * Keeps a process-wide in-memory cache behind one lock, which the token classes use for OpenID
 * configuration and downloaded public keys. Entries expire after an absolute 30 minutes unless a
 * caller passes its own lifetime. ClearCache throws away the whole cache, so every caller loses
 * every entry at once.
 */
using Microsoft.Extensions.Caching.Memory;

namespace Fenleria.Shared.Tokens;

internal static class Caching
{
    private static MemoryCache memoryCache = new(new MemoryCacheOptions());
    private static readonly MemoryCacheEntryOptions memoryCacheOptions = new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(30));
    private static readonly object memoryCacheLock = new object();

    /// <summary>
    /// Returns default(T) on a miss, and also when the lookup throws, so callers cannot tell a
    /// failure from a miss. The lock stops a read from reaching an instance that ClearCache is
    /// disposing.
    /// </summary>
    internal static T? GetItemFromCache<T>(string key)
    {
        T? result = default;
        try
        {
            lock (memoryCacheLock)
            {
                memoryCache.TryGetValue(key, out result);
            }
        }
        catch
        {
            // ignore
        }
        return result;
    }

    internal static void AddItemToCache(string key, object cacheObj)
    {
        lock (memoryCacheLock)
        {
            memoryCache.Set(key, cacheObj, memoryCacheOptions);
        }
    }

    internal static void AddItemToCache(string key, object cacheObj, TimeSpan cacheTime)
    {
        lock (memoryCacheLock)
        {
            memoryCache.Set(key, cacheObj, new MemoryCacheEntryOptions().SetAbsoluteExpiration(cacheTime));
        }
    }

    /// <summary>
    /// The dispose and the replacement happen inside the same lock, so no reader or writer can see
    /// the disposed instance.
    /// </summary>
    internal static void ClearCache()
    {
        lock (memoryCacheLock)
        {
            memoryCache.Dispose();
            memoryCache = new(new MemoryCacheOptions());
        }
    }
}
