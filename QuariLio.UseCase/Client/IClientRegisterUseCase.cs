using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Client
{
    public interface IClientRegisterUseCase
    {
        /// <summary>
        /// Creates a user account for the client (a client already known by its birth number gets
        /// it, one with an account is refused) and mails the link that confirms the e-mail and
        /// carries the one-time password for setting the password.
        /// </summary>
        Task<RegisterClientResult> RegisterClientAsync(RegisterClientCommand command);

        /// <summary>
        /// Adds another client to the caller's account.
        /// </summary>
        Task<AddClientIdentityResult> AddClientIdentityAsync(AddClientIdentityCommand command);

        public class RegisterClientCommand
        {
            [Required, EmailAddress] public string Email { get; set; }
            [Required] public string FirstName { get; set; }
            [Required] public string LastName { get; set; }
            [Required] public string BirthNumber { get; set; }
            public string Phone { get; set; }

            /// <summary>
            /// Path of the front end's confirmation page; the API puts FRONTEND_URL before it.
            /// </summary>
            public string ConfirmUrl { get; set; }

            /// <summary>
            /// Where the front end goes once the password is set.
            /// </summary>
            public string ReturnUrl { get; set; }
        }

        public class RegisterClientResult
        {
            public Guid Id { get; set; }
        }

        public class AddClientIdentityCommand
        {
            [Required] public string FirstName { get; set; }
            [Required] public string LastName { get; set; }
            [Required] public string BirthNumber { get; set; }
        }

        public class AddClientIdentityResult
        {
            public Guid Id { get; set; }
        }
    }
}
