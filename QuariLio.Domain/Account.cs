/*
 * Abstract base for accounts: an identifier fixed at construction plus the refresh tokens issued
 * to the account.
 */
using System;
using System.Collections.Generic;

namespace QuariLio.Domain
{
    public abstract class Account
    {
        public Guid Id { get; }
        public IEnumerable<RefreshToken> RefreshTokens { get; set; }

        protected Account()
        {
        }

        protected Account(Guid id)
        {
            Id = id;
        }
    }
}
