/*
 * Serves client listings for the signed-in personal account, loading clients through the port and
 * mapping them to ClientDetailModel. RequirePerson makes a service account fail with
 * ForbiddenAccessException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.Client.Port.Out;
using static QuariLio.UseCase.Client.IClientListingUseCase;

namespace QuariLio.UseCase.Client.Service
{
    public class ClientListingService : IClientListingUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IClientLoadPort _loadPort;

        public ClientListingService(IApplicationContext context, IClientLoadPort loadPort)
        {
            _context = context;
            _loadPort = loadPort;
        }

        public async Task<ClientDetailModel> GetByIdAsync(Guid id)
        {
            // The caller is checked before the lookup, so an anonymous call throws even for an
            // unknown id.
            var accountId = _context.RequirePerson().AccountId;
            var client = await _loadPort.GetByIdAsync(id);
            if (client == null)
                return null;
            // A client of another account is refused with ForbiddenAccessException, while an
            // unknown id gives null.
            if (client.AccountId != accountId)
                throw new ForbiddenAccessException();

            return ClientDetailModel.FromDomain(client);
        }

        /// <summary>
        /// The account id comes from the caller, never from a parameter.
        /// </summary>
        public async Task<IEnumerable<ClientDetailModel>> GetForCurrentUserAsync()
            => (await _loadPort.GetByAccountIdAsync(_context.RequirePerson().AccountId))
                .Select(ClientDetailModel.FromDomain).ToList();
    }
}
