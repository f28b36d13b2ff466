/*
 * Stores and reads accounts of type User, and handles their one-time passwords, password resets,
 * profile updates and email confirmation. A password reset takes three calls in order.
 * SetPasswordResetRequestAsync stores a token and its validity time, GetPasswordResetRequestAsync
 * accepts the token only while that time has not passed, and ChangePasswordAsync sets the new
 * password and clears both fields. Methods that change data load tracked entities, while plain
 * reads use no-tracking queries.
 */
using QuariLio.Db.Entity;
using QuariLio.Domain;
using QuariLio.UseCase.UserAccount.Port.Out;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Account = QuariLio.Db.Entity.Account;
using AccountInfo = QuariLio.Db.Entity.AccountInfo;

namespace QuariLio.Db.Repository
{
    public class UserAccountRepository : UserAccountRepository<SmartLineDbContext>
    {
        public UserAccountRepository(SmartLineDbContext db) : base(db) { }
    }

    public class UserAccountRepository<T> : IUserAccountSavePort, IUserAccountLoadPort, IUserAccountChangePasswordPort where T : SmartLineDbContext
    {
        private readonly T _db;
        /// <summary>
        /// Every query below starts from this filter, so accounts of other types are never seen.
        /// </summary>
        private IQueryable<Account> Accounts => _db.Accounts.Where(a => a.AccountType == AccountType.User);

        public UserAccountRepository(T db)
        {
            _db = db;
        }


        public async Task<UserAccount> CreateAsync(UserAccount userAccount)
        {
            var entity = Account.FromDomainUserAccount(userAccount);
            _db.Accounts.Add(entity);
            await _db.SaveChangesAsync();

            return entity.ToDomainUserAccount();
        }

        public async Task<UserAccount> GetByIdAsync(Guid id)
        {
            // Doctors and Clients are included so the domain mapping has them, and the read is
            // untracked because nothing is changed.
            var account = await Accounts
                .AsNoTracking()
                .Include(a => a.Doctors)
                .Include(a => a.Clients)
                .FirstOrDefaultAsync(a => a.Id == id);

            return account?.ToDomainUserAccount();
        }


        public async Task<UserAccount> GetByUserNameAsync(string userName)
        {
            var account = await Accounts
                .AsNoTracking()
                .Include(a => a.Doctors)
                .Include(a => a.Clients)
            .FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower());

            return account?.ToDomainUserAccount();
        }

        public async Task<UserAccount> GetByOneTimePassword(string userName, string oneTimePassword)
        {
            // This query is tracked, unlike the other reads, because the matched one-time password
            // is cleared and saved.
            var account = await Accounts
                .Include(a => a.Doctors)
                .Include(a => a.Clients)
            .FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower() && a.OneTimePassword == oneTimePassword);
            if (account == null) return null;
            // Clearing it makes the password single-use. A second call with the same value finds
            // no account and returns null.
            account.OneTimePassword = null;
            await _db.SaveChangesAsync();

            return account.ToDomainUserAccount();
        }

        public async Task SetPasswordResetRequestAsync(Guid id, Guid token, DateTime tokenValidity)
        {
            // An unknown id returns without error. A new request overwrites any earlier token and
            // validity time.
            var account = await Accounts.FirstOrDefaultAsync(a => a.Id == id);
            if (account == null)
                return;

            account.ResetPasswordToken = token;
            account.ResetPasswordRequestValidity = tokenValidity;

            await _db.SaveChangesAsync();
        }


        public async Task<UserAccount> GetPasswordResetRequestAsync(string userName, Guid token)
        {
            // The validity check is inclusive against the current UTC time, so the time passed to
            // SetPasswordResetRequestAsync is compared as UTC.
            var account = await Accounts
                .AsNoTracking()
                .FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower() &&
                                          a.ResetPasswordToken == token &&
                                          a.ResetPasswordRequestValidity >= DateTime.UtcNow);

            return account?.ToDomainUserAccount();
        }

        public async Task ChangePasswordAsync(Guid id, string password)
        {
            var accountToUpdate = await Accounts.FirstOrDefaultAsync(a => a.Id == id);

            // Clearing both reset fields means the same reset token no longer passes
            // GetPasswordResetRequestAsync.
            accountToUpdate.ResetPasswordToken = null;
            accountToUpdate.ResetPasswordRequestValidity = null;
            accountToUpdate.Password = password;
            await _db.SaveChangesAsync();
        }

        public async Task UpdateAsync(Guid id, UserAccount updated)
        {
            var accountToUpdate = await Accounts.FirstOrDefaultAsync(a => a.Id == id);
            if (accountToUpdate == null)
                return;

            // A new AccountInfo is assigned, built only from the first name, last name and phone
            // of the update, instead of editing the existing one.
            accountToUpdate.AccountInfo = new AccountInfo
            {
                FirstName = updated.FirstName,
                LastName = updated.LastName,
                Phone = updated.Phone
            };

            await _db.SaveChangesAsync();
        }

        public async Task ConfirmEmailAsync(string email, string token)
        {
            // The email is compared with UserName exactly, without lowering. A missing match
            // throws InvalidOperationException.
            var accountToUpdate = await Accounts.FirstOrDefaultAsync(a => a.UserName == email && a.EmailConfirmationToken == token);
            if (accountToUpdate == null) throw new InvalidOperationException("Zadaný token neexistuje nebo je neplatný.");

            accountToUpdate.EmailConfirmationToken = null;
            // Clearing the token stops a second confirmation with the same token, and the
            // confirmation time is recorded in UTC.
            accountToUpdate.EmailConfirmedAt = DateTime.UtcNow;

            await _db.SaveChangesAsync();
        }
    }
}
