using System.Threading.Tasks;
using QuariLio.Domain;

namespace QuariLio.UseCase.Authentication.Port
{
    public interface IRefreshTokenPort
    {
        /// <summary>
        /// The account holding this token, its inactive tokens cleared; null when none holds it.
        /// </summary>
        Task<Account> GetAccountByRefreshToken(string refreshToken);
        Task CreateToken(RefreshToken token);
        Task ReplaceToken(RefreshToken oldToken, RefreshToken newToken);
    }
}
