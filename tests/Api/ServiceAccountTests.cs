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
    public class ServiceAccountTests
    {
        private readonly ApiFixture _api;

        public ServiceAccountTests(ApiFixture api)
        {
            _api = api;
        }

        private static async Task<JsonElement> CreateKioskAsync(HttpClient doctor, string workplaceId)
            => await Json(await doctor.PostAsJsonAsync("/ServiceAccount", new { workplaceId, description = "Kiosek", accountType = 5 }));

        [Fact]
        public async Task List_ShowsTheWorkplacesAccounts()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            await CreateKioskAsync(doctor, workplaceId);

            var accounts = await Json(await doctor.GetAsync($"/ServiceAccount?workplaceId={workplaceId}"));

            Assert.Equal("Kiosek", accounts[0].GetProperty("description").GetString());
        }

        [Fact]
        public async Task Create_GivesCredentialsForPinSignInAndAccountInfo()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();

            var created = await CreateKioskAsync(doctor, workplaceId);
            var userName = created.GetProperty("userName").GetString();
            var kiosk = await _api.ServiceAsync(userName, created.GetProperty("pin").GetString());
            var request = new HttpRequestMessage(HttpMethod.Get, "/ServiceAccount/AccountInfo");
            request.Headers.Add("X-Account", userName);
            request.Headers.Add("X-Password", created.GetProperty("password").GetString());
            var info = await Json(await doctor.SendAsync(request));

            Assert.Equal(HttpStatusCode.OK, (await kiosk.GetAsync("/Workplace/Pong")).StatusCode);
            Assert.Equal("Praha", info.GetProperty("workplace").GetProperty("city").GetString());
        }

        [Fact]
        public async Task ResetPin_ReplacesThePin()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var created = await CreateKioskAsync(doctor, workplaceId);
            var userName = created.GetProperty("userName").GetString();

            await Json(await doctor.PatchAsJsonAsync("/ServiceAccount/ResetPin", new { userName, pin = "4321" }));

            await _api.ServiceAsync(userName, "4321");
            Assert.Equal(HttpStatusCode.BadRequest, (await _api.Anonymous.PostAsJsonAsync("/Auth/Service",
                new { userName, pin = created.GetProperty("pin").GetString() })).StatusCode);
        }

        [Fact]
        public async Task Delete_RemovesTheAccount()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var created = await CreateKioskAsync(doctor, workplaceId);

            await Json(await doctor.DeleteAsync($"/ServiceAccount/{created.GetProperty("id").GetString()}"));

            Assert.Equal(0, (await Json(await doctor.GetAsync($"/ServiceAccount?workplaceId={workplaceId}"))).GetArrayLength());
        }

        [Fact]
        public async Task OtherWorkplacesDoctor_IsForbidden()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (stranger, _, _) = await _api.NewDoctorAsync();
            var created = await CreateKioskAsync(doctor, workplaceId);

            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.GetAsync($"/ServiceAccount?workplaceId={workplaceId}")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.PostAsJsonAsync("/ServiceAccount",
                new { workplaceId, description = "x", accountType = 5 })).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden,
                (await stranger.DeleteAsync($"/ServiceAccount/{created.GetProperty("id").GetString()}")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await _api.Anonymous.GetAsync($"/ServiceAccount?workplaceId={workplaceId}")).StatusCode);
        }
    }
}
