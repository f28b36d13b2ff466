/*
 * Base class for the per-account-type JWT builders. Subclasses assemble claims and pass them with
 * the secret to _buildToken, which signs them with HMAC-SHA256 and returns a compact token that
 * expires in seven days.
 */
using System;
using System.Text;
using System.Security.Claims;
using System.Collections.Generic;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using QuariLio.Domain;

namespace QuariLio.Security.Jwt;

public abstract class TokenBuilder
{
	public abstract string BuildToken();

	internal static string _buildToken(string secret, IEnumerable<Claim> claims)
	{
		var tokenHandler = new JwtSecurityTokenHandler();
		// The secret's ASCII bytes are the HMAC key, so TokenReader must convert the secret the
		// same way to validate the signature.
		var key = Encoding.ASCII.GetBytes(secret);
		var tokenDescriptor = new SecurityTokenDescriptor
		{
			Subject = new ClaimsIdentity(claims),
			Expires = DateTime.UtcNow.AddDays(7),
			SigningCredentials = new SigningCredentials(
				new SymmetricSecurityKey(key),
				SecurityAlgorithms.HmacSha256)
		};
		var token = tokenHandler.CreateToken(tokenDescriptor);
		return tokenHandler.WriteToken(token);
	}
}
