/*
 * Stores an account's new password; callers pass its SHA-256 hash.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount.Port.Out
{
    public interface IUserAccountChangePasswordPort
    {
        Task ChangePasswordAsync(Guid id, string password);
    }
}
