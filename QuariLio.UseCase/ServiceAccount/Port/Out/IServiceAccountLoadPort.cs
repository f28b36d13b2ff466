/*
 * Reads service accounts by id, user name, credentials or workplace.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.ServiceAccount.Port.Out
{
    public interface IServiceAccountLoadPort
    {
        Task<Domain.ServiceAccount> GetByIdAsync(Guid id);
        Task<Domain.ServiceAccount> GetByUserNameAsync(string userName);
        /// <summary>
        /// ServiceAccountService passes the SHA-256 hash of the typed password as the second
        /// argument.
        /// </summary>
        Task<Domain.ServiceAccount> GetAccountInfoAsync(string userName, string password);
        Task<Domain.ServiceAccount> GetByUserNameAndPinAsync(string userName, string pin);
        Task<IEnumerable<Domain.ServiceAccount>> GetByWorkplaceIdAsync(Guid workplaceId);
    }
}
