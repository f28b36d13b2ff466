using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount.Port.Out
{
    public interface IUserAccountLoadPort
    {
        Task<Domain.UserAccount> GetByIdAsync(Guid id);
        Task<Domain.UserAccount> GetByUserNameAsync(string userName);

        /// <summary>
        /// The account whose one-time password this is; the password is used up by the call.
        /// </summary>
        Task<Domain.UserAccount> GetByOneTimePassword(string userName, string oneTimePassword);

        /// <summary>
        /// The account with this reset token while the token is valid, else null.
        /// </summary>
        Task<Domain.UserAccount> GetPasswordResetRequestAsync(string userName, Guid token);
    }
}
