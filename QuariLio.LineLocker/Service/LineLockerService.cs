/*
 * Implements ILineLocker on top of the port: it locks the workplace's line, awaits the action and
 * unlocks in a finally block, so an exception from the action still releases the line.
 */
using System;
using System.Threading.Tasks;
using QuariLio.LineLocker.Port;

namespace QuariLio.LineLocker.Service
{
    public class LineLockerService : ILineLocker
    {
        private readonly ILineLockerPort _port;

        public LineLockerService(ILineLockerPort port)
        {
            _port = port;
        }

        public async Task<T> RunLockedAsync<T>(Guid workplaceId, Func<Task<T>> action)
        {
            // The lock is taken before the try, so if Lock itself throws, Unlock is not called.
            _port.Lock(workplaceId);
            try
            {
                return await action();
            }
            finally
            {
                _port.Unlock(workplaceId);
            }
        }
    }
}
