using System;
using System.Threading.Tasks;

namespace QuariLio.LineLocker
{
    /// <summary>
    /// Serialises the changes of one workplace's line.
    /// </summary>
    public interface ILineLocker
    {
        /// <summary>
        /// Runs the action while the workplace's line is locked and unlocks it afterwards, also on failure.
        /// </summary>
        Task<T> RunLockedAsync<T>(Guid workplaceId, Func<Task<T>> action);
    }
}
