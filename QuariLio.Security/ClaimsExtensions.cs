/*
 * Reads the account id, workplace, account type, doctor ids, client ids and given name back out of
 * a claim set, such as one built from the JWT claims the token builders write. Single-valued
 * lookups take the first matching claim and parse it as a Guid. Multi-valued lookups filter the
 * claims and parse them lazily.
 */
using System;
using QuariLio.Domain;
using System.Linq;
using System.Security.Claims;
using System.Collections.Generic;
using QuariLio.Security.Jwt;

namespace QuariLio.Security
{
    public static class ClaimsExtensions
    {
        public static Guid? GetAccountId(this IEnumerable<Claim> claims)
        {
            // An empty or null set yields null instead of throwing, but a present claim whose
            // value is not a Guid makes Guid.Parse throw.
            if(claims == null || !claims.Any()) return null;
            
            var claim = claims.FirstOrDefault(c => c.Type == ClaimTypes.NameIdentifier);

            return GetGuidFromClaim(claim);
        }

        public static Guid? GetWorkplaceId(this IEnumerable<Claim> claims)
        {
            if(claims == null || !claims.Any()) return null;

            var claim = claims.FirstOrDefault(c => c.Type == QuariLioClaimTypes.WorkplaceClaim);

            return GetGuidFromClaim(claim);
        }

        public static AccountType GetAccountType(this IEnumerable<Claim> claims)        
        {
            // A missing claim set or a missing account-type claim falls back to User. The
            // service-account builder writes this claim and the user builder does not. An
            // unrecognised name makes Enum.Parse throw.
            if(claims == null || !claims.Any()) return AccountType.User;

            var claim = claims.FirstOrDefault(c => c.Type == QuariLioClaimTypes.AccountTypeClaim);

            if(claim != null) return Enum.Parse<AccountType>(claim.Value);

            return AccountType.User;
        }

        public static IEnumerable<Guid> GetDoctorIds(this IEnumerable<Claim> claims)
        {
            return _getIdsByClaimType(claims, QuariLioClaimTypes.DoctorClaim);
        }

        public static IEnumerable<Guid> GetClientIds(this IEnumerable<Claim> claims)
        {
            return _getIdsByClaimType(claims, QuariLioClaimTypes.ClientClaim);
        }

        public static string GetUserName(this IEnumerable<Claim> claims)
        {
            var claim = claims.FirstOrDefault(c => c.Type == ClaimTypes.GivenName);

            return claim?.Value;
        }

        /// <summary>
        /// Returns null for a null set. Otherwise the query is deferred, so Guid.Parse runs, and
        /// may throw, only when the caller enumerates the result.
        /// </summary>
        private static IEnumerable<Guid> _getIdsByClaimType(this IEnumerable<Claim> claims, string claimType)
        {
            return claims?.Where(c => c.Type == claimType)
                .Select(c => Guid.Parse(c.Value));
        }

        private static Guid? GetGuidFromClaim(Claim claim)
        {
            if(claim == null) return null;

            return Guid.Parse(claim.Value);
        }
    }

}
