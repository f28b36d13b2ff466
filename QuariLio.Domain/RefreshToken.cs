/*
 * A refresh token issued to an account, with creation, expiry and revocation details.
 */
using System;

namespace QuariLio.Domain
{
    public class RefreshToken
    {
        public Guid Id { get; set; }
        public Guid AccountId { get; set; }
        public string Token { get; set; }
        public DateTime ExpiresAt { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedByIp { get; set; }
        public DateTime? RevokedAt { get; set; }
        public string RevokedByIp { get; set; }
        public string ReplacedByToken { get; set; }
        public bool IsExpired => DateTime.UtcNow >= ExpiresAt;
        /// <summary>
        /// Active means not revoked and not expired; expiry compares UTC now against ExpiresAt,
        /// inclusive.
        /// </summary>
        public bool IsActive => RevokedAt == null && !IsExpired;

        /// <summary>
        /// Records when it was revoked, from which IP and which token replaced it; calling again
        /// overwrites all three.
        /// </summary>
        public void RevokeByToken(string newToken, string ipAddress)
        {
            RevokedAt = DateTime.UtcNow;
            RevokedByIp = ipAddress;
            ReplacedByToken = newToken;
        }
    }
}
