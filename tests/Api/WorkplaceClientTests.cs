using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class WorkplaceClientTests
    {
        private readonly ApiFixture _api;

        public WorkplaceClientTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task CreateOrUpdate_CreatesThenUpdatesTheSameClient()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var birthNumber = NewBirthNumber();

            var create = await doctor.PutAsJsonAsync("/WorkplaceClient", new { workplaceId, birthNumber, firstName = "Petr", lastName = "Malý" });
            var created = await Json(create);
            var updated = await Json(await doctor.PutAsJsonAsync("/WorkplaceClient",
                new { workplaceId, birthNumber, firstName = "Petr", lastName = "Velký", note = "alergie", isRegistered = true }));
            var id = created.GetProperty("id").GetString();
            var detail = await Json(await doctor.GetAsync($"/WorkplaceClient/{id}"));
            var listed = await Json(await doctor.GetAsync($"/WorkplaceClient?workplaceId={workplaceId}"));

            Assert.Equal(HttpStatusCode.Created, create.StatusCode);
            Assert.False(updated.GetProperty("created").GetBoolean());
            Assert.Equal(id, updated.GetProperty("id").GetString());
            Assert.Equal(("alergie", birthNumber), (detail.GetProperty("note").GetString(), detail.GetProperty("birthNumber").GetString()));
            Assert.Equal(birthNumber, listed.EnumerateArray().Single().GetProperty("birthNumber").GetString());
        }

        [Fact]
        public async Task Import_CreatesUpdatesRemovesAndReportsInvalidRows()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (kept, removed, added) = (NewBirthNumber(), NewBirthNumber(), NewBirthNumber());
            foreach (var birthNumber in new[] { kept, removed })
                await Json(await doctor.PutAsJsonAsync("/WorkplaceClient", new { workplaceId, birthNumber, lastName = "Starý" }));

            var results = await Json(await doctor.PutAsJsonAsync($"/Import?workplaceId={workplaceId}", new[]
            {
                new { birthNumber = kept, firstName = "A", lastName = "Nový", isRegistered = true },
                new { birthNumber = "8808228331", firstName = "B", lastName = "Chybný", isRegistered = false },
                new { birthNumber = added, firstName = "C", lastName = "Přidaný", isRegistered = false }
            }));
            var clients = await Json(await doctor.GetAsync($"/WorkplaceClient?workplaceId={workplaceId}"));

            Assert.Equal((1, 1, 1), (results.GetProperty("created").GetInt32(), results.GetProperty("updated").GetInt32(),
                results.GetProperty("deleted").GetInt32()));
            Assert.Equal(1, results.GetProperty("errors")[0].GetProperty("row").GetInt32());
            Assert.Equal(new[] { (kept, "Nový"), (added, "Přidaný") }.OrderBy(c => c.Item1),
                clients.EnumerateArray().Select(c => (c.GetProperty("birthNumber").GetString(), c.GetProperty("lastName").GetString()))
                    .OrderBy(c => c.Item1));
        }

        [Fact]
        public async Task OtherWorkplacesDoctor_IsForbidden()
        {
            var (_, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (stranger, _, _) = await _api.NewDoctorAsync();

            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.GetAsync($"/WorkplaceClient?workplaceId={workplaceId}")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.PutAsJsonAsync($"/Import?workplaceId={workplaceId}", new object[0])).StatusCode);
        }
    }
}
