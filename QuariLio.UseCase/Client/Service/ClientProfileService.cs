/*
 * Renames a client of the signed-in person's account: it loads the client, checks ownership,
 * copies the two names and saves through the update port.
 */
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.Client.Port.Out;
using static QuariLio.UseCase.Client.IClientProfileUpdateUseCase;

namespace QuariLio.UseCase.Client.Service
{
    public class ClientProfileService : IClientProfileUpdateUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IClientLoadPort _loadPort;
        private readonly IClientSavePort _savePort;

        public ClientProfileService(IApplicationContext context, IClientLoadPort loadPort, IClientSavePort savePort)
        {
            _context = context;
            _loadPort = loadPort;
            _savePort = savePort;
        }

        public async Task UpdateProfileAsync(UpdateProfileCommand command)
        {
            var accountId = _context.RequirePerson().AccountId;
            var client = await _loadPort.GetByIdAsync(command.ClientId);
            // A missing client and one owned by another account both throw
            // ForbiddenAccessException, so the two cases look the same to the caller.
            if (client == null || client.AccountId != accountId)
                throw new ForbiddenAccessException();

            // Only the names change. The birth number and the account link stay as loaded.
            client.FirstName = command.FirstName;
            client.LastName = command.LastName;
            await _savePort.UpdateAsync(client);
        }
    }
}
