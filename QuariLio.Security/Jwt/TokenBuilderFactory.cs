/*
 * Picks the token builder that matches the account's runtime type, so callers can call BuildToken
 * without knowing the subtype. Any other Account subtype throws.
 */
using System;
using QuariLio.Domain;
using QuariLio.Security.Jwt.TokenBuilders;

namespace QuariLio.Security.Jwt
{
    public static class TokenBuilderFactory
    {
        public static TokenBuilder GetBuilder(Account account, string secret)
        {
            return account switch
            {
                UserAccount ua => new UserAccountTokenBuilder(secret, ua),
                ServiceAccount sa => new ServiceAccountTokenBuilder(secret, sa),
                _ => throw new Exception($"Cannot determine token builder for class {account.GetType()}.")
            };            
        }
    }
}
