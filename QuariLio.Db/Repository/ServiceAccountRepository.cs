/*
 * Loads, creates, updates the PIN of, and deletes accounts of the Kiosk and Computer types, which
 * this code treats as service accounts. Every query starts from the filtered Accounts property, so
 * rows of other account types are never returned, changed or removed here. Lookups that only read
 * use no-tracking queries, while the methods that write load tracked entities and save them
 * through the shared context. The non-generic subclass ties the generic repository to
 * SmartLineDbContext.
 */
using QuariLio.Common.Exceptions;
using QuariLio.Db.Entity;
using QuariLio.Domain;
using QuariLio.UseCase.ServiceAccount.Port.Out;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Account = QuariLio.Db.Entity.Account;

namespace QuariLio.Db.Repository
{
    public class ServiceAccountRepository : ServiceAccountRepository<SmartLineDbContext>
    {
        public ServiceAccountRepository(SmartLineDbContext db) : base(db) { }
    }

    public class ServiceAccountRepository<T> : IServiceAccountLoadPort,
                                               IServiceAccountSavePort,
                                               IServiceAccountDeletePort where T : SmartLineDbContext
    {
        private readonly T _db;
        /// <summary>
        /// The filter is rebuilt on each access and becomes part of the SQL of each query that uses
        /// it.
        /// </summary>
        private IQueryable<Account> Accounts => _db.Accounts.Where(a => a.AccountType == AccountType.Kiosk ||
                                                                        a.AccountType == AccountType.Computer);

        public ServiceAccountRepository(T db)
        {
            _db = db;
        }

        public async Task<ServiceAccount> GetByIdAsync(Guid id)
        {
            var account = await Accounts.FirstOrDefaultAsync(a => a.Id == id);
            return account?.ToDomainServiceAccount();
        }

        public async Task<ServiceAccount> GetByUserNameAsync(string userName)
        {
            // Both sides are lowered before comparing, so "Kiosk1" matches a stored "kiosk1".
            var account = await Accounts.AsNoTracking().FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower());
            return account?.ToDomainServiceAccount();
        }

        public async Task<ServiceAccount> GetAccountInfoAsync(string userName, string password)
        {
            // Workplace is loaded because the result carries its workplace. The user name is
            // compared without regard to case, and the password must equal the stored value
            // exactly.
            var account = await Accounts.Include(a => a.Workplace)
                                        .AsNoTracking()
                                        .FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower() && a.Password == password);
            
            if (account == null)
                return null;

            var serviceAccount = account.ToDomainServiceAccount();
            serviceAccount.Workplace = account.Workplace.ToDomain();

            return serviceAccount;
        }


        public async Task ResetPinAsync(ServiceAccount account)
        {
            // The user name is compared here without lowering, unlike the lookups. If no service
            // account matches, EntityNotFoundException is thrown.
            var accountToUpdate = await Accounts.FirstOrDefaultAsync(a => a.UserName == account.UserName);
            if (accountToUpdate == null)
                throw new EntityNotFoundException();

            // The entity is tracked, so setting Pin and saving is enough to update the row.
            accountToUpdate.Pin = account.Pin;
            await _db.SaveChangesAsync();
        }

        public async Task<ServiceAccount> GetByUserNameAndPinAsync(string userName, string pin)
        {
            // Only the supplied PIN is trimmed, so " 1234 " matches a stored "1234", but a stored
            // value with spaces around it would not match.
            var account = await Accounts.AsNoTracking()
                                        .FirstOrDefaultAsync(a => a.UserName.ToLower() == userName.ToLower() && a.Pin == pin.Trim());
            
            return account?.ToDomainServiceAccount();
        }

        public async Task<IEnumerable<ServiceAccount>> GetByWorkplaceIdAsync(Guid workplaceId)
        {
            var accounts = await Accounts.AsNoTracking()
                                         .Where(a => a.WorkplaceId == workplaceId)
                                         .ToListAsync();

            // Mapping is deferred and runs when the caller enumerates the result, over the list
            // that is already loaded.
            return accounts.Select(a => a.ToDomainServiceAccount());
        }

        public async Task<ServiceAccount> CreateAsync(ServiceAccount serviceAccount)
        {
            // The entity is mapped back after saving, so the returned object reflects any values
            // the save set on the entity.
            var entity = Account.FromDomainServiceAccount(serviceAccount);
            _db.Accounts.Add(entity);
            await _db.SaveChangesAsync();

            return entity.ToDomainServiceAccount();
        }

        public async Task DeleteAsync(Guid id)
        {
            // An unknown id, or the id of a non-service account, is silently ignored.
            var account = await Accounts.FirstOrDefaultAsync(a => a.Id == id);
            if (account != null)
            {
                _db.Remove(account);
                await _db.SaveChangesAsync();
            }
        }
    }
}
