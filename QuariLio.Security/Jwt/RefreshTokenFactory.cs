/*
 * Creates a refresh-token record for an account from 64 cryptographically random bytes encoded as
 * Base64. The token is valid for seven days from creation and tagged with the requesting IP.
 */
using System;
using QuariLio.Domain;
using System.Security.Cryptography;

namespace QuariLio.Security.Jwt
{
    public static class RefreshTokenFactory
    {
        public static RefreshToken Build(Guid accountId, string ipAddress)
        {
            using var rngCryptoServiceProvider = new RNGCryptoServiceProvider();
            // 64 bytes encode to an 88-character Base64 string.
            var randomBytes = new byte[64];
            rngCryptoServiceProvider.GetBytes(randomBytes);

            return new RefreshToken
            {
                AccountId = accountId,
                Token = Convert.ToBase64String(randomBytes),
                ExpiresAt = DateTime.UtcNow.AddDays(7),
                CreatedAt = DateTime.UtcNow,
                CreatedByIp = ipAddress
            };
        }
    }
}
