using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount
{
    public interface IResetPasswordUseCase
    {
        /// <summary>
        /// Mails the account a link with a reset token; an unknown user name is passed over silently.
        /// </summary>
        Task RequestResetPassword(ResetPasswordRequestCommand command);

        /// <summary>
        /// Sets the password while the reset token is valid.
        /// </summary>
        Task ResetPassword(ResetPasswordCommand command);

        public class ResetPasswordRequestCommand
        {
            [Required] public string UserName { get; set; }

            /// <summary>
            /// Path of the front end's reset page, appended to FRONTEND_URL.
            /// </summary>
            public string ReturnUrl { get; set; }
        }

        public class ResetPasswordCommand
        {
            [Required] public string UserName { get; set; }
            public Guid Token { get; set; }
            [Required] public string Password { get; set; }
        }
    }
}
