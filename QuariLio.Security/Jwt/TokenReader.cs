/*
 * Validates a token's HMAC signature with the shared secret and returns the account id from its
 * NameIdentifier claim. Issuer, audience and lifetime are not checked.
 */
using System;
using System.Text;
using System.Linq;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;

namespace QuariLio.Security.Jwt;

public class TokenReader
{
	public static Guid ReadAccountId(string token, string secret)
	{
		var key = Encoding.ASCII.GetBytes(secret);
		var tokenHandler = new JwtSecurityTokenHandler();
		var parameters = new TokenValidationParameters
		{
			ValidateIssuerSigningKey = true,
			IssuerSigningKey = new SymmetricSecurityKey(key),
			ValidateIssuer = false,
			ValidateAudience = false,
			ValidateLifetime = false
		};

		// ValidateToken throws on a bad signature or a malformed token, and First throws when the
		// NameIdentifier claim is absent.
		var claimsPrincipal = tokenHandler.ValidateToken(token, parameters, out _);
		var accountIdString = claimsPrincipal?.Claims
			.First(claim => claim.Type == ClaimTypes.NameIdentifier)
			.Value;

		return (accountIdString is not null) ? Guid.Parse(accountIdString) : Guid.Empty;
	}
}
