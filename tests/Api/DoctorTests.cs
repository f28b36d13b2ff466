/*
 * Checks doctor endpoints: a registered doctor is readable anonymously by id, and the anonymous
 * list shows all doctors or only a workplace's. It also checks that one login can hold several
 * doctor identities and that a taken user name is refused with a fixed message.
 */
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class DoctorTests
    {
        private readonly ApiFixture _api;

        public DoctorTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task Register_CreatesDoctorReadableById()
        {
            var (_, doctorId, _) = await _api.NewDoctorAsync();

            var doctor = await Json(await _api.Anonymous.GetAsync($"/Doctor/{doctorId}"));

            // The doctor that NewDoctorAsync registers comes back with the full name Nový Lékař.
            Assert.Equal("Nový Lékař", doctor.GetProperty("fullName").GetString());
        }

        [Fact]
        public async Task Find_ListsAllOrTheWorkplacesDoctors()
        {
            var (_, doctorId, workplaceId) = await _api.NewWorkplaceAsync();

            var all = await Json(await _api.Anonymous.GetAsync("/Doctor"));
            var ofWorkplace = await Json(await _api.Anonymous.GetAsync($"/Doctor?workplaceId={workplaceId}"));

            Assert.Contains(all.EnumerateArray(), d => d.GetProperty("id").GetString() == doctorId);
            // The workplace is fresh, so its filtered list holds only its own doctor.
            Assert.Equal(new[] { doctorId }, ofWorkplace.EnumerateArray().Select(d => d.GetProperty("id").GetString()));
        }

        [Fact]
        public async Task AddIdentity_AddsDoctorToTheCallersIdentities()
        {
            var (doctor, doctorId, _) = await _api.NewDoctorAsync();

            var added = await Json(await doctor.PostAsJsonAsync("/Doctor/Identity", new { firstName = "Druhý", lastName = "Lékař" }));
            var identities = await Json(await doctor.GetAsync("/Doctor/Identity"));

            // The caller's identities are the original doctor and the added one. Ids are sorted
            // because the response order is not asserted.
            Assert.Equal(new[] { doctorId, added.GetProperty("id").GetString() }.OrderBy(i => i),
                identities.EnumerateArray().Select(d => d.GetProperty("id").GetString()).OrderBy(i => i));
        }

        [Fact]
        public async Task Register_RefusesTakenUserName()
        {
            // The third value from NewDoctorAsync is the user name, reused here to register again.
            var (_, _, userName) = await _api.NewDoctorAsync();

            var response = await _api.Anonymous.PostAsJsonAsync("/Doctor",
                new { userName, password = "x", firstName = "A", lastName = "B" });

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var body = await response.Content.ReadFromJsonAsync<JsonElement>();
            // The refusal carries its text in the message property, compared exactly.
            Assert.Equal("Tento email je již registrován.", body.GetProperty("message").GetString());
        }
    }
}
