/*
 * Checks a doctor's operations at a workplace, each with a code, title, standard time and web and
 * kiosk flags. It covers create, update, delete, reordering, taking over an unassigned operation,
 * listing what another doctor of the workplace lacks, filtering per channel, and the refusals.
 * Each test starts from a fresh workplace. CreateAsync posts an operation titled with its code,
 * with standardTime 10 and category 0, and returns its id. CodesAsync returns the codes of a list
 * in response order so that ordering can be asserted.
 */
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
    public class OperationTests
    {
        private readonly ApiFixture _api;

        public OperationTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// web and kiosk default to 1, offering the operation on both channels.
        /// </summary>
        private static async Task<string> CreateAsync(HttpClient doctor, string workplaceId, string doctorId, string code,
            int web = 1, int kiosk = 1)
            => (await Json(await doctor.PostAsJsonAsync("/Operation", new
            {
                workplaceId, doctorId, code, title = code, standardTime = 10, web, kiosk, categories = new[] { 0 }
            }))).GetProperty("id").GetString();

        private static async Task<string[]> CodesAsync(HttpClient caller, string path)
            => (await Json(await caller.GetAsync(path))).EnumerateArray().Select(o => o.GetProperty("code").GetString()).ToArray();

        [Fact]
        public async Task CreateUpdateDelete_ChangeTheDoctorsOperations()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();

            var id = await CreateAsync(doctor, workplaceId, doctorId, "Očkování");
            // The update sends code ockovani, which reads back as OCKOVANI, so codes are stored
            // upper-case.
            await Json(await doctor.PutAsJsonAsync($"/Operation/{id}",
                new { code = "ockovani", title = "Očkování proti chřipce", standardTime = 15, web = 0, kiosk = 1 }));
            var updated = await Json(await _api.Anonymous.GetAsync($"/Operation/{id}"));
            var other = await CreateAsync(doctor, workplaceId, doctorId, "B");
            await Json(await doctor.DeleteAsync($"/Operation/{other}"));

            Assert.Equal(("OCKOVANI", 15), (updated.GetProperty("code").GetString(), updated.GetProperty("standardTime").GetInt32()));
            // Deleting B leaves the updated operation as the doctor's only one at this workplace.
            Assert.Equal(new[] { "OCKOVANI" }, await CodesAsync(doctor, $"/Operation?doctorId={doctorId}&workplaceId={workplaceId}"));
        }

        [Fact]
        public async Task Move_OrdersTheDoctorsOperations()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var a = await CreateAsync(doctor, workplaceId, doctorId, "A");
            var b = await CreateAsync(doctor, workplaceId, doctorId, "B");

            // Move takes the ids in the wanted order, and the list then follows it.
            await Json(await doctor.PatchAsJsonAsync("/Operation/Move", new { workplaceId, doctorId, operationIds = new[] { b, a } }));

            Assert.Equal(new[] { "B", "A" }, await CodesAsync(doctor, $"/Operation?doctorId={doctorId}&workplaceId={workplaceId}"));
        }

        [Fact]
        public async Task TakeOverAndMissing_CopyOperationsForAnotherDoctorOfTheWorkplace()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var second = await Json(await doctor.PostAsJsonAsync("/Doctor/Identity", new { firstName = "Druhý", lastName = "Lékař" }));
            var secondId = second.GetProperty("id").GetString();
            // The second identity is linked to the workplace by inserting a DoctorWorkplace row
            // straight through the fixture's DbContext.
            await using (var db = _api.NewDbContext())
            {
                db.DoctorsWorkplaces.Add(new Db.Entity.DoctorWorkplace { DoctorId = System.Guid.Parse(secondId), WorkplaceId = System.Guid.Parse(workplaceId) });
                await db.SaveChangesAsync();
            }
            // unassigned[0] needs at least one operation in /Operation/Unassigned.
            var unassigned = await Json(await doctor.GetAsync("/Operation/Unassigned"));
            await CreateAsync(doctor, workplaceId, doctorId, "VLASTNI");

            // The first unassigned operation is taken over for the first doctor. Missing for the
            // second doctor lists the workplace's operations that doctor lacks, so it must contain
            // that one and VLASTNI. Both lists are sorted because the order is not asserted.
            await Json(await doctor.PostAsync($"/Operation/TakeOver?operationId={unassigned[0].GetProperty("id").GetString()}" +
                                              $"&doctorId={doctorId}&workplaceId={workplaceId}", null));
            var missing = await CodesAsync(doctor, $"/Operation/Missing?doctorId={secondId}&workplaceId={workplaceId}");

            Assert.Equal(new[] { "VLASTNI", unassigned[0].GetProperty("code").GetString() }.OrderBy(c => c), missing.OrderBy(c => c));
        }

        [Fact]
        public async Task KioskAndWeb_ListOnlyOperationsOfferedThere()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            await CreateAsync(doctor, workplaceId, doctorId, "VSUDE");
            await CreateAsync(doctor, workplaceId, doctorId, "JENWEB", kiosk: 0);
            await CreateAsync(doctor, workplaceId, doctorId, "JENKIOSK", web: 0);
            // The kiosk list shows only kiosk-offered codes and the anonymous /Operation/Web list
            // only web-offered ones, so each hides one of the three.
            var kiosk = await _api.NewServiceAccountAsync(doctor, workplaceId, 5);

            Assert.Equal(new[] { "JENKIOSK", "VSUDE" }, (await CodesAsync(kiosk, $"/Operation?workplaceId={workplaceId}")).OrderBy(c => c));
            Assert.Equal(new[] { "JENWEB", "VSUDE" },
                (await CodesAsync(_api.Anonymous, $"/Operation/Web?doctorId={doctorId}&workplaceId={workplaceId}")).OrderBy(c => c));
        }

        [Fact]
        public async Task Refused_InvalidCodeDuplicateAndOtherDoctorsWorkplace()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var (stranger, strangerId, _) = await _api.NewDoctorAsync();
            var id = await CreateAsync(doctor, workplaceId, doctorId, "A");

            // Posts without web, kiosk or categories.
            async Task<HttpResponseMessage> Create(HttpClient caller, string code)
                => await caller.PostAsJsonAsync("/Operation", new { workplaceId, doctorId, code, title = "x", standardTime = 5 });

            var invalid = await Create(doctor, "A1");
            Assert.Equal(HttpStatusCode.BadRequest, invalid.StatusCode);
            // A1 is refused, with the first error naming the code field.
            Assert.Equal("code", (await invalid.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("errors")[0].GetProperty("field").GetString());
            // a collides with the existing A, since codes are upper-cased as the first test shows.
            Assert.Equal(HttpStatusCode.BadRequest, (await Create(doctor, "a")).StatusCode);
            // A doctor not at the workplace can neither create nor delete its operations.
            Assert.Equal(HttpStatusCode.Forbidden, (await Create(stranger, "C")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.DeleteAsync($"/Operation/{id}")).StatusCode);
        }
    }
}
