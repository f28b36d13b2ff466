/*
 * Reads and edits the signed-in user's own account, and confirms an e-mail address with a token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.UserAccount
{
    public interface IUserAccountUseCase
    {
        Task<AccountInfoModel> GetAccountInfo();
        Task UpdateAccountAsync(UpdateAccountCommand command);
        Task ConfirmEmailAsync(ConfirmEmailCommand command);

        public class AccountInfoModel
        {
            public Guid Id { get; set; }
            public string UserName { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Phone { get; set; }
            /// <summary>
            /// UserAccountService leaves DoctorIds and ClientIds null when the account's lists are
            /// null, so clients must allow for null.
            /// </summary>
            public IEnumerable<Guid> DoctorIds { get; set; }
            public IEnumerable<Guid> ClientIds { get; set; }
        }

        /// <summary>
        /// UserAccountService copies all three fields over the stored ones, so a null field clears
        /// that value.
        /// </summary>
        public class UpdateAccountCommand
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Phone { get; set; }
        }

        public class ConfirmEmailCommand
        {
            [Required] public string Email { get; set; }
            [Required] public string Token { get; set; }
        }
    }
}
