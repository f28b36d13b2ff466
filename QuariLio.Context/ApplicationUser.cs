/*
 * Base for signed-in users: a fixed account id plus a user name only subclasses can set.
 */
using System;

namespace QuariLio.Context
{
    public abstract class ApplicationUser
    {
        public Guid AccountId { get; }
        public string UserName { get; protected set; }

        protected ApplicationUser(Guid accountId)
        {
            AccountId = accountId;
        }
    }
}
