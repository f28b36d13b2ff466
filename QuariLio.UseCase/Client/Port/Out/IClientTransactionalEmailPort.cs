/*
 * Sends the registration e-mail with its confirmation link to the client.
 */
using System.Threading.Tasks;

namespace QuariLio.UseCase.Client.Port.Out
{
    public interface IClientTransactionalEmailPort
    {
        Task SendClientRegistered(string email, string redirectUrl);
    }
}
