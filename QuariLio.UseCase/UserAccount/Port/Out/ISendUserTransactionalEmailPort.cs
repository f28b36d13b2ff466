/*
 * Sends the reset-password mail; returnUrl already begins with the FRONTEND_URL setting.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount.Port.Out
{
    public interface ISendUserTransactionalEmailPort
    {
        Task SendResetPasswordRequest(string userName, Guid token, string returnUrl);
    }
}
