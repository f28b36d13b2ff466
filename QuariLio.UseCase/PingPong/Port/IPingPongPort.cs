/*
 * Keeps, per workplace, when its desktop app last pinged; PingPongService writes and reads it.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.PingPong.Port
{
    public interface IPingPongPort
    {
        Task UpdateTerminalStatusAsync(Guid workplaceId);
        Task<DateTime?> GetTerminalStatusAsync(Guid workplaceId);
    }
}
