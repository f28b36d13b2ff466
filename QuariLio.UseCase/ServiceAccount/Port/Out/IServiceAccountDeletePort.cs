/*
 * Removes a service account by id; ServiceAccountService checks doctor rights before calling it.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.ServiceAccount.Port.Out
{
    public interface IServiceAccountDeletePort
    {
        Task DeleteAsync(Guid id);
    }
}
