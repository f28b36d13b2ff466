/*
 * Stores refresh tokens and finds the account that owns a given token, using an Entity Framework
 * Core context of type T. A lookup by token loads the account with its tokens, doctors and
 * clients. It then deletes that account's expired or revoked tokens and maps the account to a user
 * or service domain account, depending on its type. Rotating a token revokes the old row, links it
 * to the new token's value and adds the new row.
 */
using QuariLio.Db.Entity;
using QuariLio.UseCase.Authentication.Port;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using AccountType = QuariLio.Domain.AccountType;
using DomainAccount = QuariLio.Domain.Account;
using DomainRefreshToken = QuariLio.Domain.RefreshToken;

namespace QuariLio.Db.Repository
{
    public class RefreshTokenRepository<T> : IRefreshTokenPort where T : SmartLineDbContext
    {
        private readonly T _db;
        public RefreshTokenRepository(T db)
        {
            _db = db;
        }

        public Task DeleteInactiveTokens(IEnumerable<RefreshToken> tokens)
        {
            // A token counts as inactive once its expiry is earlier than the current UTC time or
            // once it has any revocation time. For example, a token that expired an hour ago is
            // removed even if it was never revoked.
            var inactiveTokens = tokens.Where(t => t.ExpiresAt < DateTime.UtcNow || t.RevokedAt != null);
            _db.RefreshTokens.RemoveRange(inactiveTokens);
            return _db.SaveChangesAsync();
        }

        public async Task<DomainAccount> GetAccountByRefreshToken(string refreshToken)
        {
            var account = await _db.Accounts
                .Include(a => a.RefreshTokens)
                .Include(a => a.Doctors)
                .Include(a => a.Clients)
                .FirstOrDefaultAsync(a => a.RefreshTokens.Any(t => t.Token == refreshToken));

            // Null means no account holds a token equal to the given string.
            if (account == null) return null;

            // Pruning runs on every successful lookup and saves through the same context before
            // the account is mapped.
            await DeleteInactiveTokens(account.RefreshTokens);

            // Any account type other than User is mapped as a service account.
            return account.AccountType == AccountType.User ? account.ToDomainUserAccount() : account.ToDomainServiceAccount();
        }

        public async Task CreateToken(DomainRefreshToken token)
        {
            await _db.RefreshTokens.AddAsync(RefreshToken.FromDomain(token));
            await _db.SaveChangesAsync();
        }

        public async Task ReplaceToken(DomainRefreshToken oldToken, DomainRefreshToken newToken)
        {
            // The old token is matched by Id, and only its revocation fields are copied from the
            // domain object.
            var dbToken = await _db.RefreshTokens.FirstOrDefaultAsync(t => t.Id == oldToken.Id);
            if (dbToken == null) throw new InvalidOperationException("Old refresh token not found.");

            dbToken.RevokedAt = oldToken.RevokedAt;
            dbToken.RevokedByIp = oldToken.RevokedByIp;
            // This stores the new token's string value, not its Id.
            dbToken.ReplacedByToken = newToken.Token;

            // The revocation of the old row and the insert of the new row are written by a single
            // SaveChangesAsync call.
            await _db.RefreshTokens.AddAsync(RefreshToken.FromDomain(newToken));
            await _db.SaveChangesAsync();
        }
    }
}
