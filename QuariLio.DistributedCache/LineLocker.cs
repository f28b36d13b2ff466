using System;
using System.Threading;

using Microsoft.Extensions.Caching.Distributed;

using QuariLio.LineLocker.Port;

namespace QuariLio.DistributedCache
{
    /// <summary>
    /// Per-workplace lock kept in the shared distributed cache, so callers in other processes see
    /// the same entries; a lock entry expires one minute after it is set.
    /// </summary>
    public class LineLocker : ILineLockerPort
    {
        private const string CacheKey = "LineLocker";
        private readonly IDistributedCache _cache;

        /// <summary>
        /// Each workplace gets its own entry, so locks on different workplaces never block each
        /// other.
        /// </summary>
        private string Key(Guid workplaceId)
        {
            return $"{CacheKey}_{workplaceId}";
        }

        public LineLocker(IDistributedCache cache)
        {
            _cache = cache;
        }

        public void Lock(Guid workplaceId)
        {
            // Polls every 100 ms with no timeout, blocking the thread until the entry is removed
            // or expires.
            while (IsLocked(workplaceId))
            {
                // wait until no longer locked
                Thread.Sleep(100);
            }

            // set the lock time
            _cache.Set(Key(workplaceId), BitConverter.GetBytes(DateTime.UtcNow.Ticks),
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(1), // failsafe in case that something bad occurs and unlock does not occur. (system crash before unlock called, etc.)
                });
        }

        public void Unlock(Guid workplaceId)
        {
            // remove the lock time
            // EG: null represents not locked
            _cache.Remove(Key(workplaceId));
        }

        public bool IsLocked(Guid workplaceId)
        {
            // A missing or expired entry returns null, meaning not locked.
            var value = _cache.Get(Key(workplaceId));

            // if not null then locked
            return value != null;
        }
    }
}
