/*
 * Builds the JWT for a user account with its id and user name, plus one DoctorId claim per linked
 * doctor and one ClientId claim per linked client. GetDoctorIds and GetClientIds read these back.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using QuariLio.Domain;
using System.Collections.Generic;

namespace QuariLio.Security.Jwt.TokenBuilders
{
    internal class UserAccountTokenBuilder : TokenBuilder
    {
        private readonly string _secret;
        private readonly Account _account;

        public UserAccountTokenBuilder(string secret, Account account) 
        {
            _secret = secret;
            _account = account;
        }

        public override string BuildToken()
        {
            if(_account is not UserAccount ua)
                throw new InvalidCastException();

            var tokenClaims = new List<Claim>()
			{
				new Claim(ClaimTypes.NameIdentifier, _account.Id.ToString()),
				new Claim(ClaimTypes.GivenName, ua.UserName)
			};

			// Null lists add no claims. Two doctor ids give two separate claims that share the
			// DoctorId type.
			if (ua.DoctorIds is not null)
				tokenClaims.AddRange(ua.DoctorIds.Select(docId => new Claim(QuariLioClaimTypes.DoctorClaim, docId.ToString())));

			if (ua.ClientIds is not null)
				tokenClaims.AddRange(ua.ClientIds.Select(cliId => new Claim(QuariLioClaimTypes.ClientClaim, cliId.ToString())));

			return _buildToken(_secret, tokenClaims);
        }
        

    }
}
