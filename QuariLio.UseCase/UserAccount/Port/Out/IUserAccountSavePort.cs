/*
 * Writes user accounts, password-reset requests and e-mail confirmations.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount.Port.Out
{
    public interface IUserAccountSavePort
    {
        Task<Domain.UserAccount> CreateAsync(Domain.UserAccount userAccount);
        /// <summary>
        /// tokenValidity is a UTC instant 24 hours after the request.
        /// </summary>
        Task SetPasswordResetRequestAsync(Guid id, Guid token, DateTime tokenValidity);
        Task UpdateAsync(Guid id, Domain.UserAccount updated);
        Task ConfirmEmailAsync(string email, string token);
    }
}
