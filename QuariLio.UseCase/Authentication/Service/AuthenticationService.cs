/*
 * Signs accounts in and rotates refresh tokens. Each of the three sign-in methods checks
 * credentials through its own load port. When an account is found, they share SignInAsync, which
 * stores a newly built refresh token and returns it with a JWT built by Response.
 * RefreshTokenAsync instead looks up the account holding the presented token, revokes that token
 * in favour of a new one and saves both through ReplaceToken. Refused credentials or tokens return
 * null rather than throwing.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using QuariLio.Domain;
using QuariLio.Security;
using QuariLio.Security.Jwt;
using QuariLio.UseCase.Authentication.Port;
using QuariLio.UseCase.ServiceAccount.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using static QuariLio.UseCase.Authentication.IAuthenticationUseCase;

namespace QuariLio.UseCase.Authentication.Service
{
    public class AuthenticationService : IAuthenticationUseCase
    {
        /// <summary>
        /// Supplies the JWT_SECRET value used to sign every JWT this service issues.
        /// </summary>
        private readonly IConfiguration _configuration;
        private readonly IUserAccountLoadPort _userAccountLoadPort;
        private readonly IServiceAccountLoadPort _serviceAccountLoadPort;
        private readonly IRefreshTokenPort _refreshTokenPort;

        public AuthenticationService(IConfiguration configuration, IUserAccountLoadPort userAccountLoadPort,
            IServiceAccountLoadPort serviceAccountLoadPort, IRefreshTokenPort refreshTokenPort)
        {
            _configuration = configuration;
            _userAccountLoadPort = userAccountLoadPort;
            _serviceAccountLoadPort = serviceAccountLoadPort;
            _refreshTokenPort = refreshTokenPort;
        }

        public async Task<AuthenticationResponse> AuthenticateUser(AuthenticateUserRequest request)
        {
            var account = await _userAccountLoadPort.GetByUserNameAsync(request.UserName);
            // Passwords are compared as SHA-256 digests. An unknown user name and an account with
            // no password are refused the same way as a wrong password, with null.
            if (account?.Password == null || account.Password != SecurityHelper.ComputeSHA256(request.Password))
                return null;

            return await SignInAsync(account, account.UserName, request.IpAddress);
        }

        public async Task<AuthenticationResponse> OneTime(OneTimePasswordAuthenticateRequest request)
        {
            // The port matches the user name and the one-time password together, so a miss on
            // either returns null.
            var account = await _userAccountLoadPort.GetByOneTimePassword(request.UserName, request.OneTimePassword);
            return account == null ? null : await SignInAsync(account, account.UserName, request.IpAddress);
        }

        public async Task<AuthenticationResponse> AuthenticateServiceAccount(AuthenticateServiceAccountRequest request)
        {
            // Service accounts sign in with a PIN, which the port checks together with the user
            // name.
            var account = await _serviceAccountLoadPort.GetByUserNameAndPinAsync(request.UserName, request.Pin);
            return account == null ? null : await SignInAsync(account, account.UserName, request.IpAddress);
        }

        public async Task<AuthenticationResponse> RefreshTokenAsync(RefreshTokenRequest request)
        {
            // A missing or empty token is refused before any lookup.
            if (string.IsNullOrEmpty(request.RefreshToken))
                return null;

            var account = await _refreshTokenPort.GetAccountByRefreshToken(request.RefreshToken);
            var oldToken = account?.RefreshTokens?.FirstOrDefault(t => t.Token == request.RefreshToken);
            // Refused unless the token's holder is the account the caller claims is signed in and
            // the matching token is still active, so another account's token or a revoked one
            // yields null.
            if (account == null || account.Id != request.LoggedAccountId || oldToken == null || !oldToken.IsActive)
                return null;

            var newToken = RefreshTokenFactory.Build(account.Id, request.IpAddress);
            // The old token is revoked and points to its replacement before both are saved in one
            // ReplaceToken call.
            oldToken.RevokeByToken(newToken.Token, request.IpAddress);
            await _refreshTokenPort.ReplaceToken(oldToken, newToken);

            // The account is read as either a UserAccount or a ServiceAccount. Any other Account
            // subtype fails the cast with InvalidCastException.
            var userName = account is Domain.UserAccount user ? user.UserName : ((Domain.ServiceAccount)account).UserName;
            return Response(account, userName, newToken);
        }

        /// <summary>
        /// A sign-in creates a new refresh token through CreateToken rather than replacing an
        /// existing one.
        /// </summary>
        private async Task<AuthenticationResponse> SignInAsync(Account account, string userName, string ipAddress)
        {
            var refreshToken = RefreshTokenFactory.Build(account.Id, ipAddress);
            await _refreshTokenPort.CreateToken(refreshToken);
            return Response(account, userName, refreshToken);
        }

        /// <summary>
        /// JWT_SECRET is read from configuration on every call. The response carries only the
        /// refresh token's string.
        /// </summary>
        private AuthenticationResponse Response(Account account, string userName, RefreshToken refreshToken)
            => new AuthenticationResponse
            {
                Id = account.Id,
                UserName = userName,
                JwtToken = TokenBuilderFactory.GetBuilder(account, _configuration["JWT_SECRET"]).BuildToken(),
                RefreshToken = refreshToken.Token
            };
    }
}
