/*
 * A login account with name, phone and confirmation token, linked by identifiers to any number of
 * doctors and clients.
 */
using System;
using System.Collections.Generic;

namespace QuariLio.Domain
{
    public sealed class UserAccount : Account
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OneTimePassword { get; set; }
        /// <summary>
        /// Fixed to User; it has no setter.
        /// </summary>
        public AccountType AccountType => AccountType.User;
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string EmailConfirmationToken { get; set; }
        /// <summary>
        /// Email has no storage of its own; it reads UserName, so the username doubles as the
        /// address.
        /// </summary>
        public string Email => UserName;
        public IEnumerable<Guid> DoctorIds { get; set; }
        public IEnumerable<Guid> ClientIds { get; set; }

        public UserAccount()
        {
        }

        public UserAccount(Guid id) :
            base(id)
        {
        }
    }
}
