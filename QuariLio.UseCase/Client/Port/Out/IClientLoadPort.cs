/*
 * Read access to stored clients: all of them, one by id, one by birth number, or those linked to
 * an account.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Common;

namespace QuariLio.UseCase.Client.Port.Out
{
    public interface IClientLoadPort
    {
        Task<IEnumerable<Domain.Client>> GetAllAsync();
        Task<Domain.Client> GetByIdAsync(Guid id);
        Task<Domain.Client> GetByBirthNumberAsync(BirthNumber birthNumber);
        Task<IEnumerable<Domain.Client>> GetByAccountIdAsync(Guid accountId);
    }
}
