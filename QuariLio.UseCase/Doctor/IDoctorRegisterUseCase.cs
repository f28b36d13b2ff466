/*
 * Use case for signing a doctor up with a new account, and for adding another doctor identity to
 * the caller's existing account.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Doctor
{
    public interface IDoctorRegisterUseCase
    {
        /// <summary>
        /// Creates a user account and its doctor; DuplicateUserNameException for a taken user name.
        /// </summary>
        Task<RegisterDoctorResult> RegisterDoctorAsync(RegisterDoctorCommand command);

        /// <summary>
        /// Adds another doctor to the caller's account.
        /// </summary>
        Task<AddDoctorIdentityResult> AddDoctorIdentityAsync(AddDoctorIdentityCommand command);

        /// <summary>
        /// Data for a new account: UserName must be a valid e-mail address and is required, as are
        /// the password and both names. Phone is optional.
        /// </summary>
        public class RegisterDoctorCommand
        {
            [Required, EmailAddress] public string UserName { get; set; }
            [Required] public string Password { get; set; }
            [Required] public string FirstName { get; set; }
            [Required] public string LastName { get; set; }
            public string Phone { get; set; }
        }

        /// <summary>
        /// Id of the record created by the registration.
        /// </summary>
        public class RegisterDoctorResult
        {
            public Guid Id { get; set; }
        }

        /// <summary>
        /// Only the names are given, because the account comes from the signed-in caller.
        /// </summary>
        public class AddDoctorIdentityCommand
        {
            [Required] public string FirstName { get; set; }
            [Required] public string LastName { get; set; }
        }

        /// <summary>
        /// Id of the record created for the added identity.
        /// </summary>
        public class AddDoctorIdentityResult
        {
            public Guid Id { get; set; }
        }
    }
}
