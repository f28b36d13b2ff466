/*
 * Exposes anonymous POST endpoints that log in users, one-time-password holders and service
 * accounts, and renew a session from a refresh token. Each endpoint stamps the caller's IP onto
 * the request, hands it to the authentication use case, and turns a null result into an exception.
 * On success it writes the returned refresh token into an HttpOnly cookie before returning the
 * response body. Refreshing reads that cookie back along with the bearer JWT, so it depends on an
 * earlier login having set the cookie.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using QuariLio.Security.Jwt;
using QuariLio.UseCase.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

namespace QuariLio.API.Controller
{
    public class AuthController : QuariLioController
    {
        private readonly ILogger<AuthController> _logger;
        private readonly IConfiguration _configuration;
        private readonly IAuthenticationUseCase _authenticationUseCase;

        public AuthController(IAuthenticationUseCase authenticationUseCase, ILogger<AuthController> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
            _authenticationUseCase = authenticationUseCase;
        }

        [HttpPost("User")]
        [AllowAnonymous]
        public async Task<ActionResult<IAuthenticationUseCase.AuthenticationResponse>> AuthUser([FromBody] IAuthenticationUseCase.AuthenticateUserRequest request)
        {
            _logger.LogInformation("User login request");
            // The IP is set before the use case call because the request object carries it into
            // the use case.
            request.IpAddress = IpAddress();
            var response = await _authenticationUseCase.AuthenticateUser(request);
            if (response == null)
            {
                // A null response means the login was rejected, so the exception is thrown instead
                // of a result and no cookie is written.
                throw new AuthenticationException("Přihlášení nebylo úspěšné.");
            }

            SetTokenCookie(response.RefreshToken);

            return Ok(response);
        }

        [HttpPost("OTP")]
        [AllowAnonymous]
        public async Task<ActionResult<IAuthenticationUseCase.AuthenticationResponse>> OneTimePasswordUserAuth(
            [FromBody] IAuthenticationUseCase.OneTimePasswordAuthenticateRequest request)
        {
            _logger.LogInformation("User OTP login request");
            request.IpAddress = IpAddress();
            var response = await _authenticationUseCase.OneTime(request);
            if (response == null)
            {
                throw new AuthenticationException("Přihlášení nebylo úspěšné - jednorázové heslo není platné.");
            }

            SetTokenCookie(response.RefreshToken);

            return Ok(response);
        }

        [HttpPost("Service")]
        [AllowAnonymous]
        public async Task<ActionResult<IAuthenticationUseCase.AuthenticationResponse>> AuthService([FromBody] IAuthenticationUseCase.AuthenticateServiceAccountRequest request)
        {
            _logger.LogInformation("Service account login request");
            request.IpAddress = IpAddress();
            var response = await _authenticationUseCase.AuthenticateServiceAccount(request);
            if (response == null)
            {
                throw new AuthenticationException("Přihlášení nebylo úspěšné.");
            }

            SetTokenCookie(response.RefreshToken);

            return Ok(response);
        }

        [HttpPost("RefreshToken")]
        [AllowAnonymous]
        public async Task<ActionResult> RefreshToken()
        {
            // This is null when the cookie is absent, and it is passed on to the use case without
            // a check.
            var refreshToken = Request.Cookies["refreshToken"];
            // Strips the scheme prefix, so "Bearer abc.def.ghi" becomes "abc.def.ghi". A missing
            // header gives an empty string, which the next check rejects.
            var jwt = Request.Headers[HeaderNames.Authorization].ToString()?.Replace("Bearer ", "");
            if (string.IsNullOrEmpty(jwt))
            {
                throw new UnauthorizedAccessException("Cannot refresh without original JWT token.");
            }
            // The account id comes from the old JWT, read with the JWT_SECRET configuration value.
            // The cookie's refresh token and the caller's IP are sent with it.
            var response = await _authenticationUseCase.RefreshTokenAsync(new IAuthenticationUseCase.RefreshTokenRequest
            {
                LoggedAccountId = TokenReader.ReadAccountId(jwt, _configuration.GetValue<string>("JWT_SECRET")),
                RefreshToken = refreshToken,
                IpAddress = IpAddress()
            });
            if (response == null)
            {
                throw new UnauthorizedAccessException("Token is not valid.");
            }

            SetTokenCookie(response.RefreshToken);

            return Ok(response);
        }

        private void SetTokenCookie(string token)
        {
            // The cookie expires seven days after the current UTC time, and HttpOnly keeps it out
            // of reach of page scripts.
            var cookieOptions = new CookieOptions
            {
                HttpOnly = true,
                Expires = DateTime.UtcNow.AddDays(7)
            };
            // The name "refreshToken" must match the cookie name that RefreshToken reads.
            Response.Cookies.Append("refreshToken", token, cookieOptions);
        }

        private string IpAddress()
        {
            string ipAddress;
            if (Request.Headers.ContainsKey("X-Forwarded-For"))
                ipAddress = Request.Headers["X-Forwarded-For"];
            else
                ipAddress = HttpContext.Connection.RemoteIpAddress?.MapToIPv4().ToString();

            _logger.LogInformation($"Got authentication request from IP {ipAddress}.");

            return ipAddress;
        }
    }
}
