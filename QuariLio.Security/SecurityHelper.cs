/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the digest as lowercase hex.
 */
using System.Text;
using System.Security.Cryptography;

namespace QuariLio.Security
{
    public static class SecurityHelper
    {
        public static string ComputeSHA256(string data)
        {
            using(var sha256 = SHA256.Create())
            {
                byte[] hashed = sha256.ComputeHash(Encoding.UTF8.GetBytes(data));

                var hash = new StringBuilder();
                // Each byte becomes two hex digits, so the 32-byte digest always gives 64
                // characters.
                foreach(byte hashedData in hashed)
                    hash.Append(hashedData.ToString("x2"));

                return hash.ToString();
            }
        }
    }
}
