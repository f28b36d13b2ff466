/*
 * Lock, release and query the lock of one workplace's line, by workplace id.
 */
using System;

namespace QuariLio.LineLocker.Port
{
    public interface ILineLockerPort
    {
        void Lock(Guid workplaceId);
        void Unlock(Guid workplaceId);
        bool IsLocked(Guid workplaceId);
    }
}
