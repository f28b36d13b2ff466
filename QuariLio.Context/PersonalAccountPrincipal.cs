/*
 * A user tied to zero or more doctor ids and client ids, whose role checks depend only on which id
 * lists are non-null and non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Context
{
    public class PersonalAccountPrincipal : ApplicationUser
    {
        public IEnumerable<Guid> DoctorIds { get; private set; }

        public IEnumerable<Guid> ClientIds { get; private set; }

        /// <summary>
        /// Both id lists default to null, which the role checks treat the same as an empty list.
        /// </summary>
        public PersonalAccountPrincipal(Guid accountId, string userName, IEnumerable<Guid> doctorIds = null, IEnumerable<Guid> clientIds = null) : base(accountId)
        {
            DoctorIds = doctorIds;
            ClientIds = clientIds;
            UserName = userName;
        }

        public bool IsDoctor
        {
            get
            {
                return DoctorIds != null && DoctorIds.Count() > 0;
            }
        }

        public bool IsClient
        {
            get
            {
                return ClientIds != null && ClientIds.Count() > 0;
            }
            
        }

        public bool IsGivenDoctor(Guid doctorId)
        {
            // A null DoctorIds gives false instead of throwing.
            return DoctorIds != null && DoctorIds.Any(id => id == doctorId);
        }
    }
}
