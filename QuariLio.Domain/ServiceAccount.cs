/*
 * An account with a username, password, optional PIN and optional workplace link; unlike
 * UserAccount, its AccountType is stored rather than fixed.
 */
using System;

namespace QuariLio.Domain
{
    public sealed class ServiceAccount : Account
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public Guid? WorkplaceId { get; set; }
        public Workplace Workplace { get; set; }
        public AccountType AccountType { get; set; }
        public string Description { get; set; }
        public string Pin { get; set; }
        public DateTime? LastLoggedAt { get; set; }

        public ServiceAccount()
        {
        }

        /// <summary>
        /// Passes the identifier to Account, the only way to set Id.
        /// </summary>
        public ServiceAccount(Guid id) :
            base(id)
        {
        }
    }
}
