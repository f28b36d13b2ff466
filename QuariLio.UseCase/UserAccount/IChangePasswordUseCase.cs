using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount
{
    public interface IChangePasswordUseCase
    {
        /// <summary>
        /// Changes the caller's password; the old one must match where the account has one.
        /// </summary>
        Task ChangePasswordAsync(ChangePasswordCommand command);

        public class ChangePasswordCommand
        {
            public string OldPassword { get; set; }
            [Required] public string NewPassword { get; set; }
        }
    }
}
