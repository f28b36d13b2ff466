using System.Threading.Tasks;

namespace QuariLio.UseCase.WorkplaceClient.Port
{
    public interface IWorkplaceClientSavePort
    {
        Task<Domain.WorkplaceClient> CreateAsync(Domain.WorkplaceClient client);

        /// <summary>
        /// Creates or updates the client's record on the workplace; true when it was created.
        /// </summary>
        Task<(Domain.WorkplaceClient, bool)> UpsertAsync(Domain.WorkplaceClient client);
    }
}
