using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class StartupTests
    {
        private readonly ApiFixture _api;

        public StartupTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task Start_SeedsAdminTestDoctorAndItsWorkplace()
        {
            await _api.SignInAsync("admin", "password");
            var doctor = await _api.UserAsync("doctor1", "heslo");

            var account = await Json(await doctor.GetAsync("/Account"));
            var doctorId = account.GetProperty("doctorIds")[0].GetString();
            var workplaces = await Json(await doctor.GetAsync($"/Workplace?doctorId={doctorId}"));
            var workplaceId = workplaces[0].GetProperty("id").GetString();
            var operations = await Json(await doctor.GetAsync($"/Operation?doctorId={doctorId}&workplaceId={workplaceId}"));
            var unassigned = await Json(await doctor.GetAsync("/Operation/Unassigned"));

            Assert.Equal("Kralupy", workplaces[0].GetProperty("city").GetString());
            Assert.Equal(new[] { "ODBER", "LAZNE", "COVID" }.OrderBy(c => c),
                operations.EnumerateArray().Select(o => o.GetProperty("code").GetString()).OrderBy(c => c));
            Assert.Equal(15, unassigned.GetArrayLength());
        }

        [Fact]
        public async Task SwaggerAndHealthz_AnswerWithoutSignIn()
        {
            var swagger = await Json(await _api.Anonymous.GetAsync("/swagger/v1/swagger.json"));

            Assert.True(swagger.GetProperty("paths").TryGetProperty("/Kiosk/Order", out _));
            Assert.Equal(HttpStatusCode.OK, (await _api.Anonymous.GetAsync("/Healthz")).StatusCode);
        }

        [Theory]
        [InlineData("WebMode", 5, "zavolejte")]
        [InlineData("KioskMode", 2, "nabízet vždy")]
        [InlineData("OperationCategory", 3, "červená")]
        [InlineData("Weekday", 7, "neděle")]
        public async Task Enum_ListsDisplayNames(string name, int count, string displayName)
        {
            var doctor = await _api.UserAsync("doctor1", "heslo");

            var items = await Json(await doctor.GetAsync($"/Enum/{name}"));

            Assert.Equal(count, items.GetArrayLength());
            Assert.Contains(displayName, items.EnumerateArray().Select(i => i.GetProperty("value").GetString()));
        }
    }
}
