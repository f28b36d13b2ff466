using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.WorkplaceClient
{
    public interface IWorkplaceClientWebUseCase
    {
        /// <summary>
        /// The client's record on the workplace; a client new to it joins it with the client's names.
        /// </summary>
        Task<Domain.WorkplaceClient> GetOrJoinAsync(Guid workplaceId, Domain.Client client);
    }
}
