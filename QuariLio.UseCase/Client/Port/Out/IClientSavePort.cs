/*
 * Write access to clients. CreateAsync stores a new client, and AssignAccountAsync saves an
 * existing client newly linked to an account.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Client.Port.Out
{
    public interface IClientSavePort
    {
        Task<Domain.Client> CreateAsync(Domain.Client client);
        Task<IEnumerable<Domain.Client>> CreateBulkAsync(IEnumerable<Domain.Client> clients);
        Task<Domain.Client> AssignAccountAsync(Domain.Client client);
        Task<Domain.Client> UpdateAsync(Domain.Client client);
    }
}
