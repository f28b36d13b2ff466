/*
 * Handles password reset, password change and self-service account editing. A reset takes two
 * calls: RequestResetPassword stores a random token with a 24-hour expiry and mails it, and
 * ResetPassword accepts the token while the load port still finds it. The other methods act on the
 * caller's own account through CurrentAccountAsync. Each password written here is hashed with
 * SHA-256 first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.Security;
using QuariLio.UseCase.UserAccount.Port.Out;
using static QuariLio.UseCase.UserAccount.IChangePasswordUseCase;
using static QuariLio.UseCase.UserAccount.IResetPasswordUseCase;
using static QuariLio.UseCase.UserAccount.IUserAccountUseCase;

namespace QuariLio.UseCase.UserAccount.Service
{
    public class UserAccountService : IResetPasswordUseCase, IChangePasswordUseCase, IUserAccountUseCase
    {
        /// <summary>
        /// Lifetime of a reset token; it is added to UtcNow when the request is stored.
        /// </summary>
        private static readonly TimeSpan ResetValidity = TimeSpan.FromHours(24);

        private readonly IApplicationContext _context;
        private readonly IConfiguration _configuration;
        private readonly IUserAccountLoadPort _loadPort;
        private readonly IUserAccountSavePort _savePort;
        private readonly IUserAccountChangePasswordPort _changePasswordPort;
        private readonly ISendUserTransactionalEmailPort _emailPort;

        public UserAccountService(IApplicationContext context, IConfiguration configuration,
            IUserAccountLoadPort loadPort, IUserAccountSavePort savePort,
            IUserAccountChangePasswordPort changePasswordPort, ISendUserTransactionalEmailPort emailPort)
        {
            _context = context;
            _configuration = configuration;
            _loadPort = loadPort;
            _savePort = savePort;
            _changePasswordPort = changePasswordPort;
            _emailPort = emailPort;
        }

        public async Task RequestResetPassword(ResetPasswordRequestCommand command)
        {
            var account = await _loadPort.GetByUserNameAsync(command.UserName);
            if (account == null)
                return;

            // The token is saved before the mail goes out, so the link already works when it
            // arrives.
            var token = Guid.NewGuid();
            await _savePort.SetPasswordResetRequestAsync(account.Id, token, DateTime.UtcNow.Add(ResetValidity));
            // The link is FRONTEND_URL, a slash, then ReturnUrl without its leading slashes:
            // "/reset" gives FRONTEND_URL/reset, and a null ReturnUrl leaves only the trailing
            // slash.
            await _emailPort.SendResetPasswordRequest(account.UserName, token,
                _configuration["FRONTEND_URL"] + "/" + command.ReturnUrl?.TrimStart('/'));
        }

        public async Task ResetPassword(ResetPasswordCommand command)
        {
            // The port returns null for a wrong or expired token, which ends here with
            // InvalidOperationException before any password is written.
            var account = await _loadPort.GetPasswordResetRequestAsync(command.UserName, command.Token)
                          ?? throw new InvalidOperationException("Odkaz pro změnu hesla není platný.");

            await _changePasswordPort.ChangePasswordAsync(account.Id, SecurityHelper.ComputeSHA256(command.Password));
        }

        public async Task ChangePasswordAsync(ChangePasswordCommand command)
        {
            var account = await CurrentAccountAsync();
            // Without a stored password the check is skipped; otherwise a null OldPassword is
            // hashed as an empty string before the comparison.
            if (account.Password != null && account.Password != SecurityHelper.ComputeSHA256(command.OldPassword ?? ""))
                throw new InvalidOperationException("Původní heslo není správné.");

            await _changePasswordPort.ChangePasswordAsync(account.Id, SecurityHelper.ComputeSHA256(command.NewPassword));
        }

        public async Task<AccountInfoModel> GetAccountInfo()
        {
            var account = await CurrentAccountAsync();
            // ToList copies the id lists, and each list stays null when the account has none.
            return new AccountInfoModel
            {
                Id = account.Id,
                UserName = account.UserName,
                FirstName = account.FirstName,
                LastName = account.LastName,
                Phone = account.Phone,
                DoctorIds = account.DoctorIds?.ToList(),
                ClientIds = account.ClientIds?.ToList()
            };
        }

        public async Task UpdateAccountAsync(UpdateAccountCommand command)
        {
            var account = await CurrentAccountAsync();
            account.FirstName = command.FirstName;
            account.LastName = command.LastName;
            account.Phone = command.Phone;
            // The loaded account is saved whole, so its other fields are written back unchanged.
            await _savePort.UpdateAsync(account.Id, account);
        }

        /// <summary>
        /// The command goes straight to the save port, with no caller check here.
        /// </summary>
        public Task ConfirmEmailAsync(ConfirmEmailCommand command)
            => _savePort.ConfirmEmailAsync(command.Email, command.Token);

        /// <summary>
        /// Loads the account behind the current person; a missing account gives
        /// ForbiddenAccessException.
        /// </summary>
        private async Task<Domain.UserAccount> CurrentAccountAsync()
            => await _loadPort.GetByIdAsync(_context.RequirePerson().AccountId)
               ?? throw new ForbiddenAccessException();
    }
}
