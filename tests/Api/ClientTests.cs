/*
 * Checks client accounts: registration and reading one's own client by id, and adding identities
 * and renaming under one login. It also checks the refusals for invalid or already used birth
 * numbers and for touching another account's client. NewClientAsync gives a signed-in HttpClient
 * with its client id, and NewBirthNumber supplies birth numbers for new identities.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class ClientTests
    {
        private readonly ApiFixture _api;

        public ClientTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task Register_ClientReadsItselfById()
        {
            var (client, clientId, _) = await _api.NewClientAsync();

            var detail = await Json(await client.GetAsync($"/Client/{clientId}"));
            var email = $"noslash-{Guid.NewGuid():N}@test.cz";
            await Json(await _api.Anonymous.PostAsJsonAsync("/Client",
                new { email, firstName = "Jana", lastName = "Nová", birthNumber = NewBirthNumber(), confirmUrl = "confirm" }));

            Assert.Equal("Jana", detail.GetProperty("firstName").GetString());
            // The birth number is returned as a 10-character string.
            Assert.Equal(10, detail.GetProperty("birthNumber").GetString().Length);
            Assert.StartsWith("http://frontend.test/confirm?",
                _api.LastMailTo(email).GetProperty("dynamic_template_data").GetProperty("REDIRECT_URL").GetString());
        }

        [Fact]
        public async Task AddIdentityAndUpdateProfile_ChangeTheCallersIdentities()
        {
            var (client, clientId, _) = await _api.NewClientAsync();

            var added = await Json(await client.PostAsJsonAsync("/Client/Identity",
                new { firstName = "Malý", lastName = "Nový", birthNumber = NewBirthNumber() }));
            // The profile update names the client in the body by clientId, not in the path.
            await Json(await client.PutAsJsonAsync("/Client", new { clientId, firstName = "Janička", lastName = "Nová" }));
            var identities = await Json(await client.GetAsync("/Client/Identity"));

            // Both the renamed main identity and the added one are listed. Names are sorted
            // because the response order is not asserted.
            Assert.Equal(new[] { "Janička", "Malý" },
                identities.EnumerateArray().Select(c => c.GetProperty("firstName").GetString()).OrderBy(n => n));
            Assert.Contains(identities.EnumerateArray(), c => c.GetProperty("id").GetString() == added.GetProperty("id").GetString());
        }

        [Fact]
        public async Task Refused_InvalidOrTakenBirthNumberAndOtherAccountsClient()
        {
            var (client, clientId, _) = await _api.NewClientAsync();
            var (other, _, _) = await _api.NewClientAsync();
            var taken = (await Json(await client.GetAsync($"/Client/{clientId}"))).GetProperty("birthNumber").GetString();

            var invalid = await _api.Anonymous.PostAsJsonAsync("/Client",
                new { email = "invalid@test.cz", firstName = "A", lastName = "B", birthNumber = "8808228331" });
            // Another account adding an identity with the first client's birth number must fail.
            var duplicate = await other.PostAsJsonAsync("/Client/Identity", new { firstName = "A", lastName = "B", birthNumber = taken });

            Assert.Equal(HttpStatusCode.BadRequest, invalid.StatusCode);
            // The error body names the birthNumber field.
            Assert.Contains("birthNumber", await invalid.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.BadRequest, duplicate.StatusCode);
            // Another account's client can be neither read nor updated; both attempts are
            // Forbidden.
            Assert.Equal(HttpStatusCode.Forbidden, (await other.GetAsync($"/Client/{clientId}")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden,
                (await other.PutAsJsonAsync("/Client", new { clientId, firstName = "X", lastName = "Y" })).StatusCode);
        }
    }
}
