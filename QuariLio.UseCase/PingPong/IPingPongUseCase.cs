using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.PingPong
{
    /// <summary>
    /// The workplace's desktop app reports that it runs (ping); the workplace's devices ask when it
    /// last did (pong).
    /// </summary>
    public interface IPingPongUseCase
    {
        Task PingAsync();
        Task<PongResult> PongAsync();

        public class PongResult
        {
            public DateTime? TerminalLastSeenAt { get; set; }
        }
    }
}
