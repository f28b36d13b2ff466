using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Authentication
{
    /// <summary>
    /// Sign-in; each call returns a JWT and a new refresh token, or null when refused.
    /// </summary>
    public interface IAuthenticationUseCase
    {
        Task<AuthenticationResponse> AuthenticateUser(AuthenticateUserRequest request);

        /// <summary>
        /// Signs in with the one-time password, which is used up by it.
        /// </summary>
        Task<AuthenticationResponse> OneTime(OneTimePasswordAuthenticateRequest request);

        Task<AuthenticationResponse> AuthenticateServiceAccount(AuthenticateServiceAccountRequest request);

        /// <summary>
        /// Replaces an active refresh token of the signed-in account with a new one.
        /// </summary>
        Task<AuthenticationResponse> RefreshTokenAsync(RefreshTokenRequest request);

        public abstract class AuthenticationRequest
        {
            public string IpAddress { get; set; }
        }

        public class AuthenticateUserRequest : AuthenticationRequest
        {
            [Required] public string UserName { get; set; }
            [Required] public string Password { get; set; }
        }

        public class OneTimePasswordAuthenticateRequest : AuthenticationRequest
        {
            [Required] public string UserName { get; set; }
            [Required] public string OneTimePassword { get; set; }
        }

        public class AuthenticateServiceAccountRequest : AuthenticationRequest
        {
            [Required] public string UserName { get; set; }
            [Required] public string Pin { get; set; }
        }

        public class RefreshTokenRequest : AuthenticationRequest
        {
            public Guid LoggedAccountId { get; set; }
            public string RefreshToken { get; set; }
        }

        public class AuthenticationResponse
        {
            public Guid Id { get; set; }
            public string UserName { get; set; }
            public string JwtToken { get; set; }
            public string RefreshToken { get; set; }
        }
    }
}
