/*
 * Records and reports when a workplace's desktop app was last seen, keyed by a workplace id that
 * comes from the caller rather than from arguments.
 */
using System;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.PingPong.Port;

namespace QuariLio.UseCase.PingPong.Service
{
    public class PingPongService : IPingPongUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IPingPongPort _pingPongPort;

        public PingPongService(IApplicationContext context, IPingPongPort pingPongPort)
        {
            _context = context;
            _pingPongPort = pingPongPort;
        }

        public async Task PingAsync()
        {
            // Only a computer account may ping; any other caller gets ForbiddenAccessException
            // before anything is stored.
            var caller = _context.RequireCaller();
            if (!caller.IsComputer())
                throw new ForbiddenAccessException();

            await _pingPongPort.UpdateTerminalStatusAsync(caller.GetWorkplaceId().Value);
        }

        public async Task<IPingPongUseCase.PongResult> PongAsync()
        {
            // Any current user with a workplace may ask; no current user, or one without a
            // workplace, ends in UnauthorizedAccessException.
            var workplaceId = _context.CurrentUser?.GetWorkplaceId() ?? throw new UnauthorizedAccessException();

            return new IPingPongUseCase.PongResult
            {
                TerminalLastSeenAt = await _pingPongPort.GetTerminalStatusAsync(workplaceId)
            };
        }
    }
}
