/*
 * Builds the JWT for a service account with its id, workplace and account type. ClaimsExtensions
 * reads these back through GetAccountId, GetWorkplaceId and GetAccountType.
 */
using System;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using QuariLio.Domain;
using System.Collections.Generic;

namespace QuariLio.Security.Jwt.TokenBuilders
{
    internal class ServiceAccountTokenBuilder : TokenBuilder
    {
        private readonly string _secret;
        private readonly Account _account;

        public ServiceAccountTokenBuilder(string secret, Account account) 
        {
            _secret = secret;
            _account = account;
        }

        public override string BuildToken()
        {
            // The field is typed as Account, so the subtype is checked here. The factory only
            // passes ServiceAccount instances to this builder.
            if(_account is not ServiceAccount sa)
                throw new InvalidCastException();

            var tokenClaims = new List<Claim>()
			{
				new Claim(ClaimTypes.NameIdentifier, _account.Id.ToString()),
				new Claim(QuariLioClaimTypes.WorkplaceClaim, sa.WorkplaceId.ToString()),
				new Claim(QuariLioClaimTypes.AccountTypeClaim, sa.AccountType.ToString())
			};

			return _buildToken(_secret, tokenClaims);
        }
        

    }
}
