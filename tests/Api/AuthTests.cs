/*
 * Checks sign-in and token refresh against the running API: password sign-in for a user,
 * one-time-password sign-in for a freshly registered client, PIN sign-in for a service account,
 * refresh-token rotation, and the refusals. Successful tests prove each returned jwtToken by
 * calling a protected endpoint through the fixture's As client. Refresh calls go through
 * RefreshAsync so that the exact bearer token and refresh cookie under test are sent.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class AuthTests
    {
        private readonly ApiFixture _api;

        public AuthTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Sends the given JWT as bearer and the refresh token as a hand-written Cookie header. The
        /// token is URL-escaped so that characters not allowed in a cookie value survive, and only
        /// the base address is taken from the fixture's anonymous client.
        /// </summary>
        private Task<HttpResponseMessage> RefreshAsync(string jwt, string refreshToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(_api.Anonymous.BaseAddress, "/Auth/RefreshToken"));
            request.Headers.Add("Authorization", $"Bearer {jwt}");
            request.Headers.Add("Cookie", $"refreshToken={Uri.EscapeDataString(refreshToken)}");
            // UseCookies = false stops the handler from managing cookies, leaving the hand-written
            // Cookie header as the only cookie source.
            return new HttpClient(new HttpClientHandler { UseCookies = false }).SendAsync(request);
        }

        [Fact]
        public async Task User_ReturnsTokenThatOpensTheApiAndSetsRefreshCookie()
        {
            var response = await _api.Anonymous.PostAsJsonAsync("/Auth/User", new { userName = "doctor1", password = "heslo" });
            var body = await Json(response);

            // The refresh token arrives as a refreshToken Set-Cookie, and the JWT is proved by
            // reading /Account as doctor1.
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith("refreshToken="));
            var account = await Json(await _api.As(body.GetProperty("jwtToken").GetString()).GetAsync("/Account"));
            Assert.Equal("doctor1", account.GetProperty("userName").GetString());
        }

        [Fact]
        public async Task Otp_SignsInTheRegisteredClient()
        {
            var (email, clientId, link) = await _api.RegisterClientAsync();

            // The one-time password is the otp value from the registration link, paired with the
            // client's email as user name.
            var body = await Json(await _api.Anonymous.PostAsJsonAsync("/Auth/OTP", new { userName = email, oneTimePassword = link["otp"] }));

            var identities = await Json(await _api.As(body.GetProperty("jwtToken").GetString()).GetAsync("/Client/Identity"));
            Assert.Equal(clientId, identities[0].GetProperty("id").GetString());
        }

        [Fact]
        public async Task Service_SignsInKioskWithPin()
        {
            var body = await Json(await _api.Anonymous.PostAsJsonAsync("/Auth/Service", new { userName = "kiosk1", pin = "111" }));

            var pong = await _api.As(body.GetProperty("jwtToken").GetString()).GetAsync("/Workplace/Pong");
            Assert.Equal(HttpStatusCode.OK, pong.StatusCode);
        }

        [Fact]
        public async Task RefreshToken_ReplacesTheToken()
        {
            var signedIn = await _api.SignInAsync("doctor1", "heslo");
            var jwt = signedIn.GetProperty("jwtToken").GetString();
            var refreshToken = signedIn.GetProperty("refreshToken").GetString();

            var refreshed = await Json(await RefreshAsync(jwt, refreshToken));

            // Refresh must rotate the refresh token, and the new JWT must open /Account.
            Assert.NotEqual(refreshToken, refreshed.GetProperty("refreshToken").GetString());
            Assert.Equal(HttpStatusCode.OK, (await _api.As(refreshed.GetProperty("jwtToken").GetString()).GetAsync("/Account")).StatusCode);
        }

        [Fact]
        public async Task Refused_WrongPasswordPinOrUsedOneTimePasswordOrRefreshToken()
        {
            Assert.Equal(HttpStatusCode.BadRequest,
                (await _api.Anonymous.PostAsJsonAsync("/Auth/User", new { userName = "doctor1", password = "spatne" })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest,
                (await _api.Anonymous.PostAsJsonAsync("/Auth/Service", new { userName = "kiosk1", pin = "999" })).StatusCode);

            var (email, _, link) = await _api.RegisterClientAsync();
            var otp = new { userName = email, oneTimePassword = link["otp"] };
            // The first OTP sign-in consumes the password, so sending the same request again is
            // BadRequest.
            await Json(await _api.Anonymous.PostAsJsonAsync("/Auth/OTP", otp));
            Assert.Equal(HttpStatusCode.BadRequest, (await _api.Anonymous.PostAsJsonAsync("/Auth/OTP", otp)).StatusCode);

            var signedIn = await _api.SignInAsync("doctor1", "heslo");
            var jwt = signedIn.GetProperty("jwtToken").GetString();
            var refreshToken = signedIn.GetProperty("refreshToken").GetString();
            await Json(await RefreshAsync(jwt, refreshToken));
            // Reusing a refresh token after it was rotated is Unauthorized.
            Assert.Equal(HttpStatusCode.Unauthorized, (await RefreshAsync(jwt, refreshToken)).StatusCode);

            var other = (await _api.SignInAsync("admin", "password")).GetProperty("jwtToken").GetString();
            var fresh = (await _api.SignInAsync("doctor1", "heslo")).GetProperty("refreshToken").GetString();
            // A valid refresh token paired with another user's JWT is refused too.
            Assert.Equal(HttpStatusCode.Unauthorized, (await RefreshAsync(other, fresh)).StatusCode);
            // A string that is not a JWT must not produce a response body containing the text IDX.
            Assert.DoesNotContain("IDX", await (await RefreshAsync("poskozeny", fresh)).Content.ReadAsStringAsync());
        }
    }
}
