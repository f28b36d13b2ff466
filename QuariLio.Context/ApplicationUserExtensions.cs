/*
 * Lets callers ask role questions of any ApplicationUser without casting. Each helper
 * pattern-matches to PersonalAccountPrincipal or ServiceAccountPrincipal, and returns false, an
 * empty list or null for any other subtype or for a null user.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuariLio.Context
{
    public static class ApplicationUserExtensions
    {
        public static bool IsDoctor(this ApplicationUser user)
        {
            return user is PersonalAccountPrincipal personal && personal.IsDoctor;
        }

        public static bool IsGivenDoctor(this ApplicationUser user, Guid doctorId)
        {
            return user is PersonalAccountPrincipal personal && personal.IsGivenDoctor(doctorId);
        }

        public static IEnumerable<Guid> GetDoctorIds(this ApplicationUser user)
        {
            // Goes through IsDoctor, so a null or empty DoctorIds yields a fresh empty list, never
            // null.
            return IsDoctor(user) ? ((PersonalAccountPrincipal)user).DoctorIds : new List<Guid>();
        }

        public static Guid GetDoctorId(this ApplicationUser user)
        {
            // First() throws InvalidOperationException when there are no doctor ids, for example
            // on a client-only or service account, so check IsDoctor first.
            return GetDoctorIds(user).First();
        }

        public static IEnumerable<Guid> GetClientIds(this ApplicationUser user)
        {
            return IsClient(user) ? ((PersonalAccountPrincipal)user).ClientIds: new List<Guid>();
        }

        public static Guid? GetWorkplaceId(this ApplicationUser user)
        {
            // Null both for non-service users and for a service account whose WorkplaceId is null.
            return user is ServiceAccountPrincipal service ? service.WorkplaceId : null;
        }

        public static bool IsClient(this ApplicationUser user)
        {
            return user is PersonalAccountPrincipal personal && personal.IsClient;
        }

        public static bool IsKiosk(this ApplicationUser user)
        {
            return user is ServiceAccountPrincipal service && service.IsKiosk;
        }

        public static bool IsComputer(this ApplicationUser user)
        {
            return user is ServiceAccountPrincipal service && service.IsComputer;
        }

        public static bool IsServiceAccount(this ApplicationUser user)
        {
            return user is ServiceAccountPrincipal;
        }
    }
}
