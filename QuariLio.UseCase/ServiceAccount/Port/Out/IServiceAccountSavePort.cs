/*
 * Stores service accounts; CreateAsync returns the saved account, whose Id and Pin the service
 * reports back.
 */
using System.Threading.Tasks;

namespace QuariLio.UseCase.ServiceAccount.Port.Out
{
    public interface IServiceAccountSavePort
    {
        Task<Domain.ServiceAccount> CreateAsync(Domain.ServiceAccount serviceAccount);
        Task ResetPinAsync(Domain.ServiceAccount account);
    }
}
