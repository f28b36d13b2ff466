/*
 * Builds the current request's user from its claims. Anonymous callers and tokens without an
 * account id leave CurrentUser null. A workplace id claim yields a service-account principal with
 * the account type. Otherwise the user name, doctor ids and client ids form a personal-account
 * principal.
 */
using System.Linq;
using System.Security.Claims;
using QuariLio.Context;
using QuariLio.Security;
using Microsoft.AspNetCore.Http;

namespace QuariLio.API
{
	public class ApiContext: IApplicationContext
	{
		public ApiContext(IHttpContextAccessor httpContext)
		{
			if (!httpContext.HttpContext.User.Identity.IsAuthenticated)
			{
				return;
			}

			var accountId = httpContext.HttpContext.User.Claims.GetAccountId();
			
			if (!accountId.HasValue)
			{
				return;
			}

			var workplaceId = httpContext.HttpContext.User.Claims.GetWorkplaceId();

			if (workplaceId.HasValue)
			{
				CurrentUser = new ServiceAccountPrincipal(
					accountId.Value,
					workplaceId.Value,
					httpContext.HttpContext.User.Claims.GetAccountType()
				);
				return;
			}

			// Read into an array once because the claims are enumerated three more times below.
			var claims = httpContext.HttpContext.User.Claims.ToArray();
			var doctors = claims.GetDoctorIds();
			var clients = claims.GetClientIds();
			
			var userName = claims.GetUserName();
			CurrentUser = new PersonalAccountPrincipal(
				accountId.Value,
				userName,
				doctors,
				clients
			);
		}

		public ApplicationUser CurrentUser { get; set; }
	}
}
