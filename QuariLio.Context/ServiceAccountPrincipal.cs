/*
 * A non-personal account bound to a workplace, whose AccountType decides whether it counts as a
 * kiosk, a computer, or neither.
 */
using System;
using QuariLio.Domain;

namespace QuariLio.Context
{
    public class ServiceAccountPrincipal : ApplicationUser
    {
        public Guid? WorkplaceId { get; protected set; }
        public AccountType AccountType { get; protected set; }

        /// <summary>
        /// The workplace id is required here, so WorkplaceId starts non-null, and only subclasses
        /// can later change it or the type.
        /// </summary>
        public ServiceAccountPrincipal(Guid accountId, Guid workplaceId, AccountType type) : base(accountId)
        {
            WorkplaceId = workplaceId;
            AccountType = type;
        }

        public bool IsKiosk
        {
            get
            {
                return AccountType == AccountType.Kiosk;
            }
        }

        public bool IsComputer
        {
            get
            {
                return AccountType == AccountType.Computer;
            }
        }

    }
}
